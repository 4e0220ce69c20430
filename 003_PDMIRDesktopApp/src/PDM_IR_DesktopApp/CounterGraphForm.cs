using System;
using ZedGraph;
using System.Drawing;
using System.Windows.Threading;
using System.Windows.Forms;
using UI_material;

namespace PDM_IR_DesktopApp
{
    public partial class CounterGraphForm : Form
    {
        private DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
        PointPairList list = new PointPairList();
        public string titleGraph; // title graph is equal to channel name
        /// <summary>
        /// Index of the last reading drawn. A reading is plotted only when its index differs from
        /// this, so repeats are skipped. It starts at 0, so a first reading with index 0 is not
        /// drawn.
        /// </summary>
        byte lastIndex; // last adding point index, because we need to add only new points
        UInt16 integrationTime;
        float elapsedTime; // elapsed time for X axis scale
        public CounterGraphForm(string Title, UInt16 step)
        {
            titleGraph = Title;
            integrationTime = step;
            elapsedTime = 0;
            InitializeComponent(); //initializing design form
            this.Text = Title + " graph"; // change title on design form
        }

        /// <summary>
        /// Points at the old step spacing are cleared so the time axis stays uniform.
        /// </summary>
        public void changeIntegrationTime(UInt16 step) // if we have change number of steps on main form we must replace same data
        {
            (zg1.GraphPane.CurveList[titleGraph].Points as IPointListEdit).Clear(); //clear chart
            elapsedTime = 0;
            integrationTime = step;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            titleGraph = null;
            base.OnClosing(e);
        }


        private void CounterGraphForm_Load(object sender, EventArgs e)
        {
            GraphPane myPane = zg1.GraphPane;
            myPane.Title.Text = titleGraph;
            myPane.XAxis.Title.Text = "Time (s)";
            myPane.YAxis.Title.Text = "Integral counts";
            // The curve is keyed by titleGraph, and every later CurveList lookup depends on this
            // name.
            myPane.AddCurve(titleGraph, list, Color.Blue, SymbolType.Circle)
                .Symbol.Fill = new Fill(Color.Blue);
            myPane.XAxis.MajorGrid.IsVisible = true;
            myPane.Legend.IsVisible = false;
            myPane.YAxis.IsVisible = true;
            myPane.YAxis.Scale.FontSpec.FontColor = Color.Blue;
            myPane.YAxis.Title.FontSpec.FontColor = Color.Blue;
            myPane.YAxis.MajorTic.IsOpposite = false;
            myPane.YAxis.MinorTic.IsOpposite = false;
            myPane.YAxis.MajorGrid.IsVisible = true;
            myPane.YAxis.Scale.Align = AlignP.Inside;
            myPane.Chart.Fill = new Fill(Color.White, Color.LightGray, 45.0f);
            zg1.IsShowHScrollBar = false;
            zg1.IsShowVScrollBar = false;
            zg1.IsAutoScrollRange = true;
            zg1.IsScrollY2 = false;
            zg1.IsShowPointValues = true; // point values when cursor is stopped
            zg1.PointValueEvent += new ZedGraphControl.PointValueHandler(MyPointValueHandler);
            zg1.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(MyContextMenuBuilder);

            SetSize();
            zg1.AxisChange();
            zg1.Invalidate();
        }

        UI_material.StickyWindow stickyWindow;
        public void Sticky()
        {
            stickyWindow = new StickyWindow(this);
        }

        /// <summary>
        /// Text shown for the point under the cursor.
        /// </summary>
        private string MyPointValueHandler(ZedGraphControl control, GraphPane pane, CurveItem curve, int iPt)
        {
            return "Time: " + curve[iPt].X.ToString("0.0##") + " s\nCounts: " + curve[iPt].Y;
        }

