/*
 * Drives the response processor, the service client and the error keys directly through the
 * container that Started builds, with no stub service running. Each test checks one rule: how
 * actions and their points reach the window and log, that reported errors stop processing before
 * any action, and how a failed post is keyed.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Jaltedex.Communication;
using Jaltedex.CTDS.Actions;
using Jaltedex.CTDS.Communication;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Exceptions;
using Xunit;

namespace Jaltedex.CTDS.Tests
{
    public class ResponseTests
    {
        [Fact]
        public void ActionsAreLoggedAndAFailingOneIsRecordedFailedWhileItsPointsStillCount()
        {
            using (var program = new Started())
            {
                // Show comes first because the progress bar and log live in the main window, and
                // Show returns only after the presenter has run its Init.
                program.Show();
                // Parameter 9 is not in the clicker's parameters.txt, which Started seeds with
                // parameter 1 alone, so GetParameters fails while SetDateTime still succeeds.
                var post = program.IoC.Get<ResponseProcessor>().Process(new ResponseDataBlob
                {
                    SessionId = "s", ProgressBarValue = 40, GetParameters = {9},
                    RequiredActions =
                    {
                        new RequiredAction {Action = ClientActionType.GetParameters, Points = 10},
                        new RequiredAction {Action = ClientActionType.SetDateTime, Points = 5}
                    }
                });
                Assert.Equal("s", post.SessionId);
                Assert.Equal(new[] {ActionStatus.Failed, ActionStatus.Succeeded}, post.ActionResults.Select(x => x.Status).ToArray());
                // 40 from the response plus 10 and 5 from the two actions gives 55, so the failed
                // action's points are added as well.
                Assert.Equal(55, ((ProgressBar) Started.Control(program.Window, "progressBar")).Value);
                Assert.Contains("Reading the clicker's parameters.", program.Log);
                Assert.Contains("Unexpected error: GetParameter: no such parameter", program.Log);
                Assert.Contains("Setting the clicker's clock.", program.Log);
            }
        }

        [Fact]
        public void ReportedErrorsAreThrownBeforeAnyActionRuns()
        {
            using (var program = new Started())
            {
                var processor = program.IoC.Get<ResponseProcessor>();
                var texts = program.IoC.Get<ApplicationTexts>();
                var response = new ResponseDataBlob
                {
                    Errors = {new Error {Type = "InvalidPanelMemberException", Message = "not on the panel"}},
                    RequiredActions = {new RequiredAction {Action = ClientActionType.SetDateTime}}
                };
                // A single reported error is thrown as one CTDSException whose key comes from the
                // error type and whose argument is the service's message.
                var one = Assert.Throws<CTDSException>(() => processor.Process(response));
                Assert.Equal("ctws.invalidpanelmember", one.MessageKey(texts));
                Assert.Equal(new object[] {"not on the panel"}, one.MessageArgs);
                response.Errors.Add(new Error {Type = "QuotaException", Message = "too many today"});
                // A second error turns it into a CompositeException, and the QuotaException gets
                // the generic key.
                var several = Assert.Throws<CompositeException>(() => processor.Process(response));
                Assert.Equal(new[] {"ctws.invalidpanelmember", "ctws.generic"}, several.Exceptions.Select(x => x.MessageKey(texts)));
                // No clock file means SetDateTime never ran in either call.
                Assert.False(File.Exists(Path.Combine(program.Folder, "clicker", "clock.txt")));
            }
        }

        [Fact]
        public void AFailedPostReachesTheCallerAsACtdsExceptionKeyedForTheServicesPost()
        {
            // A port just released by the listener is likely to have nothing listening on it, so
            // the post fails to connect.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            using (var program = new Started(File.ReadAllText("config.xml").Replace("8765", port.ToString())))
            {
                var e = Assert.Throws<CTDSException>(() => program.IoC.Get<ICTWS>().Post(new PostDataBlob()));
                Assert.Equal("ctws.post.web", e.MessageKey(program.IoC.Get<ApplicationTexts>()));
                // With texts that hold only the generic post entry, the same exception yields the
                // generic key, so the key returned depends on which entries the texts contain.
                Assert.Equal("ctws.post.generic", e.MessageKey(new ApplicationTexts(new[] {"errors.ctws.post.generic:failed"})));
            }
        }
    }
}
