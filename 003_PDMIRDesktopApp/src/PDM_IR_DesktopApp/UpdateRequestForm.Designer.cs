using System;
using System.Drawing;
using System.Windows.Forms;

namespace PDM_IR_DesktopApp
{
    public partial class UpdateRequestForm
    {
        private Label messageLbl;
        private Button yesBtn;
        private Button skipBtn;
        private Button changelogBtn;
        private Button noBtn;

        private void InitializeComponent()
        {
            messageLbl = new Label();
            yesBtn = new Button();
            skipBtn = new Button();
            changelogBtn = new Button();
            noBtn = new Button();
            this.SuspendLayout();
            // 
            // messageLbl
            // 
            messageLbl.Location = new Point(12, 12);
            messageLbl.Name = "messageLbl";
            messageLbl.Size = new Size(536, 50);
            // 
            // yesBtn
            // 
            yesBtn.Location = new Point(12, 70);
            yesBtn.Name = "yesBtn";
            yesBtn.Size = new Size(130, 29);
            yesBtn.TabIndex = 0;
            yesBtn.Text = "Yes";
            yesBtn.UseVisualStyleBackColor = true;
            yesBtn.Click += new EventHandler(yesBtn_Click);
            // 
            // skipBtn
            // 
            skipBtn.Location = new Point(148, 70);
            skipBtn.Name = "skipBtn";
            skipBtn.Size = new Size(130, 29);
            skipBtn.TabIndex = 1;
            skipBtn.Text = "Skip this version";
            skipBtn.UseVisualStyleBackColor = true;
            skipBtn.Click += new EventHandler(skipBtn_Click);
            // 
            // changelogBtn
            // 
            changelogBtn.Location = new Point(284, 70);
            changelogBtn.Name = "changelogBtn";
            changelogBtn.Size = new Size(130, 29);
            changelogBtn.TabIndex = 2;
            changelogBtn.Text = "Changelog";
            changelogBtn.UseVisualStyleBackColor = true;
            changelogBtn.Click += new EventHandler(changelogBtn_Click);
            // 
            // noBtn
            // 
            noBtn.Location = new Point(420, 70);
            noBtn.Name = "noBtn";
            noBtn.Size = new Size(130, 29);
            noBtn.TabIndex = 3;
            noBtn.Text = "Not now";
            noBtn.UseVisualStyleBackColor = true;
            noBtn.DialogResult = DialogResult.Cancel;
            // 
            // UpdateRequestForm
            // 
            CancelButton = noBtn;
            ClientSize = new Size(560, 111);
            this.Controls.Add(messageLbl);
            this.Controls.Add(yesBtn);
            this.Controls.Add(skipBtn);
            this.Controls.Add(changelogBtn);
            this.Controls.Add(noBtn);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "UpdateRequestForm";
            StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Update available";
            this.ResumeLayout(false);
        }
    }
}
