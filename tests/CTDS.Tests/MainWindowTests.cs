/*
 * Opens the main window through the Started helper and checks it. Controls are found by name,
 * values are set or links clicked, and the visible result is asserted. Changes that follow an
 * input are awaited with WaitFor instead of asserted at once. The field ids member, household,
 * birthdate and pin, and the captions and links, come from the config.xml the tests read.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Jaltedex.CTDS.Actions;
using Jaltedex.CTDS.Forms.PanelMember;
using Jaltedex.CTDS.Forms.Transmit;
using Jaltedex.CTDS.Support;
using Xunit;

namespace Jaltedex.CTDS.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Saved values for two of the four fields. The xsi type on each Value marks it as a string
        /// or a date, and the first test expects both back in their fields.
        /// </summary>
        private const string Cookie = @"<COOKIE><PANEL_MEMBER>
<ITEM id=""member""><Value xmlns:q=""http://www.w3.org/2001/XMLSchema"" xmlns:i=""http://www.w3.org/2001/XMLSchema-instance"" i:type=""q:string"">AB1234</Value></ITEM>
<ITEM id=""birthdate""><Value xmlns:q=""http://www.w3.org/2001/XMLSchema"" xmlns:i=""http://www.w3.org/2001/XMLSchema-instance"" i:type=""q:dateTime"">1970-05-04T00:00:00</Value></ITEM>
</PANEL_MEMBER></COOKIE>";

        [Fact]
        public void OpensLocalizedWithTheConfigsFieldsSavedValuesAndLinks()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // The handle opened below asks only to read and shares only reading, so the program's
            // own open of this copy succeeds only if it also asks just to read.
            File.Copy("config.xml", Path.Combine(folder, "config.xml"));
            // Read while another reader, such as a second start, holds the config open.
            using (File.Open(Path.Combine(folder, "config.xml"), FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var program = new Started(cookie: Cookie, folder: folder))
            {
                var window = program.Show();
                var fields = (PanelMemberControl) Started.Control(window, "identifiers");
                Assert.Equal("Transmit", Started.Control(window, "transmit").Text);
                Assert.Equal("Show details", Started.Control(window, "showHideDetails").Text);
                // Rows follow the config's order, and the first child of each row holds the
                // control named caption.
                Assert.Equal(new[] {"Member number", "Household size", "Date of birth", "PIN"},
                    fields.Controls.Cast<Control>().Select(x => x.Controls[0].Controls.Cast<Control>().Single(c => c.Name == "caption").Text));
                // Index 1 is household, shown in clear, 2 is birthdate, a date picker, and 3 is
                // pin, masked.
                var boxes = fields.Controls.Cast<PanelMemberFieldControl>().Select(x => x.ValueControl).ToList();
                Assert.False(((TextBox) boxes[1]).UseSystemPasswordChar);
                Assert.IsType<DateTimePicker>(boxes[2]);
                Assert.True(((TextBox) boxes[3]).UseSystemPasswordChar);
                Assert.Equal("AB1234", fields.GetValue("member"));
                Assert.Equal(new DateTime(1970, 5, 4), fields.GetValue("birthdate"));
                Assert.Equal(new[] {"Help", "Privacy"}, Started.Control(window, "links").Controls.Cast<Control>().Select(x => x.Text));
            }
        }
    
        [Fact]
        public void EditingAFieldSetsOrClearsItsErrorIconAndTransmitIsEnabledOnlyWhenAllAreValid()
        {
            using (var program = new Started())
            {
                var window = program.Show();
                var fields = (PanelMemberControl) Started.Control(window, "identifiers");
                // The error provider is private, so it is taken from the field errorProvider by
                // reflection.
                var icons = (ErrorProvider) fields.GetType().GetFieldRecursive("errorProvider").GetValue(fields);
                var member = fields.Controls.Cast<PanelMemberFieldControl>().First().ValueControl;
                var transmit = Started.Control(window, "transmit");
                // Without a cookie the member field starts flagged as invalid, and Transmit is
                // off.
                Assert.Equal("This value is not valid.", icons.GetError(member));
                Assert.False(transmit.Enabled);
                fields.SetValue("member", "AB1234");
                fields.SetValue("household", "3");
                fields.SetValue("pin", "1234");
                // Birthdate is never set here, yet Transmit turns on once the three text fields
                // are valid.
                Started.WaitFor(() => transmit.Enabled);
                Assert.Equal(string.Empty, icons.GetError(member));
                fields.SetValue("pin", "12a4");
                Started.WaitFor(() => !transmit.Enabled);
            }
        }

        [Fact]
        public void ShowAndHideDetailsToggleTheLogAndTheButtonText()
        {
            using (var program = new Started())
            {
                var window = program.Show();
                var button = (Button) Started.Control(window, "showHideDetails");
                var height = window.Height;
                button.PerformClick();
                Started.WaitFor(() => Started.Control(window, "log").Visible);
                Assert.Equal("Hide details", button.Text);
                // Showing the log makes the window taller, and hiding it brings back the exact
                // former height.
                Assert.True(window.Height > height);
                button.PerformClick();
                Started.WaitFor(() => !Started.Control(window, "log").Visible);
                Assert.Equal("Show details", button.Text);
                Assert.Equal(height, window.Height);
            }
        }

        private class Browser : IWebBrowser
        {
            /// <summary>
            /// The last URL the window asked to open, null until then.
            /// </summary>
            public string Url;

            public void OpenPage(string url)
            {
                Url = url;
            }
        }

        [Fact]
        public void ALinkClickHandsItsUrlToTheBrowser()
        {
            using (var program = new Started())
            {
                var window = program.Show();
                var browser = new Browser();
                ((TransmitFormPresenter) program.IoC.Get<IPanelMemberProvider>()).WebBrowser = browser;
                var privacy = Started.Control(window, "links").Controls[1];
                // LinkLabel has no PerformClick, so the protected OnClick is invoked by
                // reflection. Controls[1] is Privacy, as the first test shows.
                privacy.GetType().GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(privacy, new object[] {EventArgs.Empty});
                Started.WaitFor(() => browser.Url != null);
                Assert.Equal("https://www.example.org/privacy", browser.Url);
            }
        }
    }
}
