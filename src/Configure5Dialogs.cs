/*
 * A modal settings dialog bound to one ServerHandler. The constructor subscribes to the handler's
 * LoginStatusUpdate event and paints the current logon state; InitializeFields copies stored
 * settings into the tabs, and btnOK_Click writes them back and picks the DialogResult. Status
 * messages may arrive on another thread: StatusUpdateHere marshals them to the UI thread, and
 * StatusUpdateMessageQueue derives from the message text and client.LoggedIn which logon controls
 * are usable and what the Log In/Log Out button says. The diagnostics tab rebuilds a formatted
 * report from identity, host, logon or event-log data and can save it as RTF.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Drawing;

namespace ADXAddIn8x8
{
    public class Configure5Dialogs : Form   
    {
        /// <summary>
        /// CRLF line break and a three-space indent, used when appending text to the diagnostics
        /// report.
        /// </summary>
        const string newline = "\r\n";
        const string tab = "   ";

        /// <summary>
        /// The handler whose settings and logon state this dialog reads and writes; it is set once
        /// in the constructor.
        /// </summary>
        ServerHandler client;

        public Configure5Dialogs(ServerHandler client)
        {
            // Must run first: the controls are null until it returns, and StatusUpdateHere below
            // writes to them.
            InitializeComponent();
            this.client = client;
            // From here on the handler calls StatusUpdateHere on each status change, possibly from
            // a non-UI thread.
            client.LoginStatusUpdate += StatusUpdateHere;
            // A null message means no sign-in step is in progress, so the status text is chosen
            // from client.LoggedIn.
            StatusUpdateHere(null);
        }

        /// <summary>
        /// Refills the logon fields from the handler. It is called again after the unlock toggle,
        /// which also resets the text boxes to the stored credentials.
        /// </summary>
        private void InitializeLogonTab()
        {
            txtCRMUsername.Text = client.CRMUsername;
            txtCRMPassword.Text = client.CRMPassword;
            lblNetwork.Visible = client.Unlocked;
            // The enum value is used directly as the item index, so it must lie between 0 and 2
            // for the three items (Production, Pilot, Lab), or setting SelectedIndex throws.
            cbxNetwork.SelectedIndex = (int)client.Network;
            cbxNetwork.Visible = client.Unlocked;
        }

        /// <summary>
        /// Copies every stored setting into the controls. The constructor does not call this, so
        /// fields keep their designer defaults until it runs.
        /// </summary>
        public void InitializeFields()
        {
            tabConfigureControl.SelectedIndex = 0;       //first tab selected (logon panel)
            InitializeLogonTab();
            checkboxKnownContact.Checked = client.DisplayKnownContact;
            checkboxUnknownContact.Checked = client.DisplayUnknownContact;
            checkboxCallSummary.Checked = client.DisplayCallSummary;
            // The call-summary option is hidden unless the host name equals one specific value,
            // but btnOK_Click still writes its checked state back.
            if (UtilityClass.HostApplicationName != "ACT!")
            {
                checkboxCallSummary.Visible = false;
            }
            // LogLevel is used as an index into the three log-level items, so it must be 0 to 2.
            cbxLogingLevel.SelectedIndex = client.LogLevel;
            // The stored flag is inverted: 0 means the button is shown. For example, ShowButton 1
            // leaves the box unchecked, and btnOK_Click maps it back.
            checkboxShowButton.Checked = (client.ShowButton == 0);
            // NumericUpDown throws if the value falls outside its range of 0 to 60.
            upDownConnection.Value = client.ConnectionInterval;

            //Diagnostic Report
            cbxReportType.SelectedIndex = 0;

            //Advanced Info
            txtCurrentUser.Text = WindowsIdentity.GetCurrent().Name;
            txtOSName.Text = UtilityClass.GetOSName();
            txtHostApplication.Text = UtilityClass.HostApplicationName + " " + UtilityClass.GetOutlookVersionOnHost();
            // Joins version and build with a dot; a version of 2.1 and a build of 34 display as
            // 2.1.34.
            txtPluginVersion.Text = UtilityClass.GetPluginVersion() + "." + UtilityClass.GetPluginBuild();
        }

        private void StatusUpdateHere(string sMsg)
        {
            // A closed dialog may have no window to marshal to (Mono destroys it on close); its
            // controls are then set directly.
            if (this.InvokeRequired && this.IsHandleCreated)
            {
                // Invoke is synchronous, so the raising thread waits until the controls are
                // updated.
                StatusUpdateHandler h = new StatusUpdateHandler(StatusUpdateMessageQueue);
                this.Invoke(h, sMsg);
            }
            else
            {
                // Runs on the current thread, either because it already is the UI thread or
                // because there is no window handle to marshal to.
                StatusUpdateMessageQueue(sMsg);
            }
        }

        /// <summary>
        /// Despite its name, nothing is queued: one message is applied to the controls immediately.
        /// </summary>
        private void StatusUpdateMessageQueue(string sMsg)
        {
            bool IsLoggedIn = client.LoggedIn;
            // These are the two messages the client raises during sign-in. Any other text is
            // treated as a settled state and unlocks the fields.
            bool IsLoggingIn = Messages.Configuration.logonInProgress.Equals(sMsg) || Messages.Configuration.chooseExtension.Equals(sMsg);
            // Three outcomes. While signing in, the fields and the button are disabled. Logged in
            // and settled, the fields are disabled and the button is enabled as Log Out. Logged
            // out and settled, everything is enabled and the button reads Log In.
            bool IsControlEditable = !IsLoggingIn && !IsLoggedIn;
            bool IsLogLogoutEnabled = !IsLoggingIn ? IsLoggedIn : false;
            btnLoginLogout.Enabled = IsLogLogoutEnabled ? true : IsControlEditable;
            // btnLoginLogout_Click branches on this exact caption, so the two strings must stay in
            // step with it.
            btnLoginLogout.Text = IsLogLogoutEnabled ? "Log Out" : "Log In";
            txtCRMUsername.Enabled = IsControlEditable;
            txtCRMPassword.Enabled = IsControlEditable;
            cbxNetwork.Enabled = IsControlEditable;
            // The marquee shows only for the logon-in-progress message. It stays hidden while an
            // extension is being chosen, even though the fields stay locked.
            toolStripProgressBar1.Visible = Messages.Configuration.chooseExtension.Equals(sMsg) ? false : IsLoggingIn;
            // The null substitution happens after the flags are computed, so null counts as a
            // settled state.
            if (sMsg == null) sMsg = client.LoggedIn ? Messages.Configuration.logonOK : Messages.Configuration.notLoggedOn;
            // Only the plain logon-OK text gets the extension appended. An already suffixed
            // message would not match.
            if (sMsg == Messages.Configuration.logonOK) sMsg += " to extension " + client.PhoneExtension;
            txtShowStatus.Text = sMsg;
        }

        /// <summary>
        /// Bound to the username box's Leave event in InitializeComponent.
        /// </summary>
        private void txtCRMUserame_Leave(Object sender, System.EventArgs e)
        {
            // Cut off any leading or trailing whitespace from the user name.
            txtCRMUsername.Text = txtCRMUsername.Text.Trim();
        }

        /// <summary>
        /// True only for one fixed username and password pair. The username is compared after
        /// trimming, the password exactly as typed.
        /// </summary>
        bool unlockCodeEntered()
        {
            return txtCRMUsername.Text.Trim() == "!**88!**" && txtCRMPassword.Text == "admin123";
        }

        void toggleUnlock() 
        {
            // The same input unlocks or locks again, depending on the current flag.
            client.Unlocked = !client.Unlocked;
            // The network is reset to Production in both directions, so a lab or pilot selection
            // never outlives a lock.
            client.Network = NetworkType.Production; 
        }

        private void login()
        {
            // The unlock pair is handled first, so it is never sent as credentials and never hits
            // the empty-field checks.
            if (unlockCodeEntered())
            {
                toggleUnlock();
                // Shows or hides the network selector to match the new flag, and replaces the
                // typed pair with the stored credentials.
                InitializeLogonTab();
                return;
            }

            // Each empty-field check shows a warning, puts focus on that field and aborts before
            // the session is touched.
            if (txtCRMUsername.Text.Length == 0)
            {
                MessageBox.Show("Username is not set.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtCRMUsername.Focus();
                return;
            }

            if (txtCRMPassword.Text.Length == 0)
            {
                MessageBox.Show("Password is not set.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtCRMPassword.Focus();
                return;
            }

            // Any running session is stopped before the credentials change. The sign-in result
            // arrives later through LoginStatusUpdate, not as a return value.
            client.StopConversation();
            client.CRMUsername = txtCRMUsername.Text;
            client.CRMPassword = txtCRMPassword.Text;
            // The network choice is taken only while unlocked; otherwise the handler's current
            // network stays as it is.
            if (client.Unlocked)
                client.Network = (NetworkType)cbxNetwork.SelectedIndex;

            client.StartConversation();
        }

        private void logout()
        {
            client.StopConversation();
            // The not-logged-on text is not a sign-in message, so the fields unlock. The button
            // caption then depends on client.LoggedIn after StopConversation.
            StatusUpdateHere(Messages.Configuration.notLoggedOn);
            Logger.Info("User logged out");
        }

        private void btnLoginLogout_Click(Object sender, System.EventArgs e)
        {
            // The caption set by StatusUpdateMessageQueue selects the action.
            if (btnLoginLogout.Text == "Log In")
                login();
            else
                logout();
        }

        #region "Diagnostic Report"
        //These functions are for outputing information to the 'TextBox' control.
        private void CheckDialingPropertyRegistrySetting()
        {
            //Clear once
            rtbDiagInfo.Text = "";

            //Add current user information
            rtbDiagInfo.SelectionFont = new Font("Verdana", 10, FontStyle.Underline | System.Drawing.FontStyle.Bold);
            // Each section sets SelectionFont and SelectionColor before AppendText, so the
            // appended text takes that style: headings black, bold and underlined at 10pt, values
            // green and bold at 9pt.
            rtbDiagInfo.SelectionColor = Color.Black;
            rtbDiagInfo.AppendText("Current User");
            rtbDiagInfo.AppendText(newline);
            rtbDiagInfo.SelectionFont = new Font("Verdana", 9, System.Drawing.FontStyle.Bold);
            rtbDiagInfo.SelectionColor = Color.Green;
            WindowsIdentity loggedUser = WindowsIdentity.GetCurrent();
            rtbDiagInfo.AppendText(tab + loggedUser.Name + newline);
            rtbDiagInfo.AppendText(newline);

            //Add host application information
            rtbDiagInfo.SelectionFont = new Font("Verdana", 10, FontStyle.Underline | System.Drawing.FontStyle.Bold);
            rtbDiagInfo.SelectionColor = Color.Black;
            rtbDiagInfo.AppendText("Host Application");
            rtbDiagInfo.AppendText(newline);
            rtbDiagInfo.SelectionFont = new Font("Verdana", 9, System.Drawing.FontStyle.Bold);
            rtbDiagInfo.SelectionColor = Color.Green;
            // Despite the method's name, no registry is read; this section only reports the host
            // name and version.
            rtbDiagInfo.AppendText(tab + UtilityClass.HostApplicationName + " " + UtilityClass.GetOutlookVersionOnHost() + newline);
            rtbDiagInfo.AppendText(newline);
        }

        /// <summary>
        /// Verify if user is signed 
        /// </summary>
        private void CheckLogonStatus()
        {
            // Appends after the sections already written without clearing, so the order of calls
            // in OutputActiveDialingPropertyInfo fixes the report layout.
            rtbDiagInfo.SelectionFont = new Font("Verdana", 10, FontStyle.Underline | System.Drawing.FontStyle.Bold);
            rtbDiagInfo.SelectionColor = Color.Black;
            rtbDiagInfo.AppendText("Logon Status");
            rtbDiagInfo.AppendText(newline);
            if (client.LoggedIn)
            {
                rtbDiagInfo.SelectionFont = new Font("Verdana", 9, System.Drawing.FontStyle.Bold);
                rtbDiagInfo.SelectionColor = Color.Green;
                // Green when logged in, red otherwise.
                rtbDiagInfo.AppendText(tab + "You are already logged on to iPBX.\r\n");
            }
            else
            {
                rtbDiagInfo.SelectionFont = new Font("Verdana", 9, System.Drawing.FontStyle.Bold);
                rtbDiagInfo.SelectionColor = Color.Red;
                rtbDiagInfo.AppendText(tab + "You are not logged on to iPBX yet.\r\n");
                rtbDiagInfo.SelectionFont = new Font("Verdana", 9, System.Drawing.FontStyle.Bold);
            }
        }
        /// <summary>
        /// Outputs dialing property information for user.
        /// </summary>
        private void OutputActiveDialingPropertyInfo()
        {
            try
            {
                // If either step throws, the exception is logged and the partly built report stays
                // in the box.
                CheckDialingPropertyRegistrySetting();
                CheckLogonStatus();  
            }
            catch (Exception e)
            {
                Logger.Error(e);                
            }

        }//end OutputActiveDialingPropertyInfo

        /// <summary>
        /// Reads the Event log and outputs every log entry whose source is our plugins name
        /// </summary>
        private void LoadEventLog()
        {
            // The caller has already cleared the box, so a null list leaves the report empty.
            EventLogEntryCollection entryList = Logger.EventList;
            if (entryList == null)
                return;

            rtbDiagInfo.Text = "";
            foreach (EventLogEntry entry in entryList)
            {
                // Only entries whose source equals the plugin name are shown; all others are
                // skipped.
                if (entry.Source.Equals(UtilityClass.PluginName))
                {
                    rtbDiagInfo.SelectionFont = new Font("Verdana", 8, System.Drawing.FontStyle.Bold);
                    rtbDiagInfo.SelectionColor = Color.Black;
                    // Date and time use the current culture's long formats.
                    rtbDiagInfo.AppendText("Event Time Stamp: " + entry.TimeWritten.ToLongDateString() + " " + entry.TimeWritten.ToLongTimeString());
                    rtbDiagInfo.AppendText(newline);
                    rtbDiagInfo.AppendText(newline);
                    // Information entries are green; every other entry type is red.
                    Color color = entry.EntryType.Equals(EventLogEntryType.Information) ? Color.Green : Color.Red;
                    rtbDiagInfo.SelectionFont = new Font("Verdana", 8, System.Drawing.FontStyle.Bold);
                    rtbDiagInfo.SelectionColor = color;
                    rtbDiagInfo.AppendText("Type: " + entry.EntryType.ToString());
                    rtbDiagInfo.AppendText(newline);
                    rtbDiagInfo.SelectionFont = new Font("Verdana", 8, System.Drawing.FontStyle.Bold);
                    rtbDiagInfo.SelectionColor = color;
                    rtbDiagInfo.AppendText("Event: " + entry.Message);
                    rtbDiagInfo.AppendText(newline);
                    rtbDiagInfo.AppendText(newline);
                }
            }
        }

        /// <summary>
        /// Reads the Event log and outputs any log entry whose source is our plugins name and whose 
        /// entry type is 'Error'
        /// </summary>
        private void LoadErrorLog()
        {
            EventLogEntryCollection entryList = Logger.EventList;
            if (entryList == null)
                return;

            //Set text to null
            rtbDiagInfo.Text = "";
            foreach (EventLogEntry entry in entryList)
            {
                // Error entries from the plugin's own source only, always in red.
                if (entry.Source.Equals(UtilityClass.PluginName) && entry.EntryType.Equals(EventLogEntryType.Error))
                {
                    rtbDiagInfo.SelectionFont = new Font("Verdana", 8, System.Drawing.FontStyle.Bold);
                    rtbDiagInfo.SelectionColor = Color.Black;
                    rtbDiagInfo.AppendText("Event Time Stamp: " + entry.TimeWritten.ToLongDateString() + " " + entry.TimeWritten.ToLongTimeString());
                    rtbDiagInfo.AppendText(newline);
                    rtbDiagInfo.AppendText(newline);
                    rtbDiagInfo.SelectionFont = new Font("Verdana", 8, System.Drawing.FontStyle.Bold);
                    rtbDiagInfo.SelectionColor = Color.Red;
                    rtbDiagInfo.AppendText("Event: " + entry.Message);
                    rtbDiagInfo.AppendText(newline);
                    rtbDiagInfo.AppendText(newline);
                }
            }
        }

        private void cbxReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Index 0 builds the user/host/logon report, 1 all plugin events, 2 plugin errors
                // only. Any other index, such as -1, leaves the box unchanged.
                switch (cbxReportType.SelectedIndex)
                {
                    case 0: rtbDiagInfo.Clear(); OutputActiveDialingPropertyInfo(); break;
                    case 1: rtbDiagInfo.Clear(); LoadEventLog(); break;
                    case 2: rtbDiagInfo.Clear(); LoadErrorLog(); break;
                }
            }
            catch (Exception ex)
            {
                // Report failures are logged as warnings and not shown to the user.
                Logger.Warn(ex);                
            }
        }

        private void btnSaveReport_Click(object sender, EventArgs e)
        {
            // An empty report is refused with a message instead of opening the save dialog.
            if (rtbDiagInfo.Text.Length > 0)
            {
                try
                {
                    if (saveReportToFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        string pathToFileWhereTheReportWillBeSaved = saveReportToFileDialog.FileName;
                        // The check is case-sensitive: "log.txt" becomes "log.txt.rtf" and
                        // "report.RTF" becomes "report.RTF.rtf".
                        if (!(pathToFileWhereTheReportWillBeSaved.EndsWith(".rtf")))
                        {
                            pathToFileWhereTheReportWillBeSaved += ".rtf";
                        }
                        // SaveFile with a path writes the contents in RTF format, keeping the
                        // fonts and colours.
                        rtbDiagInfo.SaveFile(pathToFileWhereTheReportWillBeSaved);
                        MessageBox.Show("Report saved to\n" + pathToFileWhereTheReportWillBeSaved, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Warn(ex);
                    // A failure is logged and also shown to the user with the exception text.
                    MessageBox.Show("The report was not saved.\n" + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show("The current report is empty.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        #endregion

        private void btnOK_Click(Object sender, System.EventArgs e)
        {
            // When the unlock pair is entered, it toggles the flag and leaves the stored
            // credentials as they were. Otherwise the boxes are saved as credentials, even when
            // empty.
            if (unlockCodeEntered())
                toggleUnlock();

            else
            {
                client.CRMUsername = txtCRMUsername.Text;
                client.CRMPassword = txtCRMPassword.Text;
            }

            // Read after any toggle above, so the flag's new value decides whether the combo is
            // applied.
            if (client.Unlocked)
                client.Network = (NetworkType)cbxNetwork.SelectedIndex;

            client.DisplayKnownContact = checkboxKnownContact.Checked;
            client.DisplayUnknownContact = checkboxUnknownContact.Checked;
            client.DisplayCallSummary = checkboxCallSummary.Checked;
            client.LogLevel = cbxLogingLevel.SelectedIndex;

            // The old value is kept to detect a change, which needs a host restart to take effect.
            int oldShowButtonSetting = client.ShowButton;
            // Checked stores 0 and unchecked stores 1, the inverse of InitializeFields.
            client.ShowButton = checkboxShowButton.Checked ? 0 : 1;

            // Converts the decimal control value to whole minutes, 0 to 60.
            client.ConnectionInterval = (int)upDownConnection.Value;

            if (oldShowButtonSetting != client.ShowButton)
            {
                Logger.Info("Show Call Button setting changed, new setting is " + (client.ShowButton == 0 ? "Yes" : "No"));
                if (MessageBox.Show("You've changed the Show Call Button setting.\n"
                    + "You must restart " + UtilityClass.HostApplicationName + " for this to take effect.\n\n"
                    + "Do you want to close " + UtilityClass.HostApplicationName + " now?",
                    this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Abort tells the caller that the user asked to close the host now. All
                    // settings have already been written to the handler.
                    DialogResult = DialogResult.Abort;
                    return;
                }
            }

            // Setting DialogResult on a modal form closes it and returns OK to ShowDialog.
            DialogResult = DialogResult.OK;
        }

        private void buttonSaveLog_Click(object sender, EventArgs e)
        {
            if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
                new SaveDelegate(Logger.Save).BeginInvoke(saveFileDialog1.OpenFile(), null, null);
        }

        #region Windows Generated Code

        private System.Windows.Forms.ToolTip toolTipAcessCode;
        private System.Windows.Forms.TabControl tabConfigureControl;
        private System.Windows.Forms.TabPage tabLogon;
        private System.Windows.Forms.TabPage tabAdvanced;
        private System.Windows.Forms.TabPage tabAbout;
        private System.Windows.Forms.TabPage tabDiagnosticReport;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblLogingLevel;
        private System.Windows.Forms.ComboBox cbxLogingLevel;
        private System.Windows.Forms.Label lblReportType;
        private System.Windows.Forms.ComboBox cbxReportType;
        /// <summary>
        /// Read-only rich text target for all diagnostics reports; its formatting is saved along
        /// with the text.
        /// </summary>
        private System.Windows.Forms.RichTextBox rtbDiagInfo;
        private System.Windows.Forms.SaveFileDialog saveReportToFileDialog;
        private System.Windows.Forms.TextBox txtPluginVersion;
        private System.Windows.Forms.Label lblPluginVersion;
        private System.Windows.Forms.TextBox txtHostApplication;
        private System.Windows.Forms.Label lblHostApplication;
        private System.Windows.Forms.TextBox txtOSName;
        private System.Windows.Forms.Label lblOSName;
        private System.Windows.Forms.TextBox txtCurrentUser;
        private System.Windows.Forms.Label lblCurrentUser;
        private System.Windows.Forms.Button btnSaveReport;
        private System.Windows.Forms.TabPage tabCalls;
        private System.Windows.Forms.CheckBox checkboxUnknownContact;
        private System.Windows.Forms.CheckBox checkboxKnownContact;
        private System.Windows.Forms.Label lblConnection2;
        private System.Windows.Forms.Label lblConnection1;
        /// <summary>
        /// Connection check interval in minutes; the designer sets a range of 0 to 60 and a default
        /// of 5.
        /// </summary>
        private System.Windows.Forms.NumericUpDown upDownConnection;
        private System.Windows.Forms.CheckBox checkboxCallSummary;
        private System.Windows.Forms.Label lblCRMUsername;
        private System.Windows.Forms.TextBox txtCRMUsername;
        private System.Windows.Forms.Label lblCRMPassword;
        private System.Windows.Forms.TextBox txtCRMPassword;
        private System.Windows.Forms.Label lblNetwork;
        private System.Windows.Forms.ComboBox cbxNetwork;
        private System.Windows.Forms.StatusStrip statusStrip1;
        /// <summary>
        /// Status label whose text StatusUpdateMessageQueue sets on each status change.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel txtShowStatus;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.CheckBox checkboxShowButton;
        private System.Windows.Forms.Button btnLoginLogout;
        private System.Windows.Forms.Button buttonSaveLog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components registered in the container, such as the tooltip, are disposed only on an
            // explicit dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base form always gets to release its own window resources.
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Configure5Dialogs));
            this.toolTipAcessCode = new System.Windows.Forms.ToolTip(this.components);
            this.btnSaveReport = new System.Windows.Forms.Button();
            this.tabConfigureControl = new System.Windows.Forms.TabControl();
            this.tabLogon = new System.Windows.Forms.TabPage();
            this.btnLoginLogout = new System.Windows.Forms.Button();
            this.lblNetwork = new System.Windows.Forms.Label();
            this.cbxNetwork = new System.Windows.Forms.ComboBox();
            this.lblCRMPassword = new System.Windows.Forms.Label();
            this.txtCRMPassword = new System.Windows.Forms.TextBox();
            this.lblCRMUsername = new System.Windows.Forms.Label();
            this.txtCRMUsername = new System.Windows.Forms.TextBox();
            this.tabCalls = new System.Windows.Forms.TabPage();
            this.checkboxCallSummary = new System.Windows.Forms.CheckBox();
            this.checkboxUnknownContact = new System.Windows.Forms.CheckBox();
            this.checkboxKnownContact = new System.Windows.Forms.CheckBox();
            this.tabAdvanced = new System.Windows.Forms.TabPage();
            this.buttonSaveLog = new System.Windows.Forms.Button();
            this.checkboxShowButton = new System.Windows.Forms.CheckBox();
            this.lblConnection2 = new System.Windows.Forms.Label();
            this.lblConnection1 = new System.Windows.Forms.Label();
            this.upDownConnection = new System.Windows.Forms.NumericUpDown();
            this.lblLogingLevel = new System.Windows.Forms.Label();
            this.cbxLogingLevel = new System.Windows.Forms.ComboBox();
            this.tabAbout = new System.Windows.Forms.TabPage();
            this.txtPluginVersion = new System.Windows.Forms.TextBox();
            this.lblPluginVersion = new System.Windows.Forms.Label();
            this.txtHostApplication = new System.Windows.Forms.TextBox();
            this.lblHostApplication = new System.Windows.Forms.Label();
            this.txtOSName = new System.Windows.Forms.TextBox();
            this.lblOSName = new System.Windows.Forms.Label();
            this.txtCurrentUser = new System.Windows.Forms.TextBox();
            this.lblCurrentUser = new System.Windows.Forms.Label();
            this.tabDiagnosticReport = new System.Windows.Forms.TabPage();
            this.lblReportType = new System.Windows.Forms.Label();
            this.cbxReportType = new System.Windows.Forms.ComboBox();
            this.rtbDiagInfo = new System.Windows.Forms.RichTextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.saveReportToFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.txtShowStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.btnOK = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.tabConfigureControl.SuspendLayout();
            this.tabLogon.SuspendLayout();
            this.tabCalls.SuspendLayout();
            this.tabAdvanced.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upDownConnection)).BeginInit();
            this.tabAbout.SuspendLayout();
            this.tabDiagnosticReport.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSaveReport
            // 
            this.btnSaveReport.Location = new System.Drawing.Point(193, 8);
            this.btnSaveReport.Name = "btnSaveReport";
            this.btnSaveReport.Size = new System.Drawing.Size(41, 23);
            this.btnSaveReport.TabIndex = 2;
            this.btnSaveReport.Text = "Save";
            this.toolTipAcessCode.SetToolTip(this.btnSaveReport, "Save selected report to file");
            this.btnSaveReport.UseVisualStyleBackColor = true;
            this.btnSaveReport.Click += new System.EventHandler(this.btnSaveReport_Click);
            // 
            // tabConfigureControl
            // 
            this.tabConfigureControl.Controls.Add(this.tabLogon);
            this.tabConfigureControl.Controls.Add(this.tabCalls);
            this.tabConfigureControl.Controls.Add(this.tabAdvanced);
            this.tabConfigureControl.Controls.Add(this.tabAbout);
            this.tabConfigureControl.Controls.Add(this.tabDiagnosticReport);
            this.tabConfigureControl.Location = new System.Drawing.Point(8, 7);
            this.tabConfigureControl.Name = "tabConfigureControl";
            this.tabConfigureControl.SelectedIndex = 0;
            this.tabConfigureControl.Size = new System.Drawing.Size(281, 171);
            this.tabConfigureControl.TabIndex = 0;
            // 
            // tabLogon
            // 
            this.tabLogon.Controls.Add(this.btnLoginLogout);
            this.tabLogon.Controls.Add(this.lblNetwork);
            this.tabLogon.Controls.Add(this.cbxNetwork);
            this.tabLogon.Controls.Add(this.lblCRMPassword);
            this.tabLogon.Controls.Add(this.txtCRMPassword);
            this.tabLogon.Controls.Add(this.lblCRMUsername);
            this.tabLogon.Controls.Add(this.txtCRMUsername);
            this.tabLogon.Location = new System.Drawing.Point(4, 22);
            this.tabLogon.Name = "tabLogon";
            this.tabLogon.Padding = new System.Windows.Forms.Padding(3);
            this.tabLogon.Size = new System.Drawing.Size(273, 145);
            this.tabLogon.TabIndex = 0;
            this.tabLogon.Text = "Login";
            this.tabLogon.UseVisualStyleBackColor = true;
            // 
            // btnLoginLogout
            // 
            this.btnLoginLogout.Location = new System.Drawing.Point(91, 102);
            this.btnLoginLogout.Name = "btnLoginLogout";
            this.btnLoginLogout.Size = new System.Drawing.Size(75, 23);
            this.btnLoginLogout.TabIndex = 4;
            this.btnLoginLogout.Text = "Log In";
            this.btnLoginLogout.UseVisualStyleBackColor = true;
            this.btnLoginLogout.Click += new System.EventHandler(this.btnLoginLogout_Click);
            // 
            // lblNetwork
            // 
            this.lblNetwork.AutoSize = true;
            this.lblNetwork.Location = new System.Drawing.Point(35, 78);
            this.lblNetwork.Name = "lblNetwork";
            this.lblNetwork.Size = new System.Drawing.Size(50, 13);
            this.lblNetwork.TabIndex = 18;
            this.lblNetwork.Text = "Network:";
            this.lblNetwork.Visible = false;
            // 
            // cbxNetwork
            // 
            this.cbxNetwork.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxNetwork.FormattingEnabled = true;
            this.cbxNetwork.Items.AddRange(new object[] {
            "Production",
            "Pilot",
            "Lab"});
            this.cbxNetwork.Location = new System.Drawing.Point(91, 75);
            this.cbxNetwork.Name = "cbxNetwork";
            this.cbxNetwork.Size = new System.Drawing.Size(154, 21);
            this.cbxNetwork.TabIndex = 3;
            this.cbxNetwork.Visible = false;
            // 
            // lblCRMPassword
            // 
            this.lblCRMPassword.AutoSize = true;
            this.lblCRMPassword.Location = new System.Drawing.Point(29, 49);
            this.lblCRMPassword.Name = "lblCRMPassword";
            this.lblCRMPassword.Size = new System.Drawing.Size(56, 13);
            this.lblCRMPassword.TabIndex = 15;
            this.lblCRMPassword.Text = "Password:";
            // 
            // txtCRMPassword
            // 
            this.txtCRMPassword.Location = new System.Drawing.Point(91, 46);
            this.txtCRMPassword.MaxLength = 20;
            this.txtCRMPassword.Name = "txtCRMPassword";
            this.txtCRMPassword.Size = new System.Drawing.Size(154, 20);
            this.txtCRMPassword.TabIndex = 2;
            this.txtCRMPassword.UseSystemPasswordChar = true;
            // 
            // lblCRMUsername
            // 
            this.lblCRMUsername.AutoSize = true;
            this.lblCRMUsername.Location = new System.Drawing.Point(27, 20);
            this.lblCRMUsername.Name = "lblCRMUsername";
            this.lblCRMUsername.Size = new System.Drawing.Size(58, 13);
            this.lblCRMUsername.TabIndex = 14;
            this.lblCRMUsername.Text = "Username:";
            // 
            // txtCRMUsername
            // 
            this.txtCRMUsername.Location = new System.Drawing.Point(91, 17);
            this.txtCRMUsername.Name = "txtCRMUsername";
            this.txtCRMUsername.Size = new System.Drawing.Size(154, 20);
            this.txtCRMUsername.TabIndex = 1;
            this.txtCRMUsername.Leave += new System.EventHandler(this.txtCRMUserame_Leave);
            // 
            // tabCalls
            // 
            this.tabCalls.Controls.Add(this.checkboxCallSummary);
            this.tabCalls.Controls.Add(this.checkboxUnknownContact);
            this.tabCalls.Controls.Add(this.checkboxKnownContact);
            this.tabCalls.Location = new System.Drawing.Point(4, 22);
            this.tabCalls.Name = "tabCalls";
            this.tabCalls.Padding = new System.Windows.Forms.Padding(3);
            this.tabCalls.Size = new System.Drawing.Size(273, 145);
            this.tabCalls.TabIndex = 4;
            this.tabCalls.Text = "Calls";
            this.tabCalls.UseVisualStyleBackColor = true;
            // 
            // checkboxCallSummary
            // 
            this.checkboxCallSummary.AutoSize = true;
            this.checkboxCallSummary.Location = new System.Drawing.Point(10, 94);
            this.checkboxCallSummary.Name = "checkboxCallSummary";
            this.checkboxCallSummary.Size = new System.Drawing.Size(209, 17);
            this.checkboxCallSummary.TabIndex = 3;
            this.checkboxCallSummary.Text = "Display summary after call is completed";
            this.checkboxCallSummary.UseVisualStyleBackColor = true;
            // 
            // checkboxUnknownContact
            // 
            this.checkboxUnknownContact.AutoSize = true;
            this.checkboxUnknownContact.Location = new System.Drawing.Point(10, 64);
            this.checkboxUnknownContact.Name = "checkboxUnknownContact";
            this.checkboxUnknownContact.Size = new System.Drawing.Size(253, 17);
            this.checkboxUnknownContact.TabIndex = 2;
            this.checkboxUnknownContact.Text = "Display option to add inbound caller, if not found";
            this.checkboxUnknownContact.UseVisualStyleBackColor = true;
            // 
            // checkboxKnownContact
            // 
            this.checkboxKnownContact.AutoSize = true;
            this.checkboxKnownContact.Location = new System.Drawing.Point(10, 34);
            this.checkboxKnownContact.Name = "checkboxKnownContact";
            this.checkboxKnownContact.Size = new System.Drawing.Size(252, 17);
            this.checkboxKnownContact.TabIndex = 1;
            this.checkboxKnownContact.Text = "Display contact detail for inbound caller, if found";
            this.checkboxKnownContact.UseVisualStyleBackColor = true;
            // 
            // tabAdvanced
            // 
            this.tabAdvanced.Controls.Add(this.buttonSaveLog);
            this.tabAdvanced.Controls.Add(this.checkboxShowButton);
            this.tabAdvanced.Controls.Add(this.lblConnection2);
            this.tabAdvanced.Controls.Add(this.lblConnection1);
            this.tabAdvanced.Controls.Add(this.upDownConnection);
            this.tabAdvanced.Controls.Add(this.lblLogingLevel);
            this.tabAdvanced.Controls.Add(this.cbxLogingLevel);
            this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabAdvanced.Name = "tabAdvanced";
            this.tabAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.tabAdvanced.Size = new System.Drawing.Size(273, 145);
            this.tabAdvanced.TabIndex = 3;
            this.tabAdvanced.Text = "Advanced";
            this.tabAdvanced.UseVisualStyleBackColor = true;
            // 
            // buttonSaveLog
            // 
            this.buttonSaveLog.Location = new System.Drawing.Point(6, 106);
            this.buttonSaveLog.Name = "buttonSaveLog";
            this.buttonSaveLog.Size = new System.Drawing.Size(75, 23);
            this.buttonSaveLog.TabIndex = 4;
            this.buttonSaveLog.Text = "Save Log...";
            this.buttonSaveLog.UseVisualStyleBackColor = true;
            this.buttonSaveLog.Click += new System.EventHandler(this.buttonSaveLog_Click);
            // 
            // checkboxShowButton
            // 
            this.checkboxShowButton.AutoSize = true;
            this.checkboxShowButton.Location = new System.Drawing.Point(9, 12);
            this.checkboxShowButton.Name = "checkboxShowButton";
            this.checkboxShowButton.Size = new System.Drawing.Size(105, 17);
            this.checkboxShowButton.TabIndex = 1;
            this.checkboxShowButton.Text = "Show call button";
            this.checkboxShowButton.UseVisualStyleBackColor = true;
            // 
            // lblConnection2
            // 
            this.lblConnection2.AutoSize = true;
            this.lblConnection2.Location = new System.Drawing.Point(186, 42);
            this.lblConnection2.Name = "lblConnection2";
            this.lblConnection2.Size = new System.Drawing.Size(43, 13);
            this.lblConnection2.TabIndex = 18;
            this.lblConnection2.Text = "minutes";
            // 
            // lblConnection1
            // 
            this.lblConnection1.AutoSize = true;
            this.lblConnection1.Location = new System.Drawing.Point(6, 42);
            this.lblConnection1.Name = "lblConnection1";
            this.lblConnection1.Size = new System.Drawing.Size(123, 13);
            this.lblConnection1.TabIndex = 17;
            this.lblConnection1.Text = "Check connection every";
            // 
            // upDownConnection
            // 
            this.upDownConnection.Location = new System.Drawing.Point(135, 38);
            this.upDownConnection.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.upDownConnection.Name = "upDownConnection";
            this.upDownConnection.Size = new System.Drawing.Size(45, 20);
            this.upDownConnection.TabIndex = 2;
            this.upDownConnection.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // lblLogingLevel
            // 
            this.lblLogingLevel.AutoSize = true;
            this.lblLogingLevel.Location = new System.Drawing.Point(6, 78);
            this.lblLogingLevel.Name = "lblLogingLevel";
            this.lblLogingLevel.Size = new System.Drawing.Size(53, 13);
            this.lblLogingLevel.TabIndex = 11;
            this.lblLogingLevel.Text = "Log level:";
            // 
            // cbxLogingLevel
            // 
            this.cbxLogingLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxLogingLevel.FormattingEnabled = true;
            this.cbxLogingLevel.Items.AddRange(new object[] {
            "Low (errors only)",
            "Medium (errors and warnings)",
            "High (errors, warnings, and info)"});
            this.cbxLogingLevel.Location = new System.Drawing.Point(65, 75);
            this.cbxLogingLevel.Name = "cbxLogingLevel";
            this.cbxLogingLevel.Size = new System.Drawing.Size(178, 21);
            this.cbxLogingLevel.TabIndex = 3;
            // 
            // tabAbout
            // 
            this.tabAbout.Controls.Add(this.txtPluginVersion);
            this.tabAbout.Controls.Add(this.lblPluginVersion);
            this.tabAbout.Controls.Add(this.txtHostApplication);
            this.tabAbout.Controls.Add(this.lblHostApplication);
            this.tabAbout.Controls.Add(this.txtOSName);
            this.tabAbout.Controls.Add(this.lblOSName);
            this.tabAbout.Controls.Add(this.txtCurrentUser);
            this.tabAbout.Controls.Add(this.lblCurrentUser);
            this.tabAbout.Location = new System.Drawing.Point(4, 22);
            this.tabAbout.Name = "tabAbout";
            this.tabAbout.Padding = new System.Windows.Forms.Padding(3);
            this.tabAbout.Size = new System.Drawing.Size(273, 145);
            this.tabAbout.TabIndex = 4;
            this.tabAbout.Text = "About";
            this.tabAbout.UseVisualStyleBackColor = true;
            // 
            // txtPluginVersion
            // 
            this.txtPluginVersion.Location = new System.Drawing.Point(103, 110);
            this.txtPluginVersion.Name = "txtPluginVersion";
            this.txtPluginVersion.ReadOnly = true;
            this.txtPluginVersion.Size = new System.Drawing.Size(157, 20);
            this.txtPluginVersion.TabIndex = 4;
            this.txtPluginVersion.TabStop = false;
            // 
            // lblPluginVersion
            // 
            this.lblPluginVersion.AutoSize = true;
            this.lblPluginVersion.Location = new System.Drawing.Point(21, 113);
            this.lblPluginVersion.Name = "lblPluginVersion";
            this.lblPluginVersion.Size = new System.Drawing.Size(76, 13);
            this.lblPluginVersion.TabIndex = 14;
            this.lblPluginVersion.Text = "Plugin version:";
            // 
            // txtHostApplication
            // 
            this.txtHostApplication.Location = new System.Drawing.Point(103, 78);
            this.txtHostApplication.Name = "txtHostApplication";
            this.txtHostApplication.ReadOnly = true;
            this.txtHostApplication.Size = new System.Drawing.Size(157, 20);
            this.txtHostApplication.TabIndex = 3;
            this.txtHostApplication.TabStop = false;
            // 
            // lblHostApplication
            // 
            this.lblHostApplication.AutoSize = true;
            this.lblHostApplication.Location = new System.Drawing.Point(11, 81);
            this.lblHostApplication.Name = "lblHostApplication";
            this.lblHostApplication.Size = new System.Drawing.Size(86, 13);
            this.lblHostApplication.TabIndex = 12;
            this.lblHostApplication.Text = "Host application:";
            // 
            // txtOSName
            // 
            this.txtOSName.Location = new System.Drawing.Point(103, 46);
            this.txtOSName.Name = "txtOSName";
            this.txtOSName.ReadOnly = true;
            this.txtOSName.Size = new System.Drawing.Size(157, 20);
            this.txtOSName.TabIndex = 2;
            this.txtOSName.TabStop = false;
            // 
            // lblOSName
            // 
            this.lblOSName.AutoSize = true;
            this.lblOSName.Location = new System.Drawing.Point(6, 49);
            this.lblOSName.Name = "lblOSName";
            this.lblOSName.Size = new System.Drawing.Size(91, 13);
            this.lblOSName.TabIndex = 10;
            this.lblOSName.Text = "Operating system:";
            // 
            // txtCurrentUser
            // 
            this.txtCurrentUser.Location = new System.Drawing.Point(103, 14);
            this.txtCurrentUser.Name = "txtCurrentUser";
            this.txtCurrentUser.ReadOnly = true;
            this.txtCurrentUser.Size = new System.Drawing.Size(157, 20);
            this.txtCurrentUser.TabIndex = 1;
            this.txtCurrentUser.TabStop = false;
            // 
            // lblCurrentUser
            // 
            this.lblCurrentUser.AutoSize = true;
            this.lblCurrentUser.Location = new System.Drawing.Point(30, 17);
            this.lblCurrentUser.Name = "lblCurrentUser";
            this.lblCurrentUser.Size = new System.Drawing.Size(67, 13);
            this.lblCurrentUser.TabIndex = 8;
            this.lblCurrentUser.Text = "Current user:";
            // 
            // tabDiagnosticReport
            // 
            this.tabDiagnosticReport.Controls.Add(this.btnSaveReport);
            this.tabDiagnosticReport.Controls.Add(this.lblReportType);
            this.tabDiagnosticReport.Controls.Add(this.cbxReportType);
            this.tabDiagnosticReport.Controls.Add(this.rtbDiagInfo);
            this.tabDiagnosticReport.Location = new System.Drawing.Point(4, 22);
            this.tabDiagnosticReport.Name = "tabDiagnosticReport";
            this.tabDiagnosticReport.Padding = new System.Windows.Forms.Padding(3);
            this.tabDiagnosticReport.Size = new System.Drawing.Size(273, 145);
            this.tabDiagnosticReport.TabIndex = 5;
            this.tabDiagnosticReport.Text = "Diagnostics";
            this.tabDiagnosticReport.UseVisualStyleBackColor = true;
            // 
            // lblReportType
            // 
            this.lblReportType.AutoSize = true;
            this.lblReportType.Location = new System.Drawing.Point(7, 12);
            this.lblReportType.Name = "lblReportType";
            this.lblReportType.Size = new System.Drawing.Size(65, 13);
            this.lblReportType.TabIndex = 3;
            this.lblReportType.Text = "Report type:";
            // 
            // cbxReportType
            // 
            this.cbxReportType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxReportType.FormattingEnabled = true;
            this.cbxReportType.Items.AddRange(new object[] {
            "Dialing Properties",
            "All Events",
            "Error Events"});
            this.cbxReportType.Location = new System.Drawing.Point(78, 8);
            this.cbxReportType.Name = "cbxReportType";
            this.cbxReportType.Size = new System.Drawing.Size(109, 21);
            this.cbxReportType.TabIndex = 1;
            this.cbxReportType.SelectedIndexChanged += new System.EventHandler(this.cbxReportType_SelectedIndexChanged);
            // 
            // rtbDiagInfo
            // 
            this.rtbDiagInfo.DetectUrls = false;
            this.rtbDiagInfo.Location = new System.Drawing.Point(6, 40);
            this.rtbDiagInfo.Name = "rtbDiagInfo";
            this.rtbDiagInfo.ReadOnly = true;
            this.rtbDiagInfo.Size = new System.Drawing.Size(261, 99);
            this.rtbDiagInfo.TabIndex = 3;
            this.rtbDiagInfo.Text = "";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(214, 184);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 101;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // saveReportToFileDialog
            // 
            this.saveReportToFileDialog.Filter = "Rich Text Format (*.rtf)|*.rtf|All files (*.*)|*.*";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.txtShowStatus,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 215);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(296, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 102;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // txtShowStatus
            // 
            this.txtShowStatus.Name = "txtShowStatus";
            this.txtShowStatus.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            this.toolStripProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.toolStripProgressBar1.Visible = false;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(133, 184);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 100;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "log";
            this.saveFileDialog1.FileName = "8x8plugin.log";
            this.saveFileDialog1.Filter = "Log Files (*.log)|*.log";
            this.saveFileDialog1.Title = "Save Log As";
            // 
            // Configure5Dialogs
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(296, 237);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabConfigureControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Configure5Dialogs";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "zaltatro Virtual Office Configuration";
            this.tabConfigureControl.ResumeLayout(false);
            this.tabLogon.ResumeLayout(false);
            this.tabLogon.PerformLayout();
            this.tabCalls.ResumeLayout(false);
            this.tabCalls.PerformLayout();
            this.tabAdvanced.ResumeLayout(false);
            this.tabAdvanced.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upDownConnection)).EndInit();
            this.tabAbout.ResumeLayout(false);
            this.tabAbout.PerformLayout();
            this.tabDiagnosticReport.ResumeLayout(false);
            this.tabDiagnosticReport.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
