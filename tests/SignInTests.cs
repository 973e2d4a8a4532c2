/*
 * Signs in through the configuration dialog with various inputs and checks the status text,
 * message boxes and client state. Empty fields give their own warnings, a wrong password a failed
 * status, and the right one a logged-in extension, which logout reverses. The other tests check
 * that parsed server values stay whole, the lab network after unlocking, choosing one of several
 * extensions, and signing in again from the registry at the next start.
 */
using System.Linq;
using System.Windows.Forms;
using ADXAddIn8x8;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 2, 3, 10 and 11: signing in through the stand-ins of stubs/servers.</summary>
    public class SignInTests
    {
        [Fact]
        public void LogIn_EmptyFields_WrongPassword_KnownUser_LogOut()
        {
            Host.Settings();
            using (var host = new Host())
            {
                // Blank password and blank username each give their own message.
                var config = host.SignIn("alice", "");
                Assert.Equal("Password is not set.", Host.Answer(Host.ConfigTitle, "OK"));
                host.SignIn("", "alice-pw", config);
                Assert.Equal("Username is not set.", Host.Answer(Host.ConfigTitle, "OK"));
                host.SignIn("alice", "wrong", config);
                Host.WaitStatus(config, "Login failed");
                Assert.False(Host.Client.LoggedIn);

                host.SignIn("alice", "alice-pw", config);
                Host.WaitStatus(config, "Logged in to extension 1001");
                Host.Press(config, "btnLoginLogout");
                Host.WaitStatus(config, "Logged out");
                Assert.False(Host.Client.LoggedIn);
            }
        }

        [Fact]
        public void ServerMessages_KeepTheirValuesWholeAndInTheirCase()
        {
            var parser = new InboundParser();
            // Values after the first colon keep their case and any further colons, so the URL with
            // its scheme comes back whole.
            parser.ParsingResponse("Response:LOGIN\r\nStatus:OK\r\nNonce:a1B2\r\nMajor_Upgrade:YES\r\nUpgrade_URL:https://get.example/Plugin.msi");
            Assert.Equal("https://get.example/Plugin.msi", parser.UpgradeURL);
            Assert.Equal("a1B2", parser.Nonce);
        }

        [Fact]
        public void Unlocked_LabNetwork_PicksTheLabNames()
        {
            Host.Settings("Administration", "2");
            using (var host = new Host())
            {
                var config = host.SignIn("!**88!**", "admin123");
                Host.Wait(() => Host.Client.Unlocked);
                // The combo box index matches the NetworkType value.
                Host.On(config, c => Host.Get<ComboBox>(c, "cbxNetwork").SelectedIndex = (int)NetworkType.Lab);
                host.SignIn("alice", "alice-pw", config);
                Host.WaitStatus(config, "Logged in to extension 1001");
                // After picking the lab network, sign-in uses the lab auth host and the lab server
                // address.
                Assert.True(Host.Logged("Sending request to auth-lab.example") > 0);
                Assert.Equal("acme.pbx-lab.example", Host.Client.ServerIPAddress);
            }
        }

        [Fact]
        public void SeveralExtensions_TheChosenOneIsLoggedIn()
        {
            Host.Settings();
            using (var host = new Host())
            {
                var config = host.SignIn("bob", "bob-pw");
                // Several extensions bring up a chooser. The second row is selected in place of
                // the first.
                Host.On(Host.Dialog<ExtensionForm>(), f =>
                {
                    ListView list = Host.Get<ListView>(f, "listViewExtensions");
                    Assert.Equal(new[] { "(555) 555-0102", "(555) 555-0201" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                    list.Items[0].Selected = false;
                    list.Items[1].Selected = true;
                    Host.Get<Button>(f, "btnOK").PerformClick();
                });
                Host.WaitStatus(config, "Logged in to extension 2001");
                // The chosen extension also sets the PBX name.
                Assert.Equal("globex", Host.Client.PBXname);
            }
        }

        [Fact]
        public void SignedInAtLogoff_SignsInAgainAtNextStart()
        {
            Host.Settings();
            using (var host = new Host())
            {
                Host.WaitStatus(host.SignIn("alice", "alice-pw"), "Logged in to extension 1001");
            }
            // A host disposed while signed in leaves LogonStatus as Logon and the password stored
            // as bytes. The next host reads them and signs in by itself.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(UtilityClass.FenvevioRegistryPath);
            Assert.Equal("Logon", key.GetValue("LogonStatus"));
            Assert.IsType<byte[]>(key.GetValue("CRMPassword"));
            using (var host = new Host())
            {
                Host.Wait(() => Host.Client.LoggedIn);
                Assert.Equal("1001", Host.Client.PhoneExtension);
            }
        }
    }
}
