using System.Linq;
using System.Windows.Forms;
using Act.Framework.Contacts;
using ADXAddIn8x8;
using Xunit;

namespace Tests
{
    /// <summary>Job 8: the contacts that the dialer offers in each view.</summary>
    public class DialerTests
    {
        private static string[] OfferedNames(Host host, int view, Contact current = null)
        {
            host.Ui(() =>
            {
                host.App.Controls.OfType<TabControl>().Single().SelectedIndex = view;
                if (current != null) host.App.ApplicationState.CurrentContact = current;
            });
            host.Click(Host.CallUrn);
            var dialer = Host.Dialog<DialOutForm>();
            string[] names = null;
            Host.Wait(() => (names = (string[])dialer.Invoke((System.Func<string[]>)(() =>
                Host.Get<ComboBox>(dialer, "cbContactName").Items.Cast<string>().ToArray()))).Length > 0);
            return names;
        }

        private static void CloseDialer()
        {
            var dialer = Host.Dialog<DialOutForm>();
            Host.Press(dialer, "btnClose");
            Host.Wait(() => !dialer.Visible);
        }

        internal static Contact Named(Host host, string name) =>
            host.App.ActFramework.Contacts.GetContacts(null).Cast<Contact>().First(c => c.FullName == name);

        [Fact]
        public void OtherView_OffersEveryContactWithANumber_SortedByName_CurrentSelected()
        {
            Host.Settings();
            using (var host = new Host())
            {
                Assert.Equal(new[] { "Adams, John [Adams Freight]", "Baker, Mary [Baker Supplies]", "Clark, Peter [Clark & Sons]", "Lee, Sam [Lee Cafe]", "Young, Zoe [Young Design]" },
                    OfferedNames(host, 2, Named(host, "Sam Lee")));
                var dialer = Host.Dialog<DialOutForm>();
                Host.On(dialer, d =>
                {
                    Assert.Equal(3, Host.Get<ComboBox>(d, "cbContactName").SelectedIndex);
                    Host.Get<ComboBox>(d, "cbContactName").SelectedIndex = 0;
                    ComboBox types = Host.Get<ComboBox>(d, "cbContactPhone");
                    Assert.Equal(new object[] { "Business", "Home" }, types.Items.Cast<object>());
                    types.SelectedItem = "Home";
                    Assert.Equal("+1 (555) 310-0001", Host.Get<TextBox>(d, "txtContactPhone").Text);
                });
            }
        }

        [Fact]
        public void ListViewOffersTheSelected_DetailViewTheCurrent_NoneWarns()
        {
            Host.Settings();
            using (var host = new Host())
            {
                host.Ui(() => host.App.Controls.OfType<TabControl>().Single().TabPages[0].Controls.OfType<ListView>().Single().Items[2].Selected = true);
                Assert.Equal(new[] { "Clark, Peter [Clark & Sons]" }, OfferedNames(host, 0));
                CloseDialer();

                Assert.Equal(new[] { "Baker, Mary [Baker Supplies]" }, OfferedNames(host, 1, Named(host, "Mary Baker")));
                CloseDialer();

                host.Ui(() => host.App.ApplicationState.CurrentContact = null);
                host.Click(Host.CallUrn);
                Assert.Equal("No valid numbers to dial.", Host.Answer("zaltatro Virtual Office", "OK"));
            }
        }
    }
}
