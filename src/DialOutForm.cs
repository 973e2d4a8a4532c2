/*
 * Lets the user pick a contact and one of its phone numbers, turns that number into a dial string
 * and hands it to a ServerHandler to place the call. RefreshContacts fills the name list from an
 * array of CustomContact objects. Choosing a name fills the number-type list, and choosing a type
 * shows the number in a read-only box that the Start Call handler reads. Call status arrives
 * through the client's DialingStatusUpdate event and switches the Start Call button on or off. The
 * dialed number and contact name are kept in public static fields that outlive the form.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace ADXAddIn8x8
{
    public class DialOutForm : Form
    {
        #region Private Members

        private GroupBox groupBoxNumber;
        private Button btnStartCall;
        private Button btnClose;
        private TextBox txtStatus;
        private Label lblNumber;
        private ComboBox cbContactPhone;
        private Label lblContactName;
        private Button btnConfiguration;
        private ComboBox cbContactName;
        private TextBox txtContactPhone;

        private ServerHandler client;
        /// <summary>
        /// Kept index-aligned with the items of cbContactName, so a selected name index is also an
        /// index into this array.
        /// </summary>
        private object[] contacts;
        /// <summary>
        /// Set only when a call is started, with any '+' removed.
        /// </summary>
        public static string phoneNumber;
        public static string phoneContactName;

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialOutForm));
            this.btnStartCall = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.groupBoxNumber = new System.Windows.Forms.GroupBox();
            this.txtContactPhone = new System.Windows.Forms.TextBox();
            this.cbContactName = new System.Windows.Forms.ComboBox();
            this.cbContactPhone = new System.Windows.Forms.ComboBox();
            this.lblNumber = new System.Windows.Forms.Label();
            this.lblContactName = new System.Windows.Forms.Label();
            this.btnConfiguration = new System.Windows.Forms.Button();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.groupBoxNumber.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnStartCall
            // 
            this.btnStartCall.Location = new System.Drawing.Point(11, 174);
            this.btnStartCall.Name = "btnStartCall";
            this.btnStartCall.Size = new System.Drawing.Size(60, 23);
            this.btnStartCall.TabIndex = 3;
            this.btnStartCall.Text = "Start Call";
            this.btnStartCall.UseVisualStyleBackColor = true;
            this.btnStartCall.Click += new System.EventHandler(this.btnStartCall_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(221, 174);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(60, 23);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // groupBoxNumber
            // 
            this.groupBoxNumber.Controls.Add(this.txtContactPhone);
            this.groupBoxNumber.Controls.Add(this.cbContactName);
            this.groupBoxNumber.Controls.Add(this.cbContactPhone);
            this.groupBoxNumber.Controls.Add(this.lblNumber);
            this.groupBoxNumber.Controls.Add(this.lblContactName);
            this.groupBoxNumber.Location = new System.Drawing.Point(11, 10);
            this.groupBoxNumber.Name = "groupBoxNumber";
            this.groupBoxNumber.Size = new System.Drawing.Size(270, 121);
            this.groupBoxNumber.TabIndex = 0;
            this.groupBoxNumber.TabStop = false;
            this.groupBoxNumber.Text = "Number to dial";
            // 
            // txtContactPhone
            // 
            this.txtContactPhone.Location = new System.Drawing.Point(103, 88);
            this.txtContactPhone.Name = "txtContactPhone";
            this.txtContactPhone.ReadOnly = true;
            this.txtContactPhone.Size = new System.Drawing.Size(160, 20);
            this.txtContactPhone.TabIndex = 6;
            this.txtContactPhone.TabStop = false;
            this.txtContactPhone.TextChanged += new System.EventHandler(this.txtContactPhone_TextChanged);
            // 
            // cbContactName
            // 
            this.cbContactName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbContactName.FormattingEnabled = true;
            this.cbContactName.Location = new System.Drawing.Point(8, 38);
            this.cbContactName.Name = "cbContactName";
            this.cbContactName.Size = new System.Drawing.Size(255, 21);
            this.cbContactName.TabIndex = 1;
            this.cbContactName.SelectedIndexChanged += new System.EventHandler(this.cbContactName_SelectedIndexChanged);
            // 
            // cbContactPhone
            // 
            this.cbContactPhone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbContactPhone.FormattingEnabled = true;
            this.cbContactPhone.Location = new System.Drawing.Point(8, 88);
            this.cbContactPhone.Name = "cbContactPhone";
            this.cbContactPhone.Size = new System.Drawing.Size(89, 21);
            this.cbContactPhone.Sorted = true;
            this.cbContactPhone.TabIndex = 2;
            this.cbContactPhone.SelectedIndexChanged += new System.EventHandler(this.cbContactPhone_SelectedIndexChanged);
            // 
            // lblNumber
            // 
            this.lblNumber.AutoSize = true;
            this.lblNumber.Location = new System.Drawing.Point(8, 72);
            this.lblNumber.Name = "lblNumber";
            this.lblNumber.Size = new System.Drawing.Size(47, 13);
            this.lblNumber.TabIndex = 2;
            this.lblNumber.Text = "Number:";
            // 
            // lblContactName
            // 
            this.lblContactName.AutoSize = true;
            this.lblContactName.Location = new System.Drawing.Point(8, 22);
            this.lblContactName.Name = "lblContactName";
            this.lblContactName.Size = new System.Drawing.Size(47, 13);
            this.lblContactName.TabIndex = 0;
            this.lblContactName.Text = "Contact:";
            // 
            // btnConfiguration
            // 
            this.btnConfiguration.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.btnConfiguration.Location = new System.Drawing.Point(77, 174);
            this.btnConfiguration.Name = "btnConfiguration";
            this.btnConfiguration.Size = new System.Drawing.Size(90, 23);
            this.btnConfiguration.TabIndex = 4;
            this.btnConfiguration.Text = "Configuration...";
            this.btnConfiguration.UseVisualStyleBackColor = true;
            this.btnConfiguration.Click += new System.EventHandler(this.btnConfiguration_Click);
            // 
            // txtStatus
            // 
            this.txtStatus.CausesValidation = false;
            this.txtStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtStatus.Location = new System.Drawing.Point(11, 142);
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.Size = new System.Drawing.Size(270, 21);
            this.txtStatus.TabIndex = 4;
            this.txtStatus.TabStop = false;
            this.txtStatus.WordWrap = false;
            // 
            // DialOutForm
            // 
            this.AcceptButton = this.btnStartCall;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(291, 206);
            this.Controls.Add(this.txtStatus);
            this.Controls.Add(this.btnConfiguration);
            this.Controls.Add(this.groupBoxNumber);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnStartCall);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialOutForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "zaltatro Virtual Office Dialer";
            this.VisibleChanged += new System.EventHandler(this.DialOutForm_VisibleChanged);
            this.groupBoxNumber.ResumeLayout(false);
            this.groupBoxNumber.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #region Private Members

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Public Constructors

        /// <summary>
        /// The initial status is set before subscribing, so the Start Call button starts enabled.
        /// </summary>
        public DialOutForm(ServerHandler client)
        {
            InitializeComponent();
            this.client = client;
            SetStatus(Messages.DialOut.disconnected);
            this.client.DialingStatusUpdate += new StatusUpdateHandler(UpdateStatus);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Every element must be a CustomContact, or the foreach cast throws. Setting SelectedIndex
        /// raises cbContactName_SelectedIndexChanged, which fills the number list. An index of -1
        /// leaves nothing selected. Exceptions, such as an out-of-range index, are swallowed, and
        /// the cursor is still reset afterwards.
        /// </summary>
        internal void RefreshContacts(object[] contObjs, int selectedIndex)
        {
            setWaitCursor();

            try
            {
                cbContactName.Items.Clear();
                cbContactPhone.Items.Clear();
                txtContactPhone.Clear();
                contacts = contObjs;

                if (contObjs != null && contObjs.Length > 0)
                {

                    foreach (CustomContact contact in contObjs)
                    {
                        cbContactName.Items.Add(contact.Name);
                    }
                }

                if (cbContactName != null && selectedIndex != -1)
                {
                    cbContactName.SelectedIndex = selectedIndex;
                }
            }
            catch { }

            setDefaultCursor();
        }

        internal void setWaitCursor()
        {
            Cursor = Cursors.WaitCursor;
        }

        internal void setDefaultCursor()
        {
            Cursor = Cursors.Default;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The event may come from a non-UI thread, so it is marshalled with Invoke when needed. If
        /// no window handle exists, the status is set directly.
        /// </summary>
        private void UpdateStatus(string status)
        {
            // A closed dialer may have no window to marshal to (Mono destroys it on close).
            if (!txtStatus.InvokeRequired || !txtStatus.IsHandleCreated)
            {
                SetStatus(status);
                txtStatus.Refresh();
            }
            else {
                txtStatus.Invoke(new StatusUpdateHandler(SetStatus), status);
            }
        }

        /// <summary>
        /// Only the placed, disconnected and error statuses change the button; other statuses just
        /// update the text after the callStatus prefix.
        /// </summary>
        private void SetStatus(string status)
        {
            if (status == Messages.DialOut.callPlaced)
            {
                btnStartCall.Enabled = false;
            }
            else if (status == Messages.DialOut.disconnected || status == Messages.DialOut.callError)
            {
                btnStartCall.Enabled = true;
            }
            txtStatus.Text = Messages.DialOut.callStatus + status;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// When not logged in, the configuration dialog is shown first. An Abort result is passed
        /// on as this form's DialogResult. If the user is still not logged in afterwards, no call
        /// is placed.
        /// </summary>
        private void btnStartCall_Click(object sender, EventArgs e)
        {
            if (!client.LoggedIn)
            {
                client.Host.Configuration.InitializeFields();
                if (client.Host.Configuration.ShowDialog() == DialogResult.Abort)
                {
                    DialogResult = DialogResult.Abort;
                }
                if (!client.LoggedIn)
                {
                    return;
                }
            }

            // With no contact selected there is nothing to dial, and no call is placed.
            if (contacts == null || cbContactName.SelectedIndex < 0) return;

            // Get the number ready to dial
            string phoneToDial = txtContactPhone.Text.Trim();
            // "Call 9" before the phone number
            string digitBeforeNumber = "9";
            // "int'l call digits"-default 011 for US
            string internationalCallDigits = "011";

            // ACT!
            if (UtilityClass.HostApplicationName.Equals("ACT!") ||
                UtilityClass.HostApplicationName.StartsWith("ACT"))
            {
                // Non-digits are stripped, but a leading '+' from the original text is restored.
                phoneToDial = UtilityClass.RemoveNoNumericCharacters(phoneToDial);

                if (txtContactPhone.Text.Trim().StartsWith("+"))
                {
                    phoneToDial = "+" + phoneToDial;
                }
            }
            // Outlook
            else
            {
                // Remove the extensions in Outlook fields.
                if (UtilityClass.HostApplicationName.Equals("Outlook"))
                {
                    phoneToDial = UtilityClass.RemoveOutlookExtensionNumber(phoneToDial);
                }

                // An international number becomes "9" + "011" + its digits.
                if (UtilityClass.IsInternationalPhoneNumberInOutlookPattern(phoneToDial))
                {
                    // 9 + 011 + rest of the number
                    phoneToDial = digitBeforeNumber + internationalCallDigits + UtilityClass.RemoveNoNumericCharacters(phoneToDial);
                }
                else
                {
                    // A number with no digits is not dialed.
                    phoneToDial = UtilityClass.RemoveNoNumericCharacters(phoneToDial);

                    if (phoneToDial.Length == 0) return;

                    // For example, "555-1234" has 7 digits and becomes "95551234", while "(212)
                    // 555-1234" has 10 digits and becomes "912125551234". Numbers of 11 or more
                    // digits just get "9". Numbers of 1 to 6 digits are dialed unchanged.
                    if (phoneToDial.Length >= 7 && phoneToDial.Length < 10)
                    {
                        phoneToDial = digitBeforeNumber + phoneToDial;
                    }
                    else if (phoneToDial.Length == 10)
                    {
                        phoneToDial = digitBeforeNumber + "1" + phoneToDial;
                    }
                    else if (phoneToDial.Length > 10)
                    {
                        phoneToDial = digitBeforeNumber + phoneToDial;
                    }
                }
            }

            // The stored copy drops '+', but PlaceCall receives phoneToDial as built, which may
            // still hold it from the ACT branch.
            phoneNumber = phoneToDial.Replace("+", "");
            phoneContactName = (contacts[cbContactName.SelectedIndex] as CustomContact).Name;
            client.PlaceCall(phoneToDial);
        }

        private void btnConfiguration_Click(object sender, EventArgs e)
        {
            client.Host.Configuration.InitializeFields();
            if (client.Host.Configuration.ShowDialog() == DialogResult.Abort)
            {
                DialogResult = DialogResult.Abort;
            }
        }

        private void cbContactName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting SelectedIndex to 0 raises cbContactPhone_SelectedIndexChanged, which fills
            // txtContactPhone. Because the list is Sorted, that is the first type in sort order. A
            // contact with no number types leaves the phone box unchanged.
            cbContactPhone.Items.Clear();
            cbContactPhone.Items.AddRange((contacts[cbContactName.SelectedIndex] as CustomContact).GetNumberTypes());
            if (cbContactPhone.Items.Count > 0) cbContactPhone.SelectedIndex = 0;
            phoneContactName = (contacts[cbContactName.SelectedIndex] as CustomContact).Name;
        }

        private void cbContactPhone_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtContactPhone.Text = (contacts[cbContactName.SelectedIndex] as CustomContact).GetNumber(cbContactPhone.SelectedItem);
            phoneContactName = (contacts[cbContactName.SelectedIndex] as CustomContact).Name;
        }

        /// <summary>
        /// Reopening the dialer after a call error resets the status to disconnected, which enables
        /// Start Call again.
        /// </summary>
        private void DialOutForm_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible && txtStatus.Text.Contains(Messages.DialOut.callError))
            {
                SetStatus(Messages.DialOut.disconnected);
            }
        }

        private void txtContactPhone_TextChanged(object sender, EventArgs e)
        {

        }
        #endregion
    }
}
