using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PDM_IR_DesktopApp
{
    /// <summary>
    /// Lists the configurations saved in the module and shows the settings of the chosen one in
    /// boxes that MainWindow fills with its own items. The buttons send "LoadConfig:n",
    /// "SaveStartup:n" and "Delete:n" to delegator, n the chosen configuration's index.
    /// </summary>
    public partial class LoadConfigurationForm : Form
    {
        public delegate void LoadConfigurationFormDelegate(object sender);
        public LoadConfigurationFormDelegate delegator;

        public LoadConfigurationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists configurations in place of those listed before and shows the first, or none.
        /// </summary>
        public void InitControl(List<ConfigurationItem> configurations)
        {
            configurationListBox.Items.Clear();
            foreach (ConfigurationItem configuration in configurations)
            {
                configurationListBox.Items.Add(configuration);
            }
            if (configurationListBox.Items.Count > 0)
            {
                configurationListBox.SelectedIndex = 0;
            }
            else
            {
                // nothing left to show
                foreach (ComboBox box in new[] { triggerEdgeComboBox, OutComboBox, triggerInFunctionComboBox, AuxInFunctionComboBox,
                    logicFunctionComboBox, triggerSelComboBox, gateShapeComboBox, temperatureComboBox, holdOffTypeComboBox })
                {
                    box.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Each box shows the item at its enum value. The TRFUNCT value splits over the trigger,
        /// logic and aux boxes as MainWindow splits it, following the arithmetic of TRFUNCT in
        /// Model.cs; only_notIN marks both inputs inverted, as MainWindow does.
        /// </summary>
        private void configurationListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ConfigurationItem configuration = configurationListBox.SelectedItem as ConfigurationItem;
            if (configuration == null)
            {
                return;
            }
            MODULECONFIG config = configuration.Config;
            triggerEdgeComboBox.SelectedIndex = (int)config.TriggerEdge;
            OutComboBox.SelectedIndex = (int)config.TtlOut;
            triggerSelComboBox.SelectedIndex = (int)config.GateMode;
            gateShapeComboBox.SelectedIndex = (int)config.GateShape;
            temperatureComboBox.SelectedIndex = (int)config.Temperature;
            holdOffTypeComboBox.SelectedIndex = (int)config.holdOffLevel;

            int function = (int)config.TriggerFunction;
            if (function < (int)TRFUNCT.only_notIN)
            {
                // In/Aux, notIn/Aux, In/notAux, notIn/notAux in turn, AND OR XOR then NAND NOR XNOR
                int inputs = function % 12 / 3;
                triggerInFunctionComboBox.SelectedIndex = inputs % 2;
                AuxInFunctionComboBox.SelectedIndex = inputs / 2;
                logicFunctionComboBox.SelectedIndex = function / 12 * 3 + function % 3;
            }
            else
            {
                triggerInFunctionComboBox.SelectedIndex = (int)TRFUNCT.only_IN - function;
                AuxInFunctionComboBox.SelectedIndex = (int)TRFUNCT.only_IN - function;
                logicFunctionComboBox.SelectedIndex = (int)LOGIC_FUNC.ONLY;
            }
        }

        private void sendForChosen(string message)
        {
            ConfigurationItem configuration = configurationListBox.SelectedItem as ConfigurationItem;
            if (configuration != null)
            {
                delegator?.Invoke(message + configuration.Index);
            }
        }

        private void loadBtn_Click(object sender, EventArgs e)
        {
            sendForChosen("LoadConfig:");
        }

        private void saveStartupBtn_Click(object sender, EventArgs e)
        {
            sendForChosen("SaveStartup:");
        }

        private void deleteBtn_Click(object sender, EventArgs e)
        {
            sendForChosen("Delete:");
        }
    }
}
