using System.Windows.Forms;

namespace PDM_IR_DesktopApp
{
    /// <summary>
    /// Shows the module's serial number, SPAD type and name, and its FPGA and MCU versions.
    /// </summary>
    public partial class ModuleinfoForm : Form
    {
        public ModuleinfoForm(MODULEINFO info)
        {
            InitializeComponent();
            infoLbl.Text = "Serial number: " + info.SN.ToString("00000") +
                "\nSPAD type: " + info.SpadType +
                "\nSPAD name: " + info.SpadName +
                "\nFPGA firmware: " + info.FpgaFwVer +
                "\nFPGA hardware: " + info.FpgaHwVer +
                "\nMCU firmware: " + info.McuFwVer +
                "\nMCU hardware: " + info.McuHwVer;
        }
    }
}
