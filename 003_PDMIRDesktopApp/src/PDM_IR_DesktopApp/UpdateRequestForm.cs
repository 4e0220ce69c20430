using System;
using System.Windows.Forms;

namespace PDM_IR_DesktopApp
{
    /// <summary>
    /// Offers an update. Its buttons close it with DialogResult OK and ReturnValue "yes", "skip"
    /// or "changelog"; closed otherwise, ShowDialog does not return OK.
    /// </summary>
    public partial class UpdateRequestForm : Form
    {
        public string ReturnValue;

        public UpdateRequestForm(string message)
        {
            InitializeComponent();
            messageLbl.Text = message;
        }

        private void answer(string value)
        {
            ReturnValue = value;
            DialogResult = DialogResult.OK;
        }

        private void yesBtn_Click(object sender, EventArgs e)
        {
            answer("yes");
        }

        private void skipBtn_Click(object sender, EventArgs e)
        {
            answer("skip");
        }

        private void changelogBtn_Click(object sender, EventArgs e)
        {
            answer("changelog");
        }
    }
}
