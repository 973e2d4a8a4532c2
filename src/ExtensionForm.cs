/*
 * Shows a fixed dialog in which the user picks one row from list items that the caller builds,
 * each carrying its extension index in Tag. SelectedExtension returns that index, not the row
 * position, so re-sorting the rows never changes the answer. The constructor fills the list, hands
 * it the column sorter and selects the first row. Clicking a header re-sorts the rows, and the OK
 * button, Enter or a double-click on a row closes the form with OK.
 */
using System;
using System.Windows.Forms;

namespace ADXAddIn8x8
{
    /// <summary>
    /// Lets the user pick one of several extensions of the account. Each item shows the phone
    /// number and the extension; its Tag holds the index into the extensions.
    /// </summary>
    public class ExtensionForm : Form
    {
        #region Private Members

        private ListView listViewExtensions;
        private ColumnHeader columnPhone;
        private ColumnHeader columnExtension;
        private Button btnOK;
        private ListViewColumnSorter columnSorter = new ListViewColumnSorter();

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.listViewExtensions = new System.Windows.Forms.ListView();
            this.columnPhone = new System.Windows.Forms.ColumnHeader();
            this.columnExtension = new System.Windows.Forms.ColumnHeader();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listViewExtensions
            // 
            this.listViewExtensions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnPhone,
            this.columnExtension});
            this.listViewExtensions.FullRowSelect = true;
            this.listViewExtensions.HideSelection = false;
            this.listViewExtensions.Location = new System.Drawing.Point(11, 10);
            this.listViewExtensions.MultiSelect = false;
            this.listViewExtensions.Name = "listViewExtensions";
            this.listViewExtensions.Size = new System.Drawing.Size(230, 120);
            this.listViewExtensions.TabIndex = 0;
            this.listViewExtensions.View = System.Windows.Forms.View.Details;
            this.listViewExtensions.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewExtensions_ColumnClick);
            this.listViewExtensions.DoubleClick += new System.EventHandler(this.listViewExtensions_DoubleClick);
            // 
            // columnPhone
            // 
            this.columnPhone.Text = "Phone Number";
            this.columnPhone.Width = 130;
            // 
            // columnExtension
            // 
            this.columnExtension.Tag = "Numeric";
            this.columnExtension.Text = "Extension";
            this.columnExtension.Width = 80;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(166, 138);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // ExtensionForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(252, 170);
            this.ControlBox = false;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.listViewExtensions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ExtensionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Choose extension";
            this.ResumeLayout(false);

        }

        #endregion

        #region Public Constructors

        public ExtensionForm(ListViewItem[] items)
        {
            InitializeComponent();
            listViewExtensions.Items.AddRange(items);
            listViewExtensions.ListViewItemSorter = columnSorter;
            // The first item is selected, so closing the form always leaves a choice.
            if (items.Length > 0)
            {
                listViewExtensions.Items[0].Selected = true;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The index into the extensions of the chosen item.
        /// </summary>
        public int SelectedExtension
        {
            // Needs a selected row, and the cast assumes the caller put an int in every item's
            // Tag.
            get { return (int)listViewExtensions.SelectedItems[0].Tag; }
        }

        #endregion

        #region Event Handlers

        private void listViewExtensions_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A second click on the same column reverses the order.
            if (e.Column == columnSorter.SortColumn)
            {
                columnSorter.Order = columnSorter.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                columnSorter.SortColumn = e.Column;
                columnSorter.Order = SortOrder.Ascending;
            }
            listViewExtensions.Sort();
        }

        private void listViewExtensions_DoubleClick(object sender, EventArgs e)
        {
            if (listViewExtensions.SelectedItems.Count > 0)
            {
                // Setting DialogResult on a modal form closes it, just as the OK button does.
                DialogResult = DialogResult.OK;
            }
        }

        #endregion
    }
}
