/*
 * Runs calls end to end on a live host. SignedIn stores the settings, signs in and closes the
 * configuration dialog. Dial then opens the dialer on a contact and presses Start Call. Each test
 * then drives the phone server with text commands through Host.Phone, such as ring, answer and
 * hangup, and waits on one of: the dialer's status box, the host's view and current contact, the
 * log, or the contact's history. A call must be placed or ringing before answer and hangup apply,
 * and the tests look for history only after hangup. The last test restarts the phone server to
 * check ping and reconnection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Act.Framework.Contacts;
using ADXAddIn8x8;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 9 and 12 to 15: calls through the phone stand-in of stubs/servers.</summary>
    public class CallTests
    {
        /// <summary>
        /// The view name the host must report, along with the matching current contact, for
        /// WaitShown to count a contact as popped up.
        /// </summary>
        private const string DetailView = "Act.UI.IContactDetailView";

        private static Host SignedIn(params object[] settings)
        {
            // Settings are stored before the Host is built, so the new host starts with them.
            Host.Settings(settings);
            var host = new Host();
            try
            {
                var config = host.SignIn("alice", "alice-pw");
                // Sign-in finishes in the background, so the status text is polled before the
                // dialog is confirmed.
                Host.WaitStatus(config, "Logged in to extension 1001");
                Host.Press(config, "btnOK");
                Host.Wait(() => !config.Visible);
                return host;
            }
            catch
            {
                // The caller never receives the host on failure, so it is disposed here before the
                // exception is rethrown. On success the caller owns the host and must dispose it.
                host.Dispose();
                throw;
            }
        }

        // Opens the dialer in the dashboard with the contact current, and presses Start Call.
        private static DialOutForm Dial(Host host, string name)
        {
            // View 2 is the one DialerTests shows offering every contact with a number.
            var dialer = host.OpenDialer(2, host.Named(name));
            // The combo box is read through Invoke on the dialer's thread. Start Call is pressed
            // only once a contact is selected, because with none selected no call goes out, as the
            // no-contact test checks.
            Host.Wait(() => (bool)dialer.Invoke((Func<bool>)(() => Host.Get<ComboBox>(dialer, "cbContactName").SelectedIndex >= 0)));
            Host.Press(dialer, "btnStartCall");
            return dialer;
        }

        /// <summary>
        /// The comparison is exact and the expected prefix has two spaces after the colon, so it
        /// must match the status box character for character.
        /// </summary>
        private static void WaitCallStatus(DialOutForm dialer, string status) =>
            Host.Wait(() => (string)dialer.Invoke((Func<string>)(() => Host.Get<TextBox>(dialer, "txtStatus").Text)) == "Call status:  " + status);

        /// <summary>
        /// Reads the host's view name and current contact through Ui, comparing the contact with ==
        /// against the one fetched by Named.
        /// </summary>
        private static void WaitShown(Host host, Contact contact) =>
            Host.Wait(() => host.Ui(() => host.App.CurrentViewName == DetailView && host.App.ApplicationState.CurrentContact == contact));

        [Fact]
        public void StartCall_PlacesTheCall_PopsTheKnownContact_HangUpRecordsHistory()
        {
            using (var host = SignedIn("Administration", "2"))
            {
                Contact mary = host.Named("Mary Baker");
                var dialer = Dial(host, "Mary Baker");
                WaitCallStatus(dialer, "Call placed");
                // Logged is used as a count of matching log entries. These two check the server's
                // OK reply and that the request went from extension 1001 to the contact's number
                // in international form.
                Assert.True(Host.Logged("Response:PLACECALL\r\nStatus:OK") > 0);
                Assert.True(Host.Logged("From:1001\r\nTo:+15552013344") > 0);
                WaitShown(host, mary);

                // Phone sends a command and returns the server's reply: answer moves the call off
                // hook and hangup disconnects it.
                Assert.Equal("ok", Host.Phone("answer"));
                WaitCallStatus(dialer, "Off hook");
                Assert.Equal("ok", Host.Phone("hangup"));
                WaitCallStatus(dialer, "Disconnected");
                // History arrives asynchronously, so its count is polled. The prefix 00:00:0
                // accepts any duration from 00:00:00 to 00:00:09.
                Host.Wait(() => mary.History.Count == 1);
                Assert.Contains("Call, duration 00:00:0", mary.History[0]);
            }
        }

        [Fact]
        public void DialerClosedDuringTheCall_HangUpStillRecordsHistory()
        {
            using (var host = SignedIn())
            {
                Contact mary = host.Named("Mary Baker");
                var dialer = Dial(host, "Mary Baker");
                WaitCallStatus(dialer, "Call placed");
                // Closing the dialer mid-call checks that history is still recorded without it.
                Host.Press(dialer, "btnClose");
                Host.Wait(() => !dialer.Visible);
                Host.Phone("answer");
                Host.Phone("hangup");
                Host.Wait(() => mary.History.Count == 1);
            }
        }

        [Fact]
        public void StartCall_SignedOut_OpensTheConfigurationFirst()
        {
            // Built without SignedIn: while signed out, Start Call must bring up the configuration
            // dialog instead of calling.
            Host.Settings();
            using (var host = new Host())
            {
                Dial(host, "Mary Baker");
                Host.Dialog<Configure5Dialogs>();
            }
        }

        [Fact]
        public void StartCall_NoContactToDial_PlacesNoCall()
        {
            using (var host = SignedIn())
            {
                // Switching to tab 1 and clearing the current contact leaves the call command
                // nothing to dial. The warning is dismissed and Start Call is still pressed on the
                // dialer that follows.
                host.Ui(() => host.App.Controls.OfType<TabControl>().Single().SelectedIndex = 1);
                host.Ui(() => host.App.ApplicationState.CurrentContact = null);
                host.Click(Host.CallUrn);
                Host.Answer("zaltatro Virtual Office", "OK");
                Host.On(Host.Dialog<DialOutForm>(), d => Host.Get<Button>(d, "btnStartCall").PerformClick());
                // No Placing Call entry shows the empty dialer sent no request.
                Assert.Equal(0, Host.Logged("Placing Call"));
            }
        }

        [Fact]
        public void OutboundUnknownNumber_OffersToAddAContact()
        {
            using (var host = SignedIn())
            {
                Dial(host, "Sam Lee");
                // The add-contact prompt's text carries the number the server reported for the
                // dialed call.
                Assert.Contains("You have a call from: 15550199", Host.Answer("Add New Contact?", "No"));
            }
        }

        [Fact]
        public void InboundKnownCaller_PopsTheContact_HangUpRecordsHistory()
        {
            using (var host = SignedIn())
            {
                Contact john = host.Named("John Adams");
                // ring makes the server announce an inbound call from that number. A number stored
                // on a contact pops that contact.
                Assert.Equal("ok", Host.Phone("ring 5553104455"));
                WaitShown(host, john);
                Host.Phone("answer");
                Host.Phone("hangup");
                Host.Wait(() => john.History.Count == 1);
            }
        }

        /// <summary>
        /// type picks the phone field the new number is stored in, as the test below checks for
        /// Business and Mobile.
        /// </summary>
        private static void AddCaller(string number, string type)
        {
            Assert.Equal("ok", Host.Phone("ring " + number));
            Assert.Contains(number, Host.Answer("Add New Contact?", "Yes"));
            Host.On(Host.Dialog<ActContactForm>(), f =>
            {
                f.textBoxCompany.Text = "Nova Labs";
                f.textBoxContact.Text = "Nina Park";
                f.comboBoxPhone.SelectedItem = type;
                Host.Get<Button>(f, "buttonSave").PerformClick();
            });
        }

        [Fact]
        public void InboundUnknownCaller_CreatesTheContact_OrAddsTheNumberToTheSameNamedOne()
        {
            using (var host = SignedIn())
            {
                AddCaller("5559876543", "Business");
                Contact nina = null;
                // The contact appears asynchronously after Save, so Named is polled until
                // non-null, assigning nina as a side effect.
                Host.Wait(() => (nina = host.Named("Nina Park")) != null);
                Assert.Equal("Nova Labs", nina.Company);
                // The ten digits 5559876543 are stored formatted as (555) 987-6543 in the business
                // field chosen by type.
                Assert.Equal("(555) 987-6543", nina.ContactFields["TBL_CONTACT.BUSINESS_PHONE", true]);
                WaitShown(host, nina);
                Host.Phone("hangup");

                AddCaller("5551112222", "Mobile");
                // Saving the same name again raises the existing-contact prompt. Yes stores the
                // new number as the mobile phone, and Assert.Single confirms no second contact of
                // that name was made.
                Assert.Contains("Would you like to add this number to the existing contact?", Host.Answer("Add number to existing contact?", "Yes"));
                Host.Wait(() => "(555) 111-2222".Equals(nina.ContactFields["TBL_CONTACT.MOBILE_PHONE", true]));
                Assert.Single(host.App.ActFramework.Contacts.GetContacts(null).Cast<Contact>(), c => c.FullName == "Nina Park");
            }
        }

        [Fact]
        public void ConnectionCheck_PingIsAnswered_SignsInAgainAfterTheIpbxRestarts()
        {
            // ConnectionInterval 1 shortens the connection check so a ping reply appears within
            // the longer wait below.
            using (var host = SignedIn("Administration", "2", "ConnectionInterval", "1"))
            {
                Host.Wait(() => Host.Logged("server responded to ping") > 0, 90);

                string servers = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(servers, "stubs/servers/start"))) servers = Path.GetDirectoryName(servers.TrimEnd('/'));
                // Kills the server process by command line and restarts the servers, dropping the
                // client's open connection.
                Process.Start("pkill", "-f pbx.py").WaitForExit();
                Process.Start("bash", Path.Combine(servers, "stubs/servers/start")).WaitForExit();
                // The closed connection is not read again and again until the check reconnects.
                TimeSpan cpu = Process.GetCurrentProcess().TotalProcessorTime;
                Thread.Sleep(5000);
                // More than 2 seconds of process CPU across the 5 second sleep fails the test.
                Assert.True(Process.GetCurrentProcess().TotalProcessorTime - cpu < TimeSpan.FromSeconds(2));

                Host.Wait(() => Host.Logged("connection dropped, trying to re-connect") > 0, 150);
                // Exactly 2 means the first sign-in plus one re-login after the restart.
                Host.Wait(() => Host.Logged("Got Login OK") == 2, 30);
                Assert.True(Host.Client.LoggedIn);
            }
        }
    }
}
