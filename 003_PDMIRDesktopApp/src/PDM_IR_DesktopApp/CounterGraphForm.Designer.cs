using System;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace PDM_IR_DesktopApp
{
    public partial class CounterGraphForm
    {
        private System.ComponentModel.IContainer components;
        private ZedGraphControl zg1;
        private Button resetBtn;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CounterGraphForm));
            zg1 = new ZedGraphControl();
            resetBtn = new Button();
            this.SuspendLayout();
            // 
            // zg1
            // 
            zg1.EditButtons = MouseButtons.Left;
            zg1.Location = new Point(-1, 0);
            zg1.Margin = new Padding(5);
            zg1.Name = "zg1";
            zg1.PanModifierKeys = Keys.Shift;
            zg1.ScrollGrace = 0D;
            zg1.ScrollMaxX = 0D;
            zg1.ScrollMaxY = 0D;
            zg1.ScrollMaxY2 = 0D;
            zg1.ScrollMinX = 0D;
            zg1.ScrollMinY = 0D;
            zg1.ScrollMinY2 = 0D;
            zg1.Size = new Size(518, 248);
            zg1.TabIndex = 1;
            zg1.UseExtendedPrintDialog = true;
            // 
            // resetBtn
            // 
            resetBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            resetBtn.Location = new Point(382, 253);
            resetBtn.Name = "resetBtn";
            resetBtn.Size = new Size(130, 29);
            resetBtn.TabIndex = 2;
            resetBtn.Text = "reset graph";
            resetBtn.UseVisualStyleBackColor = true;
            resetBtn.Click += new EventHandler(resetBtn_Click);
            // 
            // CounterGraphForm
            // 
            ClientSize = new Size(518, 286);
            this.Controls.Add(resetBtn);
            this.Controls.Add(zg1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimizeBox = false;
            this.Name = "CounterGraphForm";
            StartPosition = FormStartPosition.CenterScreen;
            Load += new EventHandler(CounterGraphForm_Load);
            this.Resize += new EventHandler(CounterGraphForm_Resize);
            this.ResumeLayout(false);
        }
    }
}
