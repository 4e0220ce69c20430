using System;
using System.Drawing;
using System.Windows.Forms;

namespace PDM_IR_DesktopApp
{
    public partial class SelectModuleForm
    {
        private ListBox serialNumberListBox;
        private Button openBtn;

        private void InitializeComponent()
        {
            serialNumberListBox = new ListBox();
            openBtn = new Button();
            this.SuspendLayout();
            // 
            // serialNumberListBox
            // 
            serialNumberListBox.Location = new Point(12, 12);
            serialNumberListBox.Name = "serialNumberListBox";
            serialNumberListBox.Size = new Size(200, 95);
            serialNumberListBox.TabIndex = 0;
            // 
            // openBtn
            // 
            openBtn.Location = new Point(82, 115);
            openBtn.Name = "openBtn";
            openBtn.Size = new Size(130, 29);
            openBtn.TabIndex = 1;
            openBtn.Text = "Open module";
            openBtn.UseVisualStyleBackColor = true;
            openBtn.Click += new EventHandler(openBtn_Click);
            // 
            // SelectModuleForm
            // 
            ClientSize = new Size(224, 156);
            this.Controls.Add(openBtn);
            this.Controls.Add(serialNumberListBox);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "SelectModuleForm";
            StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Select module";
            FormClosed += new FormClosedEventHandler(SelectModuleForm_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
