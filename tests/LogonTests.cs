/*
 * Checks that starting a host adds the configuration and call items to menus and toolbars, and
 * that disposing it removes them. The menu collection is captured before Dispose so it can still
 * be checked afterwards. The second test turns the call button off and expects the menu item but
 * no button on any of the three toolbars.
 */
using System.Linq;
using System.Windows.Forms;
using Act.UI.Core;
using Xunit;

namespace Tests
{
    /// <summary>Job 1: what logon adds to the host and logoff takes away.</summary>
    public class LogonTests
    {
        /// <summary>
        /// A null result is what the tests treat as the control being absent.
        /// </summary>
        private static CommandBarControl Find(Host host, string bar, string urn) =>
            host.App.Explorer.CommandBarCollection[bar].ControlCollection[urn];

        // The drawn menu that holds the item of the URN.
        private static string MenuOf(Host host, string urn) => host.App.MainMenuStrip.Items.Cast<ToolStripMenuItem>()
            .FirstOrDefault(m => m.DropDownItems.Cast<ToolStripItem>().Any(i => (string)i.Tag == urn))?.Text;

        [Fact]
        public void LogonAddsMenuItemsAndCallButton_LogoffRemovesThem()
        {
            Host.Settings();
            var host = new Host();
            var menus = host.App.Explorer.CommandBarCollection["Connected Menus"].ControlCollection;
            // Until polls, since the menus are drawn some time after start.
            Assert.Equal("&Tools", host.Until(() => MenuOf(host, Host.ConfigUrn)));
            Assert.Equal("&Contacts", host.Until(() => MenuOf(host, Host.CallUrn)));
            Assert.NotNull(Find(host, "ACT! Toolbar", Host.CallUrn));
            // The call button goes on the main toolbar but not the detail one.
            Assert.Null(Find(host, "Contact Detail Toolbar", Host.CallUrn));

            host.Dispose();
            Assert.Null(menus[Host.ConfigUrn]);
            Assert.Null(menus[Host.CallUrn]);
            Assert.Null(Find(host, "ACT! Toolbar", Host.CallUrn));
        }

        [Fact]
        public void ShowCallButtonOff_AddsNoButton()
        {
            Host.Settings("WantDialingButton", "No");
            using (var host = new Host())
            {
                Assert.NotNull(host.App.Explorer.CommandBarCollection["Connected Menus"].ControlCollection[Host.CallUrn]);
                foreach (string bar in new[] { "ACT! Toolbar", "Contact Detail Toolbar", "Contact List Toolbar" })
                    Assert.Null(Find(host, bar, Host.CallUrn));
            }
        }
    }
}
