using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace EvtaDor.Graph.VersionV1
{
    /// <summary>
    /// A live graph of samples: each DataGraphValues call draws one step of every enabled item,
    /// sweeping from left to right and starting again at the left edge.
    /// </summary>
    public class UtilsSimpleGraph
    {
        #region Vars

        /// <summary>
        /// Zoom steps in percent and shift steps in sample units, without and with Shift held.
        /// </summary>
        public static int opticalZoomStep = 10;
        public static int opticalZoomStepShift = 100;
        public static int opticalShiftStep = 1000;
        public static int opticalShiftStepShift = 5000;

        public static double opticalZoom = 1;
        public static int opticalShift = 0;

        /// <summary>
        /// Set when zoom or shift changed, so that the level marker is read again.
        /// </summary>
        public static bool update = false;

        /// <summary>
        /// With it set, the host takes the average of valueEvrCount samples off each sample.
        /// </summary>
        public static bool valueEvrAnable = false;
        public static int valueEvrCount = 100;

        public static string titleTextExtra = null;

        public static ObservableCollection<UtilsSimpleGraphItem> items = new ObservableCollection<UtilsSimpleGraphItem>();

        public static DlgShowData dlgShowData = null;
        public static System.Drawing.Graphics g = null;
        public static int posActualX = 0;

        public static bool dlgShowSetVisible = false;
        private static DlgShowSet dlgShowSet = null;

        private static bool sizeChange = false;
        private static int samples = 0;
        private static readonly Pen penOsaX = new Pen(Color.LightGray);
        private static readonly Pen penTimeMark = new Pen(Color.Gainsboro);
        private static readonly EvtaDor.Others.SpeedMeter speedMeter = new EvtaDor.Others.SpeedMeter() { CountNax = 500, EverageValues = 10 };

        private static readonly Color[] defPenColors =
        {
            Color.Red, Color.Green, Color.Blue, Color.Orange,
            Color.Magenta, Color.Brown, Color.Navy, Color.DarkCyan
        };

        #endregion

        public static Color GetColor(int index) => defPenColors[index % defPenColors.Length];

        public static void CreateGraphItems(params UtilsSimpleGraphItem[] graphItems)
        {
            items.Clear();
            foreach (var item in graphItems)
                items.Add(item);
        }

        /// <summary>
        /// Shows the graph window over the owner and clears it for a new measurement.
        /// </summary>
        public static void DataGraphInit(Window owner)
        {
            if (dlgShowData == null)
            {
                dlgShowData = new DlgShowData();
                NativeWindow ownerWindow = new NativeWindow();
                if (owner != null)
                    ownerWindow.AssignHandle(new WindowInteropHelper(owner).Handle);
                dlgShowData.Show(ownerWindow);
            }
            dlgShowData.Visible = true;
            dlgShowData.Focus();

            ReInit();
        }

        /// <summary>
        /// Draws the current value of each enabled item; called for every sample, off the window's
        /// thread.
        /// </summary>
        public static void DataGraphValues()
        {
            if (dlgShowData == null || !dlgShowData.Visible) return;

            if (speedMeter.Count())
            {
                dlgShowData.BeginInvoke((Action)(() =>
                {
                    dlgShowData.Text = $"{(int)speedMeter.Speed} ({(int)speedMeter.SpeedEverage}) sam/sec{titleTextExtra}";
                }));
            }

            if (sizeChange)
                ReInit();
            if (posActualX == 0)
                Clear();

            foreach (var item in items)
            {
                if (!item.Enable) continue;
                int y = ValueToY(item.value, item.ValueMax);
                if (posActualX > 0)
                    g.DrawLine(item.Pen, posActualX - 1, item.yLast, posActualX, y);
                item.yLast = y;
            }

            // A time mark every second of samples.
            if ((dlgShowData.timeMark > 0) && (++samples % dlgShowData.timeMark == 0))
                g.DrawLine(penTimeMark, posActualX, 0, posActualX, dlgShowData.Height);

            if (++posActualX >= dlgShowData.Width)
                posActualX = 0;
        }

        public static void ShowSettings(Window owner)
        {
            if (dlgShowSet == null)
            {
                dlgShowSet = new DlgShowSet { Owner = owner };
                dlgShowSet.Init(items);
            }
            dlgShowSet.Show();
            dlgShowSetVisible = true;
        }

        /// <summary>
        /// The middle of the window is 0; half its height is the item's full range at zoom 1.
        /// </summary>
        private static int ValueToY(int value, int valueMax)
        {
            int height = dlgShowData.Height;
            return (height - 50) / 2 + 32 - (int)((value + opticalShift) * opticalZoom * (height / 2) / valueMax);
        }

        internal static void ZoomOrShift(bool zoom, int direction)
        {
            bool big = Control.ModifierKeys.HasFlag(Keys.Shift);
            if (zoom)
                opticalZoom = System.Math.Max(0.01, opticalZoom + direction * (big ? opticalZoomStepShift : opticalZoomStep) / 100.0);
            else
                opticalShift += direction * (big ? opticalShiftStepShift : opticalShiftStep);
            update = true;
            sizeChange = true;
        }

        internal static void SizeChanged()
        {
            sizeChange = true;
        }

        private static void ReInit()
        {
            sizeChange = false;
            g = System.Drawing.Graphics.FromHwnd(dlgShowData.Handle);
            posActualX = 0;
            samples = 0;
            Clear();
        }

        private static void Clear()
        {
            g.Clear(Color.White);
            int y = ValueToY(0, items.Count > 0 ? items[0].ValueMax : 1);
            g.DrawLine(penOsaX, 0, y, dlgShowData.Width, y);
        }
    }

    public class UtilsSimpleGraphItem : INotifyPropertyChanged
    {
        public string Name { get; set; } = "---";
        public bool Enable { get; set; } = true;
        public int ValueMin { get; set; } = -1000;
        public int ValueMax { get; set; } = 1000;

        private Color penColor = Color.Black;
        public Color PenColor { get => penColor; set { penColor = value; pen = null; } }

        private Pen pen = null;
        public Pen Pen { get { if (pen == null) pen = new Pen(penColor); return pen; } }

        public System.Windows.Media.Brush BrushX => EvtaDor.Graphics.Brushes.GetSolidColorBrush(Graphics.GraphicsUtils01.DrawingColorToMediaColor(PenColor));

        /// <summary>
        /// The sample to draw, the running sum and the last average of the host's averaging.
        /// </summary>
        public int value = 0;
        public long valueSum = 0;
        public int valueEvr = 0;
        internal int yLast = 0;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
