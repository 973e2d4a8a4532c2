// Stand-in for the host CRM's application window (Act.UI): logon and logoff events, its menu bar
// and toolbars built from the command bars, registered commands, and three views (contact list,
// contact detail with history, and a dashboard) among which the user switches with tabs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Act.Framework;
using Act.Framework.Contacts;
using Act.Framework.Views;
using Act.UI.Core;

namespace Act.Framework.Views
{
    /// <summary>The contact list view's selection.</summary>
    public class ContactView
    {
        internal volatile Contact[] Selected = new Contact[0];

        public ContactList GetSelectedContacts() => new ContactList(Selected);
    }
}

namespace Act.UI
{
    public interface IPlugin
    {
        void OnLoad(ActApplication application);
        void OnUnLoad();
    }

    public class ApplicationState
    {
        public Contact CurrentContact { get; set; }
    }

    public class UIContactManager
    {
        private readonly ActApplication application;
        private readonly ContactView view = new ContactView();

        internal UIContactManager(ActApplication application)
        {
            this.application = application;
        }

        public ContactView GetDefaultContactView() => view;

        /// <summary>Makes the contact current and shows the detail view.</summary>
        public void ShowContact(Contact contact)
        {
            application.ApplicationState.CurrentContact = contact;
            application.ShowView(ActApplication.DetailViewName);
        }
    }

    public class UIHistoryManager
    {
        private readonly ActApplication application;

        internal UIHistoryManager(ActApplication application)
        {
            this.application = application;
        }

        /// <summary>Adds a call history entry with the duration to the contact.</summary>
        public bool RecordHistory(TimeSpan duration, Contact contact)
        {
            lock (contact.History) contact.History.Add(DateTime.Now.ToString("g") + "  Call, duration " + duration.ToString(@"hh\:mm\:ss"));
            application.RefreshView(ActApplication.DetailViewName);
            return true;
        }
    }

    public class ActApplication : Form
    {
        internal const string ListViewName = "Act.UI.IContactListView";
        internal const string DetailViewName = "Act.UI.IContactDetailView";
        private const string MenuUrn = "act-ui://com.act/application/menu/";
        private static readonly string[] PhoneFields = { "BUSINESS_PHONE", "MOBILE_PHONE", "HOME_PHONE", "ALTERNATE_PHONE", "FAX_PHONE", "PAGER_PHONE" };

        private readonly Dictionary<string, CommandHandler> commands = new Dictionary<string, CommandHandler>();
        private readonly MenuStrip menuBar = new MenuStrip();
        private readonly ToolStrip mainToolbar = new ToolStrip();
        private readonly ToolStrip listToolbar = new ToolStrip();
        private readonly ToolStrip detailToolbar = new ToolStrip();
        private readonly TabControl views = new TabControl { Dock = DockStyle.Fill };
        private readonly ListView contactList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
        private readonly TextBox detailText = new TextBox { Dock = DockStyle.Top, Height = 150, Multiline = true, ReadOnly = true };
        private readonly ListBox historyList = new ListBox { Dock = DockStyle.Fill };
        private volatile string currentViewName = ListViewName;
        private int drawnVersion = -1;

        public event EventHandler AfterLogon;
        public event EventHandler BeforeLogoff;

        public ActFramework ActFramework { get; } = new ActFramework();
        public ApplicationState ApplicationState { get; } = new ApplicationState();
        public UIContactManager UIContactManager { get; }
        public UIHistoryManager UIHistoryManager { get; }
        public Explorer Explorer { get; } = new Explorer();
        public string CurrentViewName => currentViewName;

        /// <summary>Opens the database in the data file and builds the window.</summary>
        public ActApplication(string contactsFile)
        {
            UIContactManager = new UIContactManager(this);
            UIHistoryManager = new UIHistoryManager(this);
            ActFramework.Contacts.Load(contactsFile);
            ApplicationState.CurrentContact = ActFramework.Contacts.GetContacts(null).Cast<Contact>().FirstOrDefault();

            CommandBarControlCollection menus = Explorer.CommandBarCollection.Add("Connected Menus").ControlCollection;
            menus.Add(new CommandBarControl("&Contacts", MenuUrn + "contact"));
            menus.Add(new CommandBarControl("&Tools", MenuUrn + "tools"));
            Explorer.CommandBarCollection.Add("ACT! Toolbar");
            Explorer.CommandBarCollection.Add("Contact List Toolbar");
            Explorer.CommandBarCollection.Add("Contact Detail Toolbar");

            Text = "Contacts - CRM host stand-in";
            Size = new Size(640, 420);
            foreach (string column in new[] { "Name", "Company", "Business", "Mobile", "Home" })
                contactList.Columns.Add(column, 110);
            contactList.SelectedIndexChanged += (s, e) =>
                UIContactManager.GetDefaultContactView().Selected = contactList.SelectedItems.Cast<ListViewItem>().Select(i => (Contact)i.Tag).ToArray();
            contactList.DoubleClick += (s, e) => { if (contactList.SelectedItems.Count > 0) UIContactManager.ShowContact((Contact)contactList.SelectedItems[0].Tag); };
            views.TabPages.Add(Page("Contact List", ListViewName, contactList, listToolbar));
            views.TabPages.Add(Page("Contact Detail", DetailViewName, historyList, detailText, detailToolbar));
            views.TabPages.Add(Page("Dashboard", "Act.UI.IDashboardView", new Label { Text = "Dashboard", Dock = DockStyle.Fill }));
            views.SelectedIndexChanged += (s, e) => { currentViewName = (string)views.SelectedTab.Tag; RefreshView(currentViewName); };
            Controls.Add(views);
            Controls.Add(mainToolbar);
            Controls.Add(menuBar);
            MainMenuStrip = menuBar;
            ActFramework.Contacts.Changed += (s, e) => { if (IsHandleCreated) BeginInvoke((Action)(() => RefreshView(ListViewName))); };
            Application.Idle += DrawCommandBars;
            RefreshView(ListViewName);
        }

