/*
 * Drives the main window of a desktop controller for one hardware module, which it reaches through
 * the module wrapper by serial number SN. On load it finds modules, opens one and reads its
 * config, status and info, and updateGUI then copies config into the controls while
 * enableSendValues is false. After that, each edited box or combo sends a set call, repeats it
 * once on failure, reads the value back into config and redraws it. manageResultDll turns every
 * result code into dialogs, a disabling overlay and reconnects. Two DispatcherTimers poll module
 * status every 2 s and the five hardware counters once per integration period, feeding labels,
 * graph windows and an optional CSV file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Forms;
using UI_material;
using System.Reflection;
using TextBox = System.Windows.Controls.TextBox;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;

namespace PDM_IR_DesktopApp
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Serial number of the open module. Every module call passes it, and only
        /// ModuleFormDelegate assigns it.
        /// </summary>
        private UInt16 SN;
        /// <summary>
        /// Local copy of the module settings. Handlers write the parsed user value here before
        /// sending, a get call then overwrites it with what the module holds, and the update
        /// methods redraw the controls from it.
        /// </summary>
        private MODULECONFIG config;
        /// <summary>
        /// Last status read by getModuleStatus or by the load paths. The LEDs, the on/off button
        /// text and the duty-cycle check in the counter tick all read it.
        /// </summary>
        private MODULESTATUS status;
        /// <summary>
        /// Module info read together with config and status, and shown by the info menu item.
        /// </summary>
        private MODULEINFO info;
        /// <summary>
        /// Gate for every write to the module. updateGUI clears it while it sets controls from
        /// config, so the SelectionChanged handlers raised by setting SelectedIndex only redraw and
        /// send nothing back.
        /// </summary>
        private bool enableSendValues;
        /// <summary>
        /// Counter polling timer. CheckCountersEveryIntegrationTime replaces it and
        /// updateIntegrationTimeTextBox reads it, so it must exist before that update method runs.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timerIntegrationTime;
        private System.Windows.Threading.DispatcherTimer timerStatus;
        /// <summary>
        /// True while ErrorStatus is non-zero, so the error dialog appears once per error episode.
        /// A clean poll or a module load clears it.
        /// </summary>
        private bool errorShown;

        /// <summary>
        /// Last ring-buffer slot, 0 to 19, already consumed for each counter. readCounters reads
        /// the slots between this value and the module's newest index, then stores the newest.
        /// </summary>
        private Byte counterAuxInIndex;
        private Byte counterAvalancheIndex;
        private Byte counterInternalTriggerIndex;
        private Byte counterTriggerInIndex;
        private Byte counterValidGateIndex;
        /// <summary>
        /// Re-entry guard for the counter tick, which can run long while readCounters keeps
        /// retrying failed slot reads.
        /// </summary>
        private bool readingCounters;

        /// <summary>
        /// While true, counter values are queued and appended each tick to the CSV at
        /// pathToSaveCounter. SaveCounterBtn_Click and write failures change it.
        /// </summary>
        private bool saveDataCounter;
        private string pathToSaveCounter;
        /// <summary>
        /// Update checker created in readINIfile. Its delegator reports events as strings, which
        /// checkUpdateDelegate handles.
        /// </summary>
        private SwUpdates.CheckUpdates checkUpdate;


        public object ApplicationDeployment { get; private set; }
        /// <summary>
        /// Wrapper for the module library. searchDevices fills its serialNumberList, and every set
        /// and get call takes SN.
        /// </summary>
        PDM_IR_dllImport module = new PDM_IR_dllImport();
        /// <summary>
        /// Placeholder graph windows built with a null title. readCounters and the integration-time
        /// handler only touch a form whose titleGraph is non-null. The graph buttons replace a
        /// placeholder with a titled form on the first click.
        /// </summary>
        CounterGraphForm photonOutGraphForm = new CounterGraphForm(null, 1000);
        CounterGraphForm validGateGraphForm = new CounterGraphForm(null, 1000);
        CounterGraphForm TriggerInGraphForm = new CounterGraphForm(null, 1000);
        CounterGraphForm AuxInGraphForm = new CounterGraphForm(null, 1000);
        CounterGraphForm internalTriggerGraphForm = new CounterGraphForm(null, 1000);

        /// <summary>
        /// Latest configuration list window. loadConfigMenuItm_Click replaces it, so a delete
        /// refreshes the window the user actually has open.
        /// </summary>
        LoadConfigurationForm loadConfigurationForm = new LoadConfigurationForm();

        UI_material.StickyWindow _stickyWindow;

        /// <summary>
        /// Count of consecutive communication errors used by manageResultDll. It starts at 21,
        /// above the threshold of 20, so the first success it sees hides the overlay, rewrites the
        /// serial label and runs the reconnect and config reload path.
        /// </summary>
        int RESULT_ERROR_COMMUNICATIONdisplayed = 21;

        /// <summary>
        /// One FIFO queue per counter holding values waiting for the CSV. saveDataCounterToFile
        /// drains them a row at a time in the header's column order.
        /// </summary>
        List<uint> auxInSaveList = new List<uint>();
        List<uint> avalancheSaveList = new List<uint>();
        List<uint> internalTriggerSaveList = new List<uint>();
        List<uint> triggerInSaveList = new List<uint>();
        List<uint> validGateSaveList = new List<uint>();
        

        /// <summary>
        /// Fills the combos with pairs of display name and enum value. Most update methods select
        /// with SelectedIndex = (int)enum, and updateTriggerFunctionComboBox uses the fixed indexes
        /// 0 to 6, so each combo's item order must follow the numeric order of its enum and those
        /// indexes.
        /// </summary>
        public MainWindow()
        {
            // Must run first because it creates the combo boxes filled below.
            InitializeComponent();

            triggerEdgeComboBox.Items.Add(new ItemTriggerEdge("Rising Edge", TREDGE.TREDGE_LH));
            triggerEdgeComboBox.Items.Add(new ItemTriggerEdge("Falling Edge", TREDGE.TREDGE_HL));

            holdOffComboBox.Items.Add(new ItemHoldOffType("EDGE", HOLDOFFTYPE.HOLDOFFTYPE_EDGE));
            holdOffComboBox.Items.Add(new ItemHoldOffType("LEVEL", HOLDOFFTYPE.HOLDOFFTYPE_LEVEL));

            // The TTL and NIM lists hold the same six modes in the same order, so one OUTMODE cast
            // indexes either combo.
            TTLOutComboBox.Items.Add(new ItemOutput("Trigger Gate", OUTMODE.OUTMODE_TRIGGERGATE));
            TTLOutComboBox.Items.Add(new ItemOutput("Photon Out", OUTMODE.OUTMODE_PHOTONOUT));
            TTLOutComboBox.Items.Add(new ItemOutput("Hold Off", OUTMODE.OUTMODE_HOLDOFF));
            TTLOutComboBox.Items.Add(new ItemOutput("Valid Gate", OUTMODE.OUTMODE_VALIDGATE));
            TTLOutComboBox.Items.Add(new ItemOutput("Internal Trigger", OUTMODE.OUTMODE_INTERNALTRIGGER));
            TTLOutComboBox.Items.Add(new ItemOutput("Module Status", OUTMODE.OUTMODE_MODULESTATUS));

            NIMOutComboBox.Items.Add(new ItemOutput("Trigger Gate", OUTMODE.OUTMODE_TRIGGERGATE));
            NIMOutComboBox.Items.Add(new ItemOutput("Photon Out", OUTMODE.OUTMODE_PHOTONOUT));
            NIMOutComboBox.Items.Add(new ItemOutput("Hold Off", OUTMODE.OUTMODE_HOLDOFF));
            NIMOutComboBox.Items.Add(new ItemOutput("Valid Gate", OUTMODE.OUTMODE_VALIDGATE));
            NIMOutComboBox.Items.Add(new ItemOutput("Internal Trigger", OUTMODE.OUTMODE_INTERNALTRIGGER));
            NIMOutComboBox.Items.Add(new ItemOutput("Module Status", OUTMODE.OUTMODE_MODULESTATUS));

            // Index 0 is the plain input and index 1 the inverted one; the three trigger-function
            // decoders rely on this order.
            triggerFunctionComboBox.Items.Add(new ItemTriggerAndNot("Trigger", TRIGGER_AND_NOT.TRIGGER));
            triggerFunctionComboBox.Items.Add(new ItemTriggerAndNot("Inverted Trigger", TRIGGER_AND_NOT.NOT_TRIGGER));

            AuxInFunctionComboBox.Items.Add(new ItemTriggerAndNot("Aux In", TRIGGER_AND_NOT.TRIGGER));
            AuxInFunctionComboBox.Items.Add(new ItemTriggerAndNot("Inverted Aux In", TRIGGER_AND_NOT.NOT_TRIGGER));

            // This order fixes the indexes used in updateTriggerFunctionComboBox: AND 0, OR 1, XOR
            // 2, NAND 3, NOR 4, XNOR 5, Only 6.
            logicFunctionComboBox.Items.Add(new ItemLogicFunction("AND", LOGIC_FUNC.AND));
            logicFunctionComboBox.Items.Add(new ItemLogicFunction("OR", LOGIC_FUNC.OR));
            logicFunctionComboBox.Items.Add(new ItemLogicFunction("XOR", LOGIC_FUNC.XOR));
            logicFunctionComboBox.Items.Add(new ItemLogicFunction("NAND", LOGIC_FUNC.NAND));
            logicFunctionComboBox.Items.Add(new ItemLogicFunction("NOR", LOGIC_FUNC.NOR));
            logicFunctionComboBox.Items.Add(new ItemLogicFunction("XNOR", LOGIC_FUNC.XNOR));
            logicFunctionComboBox.Items.Add(new ItemLogicFunction("Only", LOGIC_FUNC.ONLY));

            triggerSelComboBox.Items.Add(new ItemGateMode("Internal Trigger", GATEMODE.GATEMODE_INTERNAL));
            triggerSelComboBox.Items.Add(new ItemGateMode("Trigger In", GATEMODE.GATEMODE_EXTERNAL));

            gateShapeComboBox.Items.Add(new ItemGateShape("Fixed Gate", GATESHAPE.GATESHAPE_FIXEDWIDTH));
            gateShapeComboBox.Items.Add(new ItemGateShape("Free Gate", GATESHAPE.GATESHAPE_TRIGGERWIDTH));
            gateShapeComboBox.Items.Add(new ItemGateShape("Free Running", GATESHAPE.GATESHAPE_FREERUNNING));

            temperatureComboBox.Items.Add(new ItemTemperature("High", TEMP_VALUES.THIGH));
            temperatureComboBox.Items.Add(new ItemTemperature("Medium", TEMP_VALUES.TMEDIUM));
            temperatureComboBox.Items.Add(new ItemTemperature("Low", TEMP_VALUES.TLOW));
            temperatureComboBox.Items.Add(new ItemTemperature("Lowest", TEMP_VALUES.TLOWEST));
        }

        // Input items structure

        public class ItemTriggerAndNot
        {
            /// <summary>
            /// Pairs a combo label with the enum value it stands for. ToString returns the label,
            /// which the combo displays, and both the trigger and Aux In combos use this type.
            /// </summary>
            public string Name;
            public TRIGGER_AND_NOT Value;

            public ItemTriggerAndNot(string name, TRIGGER_AND_NOT value)
            {
                Name = name;
                Value = value;
            }

            public override string ToString()
            {
                return Name;
            }
        }
        /// <summary>
        /// The same name and value pair for the gate mode combo;
        /// triggerSelComboBox_SelectionChanged passes Value on to updateTriggerSelComboBox.
        /// </summary>
        public class ItemGateMode
        {
            public string Name;
            public GATEMODE Value;

            public ItemGateMode(string name, GATEMODE value)
            {
                Name = name;
                Value = value;
            }

            public override string ToString()
            {
                return Name;
            }
        }
        /// <summary>
        /// Name and value pair for the gate shape combo, whose items are also copied into the
        /// configuration window.
        /// </summary>
        public class ItemGateShape
        {
            public string Name;
            public GATESHAPE Value;

            public ItemGateShape(string name, GATESHAPE value)
            {
                Name = name;
                Value = value;
            }

            public override string ToString()
            {
                return Name;
            }
        }
        /// <summary>
        /// Name and value pair for the temperature combo; the temperature handler sends Value and
        /// reselects by its integer value.
        /// </summary>
        public class ItemTemperature
        {
            public string Name;
            public TEMP_VALUES Value;

            public ItemTemperature(string name, TEMP_VALUES value)
            {
                Name = name;
                Value = value;
            }

            public override string ToString()
            {
                return Name;
            }
        }
        /// <summary>
        /// Name and value pair for the logic function combo; getTriggerFunctionValueFromCombBox
        /// switches on Value.
        /// </summary>
        public class ItemLogicFunction
        {
            public string Name;
            public LOGIC_FUNC Value;

            public ItemLogicFunction(string name, LOGIC_FUNC value)
            {
                Name = name;
                Value = value;
            }

            public override string ToString()
            {
                return Name;
            }
        }
        /// <summary>
        /// Name and value pair for the trigger edge combo; the edge handler picks the rising or
        /// falling picture from Value.
        /// </summary>
        public class ItemTriggerEdge
        {
            public string Name;
            public TREDGE Value;

            public ItemTriggerEdge(string name, TREDGE value)
            {
                Name = name;
                Value = value;
            }

            public override string ToString()
            {
                return Name;
            }
        }
        /// <summary>
        /// Name and value pair for the hold-off type; setHoldOff receives Value together with the
        /// hold-off time.
        /// </summary>
        public class ItemHoldOffType
        {
            public string Name;
            public HOLDOFFTYPE Value;

            public ItemHoldOffType(string name, HOLDOFFTYPE value)
            {
                Name = name;
                Value = value;
            }

            public override string ToString()
            {
                return Name;
            }
        }
        /// <summary>
        /// Name and value pair for an output mode, used by both the TTL and NIM combos.
        /// </summary>
        public class ItemOutput
        {
            public string Name;
            public OUTMODE Value;

            public ItemOutput(string name, OUTMODE value)
            {
                Name = name;
                Value = value;
            }

            public override string ToString()
            {
                return Name;
            }
        }


        /// <summary>
        /// Loaded fires after the controls exist, so Page_Load can open the module and fill them.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Page_Load();
        }

        /// <summary>
        /// Picks the module to open from the list searchDevices builds. With several it shows a
        /// non-modal picker whose choice arrives later through ModuleFormDelegate. With one it
        /// opens that module directly, and with none it asks the application to shut down.
        /// </summary>
        private void Page_Load()
        {
            // detect modules
            module.searchDevices();
            // open communication
            if (module.serialNumberList.Count > 1)
            {
                // open the select module interface
                SelectModuleForm selectModuleForm = new SelectModuleForm(module.serialNumberList);
                // TopMost keeps the non-modal picker above the main window.
                selectModuleForm.TopMost = true;
                selectModuleForm.delegator = new SelectModuleForm.SelectModuleFormDelegate(ModuleFormDelegate);
                selectModuleForm.Show();
                // Runs right away, not after the pick, because Show returns without waiting for a
                // choice.
                readINIfile();
            }
            // if only one serialnumber in list, it load the form with that serialNumber
            else if (module.serialNumberList.Count == 1)
            {
                ModuleFormDelegate(module.serialNumberList[0]);
                readINIfile();
            }
            else
            {
                MessageBox.Show("no modules found. VisualPDM-IR will be closed", "Error", MessageBoxButton.OK,MessageBoxImage.Hand);
                Application.Current.Shutdown();

            }

            _stickyWindow = new StickyWindow(this);
        }

        /// <summary>
        /// Releases the module when the window closes, whichever path closes it.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // close communication
            module.closeCommunication(SN);
        }

        /// <summary>
        /// Pushes every field of config into the controls. enableSendValues stays false until the
        /// end, so SelectionChanged events raised here redraw without sending. It also restarts the
        /// status and counter timers, and CheckCountersEveryIntegrationTime must come before
        /// updateIntegrationTimeTextBox, which reads the timer it creates.
        /// </summary>
        private void updateGUI()
        {
            // updating
            enableSendValues = false;

            // Each update call formats one config field into its control; the text boxes reuse the
            // formatting of their LostFocus and Escape paths.
            updateFreqTextBox(config.Frequency);

            updateDelayTriggerInternalTextBox(config.DelayTriggerInternal);

            updateTriggerInTextBox(config.TriggerInTh);
            updateDelayTriggerInTextBox(config.DelayTriggerIn);
            updateTriggerComboBox(config.TriggerEdge);

            updateAuxInTextBox(config.AuxInTh);
            updateDelayAuxInTextBox(config.DelayAuxIn);

            updateDelayTTLOutTextBox(config.DelayTtlOut);
            updateTTLOutComboBox(config.TtlOut);

            updateDelayNIMOutTextBox(config.DelayNimOut);
            updateNIMOutComboBox(config.NimOut);

            // All three trigger-function combos decode the same TRFUNCT value: input inversion,
            // logic function and Aux In inversion.
            updateTriggerInFunctionComboBox(config.TriggerFunction);
            updateTriggerFunctionComboBox(config.TriggerFunction);
            updateAuxInFunctionComboBox(config.TriggerFunction);
            updateTriggerFunctionSectionImages();

            updateTriggerSelComboBox(config.GateMode);
            updateTriggerSelImages();

            updateGateShapeComboBox(config.GateShape);
            updateGateShapeImages();

            updateDelayEffectiveGateBox(config.DelayGate);
            updateTonTextBox(config.Ton);

            updateTemperatureComboBox(config.Temperature);
            updateAmplitudeTextBox(config.Amplitude);

            updateHoldOffTextBox(config.HoldOff);
            updateHoldOffComboBox(config.holdOffLevel);

            // Each call stops the previous status timer, so reloading a module leaves one active
            // poller.
            CheckStatusEvery2sec();

            CheckCountersEveryIntegrationTime(config.CounterIntegrationTime);
            updateIntegrationTimeTextBox(config.CounterIntegrationTime);
            enableSendValues = true;
        }

        /// <summary>
        /// Gives a value box word-style selection over text shaped "number unit". Double click
        /// selects whichever of the two tokens the caret is in, triple click selects everything,
        /// and other click counts do nothing.
        /// </summary>
        private void manageSelectionTextbox(System.Windows.Controls.TextBox tempTB, int ClickCount)
        {
            switch (ClickCount)
            {
                case 2:
                    // Example with "1.50 kHz": the first token is 4 characters long. A caret at 4
                    // or less selects "1.50"; past it, selection starts at 5 for 8 − 4 − 1 = 3
                    // characters, which is "kHz".
                    if (tempTB.SelectionStart <= tempTB.Text.Split(' ')[0].Length)
                    {
                        tempTB.Select(0, tempTB.Text.Split(' ')[0].Length);
                    }
                    else
                    {
                        tempTB.Select(tempTB.Text.Split(' ')[0].Length + 1, tempTB.Text.Length - tempTB.Text.Split(' ')[0].Length - 1);
                    }
                    break;
                case 3:
                    tempTB.SelectAll();
                    break;
            }
        }

        /// <summary>
        /// Turns a module result into UI reactions and returns false only for RESULT_OK. Callers
        /// write if (manageResultDll(res, false)) to detect a failed first set, then repeat the set
        /// and pass the repeat's result with forceError true. forceError makes any non-OK result
        /// show its dialog at once. Without it, only communication errors act, through the counter,
        /// and other codes are dropped silently.
        /// </summary>
        private bool manageResultDll(RESULT res, bool forceError = false)
        {

            // With the counter at 0 after a success, the 1st and 2nd consecutive communication
            // errors are only counted and the 3rd reconnects. Errors up to the 20th are only
            // counted, the 21st shows the dialog and the overlay, and each one after that
            // reconnects without a dialog and shows the overlay.
            int maxRetryRESULTCOmmunication = 20;
            string messageError = "";
            string titleError = "";
            switch (res)
            {
                case RESULT.RESULT_OK:
                    // update status after error
                    if (RESULT_ERROR_COMMUNICATIONdisplayed >= maxRetryRESULTCOmmunication)
                    {
                        // After a run of 20 or more errors the serial label carries an error
                        // suffix, so it is rebuilt. The serial is zero-padded to five digits, so
                        // 42 shows as SN00042.
                        string tempSN = SN.ToString();
                        while (tempSN.Length < 5)
                        {
                            tempSN = "0" + tempSN;
                        }
                        SNlabel.Content = "SN" + tempSN;
                    }
                    // Any success hides the overlay that blocks the controls.
                    DisableRct.Visibility = Visibility.Hidden;
                    //get status if previous error and RESULT communication again
                    if (RESULT_ERROR_COMMUNICATIONdisplayed != 0)
                    {
                        // Zeroed before the reload, so the nested call below finds the counter at
                        // 0 if it returns OK and doesn't reconnect again.
                        RESULT_ERROR_COMMUNICATIONdisplayed = 0;
                        //resed module comunication
                        module.closeCommunication(SN);
                        // Closing, searching and reopening is the reconnect sequence used on every
                        // path in this method.
                        module.searchDevices();
                        module.openCommunication(SN);
                        // Re-reads config after the reconnect. An unforced communication failure
                        // here starts the count again at 1.
                        manageResultDll(module.getCurrentConfig(SN, ref config), false);
                    }

                    return false;
                case RESULT.RESULT_DATA_ERROR:
                    messageError = "Error setting data";
                    titleError = "Error!";
                    break;
                case RESULT.RESULT_DATA_OUT_LIMIT_HIGH:
                    messageError = "Data value is higher than expected. Parameter not set.";
                    titleError = "Warning";
                    break;
                case RESULT.RESULT_DATA_OUT_LIMIT_LOW:
                    messageError = "Data value is lower than expected. Parameter not set.";
                    titleError = "Warning";
                    break;
                case RESULT.RESULT_ERROR_COMMUNICATION:
                    messageError = "Error communicating with the PDM-IR module.";
                    titleError = "Error!";
                    break;
                case RESULT.RESULT_DATA_NOTCOMPATIBLE:
                    messageError = "Data value is not compatible with current settings.";
                    titleError = "Warning!";
                    break;
                default:
                    break;
            }
            if (!forceError)
            {
                // This test comes before the < 20 branch, so a counter of exactly 20 lands here.
                // Raising it to 21 sends every later unforced error to the last branch.
                if (RESULT_ERROR_COMMUNICATIONdisplayed == maxRetryRESULTCOmmunication && res == RESULT.RESULT_ERROR_COMMUNICATION)// set on RESULT_ERROR_COMMUNICATIONdisplayed single error RESULT message
                {
                    RESULT_ERROR_COMMUNICATIONdisplayed++;
                    // The module LED goes red now; the next successful status poll redraws it from
                    // the status bits.
                    moduleStatusImg.Source = new BitmapImage(new Uri("/images/led-red.png", UriKind.Relative));
                    MessageBox.Show(messageError, titleError, MessageBoxButton.OK, MessageBoxImage.Hand);
                    DisableRct.Visibility = Visibility.Visible;
                    string tempSN = SN.ToString();
                    while (tempSN.Length < 5)
                    {
                        tempSN = "0" + tempSN;
                    }
                    SNlabel.Content = "SN" + tempSN + " Error Communicating with the module";
                }
                else if (RESULT_ERROR_COMMUNICATIONdisplayed == 2 && res == RESULT.RESULT_ERROR_COMMUNICATION) // fix of error RESULT_ERROR_COMMUNICATIONdisplayed
                {
                    // A counter of 2 means this is the third error in a row: the handle is
                    // reopened and counting goes on.
                    module.closeCommunication(SN);
                    module.searchDevices();
                    module.openCommunication(SN);
                    RESULT_ERROR_COMMUNICATIONdisplayed++;
                }
                else if (RESULT_ERROR_COMMUNICATIONdisplayed < maxRetryRESULTCOmmunication  && res == RESULT.RESULT_ERROR_COMMUNICATION) // catch single RESULT_ERROR_COMMUNICATION_61 RESULT
                {
                    // Errors 1, 2 and 4 to 20 in a row are only counted here.
                    RESULT_ERROR_COMMUNICATIONdisplayed++;
                }
                else if (res == RESULT.RESULT_ERROR_COMMUNICATION)
                {
                    // With the counter above 20, each further communication error reconnects and
                    // keeps the overlay up without a dialog, and the counter stays where it is.
                    DisableRct.Visibility = Visibility.Visible;
                    module.closeCommunication(SN);
                    module.searchDevices();
                    module.openCommunication(SN);
                }
            }
            else
            {
                if (res != RESULT.RESULT_OK)
                {
                    // A forced failure puts the counter past the dialog threshold. Later unforced
                    // communication errors then reconnect without a dialog and show the overlay,
                    // and the next success takes the reconnect and reload path in the OK branch.
                    RESULT_ERROR_COMMUNICATIONdisplayed = maxRetryRESULTCOmmunication + 1;
                    // Shown for every forced non-OK result, with the text picked in the switch
                    // above.
                    MessageBox.Show(messageError, titleError, MessageBoxButton.OK, MessageBoxImage.Hand);
                    if (res == RESULT.RESULT_ERROR_COMMUNICATION)
                    {
                        module.closeCommunication(SN);
                        module.searchDevices();
                        module.openCommunication(SN);
                    }
                }
            }

            // Reached for every non-OK result, forced or not.
            return true;
        }

        #region menu

        /// <summary>
        /// Sets up the update checker. It points the checker at a changelog address, routes its
        /// events to checkUpdateDelegate, mirrors its stored check flag in the menu tick and gives
        /// it this assembly's major, minor and build numbers. The menu handler calls it again when
        /// the user turns checking on, which creates a new checker each time.
        /// </summary>
        private void readINIfile()
        {
            bool checkUpdateVar = false;

            checkUpdate = new SwUpdates.CheckUpdates("http://www.vendor.example/PELTARIA/media/changelogs/PDM-IR_changelog_3.2.txt");
            checkUpdate.delegator = checkUpdateDelegate;

            // If the flag read fails, the menu tick keeps the state set in the XAML.
            if (checkUpdate.getCheckUpdatesFlag(ref checkUpdateVar) == SwUpdates.CheckUpdatesRESULT.NO_ERROR)
            {
                checkupdateMenuItm.IsChecked = checkUpdateVar;
            }

            var asmCurrent = Assembly.GetExecutingAssembly();
            var asmName = asmCurrent.GetName();
            Version version = asmName.Version;
            checkUpdate.setSoftwareVersion(new SwUpdates.Version(version.Major, version.Minor, version.Build));
        }

        /// <summary>
        /// Opens the module picked by the picker, by Page_Load or by a configuration action, then
        /// loads config, status and info with retries, labels the window and fills the controls.
        /// Any sender that is not a boxed UInt16 ends the application.
        /// </summary>
        private void ModuleFormDelegate(Object sender)
        {
            // check sender object type
            if (sender is UInt16)
            {
                // converting
                SN = (UInt16)sender;
                // Opened before any read; a reload from the configuration actions comes through
                // here and opens the same serial again.
                module.openCommunication(SN);
                // module configuration loading
                errorShown = false;
                // One budget is shared by the three loads. attempts++ > 20 compares the old value,
                // giving 21 silent tries and then one reported try before break. After each loop
                // attempts-- cancels the try that succeeded. Example: config needs 3 tries,
                // attempts ends at 3 and drops to 2, so status then gets 19 silent tries. If
                // config uses up the budget, attempts is 21 after the decrement, and status and
                // info each get only their one reported try.
                int attempts = 0;

                RESULT tempResult;
                do
                {
                    if(attempts++ > 20)
                    {
                        manageResultDll(module.getCurrentConfig(SN, ref config));
                        break;
                    }
                    tempResult = module.getCurrentConfig(SN, ref config);
                }
                while (tempResult != RESULT.RESULT_OK);

                attempts--;

                // module status loading
                do
                {
                    if (attempts++ > 20)
                    {
                        manageResultDll(module.getModuleStatus(SN, ref status));
                        break;
                    }
                    tempResult = module.getModuleStatus(SN, ref status);
                }
                while (tempResult != RESULT.RESULT_OK);

                attempts--;

                // module info loading
                do
                {
                    if (attempts++ > 20)
                    {
                        manageResultDll(module.getModuleInfo(SN, ref info));
                        break;
                    }
                    tempResult = module.getModuleInfo(SN, ref info);
                }
                while (tempResult != RESULT.RESULT_OK);

                // Zero-pads to five digits, so serial 42 shows as SN00042; manageResultDll builds
                // the same text.
                string tempSN = SN.ToString();
                while (tempSN.Length < 5)
                {
                    tempSN = "0" + tempSN;
                }
                SNlabel.Content = "SN" + tempSN;

                // display on GUI
                updateGUI();
            }
            else // if not it close the app
            {
                // Any other sender type ends the application.
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Handles string commands from the configuration list window, shaped "Delete:N",
        /// "LoadConfig:N" or "SaveStartup:N". N is parsed as UInt16 and cast to Int16, so "3" gives
        /// slot 3. Text that isn't a number throws into the empty catch and nothing happens. The
        /// prefixes are tested in this order, and only the first match acts.
        /// </summary>
        private void ConfigurationFormDelegate(Object sender)
        {
            if (sender is String)
            {
                string message = (string)sender;
                if (message.Contains("Delete:"))
                {
                    try
                    {
                        Int16 index = (Int16)Convert.ToUInt16(message.Replace("Delete:", ""));
                        module.deleteConfig(SN, index);
                        // Re-reads every slot so that the open list drops the deleted entry.
                        loadConfigurationForm.InitControl(loadConfigurationFromModule());
                    }
                    catch (Exception)
                    {
                        
                    }
                }
                else if(message.Contains("LoadConfig:"))
                {
                    try
                    {
                        Int16 index = (Int16)Convert.ToUInt16(message.Replace("LoadConfig:", ""));
                        // Forced, so a failed load shows its dialog and moves the error counter
                        // past the dialog threshold.
                        manageResultDll(module.loadConfig(SN, index), true);
                        // Passing SN boxed as an object reopens the same module and reloads
                        // config, status and info, so the controls show the loaded settings.
                        ModuleFormDelegate(SN);
                    }
                    catch (Exception)
                    {

                    }
                }
                else if (message.Contains("SaveStartup:"))
                {
                    try
                    {
                        Int16 index = (Int16)Convert.ToUInt16(message.Replace("SaveStartup:", ""));
                        // Only success is announced; a failure is silent, and the reload below
                        // runs either way.
                        if (module.setConfigPowerUp(SN, index) == RESULT.RESULT_OK)
                        {
                            MessageBox.Show("Power up configuration correctly saved.", "Power up configuration", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        ModuleFormDelegate(SN);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Saves the current settings under the name the save window sends, into the lowest unused
        /// slot from 4 to 10; slots 1 to 3 are never chosen here. Example: with slots 1, 2, 3, 4
        /// and 6 in use, the search stops at 5.
        /// </summary>
        private void SaveConfigurationFormDelegate(Object sender)
        {
            // get first free index
            List<ConfigurationItem> configurations = loadConfigurationFromModule();
            // Each candidate slot is compared with every saved entry, and the loop breaks at the
            // first one that no entry uses.
            int freeIndex = 4;
            for (; freeIndex < 11; freeIndex++)
            {
                bool found = false;
                foreach (ConfigurationItem cI in configurations)
                {
                    if (cI.Index == freeIndex)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    break;
                }
            }
            // When slots 4 to 10 are all taken, the loop finishes with freeIndex at 11 and the
            // user is told to delete one first.
            if (freeIndex > 10)
            {
                string title = "Max number of configuration reached";
                MessageBox.Show("Delete at least one configuration before save the new one", title, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // get configuration name from form
            if (sender is String)
            {
                string configName = (string)sender;
                // Forced, so a failed save shows its dialog at once.
                manageResultDll(module.saveCurrentConfig(SN, freeIndex, configName), true);
            }
        }

        /// <summary>
        /// Reacts to the update checker's string events: new manual, new software, manual download
        /// finished, and manual download failed. For the two offers, a modal prompt returns "yes",
        /// "skip" or "changelog" in ReturnValue, which is acted on only when the dialog result is
        /// OK.
        /// </summary>
        private void checkUpdateDelegate(object sender)
        {
            if (sender is String)
            {
                if ((string)sender == "NewUserManual")
                {
                    UpdateRequestForm promtForm = new UpdateRequestForm("New User Manual version is available. Would you like to download it?");
                    DialogResult result = promtForm.ShowDialog();
                    string returnVal = promtForm.ReturnValue;
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        switch (returnVal)
                        {
                            case "yes":
                                // The manual is stored at a fixed path under the roaming
                                // application data folder. The completion event and the User
                                // Manual menu item open the same path.
                                checkUpdate.downloadUserManual(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\PELTARIA\VisualPDM-IR\PDM-IR UserManual.pdf");
                                break;
                            case "skip":
                                checkUpdate.setUserManualSkipped(null);
                                break;
                            case "changelog":
                                checkUpdate.openChangelogUserManual();
                                break;
                            default:
                                break;
                        }

                    }
                }

                if ((string)sender == "NewSoftware")
                {
                    UpdateRequestForm promtForm = new UpdateRequestForm("New Software version is available. Would you like to download it?");
                    DialogResult result = promtForm.ShowDialog();
                    string returnVal = promtForm.ReturnValue;
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        switch (returnVal)
                        {
                            case "yes":
                                checkUpdate.openSoftwareUpdateWebpage();
                                break;
                            case "skip":
                                checkUpdate.setSoftwareSkipped(null);
                                break;
                            case "changelog":
                                checkUpdate.openChangelogSoftware();
                                break;
                            default:
                                break;
                        }
                    }
                }
                if ((string)sender == "DownloadUserManualComplete")
                {
                    if (System.Windows.MessageBox.Show("New user manual available. Would you like to open it?", "Download Completed!", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    {
                        System.Diagnostics.Process.Start(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\PELTARIA\VisualPDM-IR\PDM-IR UserManual.pdf");
                    }
                }
                if ((string)sender == "DownloadUserManualError")
                {
                    System.Windows.MessageBox.Show("user manual not updated due to an error during the download.", "Download Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        #endregion

        #region common functions

        /// <summary>
        /// Leaving the box without Enter throws away the typed text and redraws the value held in
        /// config.
        /// </summary>
        private void freqTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateFreqTextBox(config.Frequency);
        }

        /// <summary>
        /// Enter parses the text, stores it in config and sends it, and on failure reads the
        /// module's value back; Escape only redraws. Here the set and the read-back are both
        /// reported with forceError, so a rejected frequency shows its dialog at once.
        /// config.Frequency is redrawn last in every case.
        /// </summary>
        private void freqTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                TextBox tempTB = (TextBox)sender;
                if (tempTB.Text.Length > 0)
                {
                    try
                    {
                        // Scale 1 with unit Hz; the UInt32 cast drops any fraction the parser
                        // returns.
                        config.Frequency = (UInt32)SItext.GetValueFromString(tempTB.Text, 1, "Hz");
                        if (enableSendValues)
                        {
                            RESULT res = module.setFrequency(SN, config.Frequency);
                            if (manageResultDll(res, true))
                            {
                                // Runs only when the set failed, so the box falls back to the
                                // module's current frequency.
                                manageResultDll(module.getFrequency(SN, ref config.Frequency), true);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Incorrect format value", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        // A parse error re-reads the module's value; this read is unforced, so a
                        // communication error is only counted.
                        manageResultDll(module.getFrequency(SN, ref config.Frequency), false);
                    }
                }
                else
                {
                    // An empty box re-reads the module's value instead of sending zero.
                    manageResultDll(module.getFrequency(SN, ref config.Frequency), false);
                }
                // Redraw happens whatever path ran above, so the box always ends up showing
                // config.
                updateFreqTextBox(config.Frequency);
            }
            else if (e.Key ==Key.Escape)
            {
                updateFreqTextBox(config.Frequency);
            }
        }

        private void updateFreqTextBox(UInt32 freq)
        {
            this.freqTextBox.Text = SItext.ValueToString(freq, 1, "Hz", 2, true, true);
        }

        private void freqTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Routes double and triple clicks to manageSelectionTextbox; every value box in this
            // window uses the same hook.
            manageSelectionTextbox(sender as TextBox, e.ClickCount);
        }

        private void internalTriggerDelayTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateDelayTriggerInternalTextBox(config.DelayTriggerInternal);
        }

        /// <summary>
        /// Commits the internal trigger delay, a single byte in config. The text is parsed with
        /// scale 1e9 and unit s, the inverse of the 1e-9 used for display, and any result above 255
        /// is stored as 255. Escape only redraws, and LostFocus discards the edit.
        /// </summary>
        private void internalTriggerDelayTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                TextBox tempTB = (TextBox)sender;
                if (tempTB.Text.Length > 0)
                {
                    try
                    {

                        // Parsed once to test the range and again to store it; the Byte field
                        // can't hold more than 255.
                        if (SItext.GetValueFromString(tempTB.Text, 1e9, "s") > Byte.MaxValue)
                        {
                            config.DelayTriggerInternal = Byte.MaxValue;
                        }
                            else
                        {
                            config.DelayTriggerInternal = (Byte)SItext.GetValueFromString(tempTB.Text, 1e9, "s");
                        }

                        if (enableSendValues)
                        {
                            RESULT res = module.setDelayTriggerInternal(SN, config.DelayTriggerInternal);
                            // The first set is reported forced here, so a rejected delay shows its
                            // dialog straight away; on failure the module's value is read back,
                            // also forced.
                            if (manageResultDll(res, true))
                            {
                                manageResultDll(module.getDelayTriggerInternal(SN, ref config.DelayTriggerInternal), true);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Incorrect format value", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        // On a parse error the module's delay is read back and redrawn, so the box
                        // never keeps text that failed to parse.
                        manageResultDll(module.getDelayTriggerInternal(SN, ref config.DelayTriggerInternal), false);

                    }
                }
                else
                {
                    // An empty box re-reads the module's value instead of sending zero.
                    manageResultDll(module.getDelayTriggerInternal(SN, ref config.DelayTriggerInternal), false);
                }
                updateDelayTriggerInternalTextBox(config.DelayTriggerInternal);
            }
            else if (e.Key == Key.Escape)
            {
                updateDelayTriggerInternalTextBox(config.DelayTriggerInternal);
            }
        }

        private void updateDelayTriggerInternalTextBox(Byte param)
        {
            this.internalTriggerDelayTextBox.Text = StringExtensionsClass.forceMoltiplicatorIfZero(SItext.ValueToString(param, 1e-9, "s", 0, true, true), 1e-9);
        }

        private void internalTriggerDelayTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            manageSelectionTextbox(sender as TextBox, e.ClickCount);
        }

        /// <summary>
        /// Redraws the edge picture from the chosen item first, then sends the edge, repeats the
        /// set once with a forced report if the first fails, and reads the module's edge into
        /// config. The final reselect follows the module. If its value differs from the user's
        /// choice, WPF raises this handler again with the module's value.
        /// </summary>
        private void TriggerEdgeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemTriggerEdge SelectedItem = (ItemTriggerEdge)this.triggerEdgeComboBox.SelectedItem;
            if (SelectedItem.Value == TREDGE.TREDGE_LH)
            {
                this.triggerImage.Source = new BitmapImage(new Uri("/images/risingEdge.png", UriKind.Relative));
            }
            else
            {
                this.triggerImage.Source = new BitmapImage(new Uri("/images/fallingEdge.png", UriKind.Relative));
            }
            if (enableSendValues)
            {
                RESULT res = module.setTriggerEdge(SN, SelectedItem.Value);
                if (manageResultDll(res, false))
                {
                    manageResultDll(module.setTriggerEdge(SN, SelectedItem.Value), true);
                }
                manageResultDll(module.getTriggerEdge(SN, ref config.TriggerEdge));
            }
            updateTriggerComboBox(config.TriggerEdge);
        }

        /// <summary>
        /// The index equals the enum's integer value, which relies on the constructor's item order.
        /// </summary>
        private void updateTriggerComboBox(TREDGE param)
        {
            this.triggerEdgeComboBox.SelectedIndex = (int)param;
        }

        private void triggerInThTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateTriggerInTextBox(config.TriggerInTh);
        }

        /// <summary>
        /// Commits the Trigger In threshold, an Int16 in config. The parse scale 1000 and the
        /// display scale 0.001 are inverses, so a committed value comes back in the same text form.
        /// The first set is unforced, and only a failed repeat shows a dialog.
        /// </summary>
        private void triggerInThTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                TextBox tempTB = (TextBox)sender;
                
                if (tempTB.Text.Length > 0)
                {
                    try
                    {

                        config.TriggerInTh = (Int16)SItext.GetValueFromString(tempTB.Text, 1000, "V");
                        if (enableSendValues)
                        {
                            RESULT res = module.setTriggerInTh(SN, config.TriggerInTh);
                            if (manageResultDll(res, false))
                            {
                                manageResultDll(module.setTriggerInTh(SN, config.TriggerInTh), true);
                            }
                            
                            // After any set attempt the threshold is read back, so the box shows
                            // what the module kept.
                            module.getTriggerInTh(SN, ref config.TriggerInTh);
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Incorrect format value", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        manageResultDll(module.getTriggerInTh(SN, ref config.TriggerInTh), false);
                    }
                }
                else
                {
                    manageResultDll(module.getTriggerInTh(SN, ref config.TriggerInTh), false);
                }
                updateTriggerInTextBox(config.TriggerInTh);
            }
            else if(e.Key == Key.Escape)
            {
                updateTriggerInTextBox(config.TriggerInTh);
            }
        }

        private void updateTriggerInTextBox(Int16 param)
        {
            this.triggerInThTextBox.Text = SItext.ValueToString(param, 0.001, "V", 2, true, true);
        }

        private void triggerInThTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            manageSelectionTextbox(sender as TextBox, e.ClickCount);
        }

        private void triggerInDelayTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateDelayTriggerInTextBox(config.DelayTriggerIn);
        }

        /// <summary>
        /// Same flow as the internal trigger delay, capped at 255, except that the first set is
        /// unforced. An empty box skips parsing and only redraws config's value.
        /// </summary>
        private void triggerInDelayTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                TextBox tempTB = (TextBox)sender;
                if (tempTB.Text.Length > 0)
                {
                    try
                    {

                        if (SItext.GetValueFromString(tempTB.Text, 1e9, "s") > Byte.MaxValue)
                        {
                            config.DelayTriggerIn = Byte.MaxValue;
                        }
                        else
                        {
                            config.DelayTriggerIn = (Byte)SItext.GetValueFromString(tempTB.Text, 1e9, "s");
                        }

                        if (enableSendValues)
                        {
                            RESULT res = module.setDelayTriggerIn(SN, config.DelayTriggerIn);
                            // First attempt unforced: only the failure of the repeated set shows a
                            // dialog.
                            if (manageResultDll(res, false))
                            {
                                manageResultDll(module.setDelayTriggerIn(SN, config.DelayTriggerIn), true);
                            }
                            module.getDelayTriggerIn(SN, ref config.DelayTriggerIn);
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Incorrect format value", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        module.getDelayTriggerIn(SN, ref config.DelayTriggerIn);
                    }
                }
                // Redrawn from config after the module read-back, or directly when the box was
                // empty.
                updateDelayTriggerInTextBox(config.DelayTriggerIn);
            }
            else if (e.Key == Key.Escape)
            {
                updateDelayTriggerInTextBox(config.DelayTriggerIn);
            }
        }

        private void updateDelayTriggerInTextBox(Byte param)
        {
            this.triggerInDelayTextBox.Text = StringExtensionsClass.forceMoltiplicatorIfZero(SItext.ValueToString(param, 1e-9, "s", 0, true, true), 1e-9);
        }

        private void triggerInDelayTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            manageSelectionTextbox(sender as TextBox, e.ClickCount);
        }

        private void AuxInThTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateAuxInTextBox(config.AuxInTh);
        }

        /// <summary>
        /// Same threshold handling for Aux In: an Int16 in config, scale 1000 in and 0.001 out, the
        /// set repeated once on failure, then the value read back through manageResultDll.
        /// </summary>
        private void AuxInThTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                TextBox tempTB = (TextBox)sender;
                if (tempTB.Text.Length > 0)
                {
                    try
                    {

                        config.AuxInTh = (Int16)SItext.GetValueFromString(tempTB.Text, 1000, "V");
                        if (enableSendValues)
                        {
                            RESULT res = module.setAuxInTh(SN, config.AuxInTh);
                            if (manageResultDll(res, false))
                            {
                                manageResultDll(module.setAuxInTh(SN, config.AuxInTh), true);
                            }
                            manageResultDll(module.getAuxInTh(SN, ref config.AuxInTh));
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Incorrect format value", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        manageResultDll(module.getAuxInTh(SN, ref config.AuxInTh), false);
                    }
                }
                else
                {
                    // An empty box re-reads the module's threshold rather than sending anything.
                    manageResultDll(module.getAuxInTh(SN, ref config.AuxInTh), false);
                }
                updateAuxInTextBox(config.AuxInTh);
            }
            else if (e.Key == Key.Escape)
            {
                updateAuxInTextBox(config.AuxInTh);
            }
        }

        private void updateAuxInTextBox(Int16 param)
        {
            this.AuxInThTextBox.Text = SItext.ValueToString(param, 0.001, "V", 2, true, true);
        }

        private void AuxInThTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            manageSelectionTextbox(sender as TextBox, e.ClickCount);
        }

        private void AuxInDelayTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateDelayAuxInTextBox(config.DelayAuxIn);
        }

        /// <summary>
        /// Aux In delay follows the Trigger In delay exactly: a byte capped at 255, the first set
        /// unforced, a forced repeat, then a read-back.
        /// </summary>
        private void AuxInDelayTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                TextBox tempTB = (TextBox)sender;
                if (tempTB.Text.Length > 0)
                {
                    try
                    {

                        if (SItext.GetValueFromString(tempTB.Text, 1e9, "s") > Byte.MaxValue)
                        {
                            config.DelayAuxIn = Byte.MaxValue;
                        }
                        else
                        {
                            config.DelayAuxIn = (Byte)SItext.GetValueFromString(tempTB.Text, 1e9, "s");
                        }

                        if (enableSendValues)
                        {
                            RESULT res = module.setDelayAuxIn(SN, config.DelayAuxIn);
                            if (manageResultDll(res, false))
                            {
                                manageResultDll(module.setDelayAuxIn(SN, config.DelayAuxIn), true);
                            }
                            module.getDelayAuxIn(SN, ref config.DelayAuxIn);
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Incorrect format value", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        module.getDelayAuxIn(SN, ref config.DelayAuxIn);
                    }
                }
                updateDelayAuxInTextBox(config.DelayAuxIn);
            }
            else if (e.Key == Key.Escape)
            {
                updateDelayAuxInTextBox(config.DelayAuxIn);
            }
        }

        private void updateDelayAuxInTextBox(Byte param)
        {
            this.AuxInDelayTextBox.Text = StringExtensionsClass.forceMoltiplicatorIfZero(SItext.ValueToString(param, 1e-9, "s", 0, true, true), 1e-9);
        }

        private void AuxInDelayTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            manageSelectionTextbox(sender as TextBox, e.ClickCount);
        }

        private void TTLOutDelayTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateDelayTTLOutTextBox(config.DelayTtlOut);
        }

        /// <summary>
        /// TTL output delay uses the same byte delay flow: parse with 1e9, cap at 255, set, repeat
        /// once, read back and redraw.
        /// </summary>
        private void TTLOutDelayTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                TextBox tempTB = (TextBox)sender;
                if (tempTB.Text.Length > 0)
                {
                    try
                    {

                        if (SItext.GetValueFromString(tempTB.Text, 1e9, "s") > Byte.MaxValue)
                        {
                            config.DelayTtlOut = Byte.MaxValue;
                        }
                        else
                        {
                            config.DelayTtlOut = (Byte)SItext.GetValueFromString(tempTB.Text, 1e9, "s");
                        }
                        if (enableSendValues)
                        {
                            RESULT res = module.setDelayTTLOut(SN, config.DelayTtlOut);
                            if (manageResultDll(res, false))
                            {
                                manageResultDll(module.setDelayTTLOut(SN, config.DelayTtlOut), true);
                            }
                            module.getDelayTTLOut(SN, ref config.DelayTtlOut);
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Incorrect format value", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        module.getDelayTTLOut(SN, ref config.DelayTtlOut);
                    }
                }
                updateDelayTTLOutTextBox(config.DelayTtlOut);
            }
            else if (e.Key == Key.Escape)
            {
                updateDelayTTLOutTextBox(config.DelayTtlOut);
            }
        }

        private void updateDelayTTLOutTextBox(Byte param)
        {
            this.TTLOutDelayTextBox.Text = StringExtensionsClass.forceMoltiplicatorIfZero(SItext.ValueToString(param, 1e-9, "s", 0, true, true), 1e-9);
        }

        /// <summary>
        /// Sends the chosen output mode, repeats the set once with a forced report and reads the
        /// mode back, then reselects by enum index. While updateGUI runs, enableSendValues is false
        /// and only the reselect happens.
        /// </summary>
        private void TTLOutComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemOutput SelectedItem = (ItemOutput)this.TTLOutComboBox.SelectedItem;
            if (enableSendValues)
            {
                RESULT res = module.setTTLOut(SN, SelectedItem.Value);
                if (manageResultDll(res, false))
                {
                    manageResultDll(module.setTTLOut(SN, SelectedItem.Value), true);
                }
                manageResultDll(module.getTTLOut(SN, ref config.TtlOut));
            }
            updateTTLOutComboBox(config.TtlOut);
        }

        private void updateTTLOutComboBox(OUTMODE param)
        {
            // Setting the same index again raises no SelectionChanged, so a matching read-back
            // ends the chain here.
            TTLOutComboBox.SelectedIndex = (int)param;
        }

        private void TTLOutDelayTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            manageSelectionTextbox(sender as TextBox, e.ClickCount);
        }

        /// <summary>
        /// NIM output delay follows the same byte delay flow as the TTL output delay.
        /// </summary>
        private void NIMOutDelayTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                TextBox tempTB = (TextBox)sender;
                if (tempTB.Text.Length > 0)
                {
                    try
                    {

                        if (SItext.GetValueFromString(tempTB.Text, 1e9, "s") > Byte.MaxValue)
                        {
                            config.DelayNimOut = Byte.MaxValue;
                        }
                        else
                        {
                            config.DelayNimOut = (Byte)SItext.GetValueFromString(tempTB.Text, 1e9, "s");
                        }
                        if (enableSendValues)
                        {
                            RESULT res = module.setDelayNIMOut(SN, config.DelayNimOut);
                            if (manageResultDll(res, false))
                            {
                                manageResultDll(module.setDelayNIMOut(SN, config.DelayNimOut), true);
                            }
                            module.getDelayNIMOut(SN, ref config.DelayNimOut);
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Incorrect format value", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        module.getDelayNIMOut(SN, ref config.DelayNimOut);
                    }
                }
                updateDelayNIMOutTextBox(config.DelayNimOut);
            }
            else if (e.Key == Key.Escape)
            {
                updateDelayNIMOutTextBox(config.DelayNimOut);
            }
        }

        private void NIMOutDelayTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateDelayNIMOutTextBox(config.DelayNimOut);
        }

        private void updateDelayNIMOutTextBox(Byte param)
        {
            this.NIMOutDelayTextBox.Text = StringExtensionsClass.forceMoltiplicatorIfZero(SItext.ValueToString(param, 1e-9, "s", 0, true, true), 1e-9);
        }

        /// <summary>
        /// Same flow as the TTL output combo, for the NIM output.
        /// </summary>
        private void NIMOutComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemOutput SelectedItem = (ItemOutput)this.NIMOutComboBox.SelectedItem;
            if (enableSendValues)
            {
                RESULT res = module.setNIMOut(SN, SelectedItem.Value);
                if (manageResultDll(res, false))
                {
                    manageResultDll(module.setNIMOut(SN, SelectedItem.Value), true);
                }
                manageResultDll(module.getNIMOut(SN, ref config.NimOut));
            }
            updateNIMOutComboBox(config.NimOut);
        }

        private void updateNIMOutComboBox(OUTMODE param)
        {
            NIMOutComboBox.SelectedIndex = (int)param;
        }

        private void NIMOutDelayTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            manageSelectionTextbox(sender as TextBox, e.ClickCount);
        }

        /// <summary>
        /// A change in any of the three trigger-function combos redraws the diagram, then
        /// recombines the selections into one TRFUNCT value and sends it.
        /// </summary>
        private void triggerFunctionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            updateTriggerFunctionSectionImages();
            updateTriggerFunctionValue();
        }

        /// <summary>
        /// Decodes the input inversion from TRFUNCT. Every In_ value and only_IN select 0,
        /// "Trigger"; every notIn_ value and only_notIN select 1. Values outside these cases leave
        /// the selection as it is.
        /// </summary>
        private void updateTriggerInFunctionComboBox(TRFUNCT param)
        {
            switch(param)
            {
                case TRFUNCT.In_AND_Aux:
                    triggerFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_OR_Aux:
                    triggerFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_XOR_Aux:
                    triggerFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_AND_notAux:
                    triggerFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_OR_notAux:
                    triggerFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_XOR_notAux:
                    triggerFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_NAND_Aux:
                    triggerFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_NOR_Aux:
                    triggerFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_XNOR_Aux:
                    triggerFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_NAND_notAux:
                    triggerFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_NOR_notAux:
                    triggerFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_XNOR_notAux:
                    triggerFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.only_IN:
                    triggerFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.notIn_AND_Aux:
                    triggerFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_OR_Aux:
                    triggerFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_XOR_Aux:
                    triggerFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_AND_notAux:
                    triggerFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_OR_notAux:
                    triggerFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_XOR_notAux:
                    triggerFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_NAND_Aux:
                    triggerFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_NOR_Aux:
                    triggerFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_XNOR_Aux:
                    triggerFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_NAND_notAux:
                    triggerFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_NOR_notAux:
                    triggerFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_XNOR_notAux:
                    triggerFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.only_notIN:
                    triggerFunctionComboBox.SelectedIndex = 1;
                    break;
                default:
                    break;
            }
        }

        private void logicFunctionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            updateTriggerFunctionSectionImages();
            updateTriggerFunctionValue();
        }

        /// <summary>
        /// Decodes the logic function: AND 0, OR 1, XOR 2, NAND 3, NOR 4, XNOR 5, and both only_
        /// values 6, the "Only" item. The inversions don't affect it, so notIn_XNOR_notAux gives 5.
        /// </summary>
        private void updateTriggerFunctionComboBox(TRFUNCT param)
        {
            switch (param)
            {
                case TRFUNCT.In_AND_Aux:
                    logicFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.notIn_AND_Aux:
                    logicFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_AND_notAux:
                    logicFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.notIn_AND_notAux:
                    logicFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_NAND_Aux:
                    logicFunctionComboBox.SelectedIndex = 3;
                    break;
                case TRFUNCT.notIn_NAND_Aux:
                    logicFunctionComboBox.SelectedIndex = 3;
                    break;
                case TRFUNCT.In_NAND_notAux:
                    logicFunctionComboBox.SelectedIndex = 3;
                    break;
                case TRFUNCT.notIn_NAND_notAux:
                    logicFunctionComboBox.SelectedIndex = 3;
                    break;
                case TRFUNCT.In_NOR_Aux:
                    logicFunctionComboBox.SelectedIndex = 4;
                    break;
                case TRFUNCT.notIn_NOR_Aux:
                    logicFunctionComboBox.SelectedIndex = 4;
                    break;
                case TRFUNCT.In_NOR_notAux:
                    logicFunctionComboBox.SelectedIndex = 4;
                    break;
                case TRFUNCT.notIn_NOR_notAux:
                    logicFunctionComboBox.SelectedIndex = 4;
                    break;
                case TRFUNCT.In_OR_Aux:
                    logicFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_OR_Aux:
                    logicFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.In_OR_notAux:
                    logicFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_OR_notAux:
                    logicFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.In_XNOR_Aux:
                    logicFunctionComboBox.SelectedIndex = 5;
                    break;
                case TRFUNCT.notIn_XNOR_Aux:
                    logicFunctionComboBox.SelectedIndex = 5;
                    break;
                case TRFUNCT.In_XNOR_notAux:
                    logicFunctionComboBox.SelectedIndex = 5;
                    break;
                case TRFUNCT.notIn_XNOR_notAux:
                    logicFunctionComboBox.SelectedIndex = 5;
                    break;
                case TRFUNCT.In_XOR_Aux:
                    logicFunctionComboBox.SelectedIndex = 2;
                    break;
                case TRFUNCT.notIn_XOR_Aux:
                    logicFunctionComboBox.SelectedIndex = 2;
                    break;
                case TRFUNCT.In_XOR_notAux:
                    logicFunctionComboBox.SelectedIndex = 2;
                    break;
                case TRFUNCT.notIn_XOR_notAux:
                    logicFunctionComboBox.SelectedIndex = 2;
                    break;
                case TRFUNCT.only_notIN:
                    logicFunctionComboBox.SelectedIndex = 6;
                    break;
                case TRFUNCT.only_IN:
                    logicFunctionComboBox.SelectedIndex = 6;
                    break;
                default:
                    break;
            }
        }

        private void AuxInFunctionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            updateTriggerFunctionSectionImages();
            updateTriggerFunctionValue();
        }

        /// <summary>
        /// Decodes the Aux In inversion. Values ending in _Aux, and only_IN, select 0; values
        /// ending in _notAux, and only_notIN, select 1. With "Only" the Aux combo is hidden, but it
        /// is still set.
        /// </summary>
        private void updateAuxInFunctionComboBox(TRFUNCT param)
        {
            switch (param)
            {
                case TRFUNCT.In_AND_Aux:
                    AuxInFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_OR_Aux:
                    AuxInFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_XOR_Aux:
                    AuxInFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.notIn_AND_Aux:
                    AuxInFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.notIn_OR_Aux:
                    AuxInFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.notIn_XOR_Aux:
                    AuxInFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_NAND_Aux:
                    AuxInFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_NOR_Aux:
                    AuxInFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_XNOR_Aux:
                    AuxInFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.notIn_NAND_Aux:
                    AuxInFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.notIn_NOR_Aux:
                    AuxInFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.notIn_XNOR_Aux:
                    AuxInFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.only_IN:
                    AuxInFunctionComboBox.SelectedIndex = 0;
                    break;
                case TRFUNCT.In_AND_notAux:
                    AuxInFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.In_OR_notAux:
                    AuxInFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.In_XOR_notAux:
                    AuxInFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_AND_notAux:
                    AuxInFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_OR_notAux:
                    AuxInFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_XOR_notAux:
                    AuxInFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.In_NAND_notAux:
                    AuxInFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.In_NOR_notAux:
                    AuxInFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.In_XNOR_notAux:
                    AuxInFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_NAND_notAux:
                    AuxInFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_NOR_notAux:
                    AuxInFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.notIn_XNOR_notAux:
                    AuxInFunctionComboBox.SelectedIndex = 1;
                    break;
                case TRFUNCT.only_notIN:
                    AuxInFunctionComboBox.SelectedIndex = 1;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Redraws the trigger-function diagram from the three combos. With a real logic function
        /// it enables the Aux In path and shows which inputs are inverted. With "Only" it disables
        /// the Aux In controls at 0.7 opacity, hides the Aux combo and shows the trigger input
        /// alone.
        /// </summary>
        private void updateTriggerFunctionSectionImages()
        {
            ItemTriggerAndNot AuxInFunctionSel = (ItemTriggerAndNot)AuxInFunctionComboBox.SelectedItem;
            ItemTriggerAndNot TriggerFunctionSel = (ItemTriggerAndNot)triggerFunctionComboBox.SelectedItem;
            ItemLogicFunction LogicFunctionSel = (ItemLogicFunction)logicFunctionComboBox.SelectedItem;

            // Returns while any combo has no selection, which happens while the constructor or
            // updateGUI is still filling them.
            if (AuxInFunctionSel == null)
                return;
            if (TriggerFunctionSel == null)
                return;
            if (LogicFunctionSel == null)
                return;
            if (LogicFunctionSel.Value != LOGIC_FUNC.ONLY)
            {
                // enable the viewer
                AuxInPathImg.Source = new BitmapImage(new Uri("/images/selAuxInEnabled.png", UriKind.Relative));
                AuxInToDelayPathImg.Source = new BitmapImage(new Uri("/images/CtrlToDelayEnabled.png", UriKind.Relative));
                AuxInDelayCanvas.IsEnabled = true;
                AuxInDelayCanvas.Opacity = 1;
                AuxInCanvas.IsEnabled = true;
                AuxInCanvas.Opacity = 1;
                AuxInFunctionComboBox.Visibility = Visibility.Visible;

                AuxInPathImg.Source = new BitmapImage(new Uri("/images/selAuxInEnabled.png", UriKind.Relative));
                if (TriggerFunctionSel.Value == TRIGGER_AND_NOT.TRIGGER && AuxInFunctionSel.Value == TRIGGER_AND_NOT.TRIGGER)
                {
                   TriggerFunctionInputImg.Source = new BitmapImage(new Uri("/images/triggerFunction_inputNormalNormal.png", UriKind.Relative));
                }
                else if (TriggerFunctionSel.Value == TRIGGER_AND_NOT.NOT_TRIGGER && AuxInFunctionSel.Value == TRIGGER_AND_NOT.TRIGGER)
                {
                   TriggerFunctionInputImg.Source = new BitmapImage(new Uri("/images/triggerFunction_inputNotNormal.png", UriKind.Relative));
                }
                else if (TriggerFunctionSel.Value == TRIGGER_AND_NOT.TRIGGER && AuxInFunctionSel.Value == TRIGGER_AND_NOT.NOT_TRIGGER)
                {
                   TriggerFunctionInputImg.Source = new BitmapImage(new Uri("/images/triggerFunction_inputNormalNot.png", UriKind.Relative));
                }
                else if (TriggerFunctionSel.Value == TRIGGER_AND_NOT.NOT_TRIGGER && AuxInFunctionSel.Value == TRIGGER_AND_NOT.NOT_TRIGGER)
                {
                   TriggerFunctionInputImg.Source = new BitmapImage(new Uri("/images/triggerFunction_inputNotNot.png", UriKind.Relative));
                }
                switch (LogicFunctionSel.Value)
                {
                    case LOGIC_FUNC.AND:
                        TriggerFunctionImg.Source = new BitmapImage(new Uri("/images/triggerFunction_and.png", UriKind.Relative));
                        break;
                    case LOGIC_FUNC.OR:
                        TriggerFunctionImg.Source = new BitmapImage(new Uri("/images/triggerFunction_or.png", UriKind.Relative));
                        break;
                    case LOGIC_FUNC.XOR:
                        TriggerFunctionImg.Source = new BitmapImage(new Uri("/images/triggerFunction_xor.png", UriKind.Relative));
                        break;
                    case LOGIC_FUNC.NAND:
                        TriggerFunctionImg.Source = new BitmapImage(new Uri("/images/triggerFunction_nand.png", UriKind.Relative));
                        break;
                    case LOGIC_FUNC.NOR:
                        TriggerFunctionImg.Source = new BitmapImage(new Uri("/images/triggerFunction_nor.png", UriKind.Relative));
                        break;
                    case LOGIC_FUNC.XNOR:
                        TriggerFunctionImg.Source = new BitmapImage(new Uri("/images/triggerFunction_xnor.png", UriKind.Relative));
                        break;
                    default:
                        break;
                }

            }
            else
            {
                // disable the viewer
                TriggerFunctionInputImg.Source = new BitmapImage(new Uri("/images/triggerFunction_inputOnlyIn.png", UriKind.Relative));

                AuxInPathImg.Source = new BitmapImage(new Uri("/images/selAuxInDisabled.png", UriKind.Relative));
                AuxInToDelayPathImg.Source = new BitmapImage(new Uri("/images/CtrlToDelayDisabled.png", UriKind.Relative));
                AuxInDelayCanvas.IsEnabled = false;
                AuxInDelayCanvas.Opacity = 0.7;
                AuxInCanvas.IsEnabled = false;
                AuxInCanvas.Opacity = 0.7;
                AuxInFunctionComboBox.Visibility = Visibility.Hidden;


                if (TriggerFunctionSel.Value == TRIGGER_AND_NOT.TRIGGER)
                {
                    TriggerFunctionImg.Source = new BitmapImage(new Uri("/images/triggerFunction_onlyIn.png", UriKind.Relative));
                }
                else
                {
                    TriggerFunctionImg.Source = new BitmapImage(new Uri("/images/triggerFunction_onlyNotIn.png", UriKind.Relative));
                }
            }
        }

        /// <summary>
        /// Combines the combos into one TRFUNCT, sends it when allowed, reads the module's value
        /// into config and decodes it back into all three combos. Setting those indexes raises the
        /// combos' SelectionChanged, which calls back here; once the combos agree with config, no
        /// index changes and the chain stops. Example: inverted trigger, NAND and plain Aux send
        /// notIn_NAND_Aux, and the combos settle at 1, 3 and 0.
        /// </summary>
        private void updateTriggerFunctionValue()
        {
            TRFUNCT tempTR = getTriggerFunctionValueFromCombBox();
            if (enableSendValues)
            {
                RESULT res = module.setTriggerFunction(SN, tempTR);
                if (manageResultDll(res, false))
                {
                    manageResultDll(module.setTriggerFunction(SN, tempTR), true);
                }
                manageResultDll(module.getTriggerFunction(SN, ref config.TriggerFunction));
            }
            updateTriggerInFunctionComboBox(config.TriggerFunction);
            updateTriggerFunctionComboBox(config.TriggerFunction);
            updateAuxInFunctionComboBox(config.TriggerFunction);
            updateTriggerFunctionSectionImages();
        }

        /// <summary>
        /// Builds TRFUNCT from trigger inversion × logic function × Aux inversion. "Only" ignores
        /// the Aux combo, and any combination not matched falls back to only_IN. Example: Trigger,
        /// OR and Inverted Aux In give In_OR_notAux.
        /// </summary>
        private TRFUNCT getTriggerFunctionValueFromCombBox()
        {
            ItemTriggerAndNot AuxInFunctionSel = (ItemTriggerAndNot)AuxInFunctionComboBox.SelectedItem;
            ItemTriggerAndNot TriggerFunctionSel = (ItemTriggerAndNot)triggerFunctionComboBox.SelectedItem;
            ItemLogicFunction LogicFunctionSel = (ItemLogicFunction)logicFunctionComboBox.SelectedItem;

            if (TriggerFunctionSel == null)
                return TRFUNCT.only_IN;
            if (LogicFunctionSel == null)
                return TRFUNCT.only_IN;
            // With no Aux selection, the result comes from the trigger inversion alone: only_IN or
            // only_notIN.
            if (AuxInFunctionSel == null)
            {                
                switch (TriggerFunctionSel.Value)
                {
                    case TRIGGER_AND_NOT.TRIGGER:
                        return TRFUNCT.only_IN;
                    case TRIGGER_AND_NOT.NOT_TRIGGER:
                        return TRFUNCT.only_notIN;
                }
            }

            switch (TriggerFunctionSel.Value)
            {
                case TRIGGER_AND_NOT.TRIGGER:
                    switch (LogicFunctionSel.Value)
                    {
                        case LOGIC_FUNC.AND:
                            switch (AuxInFunctionSel.Value)
                            {
                                case TRIGGER_AND_NOT.TRIGGER:
                                    return TRFUNCT.In_AND_Aux;
                                case TRIGGER_AND_NOT.NOT_TRIGGER:
                                    return TRFUNCT.In_AND_notAux;
                            }
                            break;
                        case LOGIC_FUNC.NAND:
                            switch (AuxInFunctionSel.Value)
                            {
                                case TRIGGER_AND_NOT.TRIGGER:
                                    return TRFUNCT.In_NAND_Aux;
                                case TRIGGER_AND_NOT.NOT_TRIGGER:
                                    return TRFUNCT.In_NAND_notAux;
                            }
                            break;
                        case LOGIC_FUNC.NOR:
                            switch (AuxInFunctionSel.Value)
                            {
                                case TRIGGER_AND_NOT.TRIGGER:
                                    return TRFUNCT.In_NOR_Aux;
                                case TRIGGER_AND_NOT.NOT_TRIGGER:
                                    return TRFUNCT.In_NOR_notAux;
                            }
                            break;
                        case LOGIC_FUNC.ONLY:
                            return TRFUNCT.only_IN;
                        case LOGIC_FUNC.OR:
                            switch (AuxInFunctionSel.Value)
                            {
                                case TRIGGER_AND_NOT.TRIGGER:
                                    return TRFUNCT.In_OR_Aux;
                                case TRIGGER_AND_NOT.NOT_TRIGGER:
                                    return TRFUNCT.In_OR_notAux;
                            }
                            break;
                        case LOGIC_FUNC.XNOR:
                            switch (AuxInFunctionSel.Value)
                            {
                                case TRIGGER_AND_NOT.TRIGGER:
                                    return TRFUNCT.In_XNOR_Aux;
                                case TRIGGER_AND_NOT.NOT_TRIGGER:
                                    return TRFUNCT.In_XNOR_notAux;
                            }
                            break;
                        case LOGIC_FUNC.XOR:
                            switch (AuxInFunctionSel.Value)
                            {
                                case TRIGGER_AND_NOT.TRIGGER:
                                    return TRFUNCT.In_XOR_Aux;
                                case TRIGGER_AND_NOT.NOT_TRIGGER:
                                    return TRFUNCT.In_XOR_notAux;
                            }
                            break;
                    }
                    break;
                case TRIGGER_AND_NOT.NOT_TRIGGER:
                    switch (LogicFunctionSel.Value)
                    {
                        case LOGIC_FUNC.AND:
                            switch (AuxInFunctionSel.Value)
                            {
                                case TRIGGER_AND_NOT.TRIGGER:
                                    return TRFUNCT.notIn_AND_Aux;
                                case TRIGGER_AND_NOT.NOT_TRIGGER:
                                    return TRFUNCT.notIn_AND_notAux;
                            }
                            break;
                        case LOGIC_FUNC.NAND:
                            switch (AuxInFunctionSel.Value)
                            {
                                case TRIGGER_AND_NOT.TRIGGER:
                                    return TRFUNCT.notIn_NAND_Aux;
                                case TRIGGER_AND_NOT.NOT_TRIGGER:
                                    return TRFUNCT.notIn_NAND_notAux;
                            }
                            break;
                        case LOGIC_FUNC.NOR:
                            switch (AuxInFunctionSel.Value)
                            {
                                case TRIGGER_AND_NOT.TRIGGER:
                                    return TRFUNCT.notIn_NOR_Aux;
                                case TRIGGER_AND_NOT.NOT_TRIGGER:
                                    return TRFUNCT.notIn_NOR_notAux;
                            }
                            break;
                        case LOGIC_FUNC.ONLY:
                            return TRFUNCT.only_notIN;
                        case LOGIC_FUNC.OR:
                            switch (AuxInFunctionSel.Value)
                            {
                                case TRIGGER_AND_NOT.TRIGGER:
                                    return TRFUNCT.notIn_OR_Aux;
                                case TRIGGER_AND_NOT.NOT_TRIGGER:
                                    return TRFUNCT.notIn_OR_notAux;
                            }
                            break;
                        case LOGIC_FUNC.XNOR:
                            switch (AuxInFunctionSel.Value)
                            {
                                case TRIGGER_AND_NOT.TRIGGER:
                                    return TRFUNCT.notIn_XNOR_Aux;
                                case TRIGGER_AND_NOT.NOT_TRIGGER:
                                    return TRFUNCT.notIn_XNOR_notAux;
                            }
                            break;
                        case LOGIC_FUNC.XOR:
                            switch (AuxInFunctionSel.Value)
                            {
                                case TRIGGER_AND_NOT.TRIGGER:
                                    return TRFUNCT.notIn_XOR_Aux;
                                case TRIGGER_AND_NOT.NOT_TRIGGER:
                                    return TRFUNCT.notIn_XOR_notAux;
                            }
                            break;
                    }
                    break;
                default:
                    break;
            }
            return TRFUNCT.only_IN;
        }

        /// <summary>
        /// Passes the chosen mode to updateTriggerSelComboBox, which sends it, and then redraws the
        /// selector picture.
        /// </summary>
        private void triggerSelComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemGateMode SelectedItem = (ItemGateMode)triggerSelComboBox.SelectedItem;
            updateTriggerSelComboBox(SelectedItem.Value);
            updateTriggerSelImages();
        }

        /// <summary>
        /// Sends the gate mode when allowed, repeating the set once with a forced report, and reads
        /// it back. The combo and both path pictures follow config.GateMode, so after a rejected
        /// change they show the module's mode.
        /// </summary>
        private void updateTriggerSelComboBox(GATEMODE param)
        {
            if (enableSendValues)
            {
                RESULT res = module.setGateMode(SN, param);
                if (manageResultDll(res, false))
                {
                    manageResultDll(module.setGateMode(SN, param), true);
                }
                manageResultDll(module.getGateMode(SN, ref config.GateMode));
            }

            // External mode lights the Trigger In path; any other mode lights the internal trigger
            // path.
            triggerSelComboBox.SelectedIndex = (int)config.GateMode;

            if (config.GateMode == GATEMODE.GATEMODE_EXTERNAL)
            {
                InternalTriggerToDelayPathImg.Source = new BitmapImage(new Uri("/images/CtrlToDelayDisabled.png", UriKind.Relative));
                TriggerInToDelayPathImg.Source = new BitmapImage(new Uri("/images/CtrlToDelayEnabled.png", UriKind.Relative));
            }
            else
            {
                TriggerInToDelayPathImg.Source = new BitmapImage(new Uri("/images/CtrlToDelayDisabled.png", UriKind.Relative));
                InternalTriggerToDelayPathImg.Source = new BitmapImage(new Uri("/images/CtrlToDelayEnabled.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// Draws the trigger selector from the combo's current item and returns while the combo is
        /// still empty.
        /// </summary>
        private void updateTriggerSelImages()
        {
            ItemGateMode SelectedItem = (ItemGateMode)triggerSelComboBox.SelectedItem;

            if (SelectedItem == null)
                return;
            if (SelectedItem.Value == GATEMODE.GATEMODE_INTERNAL)
            {
                TriggerSelPathImg.Source = new BitmapImage(new Uri("/images/selTriggerInternal.png", UriKind.Relative));
            }
            else
            {
                TriggerSelPathImg.Source = new BitmapImage(new Uri("/images/selTriggerIn.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// Sends the shape and redraws the gate picture. Hold-off and amplitude are then read back
        /// and redrawn, each only when its read returns OK, so those boxes show the module's values
        /// under the new shape.
        /// </summary>
        private void gateShapeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemGateShape SelectedItem = (ItemGateShape)gateShapeComboBox.SelectedItem;
            updateGateShapeComboBox(SelectedItem.Value);
            updateGateShapeImages();
            if (module.getHoldOff(SN, ref config.HoldOff, ref config.holdOffLevel) == RESULT.RESULT_OK)
            {
                updateHoldOffTextBox(config.HoldOff);
                updateHoldOffComboBox(config.holdOffLevel);
            }
            if (module.getAmplitude(SN, out config.Amplitude) == RESULT.RESULT_OK)
            {
                updateAmplitudeTextBox(config.Amplitude);
            }
        }

        /// <summary>
        /// Same send, repeat and read-back flow as the other combos; the index then follows
        /// config.GateShape.
        /// </summary>
        private void updateGateShapeComboBox(GATESHAPE param)
        {
            if (enableSendValues)
            {
                RESULT res = module.setGateShape(SN, param);
                if (manageResultDll(res, false))
                {
                    manageResultDll(module.setGateShape(SN, param), true);
                }
                manageResultDll(module.getGateShape(SN, ref config.GateShape));
            }
            gateShapeComboBox.SelectedIndex = (int)config.GateShape;
        }

        /// <summary>
        /// Picks the gate picture from config, not from the combo. Ton and the trigger-edge
        /// controls are shown only for the fixed-width shape and hidden for the other two.
        /// </summary>
        private void updateGateShapeImages()
        {
            switch (config.GateShape)
            {
                case GATESHAPE.GATESHAPE_FIXEDWIDTH:
                    this.gateWidthImg.Source = new BitmapImage(new Uri("/images/gateWidth_FixedWidthImg.png", UriKind.Relative));
                    break;
                case GATESHAPE.GATESHAPE_TRIGGERWIDTH:
                    this.gateWidthImg.Source = new BitmapImage(new Uri("/images/gateWidth_SameWidthImg.png", UriKind.Relative));
                    break;
                case GATESHAPE.GATESHAPE_FREERUNNING:
                    this.gateWidthImg.Source = new BitmapImage(new Uri("/images/gateWidth_FreeRunningImg.png", UriKind.Relative));
                    break;
                default:
                    break;
            }

            if (config.GateShape == GATESHAPE.GATESHAPE_FIXEDWIDTH)
            {
                TonLbl.Visibility = Visibility.Visible;
                TonTextBox.Visibility = Visibility.Visible;
                triggerEdgeComboBox.Visibility = Visibility.Visible;
                triggerImage.Visibility = Visibility.Visible;
            }
            else
            {
                TonLbl.Visibility = Visibility.Hidden;
                TonTextBox.Visibility = Visibility.Hidden;
                triggerEdgeComboBox.Visibility = Visibility.Hidden;
                triggerImage.Visibility = Visibility.Hidden;
            }
        }

        private void effectiveGateDelayTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateDelayEffectiveGateBox(config.DelayGate);
        }

        private void updateDelayEffectiveGateBox(Byte param)
        {
            this.effectiveGateDelayTextBox.Text = StringExtensionsClass.forceMoltiplicatorIfZero(SItext.ValueToString(param, 1e-9, "s", 0, true, true), 1e-9);
        }

        /// <summary>
        /// Parses the gate delay itself instead of through SItext. A trailing "s" is dropped, then
        /// one prefix: "n" or none keeps factor 1, "u" gives 1000 and "m" gives 1 000 000. The
        /// number is read with Convert.ToSingle under the current culture, multiplied and capped at
        /// 255. Examples: "120n" gives 120, "0.1us" gives 0.1 × 1000 = 100, and "2u" gives 2000,
        /// which is stored as 255.
        /// </summary>
        private void effectiveGateDelayTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                UInt32 moltiplicator = 1;
                TextBox tempTB = (TextBox)sender;
                if (tempTB.Text.Length > 0)
                {
                    if (tempTB.Text.EndsWith("s"))
                    {
                        // The box text itself is trimmed as suffixes come off;
                        // updateDelayEffectiveGateBox at the end writes the formatted value back.
                        tempTB.Text = tempTB.Text.Remove(tempTB.Text.Length - 1);
                    }
                    if (tempTB.Text.EndsWith("n"))
                    {
                        tempTB.Text = tempTB.Text.Remove(tempTB.Text.Length - 1);
                    }
                    else if (tempTB.Text.EndsWith("u"))
                    {
                        tempTB.Text = tempTB.Text.Remove(tempTB.Text.Length - 1);
                        moltiplicator = 1000;
                    }
                    else if (tempTB.Text.EndsWith("m"))
                    {
                        tempTB.Text = tempTB.Text.Remove(tempTB.Text.Length - 1);
                        moltiplicator = 1000000;
                    }
                    try
                    {
                        // Math.Min on the float caps the value before the Byte cast.
                        config.DelayGate = (Byte)Math.Min(Convert.ToSingle(tempTB.Text) * moltiplicator, Byte.MaxValue);

                        if (enableSendValues)
                        {
                            RESULT res = module.setDelayGate(SN, config.DelayGate);
                            if (manageResultDll(res, false))
                            {
                                manageResultDll(module.setDelayGate(SN, config.DelayGate), true);
                            }
                            module.getDelayGate(SN, ref config.DelayGate);
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Incorrect format value", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    module.getDelayGate(SN, ref config.DelayGate);

                    }
                }
                updateDelayEffectiveGateBox(config.DelayGate);
            }
            else if (e.Key == Key.Escape)
            {
                updateDelayEffectiveGateBox(config.DelayGate);
            }
        }

        private void effectiveGateDelayTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            manageSelectionTextbox(sender as TextBox, e.ClickCount);
        }

        /// <summary>
        /// Ton goes into a UInt32 through the 1e9 parse scale and is shown with three decimals. The
        /// counter tick's duty-cycle check also reads it from config.
        /// </summary>
        private void TonTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                TextBox tempTB = (TextBox)sender;
                if (tempTB.Text.Length > 0)
                {
                    try
                    {
                        config.Ton = (UInt32)SItext.GetValueFromString(tempTB.Text, 1e9, "s");

                        if (enableSendValues)
                        {
                            RESULT res = module.setTon(SN, config.Ton);
                            if (manageResultDll(res, false))
                            {
                                manageResultDll(module.setTon(SN, config.Ton), true);
                            }
                            module.getTon(SN, ref config.Ton);
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Incorrect format value", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        module.getTon(SN, ref config.Ton);
                    }
                }
                updateTonTextBox(config.Ton);
            }
            else if (e.Key == Key.Escape)
            {
                updateTonTextBox(config.Ton);
            }
        }

        private void TonTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateTonTextBox(config.Ton);
        }

        private void updateTonTextBox(UInt32 param)
        {
            this.TonTextBox.Text = StringExtensionsClass.forceMoltiplicatorIfZero(SItext.ValueToString(param, 1e-9, "s", 3, true, true), 1e-9);
        }

        private void TonTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            manageSelectionTextbox(sender as TextBox, e.ClickCount);
        }

        /// <summary>
        /// Sends the chosen temperature setting through updateTemperatureComboBox, which then
        /// reselects the module's value.
        /// </summary>
        private void temperatureComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemTemperature SelectedItem = (ItemTemperature)temperatureComboBox.SelectedItem;
            updateTemperatureComboBox(SelectedItem.Value);
        }

        /// <summary>
        /// Read back through an out parameter; the combo index then follows config.Temperature by
        /// enum value.
        /// </summary>
        private void updateTemperatureComboBox(TEMP_VALUES param)
        {
            if (enableSendValues)
            {
                RESULT res = module.setTemperature(SN, param);
                if (manageResultDll(res, false))
                {
                    manageResultDll(module.setTemperature(SN, param), true);
                }
                manageResultDll(module.getTemperature(SN, out config.Temperature));
            }
            temperatureComboBox.SelectedIndex = (int)config.Temperature;
        }

        /// <summary>
        /// Amplitude is parsed with scale 1000 and unit V into a UInt16, sent, repeated once on
        /// failure and read back. Escape and LostFocus redraw from config.
        /// </summary>
        private void amplitudeTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                TextBox tempTB = (TextBox)sender;
                if (tempTB.Text.Length > 0)
                {
                    try
                    {

                        // Any value above 65535 is stored as 65000, not 65535.
                        if (SItext.GetValueFromString(tempTB.Text, 1000, "V")> UInt16.MaxValue)
                        {
                            config.Amplitude = 65000;
                        }
                        else
                        {
                            config.Amplitude = (UInt16)SItext.GetValueFromString(tempTB.Text, 1000, "V");
                        }
                        
                        if (enableSendValues)
                        {
                            RESULT res = module.setAmplitude(SN, config.Amplitude);
                            if (manageResultDll(res, false))
                            {
                                manageResultDll(module.setAmplitude(SN, config.Amplitude), true);
                            }
                            module.getAmplitude(SN, out config.Amplitude);
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Incorrect format value", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        module.getAmplitude(SN, out config.Amplitude);
                    }
                }
                updateAmplitudeTextBox(config.Amplitude);
            }
            else if (e.Key == Key.Escape)
            {
                updateAmplitudeTextBox(config.Amplitude);
            }
        }

        private void amplitudeTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateAmplitudeTextBox(config.Amplitude);
        }

        private void updateAmplitudeTextBox(UInt32 param)
        {
            this.amplitudeTextBox.Text = StringExtensionsClass.forceMoltiplicatorIfZero(SItext.ValueToString(param, 0.001, "V", 1, true, true), 0.001);
        }

        private void amplitudeTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            manageSelectionTextbox(sender as TextBox, e.ClickCount);
        }

        /// <summary>
        /// Sends the hold-off time together with the type chosen in the hold-off combo, since
        /// setHoldOff takes both. It then reads both back and redraws the text and the combo.
        /// Escape redraws only the text.
        /// </summary>
        private void holdOffTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                TextBox tempTB = (TextBox)sender;
                if (tempTB.Text.Length > 0)
                {
                    try
                    {

                        config.HoldOff = (UInt32)SItext.GetValueFromString(tempTB.Text, 1e9, "s");
                        if (enableSendValues)
                        {
                            // The type comes from the combo, so committing a time also re-sends
                            // the current type.
                            ItemHoldOffType tempValue = (ItemHoldOffType)holdOffComboBox.SelectedItem;
                            RESULT res = module.setHoldOff(SN, config.HoldOff, tempValue.Value);
                            if (manageResultDll(res, false))
                            {
                                manageResultDll(module.setHoldOff(SN, config.HoldOff, tempValue.Value), true);
                            }
                            module.getHoldOff(SN, ref config.HoldOff, ref config.holdOffLevel);
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Incorrect format value", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        module.getHoldOff(SN, ref config.HoldOff, ref config.holdOffLevel);
                    }
                }
                updateHoldOffTextBox(config.HoldOff);
                updateHoldOffComboBox(config.holdOffLevel);
            }
            else if (e.Key == Key.Escape)
            {
                updateHoldOffTextBox(config.HoldOff);
            }
        }

        private void holdOffTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateHoldOffTextBox(config.HoldOff);
            updateHoldOffComboBox(config.holdOffLevel);
        }

        private void updateHoldOffTextBox(UInt32 param)
        {
            this.holdOffTextBox.Text = StringExtensionsClass.forceMoltiplicatorIfZero(SItext.ValueToString(param, 1e-9, "s", 6, true, true), 1e-9);
        }

        /// <summary>
        /// Sends only when the chosen type differs from config.holdOffLevel. When
        /// updateHoldOffComboBox sets the index from config, this handler sees a type equal to
        /// config, so that echo sends nothing.
        /// </summary>
        private void holdOffComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemHoldOffType SelectedItem = (ItemHoldOffType)holdOffComboBox.SelectedItem;
            if (enableSendValues)
            {
                if (SelectedItem.Value != config.holdOffLevel)
                {
                    RESULT res = module.setHoldOff(SN, config.HoldOff, SelectedItem.Value);
                    if (manageResultDll(res, false))
                    {
                        manageResultDll(module.setHoldOff(SN, config.HoldOff, SelectedItem.Value), true);
                    }
                    manageResultDll(module.getHoldOff(SN, ref config.HoldOff, ref config.holdOffLevel));
                    updateHoldOffTextBox(config.HoldOff);
                    updateHoldOffComboBox(config.holdOffLevel);
                }
            }
        }

        private void updateHoldOffComboBox(HOLDOFFTYPE param)
        {
            holdOffComboBox.SelectedIndex = (int)param;
        }

        private void holdOffTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            manageSelectionTextbox(sender as TextBox, e.ClickCount);
        }

        #endregion

        #region status

        /// <summary>
        /// Called by the status timer. It shows the error dialog when ErrorStatus turns non-zero,
        /// using text from errorTranslator, and not again until a poll sees zero and clears
        /// errorShown.
        /// </summary>
        private void getModuleStatus()
        {
            RESULT tempResult = module.getModuleStatus(SN, ref status);
            if (status.ErrorStatus != 0)
            {
                string ErrorIcons="";
                module.errorTranslator(status.ErrorStatus, ref ErrorIcons);
                string message = "PDM-IR module ERROR.\n" + ErrorIcons;
                string title = "ERROR!";

                if (!errorShown)
                {
                    MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                errorShown = true;
            }
            else
            {
                errorShown = false;
            }
            // LEDs are redrawn only after a successful read.
            if (tempResult == RESULT.RESULT_OK)
            {
                updateStatusImg();
            }
            
            // Unforced, so a failed poll only counts toward the reconnect scheme in
            // manageResultDll.
            manageResultDll(tempResult);
        }

        /// <summary>
        /// Sets each LED from status. A group's error bits turn its LED red; otherwise its status
        /// field picks the colour through statusBit2led. Example: ErrorStatus 0x200 sets bit 9, so
        /// the temperature LED and the module LED go red while the others keep their normal
        /// colours.
        /// </summary>
        private void updateStatusImg()
        {
            if (isTemperatureStatusError(status.ErrorStatus))
            {
                temperatureStatusImg.Source = new BitmapImage(new Uri("/images/led-red.png", UriKind.Relative));
            }
            else
            {
                temperatureStatusImg.Source = statusBit2led(status.temperatureStatus);
            }
            if (isSpadStatusError(status.ErrorStatus))
            {
                spadStatusImg.Source = new BitmapImage(new Uri("/images/led-red.png", UriKind.Relative));
            }
            else
            {
                spadStatusImg.Source = statusBit2led(status.spadStatus);
            }
            if (isGateStatusError(status.ErrorStatus))
            {
                gateStatusImg.Source = new BitmapImage(new Uri("/images/led-red.png", UriKind.Relative));
            }
            else
            {
                gateStatusImg.Source = statusBit2led(status.gateStatus);
            }
            if (isStatusError(status.ErrorStatus))
            {
                moduleStatusImg.Source = new BitmapImage(new Uri("/images/led-red.png", UriKind.Relative));
            }
            else
            {
                moduleStatusImg.Source = new BitmapImage(new Uri("/images/led-green.png", UriKind.Relative));
            }
            if (isWarmupStatusError(status.ErrorStatus))
            {
                warmupStatusImg.Source = new BitmapImage(new Uri("/images/led-red.png", UriKind.Relative));
            }
            else 
            {
                // Without a warm-up error bit, the LED is green in steady state and yellow in any
                // other warm-up state.
                if (status.warmup == StatusWarmUp.StatusWarmUp_isSteadyState)
                {
                    warmupStatusImg.Source = new BitmapImage(new Uri("/images/led-green.png", UriKind.Relative));
                }
                else
                {
                    warmupStatusImg.Source = new BitmapImage(new Uri("/images/led-yellow.png", UriKind.Relative));
                }
            }
            // The button text follows the last poll, so after a click it changes only at the next
            // successful status poll.
            if (status.moduleStatus == STATUSBITS.STATUSBITS_OFF)
            {
                turnOnOffBtn.Content = "Turn On";
            }
            else
            {
                turnOnOffBtn.Content = "Turn Off";
            }
        }

        /// <summary>
        /// OFF, SafeValue and ToBeUpdated show dark green, ON and Updated show bright green, and
        /// any other value shows yellow.
        /// </summary>
        private ImageSource statusBit2led(STATUSBITS status)
        {
            switch (status)
            {
                case STATUSBITS.STATUSBITS_OFF:
                case STATUSBITS.STATUSBITS_SafeValue:
                case STATUSBITS.STATUSBITS_ToBeUpdated:
                    return new BitmapImage(new Uri("/images/led-darkGreen.png", UriKind.Relative));
                case STATUSBITS.STATUSBITS_ON:
                case STATUSBITS.STATUSBITS_Updated:
                    return new BitmapImage(new Uri("/images/led-green.png", UriKind.Relative));
                default:
                    return new BitmapImage(new Uri("/images/led-yellow.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// Tests bits 0 to 23 one at a time. Together they cover every bit of 0xFFFFFF, so the
        /// result is true exactly when one of the low 24 bits is set; bits 24 to 31 never make it
        /// true.
        /// </summary>
        private bool isStatusError(uint temp)
        {

            if ((temp & (0x1U << 14)) !=  0 )
                return true;
            if ((temp & (0x1U << 9)) != 0 )
                return true;
            if ((temp & (0x1U << 5)) != 0)
                return true;
            if ((temp & (0x1U << 22)) != 0)
                return true;
            if ((temp & (0x1U << 18)) != 0)
                return true;
            if ((temp & (0x1U << 10)) != 0)
                return true;
            if ((temp & (0x1U << 3)) != 0)
                return true;
            if ((temp & (0x1U << 4)) != 0)
                return true;
            if ((temp & (0x1U << 8)) != 0)
                return true;
            if ((temp & (0x1U << 2)) != 0)
                return true;
            if ((temp & (0x1U << 1)) != 0)
                return true;
            if ((temp & (0x1U << 0)) != 0)
                return true;
            if ((temp & (0x1U << 13)) != 0)
                return true;
            if ((temp & (0x1U << 17)) != 0)
                return true;
            if ((temp & (0x1U << 11)) != 0)
                return true;
            if ((temp & (0x1U << 12)) != 0)
                return true;
            if ((temp & (0x1U << 20)) != 0)
                return true;
            if ((temp & (0x1U << 21)) != 0)
                return true;
            if ((temp & (0x1U << 19)) != 0)
                return true;
            if ((temp & (0x1U << 15)) != 0)
                return true;
            if ((temp & (0x1U << 7)) != 0)
                return true;
            if ((temp & (0x1U << 6)) != 0)
                return true;
            if ((temp & (0x1U << 16)) != 0)
                return true;
            if ((temp & (0x1U << 23)) != 0)
                return true;
            return false;
        }

        /// <summary>
        /// Each group check below tests a subset of isStatusError's bits, so a red group LED always
        /// comes with a red module LED. The temperature group uses bits 9 and 10.
        /// </summary>
        private bool isTemperatureStatusError(uint temp)
        {

            if ((temp & (0x1U << 9)) != 0)
                return true;
            if ((temp & (0x1U << 10)) != 0)
                return true;
            return false;
        }

        private bool isWarmupStatusError(uint temp)
        {

            if ((temp & (0x1U << 12)) != 0)
                return true;
            return false;
        }

        private bool isSpadStatusError(uint temp)
        {

            if ((temp & (0x1U << 5)) != 0)
                return true;
            if ((temp & (0x1U << 22)) != 0)
                return true;
            if ((temp & (0x1U << 4)) != 0)
                return true;
            if ((temp & (0x1U << 23)) != 0)
                return true;
            return false;
        }

        private bool isGateStatusError(uint temp)
        {

            if ((temp & (0x1U << 15)) != 0)
                return true;
            if ((temp & (0x1U << 16)) != 0)
                return true;
            return false;
        }

        /// <summary>
        /// Polls status on the UI thread every 2000 ms; each call stops the timer of the call before.
        /// </summary>
        private void CheckStatusEvery2sec()
        {
            // The old timer is stopped but its handler stays attached; stopped, it raises no more
            // ticks.
            if (timerStatus != null)
            {
                timerStatus.Stop();
            }
            timerStatus = new System.Windows.Threading.DispatcherTimer();
            timerStatus.Interval = TimeSpan.FromMilliseconds(2000);
            timerStatus.Start();
            // Attaching after Start is enough, because the first tick comes 2000 ms later on the
            // UI thread.
            timerStatus.Tick += (sender, args) =>
            {
                getModuleStatus();
            };
        }

        /// <summary>
        /// Asks for on when the last polled state is OFF, and for off in every other state. The
        /// first set is unforced and a failed repeat is reported forced.
        /// </summary>
        private void turnOnOffBtn_Click(object sender, RoutedEventArgs e)
        {
            bool tempState=false;
            if (enableSendValues)
            {
                if (status.moduleStatus == STATUSBITS.STATUSBITS_OFF)
                {
                    tempState = true;
                }
                RESULT res = module.setModuleOnOff(SN, tempState);
                if (manageResultDll(res, false))
                {
                    manageResultDll(module.setModuleOnOff(SN, tempState), true);
                }
            }
        }

        #endregion

        #region counter

        /// <summary>
        /// Reloads config, status and info from the open module and redraws everything. Unlike
        /// ModuleFormDelegate, it doesn't reopen communication, and each load has its own budget.
        /// </summary>
        private void RefreshBtn_Click(object sender, RoutedEventArgs e)
        {

            // attempts++ > 10 lets 11 silent tries through, for old values 0 to 10, then makes one
            // reported try and breaks.
            int attempts = 0;

            RESULT tempResult;
            do
            {
                if (attempts++ > 10)
                {
                    manageResultDll(module.getCurrentConfig(SN, ref config));
                    break;
                }
                tempResult = module.getCurrentConfig(SN, ref config);
            }
            while (tempResult != RESULT.RESULT_OK);

            // module status loading
            attempts = 0;
            do
            {
                if (attempts++ > 10)
                {
                    manageResultDll(module.getModuleStatus(SN, ref status));
                    break;
                }
                tempResult = module.getModuleStatus(SN, ref status);
            }
            while (tempResult != RESULT.RESULT_OK);

            // module info loading
            attempts = 0;
            do
            {
                if (attempts++ > 10)
                {
                    manageResultDll(module.getModuleInfo(SN, ref info));
                    break;
                }
                tempResult = module.getModuleInfo(SN, ref info);
            }
            while (tempResult != RESULT.RESULT_OK);
            updateGUI();
        }

        /// <summary>
        /// Catches up one counter from the module's 20-slot ring, indexes 0 to 19. The last-value
        /// call returns the newest index and value; an index equal to CounterIndex means nothing
        /// new. Otherwise any skipped slots are read one by one, graphed and queued, then the
        /// newest is shown, graphed and queued, and CounterIndex moves to it. The index, label and
        /// graph form are passed by ref, so one method serves all five counters.
        /// </summary>
        private void readCounters(COUNTER_TYPE type, ref byte CounterIndex, ref Label label, ref CounterGraphForm graphForm)
        {
            UInt32 counterValue=0;
            Byte index = 0;
            RESULT readIndexResult = RESULT.RESULT_OK;
            RESULT readValueResult = RESULT.RESULT_OK;

            switch (type)
            {
                case COUNTER_TYPE.AuxIn:
                    readIndexResult = module.getCounterAuxInLastValue(SN, ref index, ref counterValue);
                    break;
                case COUNTER_TYPE.Avalanche:
                    readIndexResult = module.getCounterAvalancheLastValue(SN, ref index, ref counterValue);
                    break;
                case COUNTER_TYPE.InternalTrigger:
                    readIndexResult = module.getCounterInternalTriggerLastValue(SN, ref index, ref counterValue);
                    break;
                case COUNTER_TYPE.TriggerIn:
                    readIndexResult = module.getCounterTriggerInLastValue(SN, ref index, ref counterValue);
                    break;
                case COUNTER_TYPE.ValidGate:
                    readIndexResult = module.getCounterValidGateLastValue(SN, ref index, ref counterValue);
                    break;
                default:
                    break;
            }

            // Unforced, so a failed read only advances the communication-error counter.
            manageResultDll(readIndexResult, false);

            if (index != CounterIndex && readIndexResult == RESULT.RESULT_OK)
            {
                // Slots were skipped since the last tick. Byte arithmetic: with CounterIndex 19,
                // CounterIndex + 1 is 20, never 0, so index 0 enters this branch, takes the wrap
                // path and both of its loops run zero times.
                if (index != (Byte)(CounterIndex + 1))
                {
                    // No wrap: slots CounterIndex+1 to index−1 are read. Example: CounterIndex 4
                    // and index 7 read slots 5 and 6, and slot 7 is handled below.
                    if (CounterIndex < index)
                    {
                        UInt32 tempCounterValue=0;
                        for (Byte i = (Byte)(CounterIndex + 1); i < index; i ++)
                        {
                            switch (type)
                            {
                                case COUNTER_TYPE.AuxIn:
                                    readValueResult = module.getCounterAuxInValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                case COUNTER_TYPE.Avalanche:
                                    readValueResult = module.getCounterAvalancheValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                case COUNTER_TYPE.InternalTrigger:
                                    readValueResult = module.getCounterInternalTriggerValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                case COUNTER_TYPE.TriggerIn:
                                    readValueResult = module.getCounterTriggerInValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                case COUNTER_TYPE.ValidGate:
                                    readValueResult = module.getCounterValidGateValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                default:
                                    break;
                            }
                            manageResultDll(readValueResult, false);
                            if (readValueResult == RESULT.RESULT_OK)
                            {
                                // The label takes counterValue, the newest value from the
                                // last-value call, while the graph and the queue take the slot's
                                // own value.
                                label.Content = counterValue.ToString("### ### ### ##0", System.Globalization.CultureInfo.InvariantCulture);
                                // Points go only to a graph window that has been opened with a
                                // title; placeholders are skipped.
                                if (graphForm.titleGraph != null)
                                {
                                    graphForm.addPointToChart(i, tempCounterValue);
                                }
                                if (saveDataCounter)
                                {
                                    addPointToSave(type, i, tempCounterValue);
                                }
                            }
                            else
                            {
                                // A failed read steps i back so the same slot is tried again. The
                                // loop only leaves early once the DisableRct overlay is visible,
                                // which manageResultDll does on the 21st and each later
                                // consecutive communication error.
                                i--;
                            }
                            if (DisableRct.Visibility == Visibility.Visible)
                                return;
                        }
                    }
                    else
                    {
                        // Wrapped: slots CounterIndex+1 to 19 are read, then 0 to index−1.
                        // Example: CounterIndex 17 and index 2 read 18, 19, 0 and 1, and slot 2 is
                        // handled below.
                        UInt32 tempCounterValue=0;
                        for (Byte i = (Byte)(CounterIndex + 1); i <= 19; i++)
                        {
                            switch (type)
                            {
                                case COUNTER_TYPE.AuxIn:
                                    readValueResult = module.getCounterAuxInValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                case COUNTER_TYPE.Avalanche:
                                    readValueResult = module.getCounterAvalancheValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                case COUNTER_TYPE.InternalTrigger:
                                    readValueResult = module.getCounterInternalTriggerValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                case COUNTER_TYPE.TriggerIn:
                                    readValueResult = module.getCounterTriggerInValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                case COUNTER_TYPE.ValidGate:
                                    readValueResult = module.getCounterValidGateValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                default:
                                    break;
                            }
                            manageResultDll(readValueResult, false);
                            if (readValueResult == RESULT.RESULT_OK)
                            {
                                label.Content = counterValue.ToString("### ### ### ##0", System.Globalization.CultureInfo.InvariantCulture);

                                if (graphForm.titleGraph != null)
                                {
                                    graphForm.addPointToChart(i, tempCounterValue);
                                }
                                if (saveDataCounter)
                                {
                                    addPointToSave(type, i, tempCounterValue);
                                }
                            }
                            else
                            {
                                i--;
                            }
                            if (DisableRct.Visibility == Visibility.Visible)
                                return;
                        }

                        // Second half of the wrap, from slot 0 up to just before the newest index.
                        for (Byte i = 0; i < index; i++)
                        {
                            switch (type)
                            {
                                case COUNTER_TYPE.AuxIn:
                                    readValueResult = module.getCounterAuxInValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                case COUNTER_TYPE.Avalanche:
                                    readValueResult = module.getCounterAvalancheValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                case COUNTER_TYPE.InternalTrigger:
                                    readValueResult = module.getCounterInternalTriggerValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                case COUNTER_TYPE.TriggerIn:
                                    readValueResult = module.getCounterTriggerInValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                case COUNTER_TYPE.ValidGate:
                                    readValueResult = module.getCounterValidGateValueAtIndex(SN, ref i, ref tempCounterValue);
                                    break;
                                default:
                                    break;
                            }
                            manageResultDll(readValueResult, false);
                            if (readValueResult == RESULT.RESULT_OK)
                            {
                                label.Content = counterValue.ToString("### ### ### ##0", System.Globalization.CultureInfo.InvariantCulture);

                                if (graphForm.titleGraph != null)
                                {
                                    graphForm.addPointToChart(i, tempCounterValue);
                                }
                                if (saveDataCounter)
                                {
                                    addPointToSave(type, i, tempCounterValue);
                                }
                            }
                            else
                            {
                                // As in the loops above, a failed read retries the same slot. For
                                // i = 0, the Byte wraps to 255 and the loop's i++ brings it back
                                // to 0.
                                i--;
                            }
                            if (DisableRct.Visibility == Visibility.Visible)
                                return;
                        }
                    }
                }
                if (readIndexResult == RESULT.RESULT_OK)
                {
                    // The newest value becomes the label, a graph point and a queued CSV value,
                    // and CounterIndex moves to index so the next tick starts after it.
                    label.Content = counterValue.ToString("### ### ### ##0", System.Globalization.CultureInfo.InvariantCulture);

                    if (graphForm.titleGraph != null)
                    {
                        graphForm.addPointToChart(index, counterValue);
                    }
                    if (index != CounterIndex)
                    {
                        if (saveDataCounter)
                        {
                            addPointToSave(type, index, counterValue);
                        }
                    }
                    CounterIndex = index;
                }
                else
                {
                    if (index != 0)
                    {
                        CounterIndex = (byte)(index-1);
                    }
                    else
                    {
                        CounterIndex = 19;
                    }
                }
            }
        }

        /// <summary>
        /// Starts the dispatcher timer that polls the counters, updates the detection probability
        /// and the Ton warning, and appends queued values to the CSV. Each call stops the previous
        /// timer and makes a new one.
        /// </summary>
        private void CheckCountersEveryIntegrationTime(UInt16 integrationTime)
        {
            // Polls at half the integration time minus 50 ms, capped at 1000 ms, in unsigned
            // arithmetic. Examples: 1000 ms gives 500 − 50 = 450 ms, 4000 ms gives 1950 capped to
            // 1000, and exactly 100 ms gives 0. Below 100 ms the subtraction wraps to a huge
            // UInt32, which the cap turns into 1000, so 80 ms polls once a second.
            UInt32 pollInterval = integrationTime;
            pollInterval = pollInterval >> 1;
            pollInterval = pollInterval - 50;

            if (pollInterval > 1000)
            {
                pollInterval = 1000;
            }

            if (timerIntegrationTime != null)
            {
                timerIntegrationTime.Stop();
            }
            timerIntegrationTime = new System.Windows.Threading.DispatcherTimer();            
            timerIntegrationTime.Interval = TimeSpan.FromMilliseconds(pollInterval);
            timerIntegrationTime.Start();

            timerIntegrationTime.Tick += (sender, args) =>
            {
                // Stopped for the whole read so a slow catch-up can't stack ticks; it restarts
                // after the five counters have been read.
                timerIntegrationTime.Stop();
                // readingCounters blocks a second entry while a read is under way.
                if (readingCounters)
                    return;
                readingCounters = true;
                // A counter that is on gets its button labelled OFF, its graph button and labels
                // enabled, and is read. A counter that is off is labelled ON, greyed and shows
                // "---". The labels follow config here, so the on/off click handlers show on
                // screen at this tick.
                if (config.CounterAuxInStatus != COUNTERSTATUS.COUNTERSTATUS_OFF)
                {
                    AuxInCounterOffBtn.Content = "OFF";
                    AuxInCounterGraphBtn.IsEnabled = true;
                    readCounters(COUNTER_TYPE.AuxIn, ref counterAuxInIndex, ref auxInCounts, ref AuxInGraphForm);
                    AuxInCounterLbl.IsEnabled = true;
                    auxInCounts.IsEnabled = true;
                }
                else
                {
                    AuxInCounterOffBtn.Content = "ON";
                    AuxInCounterGraphBtn.IsEnabled = false;
                    AuxInCounterLbl.IsEnabled = false;
                    auxInCounts.IsEnabled = false;
                    auxInCounts.Content = "---";
                }

                if (config.CounterAvalancheStatus != COUNTERSTATUS.COUNTERSTATUS_OFF)
                {
                    PhotonCounterOffBtn.Content = "OFF";
                    PhotonCounterGraphBtn.IsEnabled = true;
                    PhotonCounterLbl.IsEnabled = true;
                    photonCounts.IsEnabled = true;
                    readCounters(COUNTER_TYPE.Avalanche, ref counterAvalancheIndex, ref photonCounts, ref photonOutGraphForm);
                }
                else
                {
                    PhotonCounterOffBtn.Content = "ON";
                    PhotonCounterGraphBtn.IsEnabled = false;
                    PhotonCounterLbl.IsEnabled = false;
                    photonCounts.IsEnabled = false;
                    photonCounts.Content = "---";
                }

                if (config.CounterInternalTriggerStatus != COUNTERSTATUS.COUNTERSTATUS_OFF)
                {
                    InternalTriggerOffBtn.Content = "OFF";
                    InternalTriggerGraphBtn.IsEnabled = true;
                    InternalTriggerCounterLbl.IsEnabled = true;
                    internalTriggerCounts.IsEnabled = true;
                    readCounters(COUNTER_TYPE.InternalTrigger, ref counterInternalTriggerIndex, ref internalTriggerCounts, ref internalTriggerGraphForm);
                }
                else
                {
                    InternalTriggerOffBtn.Content = "ON";
                    InternalTriggerGraphBtn.IsEnabled = false;
                    InternalTriggerCounterLbl.IsEnabled = false;
                    internalTriggerCounts.IsEnabled = false;
                    internalTriggerCounts.Content = "---";
                }

                if (config.CounterTriggerInStatus != COUNTERSTATUS.COUNTERSTATUS_OFF)
                {
                    TriggerInOffBtn.Content = "OFF";
                    TriggerInGraphBtn.IsEnabled = true;
                    TriggerInCounterLbl.IsEnabled = true;
                    triggerInCounts.IsEnabled = true;
                    readCounters(COUNTER_TYPE.TriggerIn, ref counterTriggerInIndex, ref triggerInCounts, ref TriggerInGraphForm);
                }
                else
                {
                    TriggerInOffBtn.Content = "ON";
                    TriggerInGraphBtn.IsEnabled = false;
                    TriggerInCounterLbl.IsEnabled = false;
                    triggerInCounts.IsEnabled = false;
                    triggerInCounts.Content = "---";
                }

                if (config.CounterValidGateStatus != COUNTERSTATUS.COUNTERSTATUS_OFF)
                {
                    ValidGateCounterOffBtn.Content = "OFF";
                    ValidGateCounterGraphBtn.IsEnabled = true;
                    ValidGateCounterLbl.IsEnabled = true;
                    validGateCounts.IsEnabled = true;
                    readCounters(COUNTER_TYPE.ValidGate, ref counterValidGateIndex, ref validGateCounts, ref validGateGraphForm);
                }
                else
                {
                    ValidGateCounterOffBtn.Content = "ON";
                    ValidGateCounterGraphBtn.IsEnabled = false;
                    ValidGateCounterLbl.IsEnabled = false;
                    validGateCounts.IsEnabled = false;
                    validGateCounts.Content = "---";
                }
                
                // Restarted and unguarded before the probability, warning and file work, which
                // only read labels and config.
                timerIntegrationTime.Start();
                readingCounters = false;

                // update detecion probability
                if ((config.CounterAvalancheStatus != COUNTERSTATUS.COUNTERSTATUS_OFF) && (config.CounterValidGateStatus != COUNTERSTATUS.COUNTERSTATUS_OFF) && (config.GateShape != GATESHAPE.GATESHAPE_FREERUNNING))
                {
                    try
                    {
                        // The two labels are parsed back after removing the group spaces of their
                        // "### ### ### ##0" format. Example: 30 photons over 1 000 valid gates
                        // gives 3.00 %; over 500 gates it gives 6.00 % and the pile-up icon shows.
                        double validGates = Convert.ToDouble(validGateCounts.Content.ToString().Replace(" ", ""));
                        double photonOut = Convert.ToDouble(photonCounts.Content.ToString().Replace(" ", ""));
                        if (validGates == 0)
                        {
                            DetectionProbabilityValue.Content = "0 %";
                        }
                        else
                        {
                            // A positive result under 0.01 prints the fixed text "> 0.01 %" and
                            // hides the icon; a label that isn't a number, such as "---", lands in
                            // the catch and prints 0 %.
                            double dp = (photonOut / validGates) * 100;
                            if (dp > 0 && dp < 0.01)
                            {
                                DetectionProbabilityValue.Content = "> 0.01 %";
                                warningProbImg.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                DetectionProbabilityValue.Content = String.Format("{0:0.00}", dp) + " %";
                                if (dp > 5)
                                {
                                    warningProbImg.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    warningProbImg.Visibility = Visibility.Hidden;
                                }
                            }
                        }
                    }
                    catch
                    {
                        DetectionProbabilityValue.Content = "0 %";
                    }
                }
                else
                {
                    // Not computed when either counter is off or the gate shape is free running.
                    DetectionProbabilityValue.Content = "---";
                    warningProbImg.Visibility = Visibility.Hidden;
                }

                // possible wrong Gate frequency Warning
                if (status.ErrorStatus == 0)
                {
                    // Checked only while the module reports no error, and only for the counter of
                    // the trigger source the gate mode selects. The mean period in ns is
                    // integration time in ms / count × 1e6. For example, 1000 ms and 1 000 000
                    // triggers give 1000 ns. With Ton = 990 ns the limit is 990 + max(3, 49.5) =
                    // 1039.5 ns, so the high duty cycle icon shows. A count of 0 gives an infinite
                    // period and hides the icon, as does a label that is not a number, such as "---".
                    if ((config.CounterInternalTriggerStatus != COUNTERSTATUS.COUNTERSTATUS_OFF) && (config.GateMode == GATEMODE.GATEMODE_INTERNAL))
                    {
                        // get counted value
                        double internalTriggers;
                        bool counted = double.TryParse(internalTriggerCounts.Content.ToString().Replace(" ", ""), out internalTriggers);
                        // cheks if: 
                        // (CounterIntegrationTime / Counted events) * 1e6 =Trigger Gate Period

                        // Trigger Gate Period = Ton + 3ns or 5% (it's greater)
                        if (!counted || ((Convert.ToDouble(config.CounterIntegrationTime) / internalTriggers) * 1e6) > (config.Ton + Math.Max(3, config.Ton * 0.05)))
                        {
                            warningTonImg.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            warningTonImg.Visibility = Visibility.Visible;
                        }
                    }
                    else if ((config.CounterTriggerInStatus != COUNTERSTATUS.COUNTERSTATUS_OFF) && (config.GateMode == GATEMODE.GATEMODE_EXTERNAL))
                    {
                        // get counted value
                        double triggerIns;
                        bool counted = double.TryParse(triggerInCounts.Content.ToString().Replace(" ", ""), out triggerIns);
                        // cheks if: 
                        // (CounterIntegrationTime / Counted events) * 1e6 = Trigger Gate Period
                        // Trigger Gate Period = Ton + 3ns or 5% (it's greater)
                        if (!counted || ((Convert.ToDouble(config.CounterIntegrationTime) / triggerIns) * 1e6) > (config.Ton + Math.Max(3, config.Ton * 0.05)))
                        {
                            warningTonImg.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            warningTonImg.Visibility = Visibility.Visible;
                        }
                    }
                }

                // save to file
                if (saveDataCounter)
                {
                    // Written after reading, so the rows include the values queued on this tick.
                    saveDataCounterToFile();
                }
            };
        }

        /// <summary>
        /// Toggles CSV logging, using the button text as the state. Starting asks for a file,
        /// writes a header with the integration time and the five column names, and sets
        /// saveDataCounter; readCounters then queues values and each tick appends rows. Stopping
        /// only clears the flag, so values already queued stay in the lists.
        /// </summary>
        private void SaveCounterBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SaveCounterBtn.Content.Equals("Save Data to File"))
            {
                SaveFileDialog mySaveFileDialog = new SaveFileDialog();
                mySaveFileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                mySaveFileDialog.Title = "Save text Files";
                mySaveFileDialog.CheckFileExists = false;
                mySaveFileDialog.CheckPathExists = true;
                mySaveFileDialog.DefaultExt = "csv";
                mySaveFileDialog.Filter = "CSV files (*.csv)|*.csv";
                mySaveFileDialog.FilterIndex = 2;
                mySaveFileDialog.RestoreDirectory = true;

                try
                {
                    if (mySaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        //read path
                        pathToSaveCounter = mySaveFileDialog.FileName;

                        // writing first header line
                        String header = "##########################################################\r\n# PDM-IR COUNTERs VALUE\r\n# " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "\r\n# Integration Time: " + IntegrationTimeTextBox.Text;
                        header += "\r\n##########################################################\r\nPhotons, Valid Gate, Aux In, Trigger In, Internal trigger,\r\n";

                        // WriteAllText replaces any existing content with the header; later rows
                        // are appended.
                        File.WriteAllText(pathToSaveCounter, header);

                        saveDataCounter = true;
                        SaveCounterBtn.Content = "Stop data saving...";
                    }
                }
                catch
                {
                    saveDataCounter = false;
                    SaveCounterBtn.Content = "Save Data to File";
                    MessageBox.Show("Can't save counter data to file. Storing canceled.", "Save data error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                saveDataCounter = false;
                SaveCounterBtn.Content = "Save Data to File";
            }
        }

        /// <summary>
        /// Appends the value to its counter's queue in arrival order.
        /// </summary>
        private void addPointToSave(COUNTER_TYPE type, byte index, uint data)
        {
            switch (type)
            {
                case COUNTER_TYPE.AuxIn:
                    auxInSaveList.Add(data);
                    break;
                case COUNTER_TYPE.Avalanche:
                    avalancheSaveList.Add(data);
                    break;
                case COUNTER_TYPE.InternalTrigger:
                    internalTriggerSaveList.Add(data);
                    break;
                case COUNTER_TYPE.TriggerIn:
                    triggerInSaveList.Add(data);
                    break;
                case COUNTER_TYPE.ValidGate:
                    validGateSaveList.Add(data);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Drains the queues into CSV rows in header order: photons, valid gate, aux in, trigger
        /// in, internal trigger, each followed by a comma. A row is built only while every enabled
        /// counter has a queued value, and a disabled counter with nothing queued writes 0.
        /// Example: photons [5, 6], valid gate [7] and the rest off and empty give "5,7,0,0,0," and
        /// stop, leaving 6 for the next tick.
        /// </summary>
        private void saveDataCounterToFile()
        {
            String line = "";
            while (true)
            {
                if (auxInSaveList.Count == 0 && config.CounterAuxInStatus != COUNTERSTATUS.COUNTERSTATUS_OFF)
                    break;
                if (avalancheSaveList.Count == 0 && config.CounterAvalancheStatus != COUNTERSTATUS.COUNTERSTATUS_OFF)
                    break;
                if (internalTriggerSaveList.Count == 0 && config.CounterInternalTriggerStatus != COUNTERSTATUS.COUNTERSTATUS_OFF)
                    break;
                if (triggerInSaveList.Count == 0 && config.CounterTriggerInStatus != COUNTERSTATUS.COUNTERSTATUS_OFF)
                    break;
                if (validGateSaveList.Count == 0 && config.CounterValidGateStatus != COUNTERSTATUS.COUNTERSTATUS_OFF)
                    break;
                // Also stops when every queue is empty, which ends the loop when all counters are
                // off.
                if (auxInSaveList.Count == 0 && avalancheSaveList.Count == 0 && internalTriggerSaveList.Count == 0 && triggerInSaveList.Count == 0 && validGateSaveList.Count == 0)
                    break;

                if (avalancheSaveList.Count == 0)
                {
                    line = line + "0,";
                }
                else
                {
                    line = line + avalancheSaveList[0].ToString() + ",";
                    avalancheSaveList.RemoveAt(0);
                }
                if (validGateSaveList.Count == 0)
                {
                    line = line + "0,";
                }
                else
                {
                    line = line + validGateSaveList[0].ToString() + ",";
                    validGateSaveList.RemoveAt(0);
                }
                if (auxInSaveList.Count == 0)
                {
                    line = line + "0,";
                }
                else
                {
                    line = line + auxInSaveList[0].ToString() + ",";
                    auxInSaveList.RemoveAt(0);
                }
                if (triggerInSaveList.Count == 0)
                {
                    line = line + "0,";
                }
                else
                {
                    line = line + triggerInSaveList[0].ToString() + ",";
                    triggerInSaveList.RemoveAt(0);
                }
                if (internalTriggerSaveList.Count == 0)
                {
                    line = line + "0,";
                }
                else
                {
                    line = line + internalTriggerSaveList[0].ToString() + ",";
                    internalTriggerSaveList.RemoveAt(0);
                }
                line = line + "\r\n";
            }

            try
            {
                // Opened in append mode on every call, even when the line is empty.
                using (StreamWriter outputFile = new StreamWriter(pathToSaveCounter, true))
                {
                    outputFile.Write(line);
                }
            }
            catch
            {
                // A write failure stops logging and resets the button, leaving the queued values
                // in the lists.
                saveDataCounter = false;
                SaveCounterBtn.Content = "Save Data to File";
                MessageBox.Show("Can't save counter data to file. Storing canceled.", "Save data error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Commits the counter integration time. Escape and LostFocus redraw it, which also
        /// restarts the counter timer.
        /// </summary>
        private void IntegrationTimeTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                // The time can't change while logging. The module's value is read into config, and
                // the box keeps the typed text until Escape or focus loss redraws it.
                if (saveDataCounter)
                {
                    MessageBox.Show("The integration time can't change during the data sving. Please, stop data saving and change it.", "Can't change the integration time during save data", MessageBoxButton.OK, MessageBoxImage.Hand);
                    module.getCounterIntegrationTime(SN, ref config.CounterIntegrationTime);
                }
                else
                {
                    TextBox tempTB = (TextBox)sender;
                    if (tempTB.Text.Length > 0)
                    {
                        try
                        {
                            // Parsed with scale 1000 and unit s into a UInt16; anything above
                            // 65535 is stored as 65000.
                            if (SItext.GetValueFromString(tempTB.Text, 1000, "s") > UInt16.MaxValue)
                            {
                                config.CounterIntegrationTime = 65000;
                            }
                            else
                            {
                                config.CounterIntegrationTime = (UInt16)SItext.GetValueFromString(tempTB.Text, 1000, "s");
                            }

                            if (enableSendValues)
                            {
                                RESULT res = module.setCounterIntegrationTime(SN, config.CounterIntegrationTime);
                                if (manageResultDll(res, false))
                                {
                                    manageResultDll(module.setCounterIntegrationTime(SN, config.CounterIntegrationTime), true);
                                }
                                module.getCounterIntegrationTime(SN, ref config.CounterIntegrationTime);


                                // Only titled graph windows, the ones the user opened, are told
                                // the new time.
                                if (AuxInGraphForm.titleGraph != null)
                                {
                                    AuxInGraphForm.changeIntegrationTime(config.CounterIntegrationTime);
                                }
                                if (photonOutGraphForm.titleGraph != null)
                                {
                                    photonOutGraphForm.changeIntegrationTime(config.CounterIntegrationTime);
                                }
                                if (TriggerInGraphForm.titleGraph != null)
                                {
                                    TriggerInGraphForm.changeIntegrationTime(config.CounterIntegrationTime);
                                }
                                if (validGateGraphForm.titleGraph != null)
                                {
                                    validGateGraphForm.changeIntegrationTime(config.CounterIntegrationTime);
                                }
                                if (internalTriggerGraphForm.titleGraph != null)
                                {
                                    internalTriggerGraphForm.changeIntegrationTime(config.CounterIntegrationTime);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            System.Windows.MessageBox.Show("Incorrect format value", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                            module.getCounterIntegrationTime(SN, ref config.CounterIntegrationTime);
                        }
                    }
                    updateIntegrationTimeTextBox(config.CounterIntegrationTime);
                }
            }
            else if (e.Key == Key.Escape)
            {
                updateIntegrationTimeTextBox(config.CounterIntegrationTime);
            }
        }

        private void IntegrationTimeTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateIntegrationTimeTextBox(config.CounterIntegrationTime);
        }

        /// <summary>
        /// Besides redrawing, restarts counter polling with an interval derived from param. It
        /// reads timerIntegrationTime, which must already exist; updateGUI creates it first.
        /// </summary>
        private void updateIntegrationTimeTextBox(UInt32 param)
        {
            if (timerIntegrationTime.IsEnabled)
            {
                timerIntegrationTime.Stop();
            }
            CheckCountersEveryIntegrationTime((UInt16)param);
            this.IntegrationTimeTextBox.Text = StringExtensionsClass.forceMoltiplicatorIfZero(SItext.ValueToString(param, 0.001, "s", 2, true, true), 0.001);
            // Above 42960 the long-time warning icon shows; clicking it explains the limit.
            if (config.CounterIntegrationTime > 42960)
            {
                warningIntTimeImg.Visibility = Visibility.Visible;
            }
            else
            {
                warningIntTimeImg.Visibility = Visibility.Hidden;
            }
        }

        private void IntegrationTimeTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            manageSelectionTextbox(sender as TextBox, e.ClickCount);
        }

        /// <summary>
        /// Toggles the photon counter by writing the new state into config first and reverting it
        /// if the module call fails. Switching on reverts without a dialog, and switching off
        /// reports the result forced. The button text changes at the next counter tick, which reads
        /// config.
        /// </summary>
        private void PhotonCounterOffBtn_Click(object sender, RoutedEventArgs e)
        {
            if (config.CounterAvalancheStatus == COUNTERSTATUS.COUNTERSTATUS_OFF)
            {
                if (enableSendValues)
                {
                    config.CounterAvalancheStatus = COUNTERSTATUS.COUNTERSTATUS_Continuous;
                    if (module.setCounterAvalancheEnable(SN, COUNTERSTATUS.COUNTERSTATUS_Continuous) != RESULT.RESULT_OK)
                    {
                            config.CounterAvalancheStatus = COUNTERSTATUS.COUNTERSTATUS_OFF;
                    }
                }
            }
            else
            {
                if (enableSendValues)
                {
                    config.CounterAvalancheStatus = COUNTERSTATUS.COUNTERSTATUS_OFF;
                    RESULT res = module.setCounterAvalancheEnable(SN, COUNTERSTATUS.COUNTERSTATUS_OFF);
                    manageResultDll(res, true);
                    if (res != RESULT.RESULT_OK)
                    {
                        config.CounterAvalancheStatus = COUNTERSTATUS.COUNTERSTATUS_Continuous;
                    }
                }
            }
        }

        /// <summary>
        /// Same toggle for the valid gate counter, with a forced report in both directions: a
        /// failure shows a dialog and restores the previous state.
        /// </summary>
        private void ValidGateCounterOffBtn_Click(object sender, RoutedEventArgs e)
        {
            if (config.CounterValidGateStatus == COUNTERSTATUS.COUNTERSTATUS_OFF)
            {
                if (enableSendValues)
                {
                    config.CounterValidGateStatus = COUNTERSTATUS.COUNTERSTATUS_Continuous;
                    RESULT res = module.setCounterValidGateEnable(SN, COUNTERSTATUS.COUNTERSTATUS_Continuous);
                    manageResultDll(res, true);
                    if (res != RESULT.RESULT_OK)
                    {
                        config.CounterValidGateStatus = COUNTERSTATUS.COUNTERSTATUS_OFF;
                    }
                }
            }
            else
            {
                if (enableSendValues)
                {
                    config.CounterValidGateStatus = COUNTERSTATUS.COUNTERSTATUS_OFF;
                    RESULT res = module.setCounterValidGateEnable(SN, COUNTERSTATUS.COUNTERSTATUS_OFF);
                    manageResultDll(res, true);
                    if (res != RESULT.RESULT_OK)
                    {
                        config.CounterValidGateStatus = COUNTERSTATUS.COUNTERSTATUS_Continuous;
                    }
                }
            }
        }

        /// <summary>
        /// Same toggle as the valid gate button, for the Aux In counter.
        /// </summary>
        private void AuxInCounteOffBtn_Click(object sender, RoutedEventArgs e)
        {
            if (config.CounterAuxInStatus == COUNTERSTATUS.COUNTERSTATUS_OFF)
            {
                if (enableSendValues)
                {
                    config.CounterAuxInStatus = COUNTERSTATUS.COUNTERSTATUS_Continuous;
                    RESULT res = module.setCounterAuxInEnable(SN, COUNTERSTATUS.COUNTERSTATUS_Continuous);
                    manageResultDll(res, true);
                    if (res != RESULT.RESULT_OK)
                    {
                        config.CounterAuxInStatus = COUNTERSTATUS.COUNTERSTATUS_OFF;
                    }
                }
            }
            else
            {
                if (enableSendValues)
                {
                    config.CounterAuxInStatus = COUNTERSTATUS.COUNTERSTATUS_OFF;
                    RESULT res = module.setCounterAuxInEnable(SN, COUNTERSTATUS.COUNTERSTATUS_OFF);
                    manageResultDll(res, true);
                    if (res != RESULT.RESULT_OK)
                    {
                        config.CounterAuxInStatus = COUNTERSTATUS.COUNTERSTATUS_Continuous;
                    }
                }
            }
        }

        /// <summary>
        /// Same toggle as the valid gate button, for the Trigger In counter.
        /// </summary>
        private void TriggerInOffBtn_Click(object sender, RoutedEventArgs e)
        {
            if (config.CounterTriggerInStatus == COUNTERSTATUS.COUNTERSTATUS_OFF)
            {
                if (enableSendValues)
                {
                    config.CounterTriggerInStatus = COUNTERSTATUS.COUNTERSTATUS_Continuous;
                    RESULT res = module.setCounterTriggerInEnable(SN, COUNTERSTATUS.COUNTERSTATUS_Continuous);
                    manageResultDll(res, true);
                    if (res!=RESULT.RESULT_OK)
                    {
                        config.CounterTriggerInStatus = COUNTERSTATUS.COUNTERSTATUS_OFF;                        
                    }
                }
            }
            else
            {
                if (enableSendValues)
                {
                    config.CounterTriggerInStatus = COUNTERSTATUS.COUNTERSTATUS_OFF;
                    RESULT res = module.setCounterTriggerInEnable(SN, COUNTERSTATUS.COUNTERSTATUS_OFF);
                    manageResultDll(res, true);
                    if (res != RESULT.RESULT_OK)
                    {
                        config.CounterTriggerInStatus = COUNTERSTATUS.COUNTERSTATUS_Continuous;
                    }
                }
            }
        }

        /// <summary>
        /// Same toggle as the valid gate button, for the internal trigger counter.
        /// </summary>
        private void InternalTriggerOffBtn_Click(object sender, RoutedEventArgs e)
        {
            if (config.CounterInternalTriggerStatus == COUNTERSTATUS.COUNTERSTATUS_OFF)
            {
                if (enableSendValues)
                {
                    config.CounterInternalTriggerStatus = COUNTERSTATUS.COUNTERSTATUS_Continuous;
                    RESULT res = module.setCounterInternalTriggerEnable(SN, COUNTERSTATUS.COUNTERSTATUS_Continuous);
                    manageResultDll(res, true);
                    if (res != RESULT.RESULT_OK)
                    {
                        config.CounterInternalTriggerStatus = COUNTERSTATUS.COUNTERSTATUS_OFF;
                    }
                }
            }
            else
            {
                if (enableSendValues)
                {
                    config.CounterInternalTriggerStatus = COUNTERSTATUS.COUNTERSTATUS_OFF;
                    RESULT res = module.setCounterInternalTriggerEnable(SN, COUNTERSTATUS.COUNTERSTATUS_OFF);
                    manageResultDll(res, true);
                    if (res != RESULT.RESULT_OK)
                    {
                        config.CounterInternalTriggerStatus = COUNTERSTATUS.COUNTERSTATUS_Continuous;
                    }
                }
            }
        }

        /// <summary>
        /// The first click replaces the untitled placeholder with a window titled with the serial
        /// label and the counter's name, sized for the current integration time. Later clicks reuse
        /// it, and once it has a title readCounters feeds it points.
        /// </summary>
        private void PhotonCounterGraphBtn_Click(object sender, RoutedEventArgs e)
        {
            if (photonOutGraphForm.titleGraph == null)
            {
                photonOutGraphForm = new CounterGraphForm(SNlabel.Content?.ToString()+" - PHOTON OUT", config.CounterIntegrationTime);
            }
            photonOutGraphForm.Show();
            // Normal state brings back a window the user minimised, and it stays off the taskbar.
            photonOutGraphForm.WindowState = System.Windows.Forms.FormWindowState.Normal;
            photonOutGraphForm.ShowInTaskbar = false;
            photonOutGraphForm.Sticky();
        }

        /// <summary>
        /// Same as the photon graph button, for the valid gate counter.
        /// </summary>
        private void ValidGateCounterGraphBtn_Click(object sender, RoutedEventArgs e)
        {
            if (validGateGraphForm.titleGraph == null)
            {
                validGateGraphForm = new CounterGraphForm(SNlabel.Content?.ToString() + " - VALID GATE", config.CounterIntegrationTime);
            }
            validGateGraphForm.Show();
            validGateGraphForm.WindowState = System.Windows.Forms.FormWindowState.Normal;
            validGateGraphForm.ShowInTaskbar = false;
            validGateGraphForm.Sticky();
        }

        /// <summary>
        /// Same as the photon graph button, for the Aux In counter.
        /// </summary>
        private void AuxInCounterGraphBtn_Click(object sender, RoutedEventArgs e)
        {
            if (AuxInGraphForm.titleGraph == null)
            {
                AuxInGraphForm = new CounterGraphForm(SNlabel.Content?.ToString() + " - AUX IN", config.CounterIntegrationTime);
            }
            AuxInGraphForm.Show();
            AuxInGraphForm.WindowState = System.Windows.Forms.FormWindowState.Normal;
            AuxInGraphForm.ShowInTaskbar = false;
            AuxInGraphForm.Sticky();
        }

        /// <summary>
        /// Same as the photon graph button, for the Trigger In counter.
        /// </summary>
        private void TriggerInGraphBtn_Click(object sender, RoutedEventArgs e)
        {
            if (TriggerInGraphForm.titleGraph == null)
            {
                TriggerInGraphForm = new CounterGraphForm(SNlabel.Content?.ToString() + " - TRIGGER IN", config.CounterIntegrationTime);
            }
            TriggerInGraphForm.Show();
            TriggerInGraphForm.WindowState = System.Windows.Forms.FormWindowState.Normal;
            TriggerInGraphForm.ShowInTaskbar = false;
            TriggerInGraphForm.Sticky();
        }

        /// <summary>
        /// Same as the photon graph button, for the internal trigger counter.
        /// </summary>
        private void InternalTriggerGraphBtn_Click(object sender, RoutedEventArgs e)
        {
            if (internalTriggerGraphForm.titleGraph == null)
            {
                internalTriggerGraphForm = new CounterGraphForm(SNlabel.Content?.ToString() + " - INTERNAL TRIGGER", config.CounterIntegrationTime);
            }
            internalTriggerGraphForm.Show();
            internalTriggerGraphForm.WindowState = System.Windows.Forms.FormWindowState.Normal;
            internalTriggerGraphForm.ShowInTaskbar = false;
            internalTriggerGraphForm.Sticky();
        }
        #endregion

        #region menu form

        /// <summary>
        /// Opens a window on the info read at load or at the last refresh.
        /// </summary>
        private void showinfoMenuItm_Click(object sender, RoutedEventArgs e)
        {
            ModuleinfoForm moduleinfoForm = new ModuleinfoForm(info);
            moduleinfoForm.Show();
        }

        private void aboutMenuItm_Click(object sender, RoutedEventArgs e)
        {
            AboutForm aboutForm = new AboutForm();
            aboutForm.Show();
        }

        /// <summary>
        /// Closes the current module and shows the picker; a choice goes through
        /// ModuleFormDelegate, which opens the module and reloads everything.
        /// </summary>
        private void OpenModuleMenuItm_Click(object sender, RoutedEventArgs e)
        {
            // close communication
            module.closeCommunication(SN);
            module.searchDevices();
            // open the select module interface
            SelectModuleForm selectModuleForm = new SelectModuleForm(module.serialNumberList);
            selectModuleForm.TopMost = true;
            selectModuleForm.delegator = new SelectModuleForm.SelectModuleFormDelegate(ModuleFormDelegate);
            selectModuleForm.Show();
        }

        /// <summary>
        /// Communication is closed before the application is asked to shut down.
        /// </summary>
        private void ExitMenuItm_Click(object sender, RoutedEventArgs e)
        {
            // close communication
            module.closeCommunication(SN);
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Builds a new configuration window and copies the main combos' items into its combos, so
        /// it can show saved settings with the same names. It fills the window from the module's
        /// saved slots and keeps it in loadConfigurationForm, and the window's actions come back as
        /// strings to ConfigurationFormDelegate.
        /// </summary>
        private void loadConfigMenuItm_Click(object sender, RoutedEventArgs e)
        {
            LoadConfigurationForm tempLoadConfigurationForm = new LoadConfigurationForm();
            tempLoadConfigurationForm.delegator = new LoadConfigurationForm.LoadConfigurationFormDelegate(ConfigurationFormDelegate);

            // passing items
            foreach (var item in triggerEdgeComboBox.Items)
            {
                tempLoadConfigurationForm.triggerEdgeComboBox.Items.Add(item);
            }
            // Only the TTL list feeds the single output combo there; the NIM list holds the same
            // items.
            foreach (var item in TTLOutComboBox.Items)
            {
                tempLoadConfigurationForm.OutComboBox.Items.Add(item);
            }
            foreach (var item in triggerFunctionComboBox.Items)
            {
                tempLoadConfigurationForm.triggerInFunctionComboBox.Items.Add(item);
            }
            foreach (var item in AuxInFunctionComboBox.Items)
            {
                tempLoadConfigurationForm.AuxInFunctionComboBox.Items.Add(item);
            }
            foreach (var item in logicFunctionComboBox.Items)
            {
                tempLoadConfigurationForm.logicFunctionComboBox.Items.Add(item);
            }
            foreach (var item in triggerSelComboBox.Items)
            {
                tempLoadConfigurationForm.triggerSelComboBox.Items.Add(item);
            }
            foreach (var item in gateShapeComboBox.Items)
            {
                tempLoadConfigurationForm.gateShapeComboBox.Items.Add(item);
            }
            foreach (var item in temperatureComboBox.Items)
            {
                tempLoadConfigurationForm.temperatureComboBox.Items.Add(item);
            }
            foreach (var item in holdOffComboBox.Items)
            {
                tempLoadConfigurationForm.holdOffTypeComboBox.Items.Add(item);
            }

            // init control            
            tempLoadConfigurationForm.InitControl(loadConfigurationFromModule());

            tempLoadConfigurationForm.TopMost = true;
            tempLoadConfigurationForm.Show();
            // Stored so that a later delete refreshes this window.
            loadConfigurationForm = tempLoadConfigurationForm;
        }

        /// <summary>
        /// Reads saved slots 1 to 10 and keeps those whose read returns OK. Failed or empty slots
        /// are left out, so the list can hold fewer than ten items.
        /// </summary>
        private List<ConfigurationItem> loadConfigurationFromModule()
        {
            List<ConfigurationItem> configurations = new List<ConfigurationItem>();

            for (Int16 i = 1; i < 11; i++)
            {
                MODULECONFIG tempConfig = new MODULECONFIG();
                string name = "";
                // Passed by ref; the stored item takes whatever index the call leaves in it.
                int tempIndex = i;

                RESULT tempResult = module.getConfigX(SN, ref tempIndex, ref tempConfig, ref name);
                if (tempResult == RESULT.RESULT_OK)
                {
                    configurations.Add(new ConfigurationItem(tempIndex, name, tempConfig));
                }
            }
            return configurations;
        }

        /// <summary>
        /// The save window returns the chosen name to SaveConfigurationFormDelegate.
        /// </summary>
        private void saveConfigMenuItm_Click(object sender, RoutedEventArgs e)
        {
            SaveConfigForm saveConfigurationForm = new SaveConfigForm();
            saveConfigurationForm.delegator = new SaveConfigForm.SaveConfigurationFormDelegate(SaveConfigurationFormDelegate);
            saveConfigurationForm.TopMost = true;
            saveConfigurationForm.Show();

        }

        /// <summary>
        /// Opens a web page with the default shell handler.
        /// </summary>
        private void PELTARIAMenuItm_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example/");
        }

        /// <summary>
        /// Flips the menu tick and stores the flag in the checker. Turning checking on also
        /// rebuilds the checker through readINIfile.
        /// </summary>
        private void checkupdateMenuItm_Click(object sender, RoutedEventArgs e)
        {

            if (checkupdateMenuItm.IsChecked)
            {
                checkupdateMenuItm.IsChecked = false;
                checkUpdate.setCheckUpdatesFlag(false);
            }
            else
            {
                checkupdateMenuItm.IsChecked = true;
                checkUpdate.setCheckUpdatesFlag(true);
                readINIfile();
            }

        }

        /// <summary>
        /// Opens the manual at the same path the download writes to, with the shell's handler for
        /// that file type.
        /// </summary>
        private void UserManualMenuItm_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process userManual = new System.Diagnostics.Process();
            userManual.StartInfo.FileName = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\PELTARIA\VisualPDM-IR\PDM-IR UserManual.pdf";
            userManual.Start();

        }

        #endregion

        /// <summary>
        /// Explains the icon that appears when the detection probability exceeds 5 %.
        /// </summary>
        private void warningProbImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("Photon per gate is greater than 5%. Pay attention to the Pile-Up effect.", "Pile-Up effect", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Explains the icon set by the duty-cycle check in the counter tick.
        /// </summary>
        private void warningTonImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("Trigger Gate Period is closed or smaller to the Ton. The real Gate frequency can be distorted and the module can create an error.", "High duty cycle", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Explains the long-time warning. A count limit of 2^32 − 1 divided by the integration
        /// time in seconds gives the highest rate shown.
        /// </summary>
        private void warningIntTimeImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            double integrationTime = Convert.ToDouble(config.CounterIntegrationTime) / 1000;
            string integrationTimeString = StringExtensionsClass.forceMoltiplicatorIfZero(SItext.ValueToString(Convert.ToDouble(config.CounterIntegrationTime), 0.001, "s", 2, true, true), 0.001);
            // Example: 50 000 ms is 50 s, so 4 294 967 295 / 50 gives about 85.9 MHz.
            string maxFreq = SItext.ValueToString((Math.Pow(2, 32) - 1) / integrationTime, 1, "Hz", 2, true, true);
            MessageBox.Show("Using an integration time of " + integrationTimeString + ", the maximum allowed frequency to avoid overflow is " + maxFreq, "Long integration time limitation", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// A double click copies the count without its group spaces, so 1 234 567 is copied as
        /// 1234567; the four handlers below do the same.
        /// </summary>
        private void photonCounts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Clipboard.SetText(photonCounts.Content.ToString().Replace(" ", ""));
        }

        private void validGateCounts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Clipboard.SetText(validGateCounts.Content.ToString().Replace(" ", ""));
        }

        private void auxInCounts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Clipboard.SetText(auxInCounts.Content.ToString().Replace(" ", ""));
        }

        private void triggerInCounts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Clipboard.SetText(triggerInCounts.Content.ToString().Replace(" ", ""));
        }

        private void internalTriggerCounts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
                System.Windows.Clipboard.SetText(internalTriggerCounts.Content.ToString().Replace(" ", ""));
        }

    }
}
