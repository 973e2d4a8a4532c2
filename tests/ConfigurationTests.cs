/*
 * Tests the configuration dialog by opening it on a fresh host, then setting or reading its
 * controls by field name through Host.On and Host.Get and answering the message boxes it raises.
 * Values confirmed with OK are read back on a second host, showing they survive a restart. Other
 * tests cover the unlock code toggling the network choice, the About tab's values, and the
 * Diagnostics tab's reports, including saving a report and the log through save dialogs. Each test
 * stores its settings with Host.Settings before building a host.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ADXAddIn8x8;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 4 to 7: the configuration dialog's Calls, Advanced, About and Diagnostics tabs.</summary>
    public class ConfigurationTests
    {
        /// <summary>
        /// Forwards to Host.Get so controls are read by their field names.
        /// </summary>
        private static T Get<T>(Form form, string field) => Host.Get<T>(form, field);

        [Fact]
        public void OkKeepsSettings_TheyComeBackAtNextStart()
        {
            Host.Settings();
            using (var host = new Host())
            {
                var config = host.OpenConfiguration();
                Host.On(config, c =>
                {
                    // Five settings are changed here and must come back unchanged on the second
                    // host below.
                    Get<CheckBox>(c, "checkboxKnownContact").Checked = false;
                    Get<CheckBox>(c, "checkboxCallSummary").Checked = false;
                    Get<ComboBox>(c, "cbxLogingLevel").SelectedIndex = 1;
                    Get<CheckBox>(c, "checkboxShowButton").Checked = false;
                    Get<NumericUpDown>(c, "upDownConnection").Value = 7;
                });
                Host.Press(config, "btnOK");
                // Changing Show Call Button raises a prompt. No keeps the host open, which Closed
                // confirms.
                Assert.Contains("You've changed the Show Call Button setting.", Host.Answer(Host.ConfigTitle, "No"));
                Host.Wait(() => !config.Visible);
                Assert.False(host.Closed);
            }
            using (var host = new Host())
            {
                // With Show Call Button saved as off, the second host puts no call button on the
                // main toolbar.
                Assert.Null(host.App.Explorer.CommandBarCollection["ACT! Toolbar"].ControlCollection[Host.CallUrn]);
                var config = host.OpenConfiguration();
                Host.On(config, c =>
                {
                    Assert.False(Get<CheckBox>(c, "checkboxKnownContact").Checked);
                    // Unknown contact was left alone, so it keeps its checked state.
                    Assert.True(Get<CheckBox>(c, "checkboxUnknownContact").Checked);
                    Assert.False(Get<CheckBox>(c, "checkboxCallSummary").Checked);
                    Assert.Equal(1, Get<ComboBox>(c, "cbxLogingLevel").SelectedIndex);
                    Assert.False(Get<CheckBox>(c, "checkboxShowButton").Checked);
                    Assert.Equal(7, Get<NumericUpDown>(c, "upDownConnection").Value);
                });
            }
        }

        [Fact]
        public void ChangingShowCallButton_YesClosesTheHost()
        {
            Host.Settings();
            using (var host = new Host())
            {
                var config = host.OpenConfiguration();
                Host.On(config, c => Get<CheckBox>(c, "checkboxShowButton").Checked = false);
                Host.Press(config, "btnOK");
                // Yes on the same prompt closes the host, unlike the No path above.
                Host.Answer(Host.ConfigTitle, "Yes");
                Host.Wait(() => host.Closed);
            }
        }

        [Fact]
        public void UnlockCode_TogglesTheNetworkChoice()
        {
            Host.Settings();
            using (var host = new Host())
            {
                // The unlock code entered as username does not sign in. It unlocks and shows the
                // network choice, starting on Production.
                var config = host.SignIn("!**88!**", "admin123");
                Host.Wait(() => (bool)config.Invoke((Func<bool>)(() => Get<ComboBox>(config, "cbxNetwork").Visible)));
                Assert.True(Host.Client.Unlocked);
                Assert.Equal(NetworkType.Production, Host.Client.Network);
                // Entering the code again locks it back, clears the username box and hides the
                // network choice.
                host.SignIn("!**88!**", "admin123", config);
                Host.Wait(() => !Host.Client.Unlocked);
                Host.Wait(() => (bool)config.Invoke((Func<bool>)(() => Get<TextBox>(config, "txtCRMUsername").Text == "")));
                Host.On(config, c => Assert.False(Get<ComboBox>(c, "cbxNetwork").Visible));
            }
        }

        [Fact]
        public void AboutTab_ShowsUserSystemHostAndVersion()
        {
            Host.Settings();
            using (var host = new Host())
            {
                Host.On(host.OpenConfiguration(), c =>
                {
                    // Each About field is compared with its source: the OS user,
                    // UtilityClass.GetOSName, a fixed host name with a trailing space, and the
                    // plugin version.
                    Assert.Equal(Environment.UserName, Get<TextBox>(c, "txtCurrentUser").Text);
                    Assert.Equal(UtilityClass.GetOSName(), Get<TextBox>(c, "txtOSName").Text);
                    Assert.Equal("ACT! ", Get<TextBox>(c, "txtHostApplication").Text);
                    Assert.Equal("1.0.0", Get<TextBox>(c, "txtPluginVersion").Text);
                });
            }
        }

        [Fact]
        public void DiagnosticsReports_AndSave()
        {
            Host.Settings("Administration", "2");
            string path = Path.Combine(Path.GetTempPath(), "dorreTro-report");
            // Deleting first means the final checks see only a file written by this test.
            File.Delete(path + ".rtf");
            using (var host = new Host())
            {
                var config = host.OpenConfiguration();
                string report = null;
                // Selecting tab 4 and a report type runs on the dialog's thread through Invoke.
                // show returns what the text box holds afterwards.
                Func<int, string> show = i => (string)config.Invoke((Func<string>)(() =>
                {
                    Get<TabControl>(config, "tabConfigureControl").SelectedIndex = 4;
                    Get<ComboBox>(config, "cbxReportType").SelectedIndex = i;
                    return Get<RichTextBox>(config, "rtbDiagInfo").Text;
                }));

                // Index 1 lists events, including the startup entry.
                report = show(1);
                Assert.Contains("Event: zaltatro plugin startup", report);
                Assert.Contains("Type: Information", report);

                // Index 2 is empty here, and saving an empty report only warns.
                Assert.Equal("", show(2));
                Host.Press(config, "btnSaveReport");
                Assert.Contains("The current report is empty.", Host.Answer(Host.ConfigTitle, "OK"));

                // Index 0 describes the user and the sign-in state.
                report = show(0);
                Assert.Contains("Current User", report);
                Assert.Contains("You are not logged on to iPBX yet.", report);
                Host.Press(config, "btnSaveReport");
                // The path is given without an extension, and the saved file gets .rtf appended
                // and starts with the RTF header.
                Host.SaveAs(Get<SaveFileDialog>(config, "saveReportToFileDialog"), path);
                Assert.Contains(path + ".rtf", Host.Answer(Host.ConfigTitle, "OK"));
                Assert.StartsWith(@"{\rtf", File.ReadAllText(path + ".rtf"));
            }
        }

        [Fact]
        public void SaveLog_WritesThePluginsEntries()
        {
            Host.Settings("Administration", "2");
            string path = Path.Combine(Path.GetTempPath(), "dorreTro-saved.log");
            File.Delete(path);
            using (var host = new Host())
            {
                var config = host.OpenConfiguration();
                // Tab 2 holds Save Log. The file is written asynchronously, so its existence and
                // content are polled.
                Host.On(config, c => Get<TabControl>(c, "tabConfigureControl").SelectedIndex = 2);
                Host.Press(config, "buttonSaveLog");
                Host.SaveAs(Get<SaveFileDialog>(config, "saveFileDialog1"), path);
                Host.Wait(() => File.Exists(path) && File.ReadAllText(path).Contains("INFORMATION - zaltatro plugin startup"));
            }
        }
    }
}
