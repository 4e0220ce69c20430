/*
 * Drives the desktop program's WinForms dialogs, its window snapping and its counter graph the way
 * a user would, without a person at the screen. Each dialog gets a delegator lambda that records
 * whatever the form sends into the shared sent list, and the tests then compare that list with
 * what should have been sent. Controls are found by name anywhere in the form's control tree, then
 * clicked or selected in code. The update dialog is modal, so its button is pressed from the
 * form's own Shown event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PDM_IR_DesktopApp;
using UI_material;
using Xunit;
using ZedGraph;

namespace PDMIR.Tests
{
    /// <summary>
    /// The desktop program's WinForms dialogs and graph, shown under a display (Xvfb on Linux).
    /// </summary>
    public class DesktopFormTests
    {
        /// <summary>
        /// Every delegator in a test appends to this one list, so a test that opens two forms sees
        /// both sends in order; sent[1] belongs to the second form.
        /// </summary>
        private readonly List<object> sent = new List<object>();

        /// <summary>
        /// Searches child containers as well because the search flag is true, and takes the first
        /// match; a name with no match throws on the [0] index.
        /// </summary>
        private static T find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Picking list row 1 and pressing open should send that row's serial and dispose the form;
        /// closing a second form without choosing should still send exactly one value, and that
        /// value is not a serial.
        /// </summary>
        [Fact]
        public void selectModuleSendsTheChosenSerialOrNothing()
        {
            SelectModuleForm form = new SelectModuleForm(new List<UInt16> { 1234, 42 });
            form.delegator = sender => sent.Add(sender);
            form.Show();
            find<ListBox>(form, "serialNumberListBox").SelectedIndex = 1;
            find<Button>(form, "openBtn").PerformClick();
            Assert.Equal(new object[] { (UInt16)42 }, sent);
            Assert.True(form.IsDisposed);

            // The first form is already disposed, so a fresh one is needed for the
            // close-without-choosing case.
            form = new SelectModuleForm(new List<UInt16> { 1234, 42 });
            form.delegator = sender => sent.Add(sender);
            form.Show();
            form.Close();
            Assert.Equal(2, sent.Count);
            Assert.False(sent[1] is UInt16);
        }

        [Fact]
        public void loadConfigurationShowsTheChosenOneAndSendsItsIndex()
        {
            LoadConfigurationForm form = new LoadConfigurationForm();
            form.delegator = sender => sent.Add(sender);
            // The boxes are listed in the order both expected-index arrays below use.
            ComboBox[] boxes = { form.triggerEdgeComboBox, form.OutComboBox, form.triggerInFunctionComboBox, form.AuxInFunctionComboBox,
                form.logicFunctionComboBox, form.triggerSelComboBox, form.gateShapeComboBox, form.temperatureComboBox, form.holdOffTypeComboBox };
            // Seven entries "0" to "6" go into every box so that InitControl can set any
            // SelectedIndex up to 6; an empty box could not hold those values.
            foreach (ComboBox box in boxes)
            {
                box.Items.AddRange(new object[] { "0", "1", "2", "3", "4", "5", "6" });
            }
            // Only the trigger function and gate shape differ from defaults here, so most boxes
            // for the first item are expected at 0.
            MODULECONFIG first = new MODULECONFIG { TriggerFunction = TRFUNCT.only_notIN, GateShape = GATESHAPE.GATESHAPE_FREERUNNING };
            MODULECONFIG second = new MODULECONFIG
            {
                TriggerEdge = TREDGE.TREDGE_HL,
                TtlOut = OUTMODE.OUTMODE_MODULESTATUS,
                TriggerFunction = TRFUNCT.In_XNOR_notAux,
                GateMode = GATEMODE.GATEMODE_EXTERNAL,
                Temperature = TEMP_VALUES.TLOWEST,
                holdOffLevel = HOLDOFFTYPE.HOLDOFFTYPE_LEVEL,
            };
            // The items carry numbers 4 and 7 that differ from their list rows 0 and 1, which lets
            // the button assertions tell a row from an item number.
            form.InitControl(new List<ConfigurationItem> { new ConfigurationItem(4, "first", first), new ConfigurationItem(7, "second", second) });
            form.Show();
            // After Show, the first item is expected to be selected and its settings written into
            // the boxes.
            Assert.Equal(new[] { 0, 0, 1, 1, 6, 0, 2, 0, 0 }, boxes.Select(box => box.SelectedIndex));

            find<ListBox>(form, "configurationListBox").SelectedIndex = 1;
            // Changing the list selection reloads every box from the second item's settings.
            Assert.Equal(new[] { 1, 5, 0, 1, 5, 1, 0, 3, 1 }, boxes.Select(box => box.SelectedIndex));
            find<Button>(form, "loadBtn").PerformClick();
            find<Button>(form, "saveStartupBtn").PerformClick();
            find<Button>(form, "deleteBtn").PerformClick();
            // All three buttons send a command text ending in the item's own number 7, not its
            // list row 1, and the form stays open between clicks.
            Assert.Equal(new object[] { "LoadConfig:7", "SaveStartup:7", "Delete:7" }, sent);

            // Calling InitControl again replaces the list rather than adding to it.
            form.InitControl(new List<ConfigurationItem> { new ConfigurationItem(4, "first", first) });
            Assert.Equal(1, find<ListBox>(form, "configurationListBox").Items.Count);
            form.InitControl(new List<ConfigurationItem>());
            // With no items, nothing is selected, so every box is cleared to -1.
            Assert.All(boxes, box => Assert.Equal(-1, box.SelectedIndex));
            form.Close();
        }

        /// <summary>
        /// The typed name is sent unchanged as the only value, and pressing save disposes the form.
        /// </summary>
        [Fact]
        public void saveConfigSendsTheTypedName()
        {
            SaveConfigForm form = new SaveConfigForm();
            form.delegator = sender => sent.Add(sender);
            form.Show();
            find<TextBox>(form, "nameTextBox").Text = "bench";
            find<Button>(form, "saveBtn").PerformClick();
            Assert.Equal(new object[] { "bench" }, sent);
            Assert.True(form.IsDisposed);
        }

        /// <summary>
        /// Yes, skip and changelog all close with OK and a different ReturnValue; no closes with
        /// Cancel and leaves ReturnValue null.
        /// </summary>
        [Theory]
        [InlineData("yesBtn", DialogResult.OK, "yes")]
        [InlineData("skipBtn", DialogResult.OK, "skip")]
        [InlineData("changelogBtn", DialogResult.OK, "changelog")]
        [InlineData("noBtn", DialogResult.Cancel, null)]
        public void updateRequestAnswersFromItsButtons(string button, DialogResult result, string returnValue)
        {
            UpdateRequestForm form = new UpdateRequestForm("New Software version is available.");
            // ShowDialog blocks until the form closes, so the click has to come from inside the
            // dialog's own message loop; Shown runs only after the form is on screen.
            form.Shown += (sender, e) => find<Button>(form, button).PerformClick();
            Assert.Equal(result, form.ShowDialog());
            Assert.Equal(returnValue, form.ReturnValue);
        }

        /// <summary>
        /// A move within 10 pixels of the working area's left edge snaps to it, and 8 pixels from
        /// another form's right side snaps against that form. A 40-pixel gap is left alone, so the
        /// snap distance lies somewhere above 10 and below 40.
        /// </summary>
        [Fact]
        public void stickyWindowSnapsToScreenEdgeAndOtherWindows()
        {
            Form first = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(300, 300), Size = new Size(200, 150) };
            Form second = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(700, 600), Size = new Size(200, 150) };
            first.Show();
            second.Show();
            // The StickyWindow objects are never stored; the assertions below show that
            // constructing one is enough for its form's moves to snap.
            new StickyWindow(first);
            new StickyWindow(second);
            // WorkingArea is used rather than Bounds, so snapping goes to the usable area of the
            // screen that holds the first form.
            Rectangle screen = Screen.FromControl(first).WorkingArea;

            first.Location = new Point(screen.Left + 10, 300);
            Assert.Equal(new Point(screen.Left, 300), first.Location);
            second.Location = new Point(first.Right + 8, 320);
            // Only X is corrected; the Y of 320 is kept as given.
            Assert.Equal(new Point(first.Right, 320), second.Location);
            second.Location = new Point(first.Right + 40, 320);
            Assert.Equal(first.Right + 40, second.Left);
            first.Close();
            second.Close();
        }

        /// <summary>
        /// Index 0 adds nothing, a repeated index 1 is ignored, and index 2 adds a second point
        /// whose X is expected to be 0.4, consistent with 2 × 200 / 1000.
        /// </summary>
        [Fact]
        public void counterGraphAddsAPointOnlyForANewIndex()
        {
            CounterGraphForm form = new CounterGraphForm("SN00001 - PHOTON OUT", 200);
            form.Show();
            // The points are read from the first curve of the first ZedGraphControl placed
            // directly on the form.
            IPointList points = form.Controls.OfType<ZedGraphControl>().First().GraphPane.CurveList[0].Points;
            form.addPointToChart(0, 5);
            Assert.Equal(0, points.Count);
            form.addPointToChart(1, 100);
            form.addPointToChart(1, 120);
            form.addPointToChart(2, 150);
            Assert.Equal(2, points.Count);
            Assert.Equal(0.4, points[1].X, 3);
            Assert.Equal(150, points[1].Y);
            form.Close();
        }
    }
}