        private void MyContextMenuBuilder(ZedGraphControl control, ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {
            foreach (ToolStripMenuItem item in menuStrip.Items)
            { //delete default option
                if ((string)item.Tag == "set_default")
                {
                    menuStrip.Items.Remove(item);
                    // Leaving right after Remove stops the foreach from enumerating a collection
                    // that was just changed.
                    return; // only 1 there, so we can leave
                }
            }
        }

        private void CounterGraphForm_Resize(object sender, EventArgs e)
        {
            SetSize();
        }

        private void SetSize()
        {
            zg1.Location = new Point(10, 10);
            // Side margins are 10 px, and 50 px at the bottom leaves room for the reset button.
            // The height never goes negative.
            zg1.Size = new Size(ClientRectangle.Width - 20, Math.Max(ClientRectangle.Height - 50, 0));
        }

        private void resetBtn_Click(object sender, EventArgs e) // button action
        {
            (zg1.GraphPane.CurveList[titleGraph].Points as IPointListEdit).Clear(); //clear chart
            elapsedTime = 0;
        }

        public void addPointToChart(byte index, UInt32 data) // it's used for data updating
        {
            IPointListEdit list = zg1.GraphPane.CurveList[titleGraph].Points as IPointListEdit; //curve for data
            IPointList points = zg1.GraphPane.CurveList[titleGraph].Points; // all points

            double max = 0;
            double min = double.MaxValue; // very big positive number

            for (int i = 0; i < points.Count; i++)
            {
                max = Math.Max(points[i].Y, max);
                min = Math.Min(points[i].Y, min);
            }

            max = Math.Max(data, max);
            min = Math.Min(data, min);
            if (list != null && lastIndex != index) //check for new point and write list isn't empty
            {
                // integrationTime is in milliseconds and the X axis is in seconds. For example,
                // 200 ms advances the time by 0.2 s.
                elapsedTime += (float)integrationTime / 1000; //update time
                list.Add(elapsedTime, data); //add new data on graph

                zg1.AxisChange();

                // A user zoom is left untouched.
                if (!zg1.GraphPane.IsZoomed)
                {
                    // Near-flat data (spread under 0.1% of the current Y maximum) gets a narrow
                    // range centred on the data instead of percentage margins.
                    if (Math.Abs(max - min) < zg1.GraphPane.YAxis.Scale.Max * 0.001) //if max~min
                    {
                        if ((min > max) || max == 0 && min == 0)
                        {
                            zg1.GraphPane.YAxis.Scale.Max = 1;
                            zg1.GraphPane.YAxis.Scale.Min = -1;
                        }
                        else
                        {
                            double center = zg1.GraphPane.YAxis.Scale.Max * 0.001; // 0.1% of max value
                            double middle = (max + min) / 2;
                            zg1.GraphPane.YAxis.Scale.Max = middle + center / 2;
                            zg1.GraphPane.YAxis.Scale.Min = middle - center / 2;
                        }
                    }
                    else
                    {
                        if ((min > max) || max == 0 && min == 0)
                        {
                            zg1.GraphPane.YAxis.Scale.Max = 1;
                            zg1.GraphPane.YAxis.Scale.Min = -1;
                        }
                        else
                        {
                            // This adds a 10% margin on each side. For example, values 100 to 200
                            // give a range of 90 to 220.
                            zg1.GraphPane.YAxis.Scale.Max = max * 1.1;
                            zg1.GraphPane.YAxis.Scale.Min = min * 0.9;
                        }
                    }
                    // These give five major divisions over the current range.
                    zg1.GraphPane.XAxis.Scale.MajorStep = (zg1.GraphPane.XAxis.Scale.Max - zg1.GraphPane.XAxis.Scale.Min) /5;
                    zg1.GraphPane.YAxis.Scale.MajorStep = (zg1.GraphPane.YAxis.Scale.Max - zg1.GraphPane.YAxis.Scale.Min)/5;
                    
                    // The X axis ends one step past the newest point plus 0.6, rounded to a whole
                    // second. For example, 2.0 + 0.2 + 0.6 = 2.8 gives 3.
                    zg1.GraphPane.XAxis.Scale.Max = Convert.ToInt32(elapsedTime + (float)integrationTime / 1000 + 0.6);
                    // integrationTime / 20 is integer division and spans the last 50 steps in
                    // seconds, at least 1 s. For example, 200 ms gives a 10 s window, clamped at 0.
                    zg1.GraphPane.XAxis.Scale.Min = Convert.ToInt32(Math.Max(0, zg1.GraphPane.XAxis.Scale.Max - Math.Max(1, integrationTime / 20)));

                    zg1.AxisChange();
                }
            } //if
            // This is updated even when no point was added.
            lastIndex = index;
            zg1.Refresh(); // chart update
        }
    }
}
