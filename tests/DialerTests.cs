/*
 * Opens the dialer in a chosen view, with an optional current contact, and reads the names its
 * contact box offers, formatted as last name, first name and company. View 2 offers every contact
 * with a number, sorted by name, with the current one selected. View 0 offers the list selection
 * and view 1 the current contact. CloseDialer presses Close and waits for the dialer to hide so
 * the next one opens fresh.
 */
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
            var dialer = host.OpenDialer(view, current);
            // Items are read on the dialer's thread through Invoke and copied to an array.
            return (string[])dialer.Invoke((System.Func<string[]>)(() =>
                Host.Get<ComboBox>(dialer, "cbContactName").Items.Cast<string>().ToArray()));
        }

        private static void CloseDialer()
        {
            var dialer = Host.Dialog<DialOutForm>();
            Host.Press(dialer, "btnClose");
            Host.Wait(() => !dialer.Visible);
        }

        [Fact]
        public void OtherView_OffersEveryContactWithANumber_SortedByName_CurrentSelected()
        {
            Host.Settings();
            using (var host = new Host())
            {
                Assert.Equal(new[] { "Adams, John [Adams Freight]", "Baker, Mary [Baker Supplies]", "Clark, Peter [Clark & Sons]", "Lee, Sam [Lee Cafe]", "Young, Zoe [Young Design]" },
                    OfferedNames(host, 2, host.Named("Sam Lee")));
                var dialer = Host.Dialog<DialOutForm>();
                Host.On(dialer, d =>
                {
                    // Index 3 is the fourth sorted entry, the current contact passed in.
                    Assert.Equal(3, Host.Get<ComboBox>(d, "cbContactName").SelectedIndex);
                    Host.Get<ComboBox>(d, "cbContactName").SelectedIndex = 0;
                    ComboBox types = Host.Get<ComboBox>(d, "cbContactPhone");
                    // The first entry has business and home numbers. Choosing Home shows that
                    // number in international form.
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
                // Selects the third list row, which list view 0 then offers alone.
                host.Ui(() => host.App.Controls.OfType<TabControl>().Single().TabPages[0].Controls.OfType<ListView>().Single().Items[2].Selected = true);
                Assert.Equal(new[] { "Clark, Peter [Clark & Sons]" }, OfferedNames(host, 0));
                CloseDialer();

                Assert.Equal(new[] { "Baker, Mary [Baker Supplies]" }, OfferedNames(host, 1, host.Named("Mary Baker")));
                CloseDialer();

                // With no current contact the call command shows a warning instead of a dialer.
                host.Ui(() => host.App.ApplicationState.CurrentContact = null);
                host.Click(Host.CallUrn);
                Assert.Equal("No valid numbers to dial.", Host.Answer("zaltatro Virtual Office", "OK"));
            }
        }
    }
}
