using System.Drawing;
using System.Windows.Forms;

namespace PDM_IR_DesktopApp
{
    public partial class ModuleinfoForm
    {
        private Label infoLbl;

        private void InitializeComponent()
        {
            infoLbl = new Label();
            this.SuspendLayout();
            // 
            // infoLbl
            // 
            infoLbl.Location = new Point(12, 12);
            infoLbl.Name = "infoLbl";
            infoLbl.Size = new Size(336, 150);
            // 
            // ModuleinfoForm
            // 
            ClientSize = new Size(360, 174);
            this.Controls.Add(infoLbl);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "ModuleinfoForm";
            StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Module info";
            this.ResumeLayout(false);
        }
    }
}
