using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PDM_IR_DesktopApp
{
    /// <summary>
    /// Lists the serial numbers of the modules found. The chosen one goes to delegator as a
    /// UInt16; closing without a choice sends null, upon which MainWindow ends the program.
    /// </summary>
    public partial class SelectModuleForm : Form
    {
        public delegate void SelectModuleFormDelegate(object sender);
        public SelectModuleFormDelegate delegator;
        private bool moduleSelected;

        public SelectModuleForm(List<UInt16> serialNumberList)
        {
            InitializeComponent();
            foreach (UInt16 serialNumber in serialNumberList)
            {
                serialNumberListBox.Items.Add(serialNumber);
            }
            if (serialNumberListBox.Items.Count > 0)
            {
                serialNumberListBox.SelectedIndex = 0;
            }
        }

        private void openBtn_Click(object sender, EventArgs e)
        {
            if (serialNumberListBox.SelectedItem != null)
            {
                moduleSelected = true;
                delegator?.Invoke(serialNumberListBox.SelectedItem);
                Close();
            }
        }

        private void SelectModuleForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!moduleSelected)
            {
                delegator?.Invoke(null);
            }
        }
    }
}
