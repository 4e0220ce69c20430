using System;
using System.Windows.Forms;

namespace PDM_IR_DesktopApp
{
    /// <summary>
    /// Asks the name of the configuration to save; Save sends it to delegator and closes.
    /// </summary>
    public partial class SaveConfigForm : Form
    {
        public delegate void SaveConfigurationFormDelegate(object sender);
        public SaveConfigurationFormDelegate delegator;

        public SaveConfigForm()
        {
            InitializeComponent();
        }

        private void saveBtn_Click(object sender, EventArgs e)
        {
            delegator?.Invoke(nameTextBox.Text);
            Close();
        }
    }
}
