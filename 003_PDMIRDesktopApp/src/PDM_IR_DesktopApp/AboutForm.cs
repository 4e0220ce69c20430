using System.Reflection;
using System.Windows.Forms;

namespace PDM_IR_DesktopApp
{
    /// <summary>
    /// Shows the program's name, version and maker.
    /// </summary>
    public partial class AboutForm : Form
    {
        public AboutForm()
        {
            InitializeComponent();
            aboutLbl.Text = "VisualPDM-IR\nVersion " + Assembly.GetExecutingAssembly().GetName().Version + "\nPELTARIA";
        }
    }
}
