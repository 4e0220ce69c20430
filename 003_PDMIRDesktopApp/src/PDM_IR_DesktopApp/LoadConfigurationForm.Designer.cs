using System;
using System.Drawing;
using System.Windows.Forms;

namespace PDM_IR_DesktopApp
{
    public partial class LoadConfigurationForm
    {
        private ListBox configurationListBox;
        public ComboBox triggerEdgeComboBox;
        private Label triggerEdgeLbl;
        public ComboBox OutComboBox;
        private Label OutLbl;
        public ComboBox triggerInFunctionComboBox;
        private Label triggerInFunctionLbl;
        public ComboBox logicFunctionComboBox;
        private Label logicFunctionLbl;
        public ComboBox AuxInFunctionComboBox;
        private Label AuxInFunctionLbl;
        public ComboBox triggerSelComboBox;
        private Label triggerSelLbl;
        public ComboBox gateShapeComboBox;
        private Label gateShapeLbl;
        public ComboBox temperatureComboBox;
        private Label temperatureLbl;
        public ComboBox holdOffTypeComboBox;
        private Label holdOffTypeLbl;
        private Button loadBtn;
        private Button saveStartupBtn;
        private Button deleteBtn;

        private void InitializeComponent()
        {
            configurationListBox = new ListBox();
            triggerEdgeComboBox = new ComboBox();
            triggerEdgeLbl = new Label();
            OutComboBox = new ComboBox();
            OutLbl = new Label();
            triggerInFunctionComboBox = new ComboBox();
            triggerInFunctionLbl = new Label();
            logicFunctionComboBox = new ComboBox();
            logicFunctionLbl = new Label();
            AuxInFunctionComboBox = new ComboBox();
            AuxInFunctionLbl = new Label();
            triggerSelComboBox = new ComboBox();
            triggerSelLbl = new Label();
            gateShapeComboBox = new ComboBox();
            gateShapeLbl = new Label();
            temperatureComboBox = new ComboBox();
            temperatureLbl = new Label();
            holdOffTypeComboBox = new ComboBox();
            holdOffTypeLbl = new Label();
            loadBtn = new Button();
            saveStartupBtn = new Button();
            deleteBtn = new Button();
            this.SuspendLayout();
            // 
            // configurationListBox
            // 
            configurationListBox.Location = new Point(12, 12);
            configurationListBox.Name = "configurationListBox";
            configurationListBox.Size = new Size(200, 264);
            configurationListBox.TabIndex = 0;
            configurationListBox.SelectedIndexChanged += new EventHandler(configurationListBox_SelectedIndexChanged);
            // 
            // triggerEdgeLbl
            // 
            triggerEdgeLbl.Location = new Point(228, 16);
            triggerEdgeLbl.Name = "triggerEdgeLbl";
            triggerEdgeLbl.Size = new Size(110, 20);
            triggerEdgeLbl.Text = "Trigger edge";
            // 
            // triggerEdgeComboBox
            // 
            triggerEdgeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            triggerEdgeComboBox.Enabled = false;
            triggerEdgeComboBox.Location = new Point(340, 12);
            triggerEdgeComboBox.Name = "triggerEdgeComboBox";
            triggerEdgeComboBox.Size = new Size(160, 24);
            triggerEdgeComboBox.TabIndex = 1;
            // 
            // OutLbl
            // 
            OutLbl.Location = new Point(228, 46);
            OutLbl.Name = "OutLbl";
            OutLbl.Size = new Size(110, 20);
            OutLbl.Text = "TTL out";
            // 
            // OutComboBox
            // 
            OutComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            OutComboBox.Enabled = false;
            OutComboBox.Location = new Point(340, 42);
            OutComboBox.Name = "OutComboBox";
            OutComboBox.Size = new Size(160, 24);
            OutComboBox.TabIndex = 2;
            // 
            // triggerInFunctionLbl
            // 
            triggerInFunctionLbl.Location = new Point(228, 76);
            triggerInFunctionLbl.Name = "triggerInFunctionLbl";
            triggerInFunctionLbl.Size = new Size(110, 20);
            triggerInFunctionLbl.Text = "Trigger in";
            // 
            // triggerInFunctionComboBox
            // 
            triggerInFunctionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            triggerInFunctionComboBox.Enabled = false;
            triggerInFunctionComboBox.Location = new Point(340, 72);
            triggerInFunctionComboBox.Name = "triggerInFunctionComboBox";
            triggerInFunctionComboBox.Size = new Size(160, 24);
            triggerInFunctionComboBox.TabIndex = 3;
            // 
            // logicFunctionLbl
            // 
            logicFunctionLbl.Location = new Point(228, 106);
            logicFunctionLbl.Name = "logicFunctionLbl";
            logicFunctionLbl.Size = new Size(110, 20);
            logicFunctionLbl.Text = "Logic function";
            // 
            // logicFunctionComboBox
            // 
            logicFunctionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            logicFunctionComboBox.Enabled = false;
            logicFunctionComboBox.Location = new Point(340, 102);
            logicFunctionComboBox.Name = "logicFunctionComboBox";
            logicFunctionComboBox.Size = new Size(160, 24);
            logicFunctionComboBox.TabIndex = 4;
            // 
            // AuxInFunctionLbl
            // 
            AuxInFunctionLbl.Location = new Point(228, 136);
            AuxInFunctionLbl.Name = "AuxInFunctionLbl";
            AuxInFunctionLbl.Size = new Size(110, 20);
            AuxInFunctionLbl.Text = "Aux in";
            // 
            // AuxInFunctionComboBox
            // 
            AuxInFunctionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            AuxInFunctionComboBox.Enabled = false;
            AuxInFunctionComboBox.Location = new Point(340, 132);
            AuxInFunctionComboBox.Name = "AuxInFunctionComboBox";
            AuxInFunctionComboBox.Size = new Size(160, 24);
            AuxInFunctionComboBox.TabIndex = 5;
            // 
            // triggerSelLbl
            // 
            triggerSelLbl.Location = new Point(228, 166);
            triggerSelLbl.Name = "triggerSelLbl";
            triggerSelLbl.Size = new Size(110, 20);
            triggerSelLbl.Text = "Gate trigger";
            // 
            // triggerSelComboBox
            // 
            triggerSelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            triggerSelComboBox.Enabled = false;
            triggerSelComboBox.Location = new Point(340, 162);
            triggerSelComboBox.Name = "triggerSelComboBox";
            triggerSelComboBox.Size = new Size(160, 24);
            triggerSelComboBox.TabIndex = 6;
            // 
            // gateShapeLbl
            // 
            gateShapeLbl.Location = new Point(228, 196);
            gateShapeLbl.Name = "gateShapeLbl";
            gateShapeLbl.Size = new Size(110, 20);
            gateShapeLbl.Text = "Gate shape";
            // 
            // gateShapeComboBox
            // 
            gateShapeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            gateShapeComboBox.Enabled = false;
            gateShapeComboBox.Location = new Point(340, 192);
            gateShapeComboBox.Name = "gateShapeComboBox";
            gateShapeComboBox.Size = new Size(160, 24);
            gateShapeComboBox.TabIndex = 7;
            // 
            // temperatureLbl
            // 
            temperatureLbl.Location = new Point(228, 226);
            temperatureLbl.Name = "temperatureLbl";
            temperatureLbl.Size = new Size(110, 20);
            temperatureLbl.Text = "Temperature";
            // 
            // temperatureComboBox
            // 
            temperatureComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            temperatureComboBox.Enabled = false;
            temperatureComboBox.Location = new Point(340, 222);
            temperatureComboBox.Name = "temperatureComboBox";
            temperatureComboBox.Size = new Size(160, 24);
            temperatureComboBox.TabIndex = 8;
            // 
            // holdOffTypeLbl
            // 
            holdOffTypeLbl.Location = new Point(228, 256);
            holdOffTypeLbl.Name = "holdOffTypeLbl";
            holdOffTypeLbl.Size = new Size(110, 20);
            holdOffTypeLbl.Text = "Hold off type";
            // 
            // holdOffTypeComboBox
            // 
            holdOffTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            holdOffTypeComboBox.Enabled = false;
            holdOffTypeComboBox.Location = new Point(340, 252);
            holdOffTypeComboBox.Name = "holdOffTypeComboBox";
            holdOffTypeComboBox.Size = new Size(160, 24);
            holdOffTypeComboBox.TabIndex = 9;
            // 
            // loadBtn
            // 
            loadBtn.Location = new Point(44, 290);
            loadBtn.Name = "loadBtn";
            loadBtn.Size = new Size(150, 29);
            loadBtn.TabIndex = 10;
            loadBtn.Text = "Load";
            loadBtn.UseVisualStyleBackColor = true;
            loadBtn.Click += new EventHandler(loadBtn_Click);
            // 
            // saveStartupBtn
            // 
            saveStartupBtn.Location = new Point(204, 290);
            saveStartupBtn.Name = "saveStartupBtn";
            saveStartupBtn.Size = new Size(150, 29);
            saveStartupBtn.TabIndex = 11;
            saveStartupBtn.Text = "Set as power up";
            saveStartupBtn.UseVisualStyleBackColor = true;
            saveStartupBtn.Click += new EventHandler(saveStartupBtn_Click);
            // 
            // deleteBtn
            // 
            deleteBtn.Location = new Point(364, 290);
            deleteBtn.Name = "deleteBtn";
            deleteBtn.Size = new Size(150, 29);
            deleteBtn.TabIndex = 12;
            deleteBtn.Text = "Delete";
            deleteBtn.UseVisualStyleBackColor = true;
            deleteBtn.Click += new EventHandler(deleteBtn_Click);
            // 
            // LoadConfigurationForm
            // 
            ClientSize = new Size(512, 331);
            this.Controls.Add(configurationListBox);
            this.Controls.Add(triggerEdgeLbl);
            this.Controls.Add(triggerEdgeComboBox);
            this.Controls.Add(OutLbl);
            this.Controls.Add(OutComboBox);
            this.Controls.Add(triggerInFunctionLbl);
            this.Controls.Add(triggerInFunctionComboBox);
            this.Controls.Add(logicFunctionLbl);
            this.Controls.Add(logicFunctionComboBox);
            this.Controls.Add(AuxInFunctionLbl);
            this.Controls.Add(AuxInFunctionComboBox);
            this.Controls.Add(triggerSelLbl);
            this.Controls.Add(triggerSelComboBox);
            this.Controls.Add(gateShapeLbl);
            this.Controls.Add(gateShapeComboBox);
            this.Controls.Add(temperatureLbl);
            this.Controls.Add(temperatureComboBox);
            this.Controls.Add(holdOffTypeLbl);
            this.Controls.Add(holdOffTypeComboBox);
            this.Controls.Add(loadBtn);
            this.Controls.Add(saveStartupBtn);
            this.Controls.Add(deleteBtn);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "LoadConfigurationForm";
            StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Load configuration";
            this.ResumeLayout(false);
        }
    }
}
