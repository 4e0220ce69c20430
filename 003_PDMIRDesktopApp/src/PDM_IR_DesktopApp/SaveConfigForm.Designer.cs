using System;
using System.Drawing;
using System.Windows.Forms;

namespace PDM_IR_DesktopApp
{
    public partial class SaveConfigForm
    {
        private Label nameLbl;
        private TextBox nameTextBox;
        private Button saveBtn;

        private void InitializeComponent()
        {
            nameLbl = new Label();
            nameTextBox = new TextBox();
            saveBtn = new Button();
            this.SuspendLayout();
            // 
            // nameLbl
            // 
            nameLbl.Location = new Point(12, 15);
            nameLbl.Name = "nameLbl";
            nameLbl.Size = new Size(150, 20);
            nameLbl.Text = "Configuration name";
            // 
            // nameTextBox
            // 
            nameTextBox.Location = new Point(165, 12);
            nameTextBox.Name = "nameTextBox";
            nameTextBox.Size = new Size(200, 24);
            nameTextBox.TabIndex = 0;
            // 
            // saveBtn
            // 
            saveBtn.Location = new Point(235, 48);
            saveBtn.Name = "saveBtn";
            saveBtn.Size = new Size(130, 29);
            saveBtn.TabIndex = 1;
            saveBtn.Text = "Save";
            saveBtn.UseVisualStyleBackColor = true;
            saveBtn.Click += new EventHandler(saveBtn_Click);
            // 
            // SaveConfigForm
            // 
            AcceptButton = saveBtn;
            ClientSize = new Size(377, 89);
            this.Controls.Add(nameLbl);
            this.Controls.Add(nameTextBox);
            this.Controls.Add(saveBtn);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "SaveConfigForm";
            StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Save configuration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
