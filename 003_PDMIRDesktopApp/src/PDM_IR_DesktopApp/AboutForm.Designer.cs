using System.Drawing;
using System.Windows.Forms;

namespace PDM_IR_DesktopApp
{
    public partial class AboutForm
    {
        private Label aboutLbl;

        private void InitializeComponent()
        {
            aboutLbl = new Label();
            this.SuspendLayout();
            // 
            // aboutLbl
            // 
            aboutLbl.Location = new Point(12, 12);
            aboutLbl.Name = "aboutLbl";
            aboutLbl.Size = new Size(276, 60);
            // 
            // AboutForm
            // 
            ClientSize = new Size(300, 84);
            this.Controls.Add(aboutLbl);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "AboutForm";
            StartPosition = FormStartPosition.CenterScreen;
            this.Text = "About VisualPDM-IR";
            this.ResumeLayout(false);
        }
    }
}
