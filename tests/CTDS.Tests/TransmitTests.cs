/*
 * Runs whole transmissions against the stub service. The program is started on the service's
 * config, the panel member fields are filled and transmit is clicked, and the replies queued in
 * Service decide which clicker actions run and whether another post follows. Assertions read the
 * window's log, the posts the stub saved by number, the clicker files, and the written config and
 * cookie. Dialogs answers the modal windows that actions open while Started.WaitFor pumps
 * messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Jaltedex.CTDS.Forms.PanelMember;
using Xunit;

namespace Jaltedex.CTDS.Tests
{
    public class TransmitTests
    {
        /// <summary>
        /// Carries no SessionId, and tests that queue it expect no post after it; it also sets the
        /// progress bar to 100.
        /// </summary>
        private const string Last = "<ResponseDataBlob><ProgressBarValue>100</ProgressBarValue></ResponseDataBlob>";

        private static void FillAndTransmit(Started program)
        {
            // Show returns once the presenter has initialised, so the identifier fields exist
            // before they are set.
            var window = program.Show();
            var fields = (PanelMemberControl) Started.Control(window, "identifiers");
            fields.SetValue("member", "AB1234");
            fields.SetValue("household", "3");
            fields.SetValue("pin", "1234");
            var transmit = (Button) Started.Control(window, "transmit");
            // The button's enabling is awaited rather than assumed, since it depends on the values
            // just entered.
            Started.WaitFor(() => transmit.Enabled);
            transmit.PerformClick();
            // Either outcome ends the wait, so failure tests reuse this helper and check the log
            // themselves.
            Started.WaitFor(() => program.Log.Contains("Transmission finished.") || program.Log.Contains("Transmission failed."));
        }

        [Fact]
        public void PostsBarcodesAndFieldsPerformsTheClickerActionsAndRepostsWhileTheSessionLasts()
        {
            using (var service = new Service(@"<ResponseDataBlob><SessionId>s</SessionId><ProgressBarValue>40</ProgressBarValue>
<Messages><Message>welcome</Message></Messages>
<RequiredActions>
<RequiredAction><Action>GetParameters</Action><Points>10</Points></RequiredAction>
<RequiredAction><Action>SetParameters</Action><Points>10</Points></RequiredAction>
<RequiredAction><Action>SetDateTime</Action><Points>10</Points></RequiredAction>
<RequiredAction><Action>GetBarcodes</Action><Points>10</Points></RequiredAction>
<RequiredAction><Action>EmptyClicker</Action><Points>20</Points></RequiredAction>
</RequiredActions>
<GetParameters><Number>1</Number></GetParameters>
<SetParameters><Parameter><Number>3</Number><Value>on</Value></Parameter></SetParameters>
<DateTime>2026-12-18T09:30:00</DateTime></ResponseDataBlob>", Last))
            using (var program = new Started(service.Config))
            {
                FillAndTransmit(program);
                Assert.Contains("Transmission finished.", program.Log);
                Assert.Contains("The service has received your barcodes.", program.Log);
                Assert.Contains("Setting the clicker's clock.", program.Log);
                Assert.Equal(100, ((ProgressBar) Started.Control(program.Window, "progressBar")).Value);
                // Post 1 carries the barcodes from barcodes.txt joined with semicolons in file
                // order, and each panel member field typed as a string.
                var first = service.Post(1);
                Assert.Contains("<Serialized>5000112637922;4006381333931</Serialized>", first);
                Assert.Contains("<PanelMemberItem id=\"pin\">\r\n      <Value xsi:type=\"xsd:string\">1234</Value>".Replace("\r\n", System.Environment.NewLine), first);
                var second = service.Post(2);
                // Post 2 reports parameter 1 with the value 42 read from parameters.txt, and one
                // Succeeded status for each of the five actions.
                Assert.Contains("<Number>1</Number>" + System.Environment.NewLine + "      <Value>42</Value>", second);
                Assert.Equal(5, System.Text.RegularExpressions.Regex.Matches(second, "<Status>Succeeded</Status>").Count);
                // The second reply, Last, has no SessionId, so the session ends after post 2.
                Assert.False(service.Posted(3));
                var clicker = Path.Combine(program.Folder, "clicker");
                // SetParameters appended parameter 3 after the existing line, SetDateTime wrote
                // the response's timestamp to clock.txt, and EmptyClicker left barcodes.txt empty.
                Assert.Equal(new[] {"1=42", "3=on"}, File.ReadAllLines(Path.Combine(clicker, "parameters.txt")));
                Assert.Equal("2026-12-18T09:30:00", File.ReadAllText(Path.Combine(clicker, "clock.txt")));
                Assert.Empty(File.ReadAllText(Path.Combine(clicker, "barcodes.txt")));
            }
        }
    
        [Fact]
        public void GetPanelDetailsHandsTheAcceptedValuesToThePostAndTheWindowAndRecordsACancel()
        {
            // Each GetPanelDetails reply opens the details dialog, and the queued replies open it
            // twice before Last.
            const string getPanelDetails = "<ResponseDataBlob><SessionId>s</SessionId><RequiredActions><RequiredAction><Action>GetPanelDetails</Action></RequiredAction></RequiredActions></ResponseDataBlob>";
            using (var service = new Service(getPanelDetails, getPanelDetails, Last))
            using (var program = new Started(service.Config))
            using (var dialogs = new Dialogs(form =>
            {
                var fields = (PanelMemberControl) Started.Control(form, "identifiers");
                // The first dialog opens with the window's member and an empty pin, so it is
                // changed and accepted; the second already shows the changed member and is
                // cancelled.
                if (fields.GetValue("member").Equals("AB1234") && fields.GetValue("pin").Equals(string.Empty))
                {
                    fields.SetValue("member", "CD5678");
                    fields.SetValue("pin", "4321");
                    // Accept is awaited before the click because it enables only after the new
                    // values are taken.
                    Started.WaitFor(() => Started.Control(form, "accept").Enabled);
                    ((Button) Started.Control(form, "accept")).PerformClick();
                }
                else
                {
                    ((Button) Started.Control(form, "cancel")).PerformClick();
                }
            }))
            {
                FillAndTransmit(program);
                Assert.Contains("<Value xsi:type=\"xsd:string\">CD5678</Value>", service.Post(2));
                Assert.Contains("<Status>Succeeded</Status>", service.Post(2));
                // The accepted member also replaces the value in the main window.
                Assert.Equal("CD5678", ((PanelMemberControl) Started.Control(program.Window, "identifiers")).GetValue("member"));
                Assert.Contains("<Status>Cancelled</Status>", service.Post(3));
                // Cancelling opens one message box titled Cancel, which Dialogs answers Yes.
                // Accepting opened none, since only message box titles are recorded.
                Assert.Equal(new[] {"Cancel"}, dialogs.Titles);
            }
        }
    
        [Fact]
        public void ClickerNotFoundIsReportedInADialogAndTheLog()
        {
            using (var program = new Started())
            using (var dialogs = new Dialogs())
            {
                // Set after Started has pointed CLICKER_DIR at the folder it created, so the
                // program looks for the clicker in a folder that does not exist.
                Environment.SetEnvironmentVariable("CLICKER_DIR", Path.Combine(program.Folder, "missing"));
                FillAndTransmit(program);
                Assert.Contains("The clicker was not found.", program.Log);
                Assert.Contains("Transmission failed.", program.Log);
                // The dialog and the re-enabled button can come after the log lines, so both are
                // awaited together.
                Started.WaitFor(() => dialogs.Titles.Count == 1 && Started.Control(program.Window, "transmit").Enabled);
                Assert.Equal("Clicker not found", dialogs.Titles[0]);
            }
        }

        [Fact]
        public void ServiceErrorsAreShownInADialogAndTheLogAndTheWindowIsUsableAgain()
        {
            // Two errors arrive in one reply, and each is logged with its own text; the panel
            // member error carries the service's message.
            using (var service = new Service(@"<ResponseDataBlob><SessionId>s</SessionId><Errors>
<Error><Type>InvalidPanelMemberException</Type><Message>not on the panel</Message></Error>
<Error><Type>QuotaException</Type><Message>too many today</Message></Error>
</Errors></ResponseDataBlob>"))
            using (var program = new Started(service.Config))
            using (var dialogs = new Dialogs())
            {
                FillAndTransmit(program);
                Assert.Contains("The service did not accept the panel member details: not on the panel", program.Log);
                Assert.Contains("Service error: too many today", program.Log);
                // Both errors share one dialog, and afterwards the window's fields and button are
                // usable again.
                Started.WaitFor(() => dialogs.Titles.Count == 1 && Started.Control(program.Window, "transmit").Enabled);
                Assert.Equal("Service errors", dialogs.Titles[0]);
                Assert.True(Started.Control(program.Window, "identifiers").Enabled);
                // The clicker was closed, so the next transmit opens it again.
                ((Button) Started.Control(program.Window, "transmit")).PerformClick();
                // Only one reply was queued, so this wait also ends on a second dialog; either
                // way, the clicker must have been found.
                Started.WaitFor(() => program.Log.Contains("Transmission finished.") || dialogs.Titles.Count == 2);
                Assert.DoesNotContain("The clicker was not found.", program.Log);
            }
        }

        [Fact]
        public void UpdatePanelMemberWritesTheCookieWhoseValuesAreFilledInAtTheNextStart()
        {
            using (var service = new Service("<ResponseDataBlob><RequiredActions><RequiredAction><Action>UpdatePanelMember</Action></RequiredAction></RequiredActions></ResponseDataBlob>"))
            using (var program = new Started(service.Config))
            {
                FillAndTransmit(program);
                // UpdatePanelMember saved the entered member into cookie.xml.
                Assert.Contains("AB1234", File.ReadAllText(Path.Combine(program.Folder, "cookie.xml")));
                // Closing the first program's forms lets a second program start on the same
                // folder.
                program.Dispose();
                // When given a folder, Started writes no config and no clicker files, so the saved
                // config and cookie are read as they stand.
                using (var again = new Started(folder: program.Folder))
                {
                    // The member comes back from the cookie when the window is shown.
                    Assert.Equal("AB1234", ((PanelMemberControl) Started.Control(again.Show(), "identifiers")).GetValue("member"));
                }
            }
        }

        [Fact]
        public void UpdateConfigFileRewritesTheConfigAndTheWindowAndTheDetailsDialogShowTheNewFields()
        {
            var acceptEnabledAtFirst = true;
            // The new config travels XML-escaped inside Config. It declares version 2, one link
            // and two fields, the second of which requires four digits.
            using (var service = new Service(@"<ResponseDataBlob><SessionId>s</SessionId><RequiredActions><RequiredAction><Action>UpdateConfigFile</Action></RequiredAction></RequiredActions>
<Config>&lt;CONFIG&gt;&lt;VERSION&gt;2&lt;/VERSION&gt;
&lt;LINKS&gt;&lt;LINK&gt;&lt;CAPTION&gt;Prizes&lt;/CAPTION&gt;&lt;URL&gt;https://www.example.org/prizes&lt;/URL&gt;&lt;/LINK&gt;&lt;/LINKS&gt;
&lt;PANEL_MEMBER&gt;&lt;ITEM id=""member""&gt;&lt;CAPTION&gt;Member&lt;/CAPTION&gt;&lt;TYPE&gt;alphanumeric&lt;/TYPE&gt;&lt;SAVE&gt;true&lt;/SAVE&gt;&lt;/ITEM&gt;
&lt;ITEM id=""postcode""&gt;&lt;CAPTION&gt;Postcode&lt;/CAPTION&gt;&lt;TYPE&gt;alphanumeric&lt;/TYPE&gt;&lt;PATTERN&gt;^[0-9]{4}$&lt;/PATTERN&gt;&lt;SAVE&gt;false&lt;/SAVE&gt;&lt;/ITEM&gt;&lt;/PANEL_MEMBER&gt;
&lt;/CONFIG&gt;</Config></ResponseDataBlob>", "<ResponseDataBlob><SessionId>s</SessionId><RequiredActions><RequiredAction><Action>GetPanelDetails</Action></RequiredAction></RequiredActions></ResponseDataBlob>"))
            using (var program = new Started(service.Config))
            using (new Dialogs(form =>
            {
                var fields = (PanelMemberControl) Started.Control(form, "identifiers");
                // Recorded before the postcode is filled: the empty postcode fails its pattern, so
                // accept starts out disabled.
                acceptEnabledAtFirst = Started.Control(form, "accept").Enabled;
                fields.SetValue("postcode", "1234");
                Started.WaitFor(() => Started.Control(form, "accept").Enabled);
                ((Button) Started.Control(form, "accept")).PerformClick();
            }))
            {
                FillAndTransmit(program);
                Assert.False(acceptEnabledAtFirst);
                // Post 3 answers the GetPanelDetails reply with the postcode entered in the
                // dialog.
                Assert.Contains("<PanelMemberItem id=\"postcode\">" + Environment.NewLine + "      <Value xsi:type=\"xsd:string\">1234</Value>", service.Post(3));
                var written = File.ReadAllText(Path.Combine(program.Folder, "config.xml"));
                Assert.Contains("<VERSION>2</VERSION>", written);
                Assert.Contains("<ITEM id=\"postcode\">", written);
                // The rewritten config still holds the service's URL, so later posts keep reaching
                // the stub.
                Assert.Contains(service.Url, written);
                var fields = (PanelMemberControl) Started.Control(program.Window, "identifiers");
                // The window rebuilds its fields for the new config, and the test waits until both
                // controls exist.
                Started.WaitFor(() => fields.Controls.Count == 2);
                // The postcode accepted in the dialog also shows in the rebuilt window.
                Assert.Equal("1234", fields.GetValue("postcode"));
                Assert.Equal(new[] {"Prizes"}, Started.Control(program.Window, "links").Controls.Cast<Control>().Select(x => x.Text));
            }
        }

        [Fact]
        public void OpenWebFailingUnderMonoIsHandledAndLogged()
        {
            // The reply asks only for OpenWeb and gives a page to open.
            using (var service = new Service("<ResponseDataBlob><SessionId>s</SessionId><RequiredActions><RequiredAction><Action>OpenWeb</Action></RequiredAction></RequiredActions><WebUrl>https://www.example.org/</WebUrl></ResponseDataBlob>"))
            using (var program = new Started(service.Config))
            {
                FillAndTransmit(program);
                Assert.Contains("Opening a web page.", program.Log);
                // Opening the page fails under Mono; the failure is logged and the run still
                // finishes.
                Assert.Contains("The page could not be opened", program.Log);
                // The failed action is reported in post 2 with status Failed.
                Assert.Contains("<Action>OpenWeb</Action>" + Environment.NewLine + "      <Status>Failed</Status>", service.Post(2));
            }
        }
    }
}