        private static TabPage Page(string text, string viewName, params Control[] controls)
        {
            var page = new TabPage(text) { Tag = viewName };
            page.Controls.AddRange(controls);
            return page;
        }

        /// <summary>The host's part at logon: tells the plug-ins.</summary>
        public void Logon()
        {
            AfterLogon?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            BeforeLogoff?.Invoke(this, EventArgs.Empty);
            Application.Idle -= DrawCommandBars;
        }

        public void RegisterCommand(string urn, CommandHandler handler, RegisterType type)
        {
            lock (commands) commands[urn] = handler;
        }

        public void RevokeCommand(string urn)
        {
            lock (commands) commands.Remove(urn);
        }

        private void RunCommand(string urn)
        {
            CommandHandler handler;
            lock (commands) commands.TryGetValue(urn, out handler);
            handler?.Invoke(urn);
        }

        internal void ShowView(string viewName)
        {
            views.SelectedTab = views.TabPages.Cast<TabPage>().First(p => (string)p.Tag == viewName);
            RefreshView(viewName);
        }

        public void RefreshView(string viewName)
        {
            if (viewName == ListViewName)
            {
                contactList.Items.Clear();
                foreach (Contact c in ActFramework.Contacts.GetContacts(null))
                {
                    contactList.Items.Add(new ListViewItem(new[] { c.FullName, c.Company, Field(c, "BUSINESS_PHONE"), Field(c, "MOBILE_PHONE"), Field(c, "HOME_PHONE") }) { Tag = c });
                }
            }
            else if (viewName == DetailViewName)
            {
                Contact c = ApplicationState.CurrentContact;
                detailText.Text = c == null ? "" : string.Join("\r\n",
                    new[] { "Name: " + c.FullName, "Company: " + c.Company }.Concat(PhoneFields.Select(f => f.Replace('_', ' ').ToLower() + ": " + Field(c, f))));
                historyList.Items.Clear();
                if (c != null) lock (c.History) historyList.Items.AddRange(c.History.ToArray());
            }
        }

        private static string Field(Contact c, string name) => c.ContactFields["TBL_CONTACT." + name, true] as string ?? "";

        // Redraws the menu bar and toolbars from the command bars whenever one of them changed.
        private void DrawCommandBars(object sender, EventArgs e)
        {
            if (drawnVersion == CommandBarControl.Version) return;
            drawnVersion = CommandBarControl.Version;
            menuBar.Items.Clear();
            foreach (CommandBarControl menu in BarControls("Connected Menus"))
            {
                var item = new ToolStripMenuItem(menu.Text);
                lock (menu.SubItems)
                    foreach (CommandBarControl sub in menu.SubItems)
                        item.DropDownItems.Add(new ToolStripMenuItem(sub.Text, Picture(sub), (s, a) => RunCommand(sub.Urn)) { ToolTipText = sub.ToolTip, Tag = sub.Urn });
                menuBar.Items.Add(item);
            }
            Draw(mainToolbar, "ACT! Toolbar");
            Draw(listToolbar, "Contact List Toolbar");
            Draw(detailToolbar, "Contact Detail Toolbar");
        }

        private void Draw(ToolStrip toolbar, string name)
        {
            toolbar.Items.Clear();
            foreach (CommandBarControl c in BarControls(name))
                toolbar.Items.Add(new ToolStripButton(c.Text, Picture(c), (s, a) => RunCommand(c.Urn)) { ToolTipText = c.ToolTip, Tag = c.Urn, DisplayStyle = ToolStripItemDisplayStyle.ImageAndText });
        }

        private CommandBarControl[] BarControls(string bar)
        {
            List<CommandBarControl> controls = Explorer.CommandBarCollection[bar].ControlCollection.Controls;
            lock (controls) return controls.ToArray();
        }

        private static Image Picture(CommandBarControl control)
        {
            var button = control as CommandBarButton;
            if (button == null) return null;
            return button.SmallImage ?? button.Icon?.ToBitmap();
        }
    }
}
