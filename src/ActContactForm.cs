/*
 * Fixed dialog for company, contact and phone type; Save returns OK, Cancel returns Cancel.
 */
using System.Windows.Forms;

namespace ADXAddIn8x8
{
    public partial class ActContactForm : Form
    {
        public ActContactForm()
        {
            InitializeComponent();
        }
    }
}
