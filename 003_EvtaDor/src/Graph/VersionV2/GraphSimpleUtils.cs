/*
 * Draws live or recorded multi-trace line graphs straight onto a WinForms window through a GDI+
 * Graphics built from its handle, with all state held in static fields shared by both modes.
 * GraphCreateItems supplies the traces, then GraphOnLineInit or GraphOffLineInit opens the window
 * and sets geometry and the default scale, zoom and shift. Online, each GraphOnLineData call draws
 * one segment per enabled trace and steps right, clearing at the right edge. Offline,
 * GraphOffLineData redraws the visible span from dataPos through each item's FetchValueExt.
 * Buttons, resizing and scrolling arrive through CmdFromForm and ScrollDataIntOnScroll.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using EvtaDor.Graphics;

namespace EvtaDor.Graph.VersionV2
{
    public class GraphSimpleUtils
    {
        public enum EnumCmdFromForm
        {
            None,
            Load,
            Shown,
            Resize,
            ResizeEnd,
            Setting,
            Refresh,
            RangeDef,
            RangeMinus,
            RangePlus,
            ZoomDef,
            ZoomMinus,
            ZoomPlus,
            ShiftDef,
            ShiftMinus,
            ShiftPlus,
            StoreStart,
            StoreStop
        };

        private enum EnumDataMode
        {
            OnLine,
            OffLine,
        };

        private enum EnumGraphAction
        {
            None,
            Default,
            Minus,
            Plus
        }

        #region Vars

        private static EnumDataMode dataMode = EnumDataMode.OnLine;

        public static string titleTextExtra = null;

        private static System.Drawing.Graphics g = null;
        private static Rectangle rect = new Rectangle();
        /// <summary>
        /// Set by ResizeEnd in online mode and handled by the next GraphOnLineData call, which
        /// rebuilds the drawing surface on the form's thread.
        /// </summary>
        private static bool SizeChange = false;
        /// <summary>
        /// When true, the next online sample clears the plot before drawing; set by init and when
        /// the trace passes xEnd.
        /// </summary>
        private static bool FirstSample = false;

        private static int xStart = 0;
        private static int xEnd = 0;
        private static int xActual = 0;
        private static int xStep = 1;
        private static double yCenter = 0;
        private static double yRange = 1;
        private static double zoomActual = 1;
        /// <summary>
        /// Vertical offset in pixels subtracted from every y coordinate, so positive values move
        /// traces up the screen.
        /// </summary>
        private static int shiftActual = 0;
        private static Pen penOsaX = new Pen(Color.LightGray);
        private static Brush brushClear = new SolidBrush(Color.White);

        public static List<GraphSimpleItem> items = new List<GraphSimpleItem>();
        private static readonly Color[] defPenColors =
        {
            Color.Red, Color.Green, Color.Blue,
            Color.FromArgb(255, 255, 180, 180), Color.FromArgb(255, 160, 255, 160), Color.FromArgb(255, 180, 180, 255),
            Color.Navy, Color.Orange, Color.Aqua
        };                                                      //9 standard colors

        #endregion

        #region Draw helpers

        /// <summary>
        /// Wraps around the nine colors, so index 10 gives Green.
        /// </summary>
        public static Color GetColor(int index) => defPenColors[index % defPenColors.Length];

        #endregion

        #region External Data

        /// <summary>
        /// Only used to refresh the window title when Count() reports true.
        /// </summary>
        private static readonly EvtaDor.Others.SpeedMeter speedMeter = new EvtaDor.Others.SpeedMeter() { CountNax = 500, EverageValues = 10 };

        public static void GraphCreateItems(params GraphSimpleItem[] graphItems)
        {
            // Replaces the whole trace list rather than appending, and an existing settings dialog
            // is re-bound so it shows the new items.
            items.Clear();
            items.AddRange(graphItems);

            if (dlgSettings != null) dlgSettings.Init(items);
        }

        #endregion

        #region Local Data

        private static GraphSimpleForm dlgGraph = null;
        public static bool IsVisible => dlgGraph != null && dlgGraph.Visible;

        private static GraphSimpleSettings dlgSettings = null;
        private static Window ownerInt = null;

        private static int skipSamples = 0;
        private static int skipSamplesTemp = 0;

        public static bool closeTotal = false;
        public static void Close(bool total = false)
        {
            // Stored before the windows close so the flag is set while they handle their close.
            closeTotal = total;

            if (dlgGraph != null) dlgGraph.Close();
            if (dlgSettings != null) dlgSettings.Close();
        }

        #region Init OnLine

        public static void GraphOnLineInit(Window owner)
        {
            // Blocks drawing in GraphOnLineData while the window and geometry are being rebuilt;
            // reset only at the end of this method.
            dataNoShow.Set();
            closeTotal = false;

            dataMode = EnumDataMode.OnLine;

            // The window is created only once and reused; later calls just make it visible again.
            if (dlgGraph == null)
            {
                dlgGraph = new GraphSimpleForm();
                if (owner != null)
                {
                    ownerInt = owner;
                    Others.Utils01.SetOwner(dlgGraph, owner);
                }
                dlgGraph.Show();
            }

            if (!dlgGraph.Visible)
            {
                dlgGraph.Visible = true;
                dlgGraph.Focus();
            }

            // Online mode hides the scrollbar, and ReInit2 then extends the plot area down to its
            // bottom edge.
            dlgGraph.ScrollData.Visible = false;
            dlgGraph.EnableStore = true;

            // Must run before ScaleAction, which reads xStart and xEnd, and after the window
            // exists, because it needs the window handle.
            ReInit2(true);

            ScaleAction(EnumGraphAction.Default, false);
            ZoomAction(EnumGraphAction.Default, false);
            ShiftAction(EnumGraphAction.Default, false);

            dataNoShow.Reset();
            // Makes the first incoming sample clear the plot and start from the left.
            FirstSample = true;
        }

        /// <summary>
        /// While set, online samples update only the title and are otherwise dropped.
        /// </summary>
        private static readonly ManualResetEventSlim dataNoShow = new ManualResetEventSlim(false);

        public static void GraphOnLineData()
        {
            // The title is refreshed on the form's thread via BeginInvoke even when the sample
            // itself is not drawn.
            if (dlgGraph == null || !dlgGraph.Visible) return;
            if (speedMeter.Count())
            {
                dlgGraph.BeginInvoke((Action)(() =>
                {
                    if (!string.IsNullOrWhiteSpace(titleTextExtra)) dlgGraph.Text = $"{(int)speedMeter.Speed} ({(int)speedMeter.SpeedEverage}) sam/sec{titleTextExtra}";
                    else dlgGraph.Text = $"Actual: {(int)speedMeter.Speed}/sec Everage: {(int)speedMeter.SpeedEverage}/sec";
                }));
            }

            // This return and the skip return below come before the valueLast copy, so the next
            // drawn segment starts from the last drawn value.
            if (dataNoShow.IsSet) return;

            // Draws one sample out of skipSamples + 1. With skipSamples 2 and skipSamplesTemp 0:
            // the first call drops it to -1, draws and resets it to 2; the next two calls reach 1
            // and 0 and return; the fourth draws again.
            if (skipSamples > 0) if (((--skipSamplesTemp) >= 0)) return; else skipSamplesTemp = skipSamples;

            if (SizeChange || FirstSample)
            {
                // A pending resize blocks further samples until the form thread has rebuilt the
                // surface, cleared SizeChange and reset the event; this sample is dropped.
                if (SizeChange) dataNoShow.Set();
                ReInit(SizeChange);
                if (SizeChange) return;
            }

            for (int i = 0; i < items.Count; i++)
            {
                if (!items[i].Enable) continue;


                // y = yCenter - shift - value * ScaleY * zoom; e.g. yCenter 200, shift 0, value
                // 500, ScaleY 0.2, zoom 1 gives y 100, above the axis.
                g.DrawLine(items[i].Pen,
                    xActual, (int)(yCenter - shiftActual - items[i].valueLast * items[i].ScaleY * zoomActual),
                    xActual + xStep, (int)(yCenter - shiftActual - items[i].value * items[i].ScaleY * zoomActual)
                    );
            }
            xActual += xStep;

            // Past the right edge the next sample clears the plot and restarts from x 0.
            if (xActual > xEnd) FirstSample = true;

            // Disabled traces also get valueLast updated, so re-enabling one doesn't draw a jump
            // from a stale value.
            for (int i = 0; i < items.Count; i++)
            {
                items[i].valueLast = items[i].value;
            }
        }

        #endregion

        #region Init OffLine

        private static int dataCountInt = 0;

        /// <summary>
        /// Offline zoom factor along x; 1 fits all data across the plot width.
        /// </summary>
        private static int xScale = 1;
        /// <summary>
        /// Samples per pixel at xScale 1, computed in ScaleAction as dataCount / (xEnd - xStart).
        /// </summary>
        private static double xScaleMax = 1;
        /// <summary>
        /// Index of the first sample shown, driven by the scrollbar.
        /// </summary>
        private static int dataPos = 0;

        public static void GraphOffLineInit(Window owner, string dataName, int dataCount)
        {
            closeTotal = false;

            dataMode = EnumDataMode.OffLine;

            if (dlgGraph == null)
            {
                dlgGraph = new GraphSimpleForm();
                if (owner != null)
                {
                    ownerInt = owner;
                    Others.Utils01.SetOwner(dlgGraph, owner);
                }
                dlgGraph.Show();
            }

            if (!dlgGraph.Visible)
            {
                dlgGraph.Visible = true;
                dlgGraph.Focus();
            }

            dlgGraph.Text = "Prubeh = " + dataName + " / Pocet dat = " + dataCount;
            dlgGraph.ScrollData.Visible = true;
            dataCountInt = dataCount;

            // Geometry has to exist before ScaleAction computes xScaleMax from xEnd - xStart.
            ReInit2(true);

            ScaleAction(EnumGraphAction.Default, false);
            ZoomAction(EnumGraphAction.Default, false);
            ShiftAction(EnumGraphAction.Default, false);

            // Clears the plot and draws the axis after the defaults are set.
            ReInit2(false);
        }

        public static void GraphOffLineData()
        {
            // Clears the plot and redraws the axis with the existing Graphics; it never rebuilds
            // the surface.
            ReInit2();

            int xsn = xStart;
            // Every item, enabled or not, is seeded with the sample at dataPos so each trace's
            // first segment starts at its first visible value.
            for (int k = 0; k < items.Count; k++) { items[k].FetchValue(dataPos); items[k].valueLast = items[k].value; }

            for (int i = 0; i < dataCountInt; i++)
            {
                // Maps sample i to a pixel: with xScaleMax 20 and xScale 1, samples 0 to 19 share
                // xStart and sample 20 lands at xStart + 1; xScale 2 halves the samples per pixel.
                xActual = xStart + (int)(i / (xScaleMax / xScale));

                if (xActual > xEnd) return;
                // Stops at the right edge or at the end of the data, whichever comes first.
                if (dataPos + i >= dataCountInt) return;

                for (int k = 0; k < items.Count; k++)
                {
                    if (!items[k].Enable) continue;
                    items[k].FetchValue(dataPos + i);

                    g.DrawLine(items[k].Pen,
                        xsn, (int)(yCenter - shiftActual - items[k].valueLast * items[k].ScaleY * zoomActual),
                        xActual, (int)(yCenter - shiftActual - items[k].value * items[k].ScaleY * zoomActual)
                        );
                    items[k].valueLast = items[k].value;
                }

                // The start x moves only after all traces are drawn, so every trace in one step
                // shares the same segment ends.
                xsn = xActual;
            }
        }

        #endregion

        private static void ReInit(bool reSize = false)
        {
            // Resize work is posted to the form's thread; SizeChange and dataNoShow are cleared
            // only after the surface is rebuilt, so samples stay blocked until then.
            if (reSize) dlgGraph.BeginInvoke((Action)(() => { ReInit2(true); SizeChange = false; dataNoShow.Reset(); }));
            else ReInit2();
        }

        private static void ReInit2(bool newG = false)
        {
            if (newG)
            {
                if (g != null)
                    try
                    {
                        g.ReleaseHdc();                                           //Uvolni zdroje
                    }
                    catch { }

                // Drawing goes directly to the window's client area, so anything drawn is lost
                // when the window repaints until the next redraw.
                g = System.Drawing.Graphics.FromHwnd(dlgGraph.Handle);
                // Online the plot covers the hidden scrollbar's area down to its bottom; offline
                // it stops at the scrollbar's top.
                rect = new Rectangle(0, 0, dlgGraph.Width,
                    dataMode == EnumDataMode.OnLine ? dlgGraph.ScrollData.Bottom : dlgGraph.ScrollData.Top);
                g.Clip = new Region(rect);

                xStart = 10;
                xEnd = rect.Right - 25;

                yRange = rect.Height;
                // Truncated to whole pixels; the X axis is drawn at this row.
                yCenter = (int)(yRange / 2);

                // Each item's vertical scale is recomputed from the new height.
                foreach (var m in items) m.Init(rect.Height);
            }

            g.FillRectangle(brushClear, rect);

            //Osa X
            g.DrawLine(penOsaX, xStart, (int)yCenter, xEnd, (int)yCenter);

            // Online drawing restarts at x 0, not at xStart.
            xActual = 0;
            FirstSample = false;
        }

        #endregion

        #region Commands from UI

        /// <summary>
        /// Online it changes how many samples are skipped; offline it changes xScale. Either way
        /// the scrollbar and dataPos return to the start.
        /// </summary>
        private static void ScaleAction(EnumGraphAction action, bool reDraw)
        {
            switch (action)
            {
                case EnumGraphAction.Default:
                    if (dataMode == EnumDataMode.OnLine) skipSamples = 0;
                    if (dataMode == EnumDataMode.OffLine)
                    {
                        xScaleMax = ((double)dataCountInt) / (double)(xEnd - xStart);
                        xScale = 1;
                    }
                    break;
                case EnumGraphAction.Minus:
                    if (dataMode == EnumDataMode.OnLine) skipSamples++;
                    if (dataMode == EnumDataMode.OffLine)
                    {
                        // xScale never drops below 1, which shows all data.
                        if (xScale > 1) xScale--;
                    }
                    break;
                case EnumGraphAction.Plus:
                    if (dataMode == EnumDataMode.OnLine)
                    {
                        if (skipSamples > 0) skipSamples--;
                    }
                    if (dataMode == EnumDataMode.OffLine) xScale++;
                    break;
            }

            //Nastav Info scroll
            dlgGraph.ScrollData.Minimum = 0;
            dlgGraph.ScrollData.Value = 0;
            // At the default range all data fits, so the scrollbar is disabled and shows "All".
            if ((dataMode == EnumDataMode.OnLine && skipSamples == 0) ||
                (dataMode == EnumDataMode.OffLine && xScale == 1))
            {
                dlgGraph.RangeInfoText = "All";
                dlgGraph.ScrollData.Maximum = 0;
                dlgGraph.ScrollData.Enabled = false;
            }
            else
            {
                dlgGraph.ScrollData.Enabled = true;
                // e.g. skipSamples 2 shows "1:3", one drawn sample out of three.
                if (dataMode == EnumDataMode.OnLine) dlgGraph.RangeInfoText = "1:" + (skipSamples + 1);
                if (dataMode == EnumDataMode.OffLine)
                {
                    dlgGraph.RangeInfoText = xScale + ":1";

                    // Samples visible at this scale; e.g. 10000 samples over 500 pixels gives
                    // xScaleMax 20, and xScale 2 shows 5000, so the scroll maximum is 5000.
                    int dataCountOut = ((int)((xEnd - xStart) * (xScaleMax / xScale)));
                    dlgGraph.ScrollData.Maximum = dataCountInt - dataCountOut;
                }
            }

            dataPos = 0;
            if (reDraw) GraphOffLineData();
        }

        private static void ZoomAction(EnumGraphAction action, bool reDraw)
        {
            switch (action)
            {
                case EnumGraphAction.Default:
                    zoomActual = 1;
                    break;
                case EnumGraphAction.Minus:
                    // Zoom never goes below 1, and Minus at 1 changes nothing; steps grow with the
                    // zoom: 0.25 below 2, 0.5 below 5, 1 below 10, then 2.
                    if (zoomActual == 1) { }
                    else if (zoomActual < 2) zoomActual -= 0.25;
                    else if (zoomActual < 5) zoomActual -= 0.5;
                    else if (zoomActual < 10) zoomActual--;
                    else zoomActual -= 2;
                    break;
                case EnumGraphAction.Plus:
                    if (zoomActual < 2) zoomActual += 0.25;
                    else if (zoomActual < 5) zoomActual += 0.5;
                    else if (zoomActual < 10) zoomActual++;
                    else zoomActual += 2;
                    break;
            }
            // Trailing zeros are trimmed, so 1.25 shows "1.25:1" and 2.00 shows "2:1".
            dlgGraph.ZoomInfoText = zoomActual.ToString("F2", System.Globalization.CultureInfo.InvariantCulture).TrimEnd('0').TrimEnd('.') + ":1";

            if (reDraw) GraphOffLineData();
        }

        private static void ShiftAction(EnumGraphAction action, bool reDraw)
        {
            switch (action)
            {
                case EnumGraphAction.Default:
                    shiftActual = 0;
                    break;
                case EnumGraphAction.Plus:
                    // One step is a tenth of the plot height using integer division; a 450-pixel
                    // plot moves 45 pixels.
                    shiftActual += rect.Height / 10;
                    break;
                case EnumGraphAction.Minus:
                    shiftActual -= rect.Height / 10;
                    break;
            }
            dlgGraph.ShiftInfoText = shiftActual.ToString();

            if (reDraw) GraphOffLineData();
        }

        /// <summary>
        /// Range, zoom and shift commands redraw at once only offline; online the new values apply
        /// from the next sample.
        /// </summary>
        public static void CmdFromForm(EnumCmdFromForm cmd)
        {
            switch (cmd)
            {
                case EnumCmdFromForm.Load: break;
                case EnumCmdFromForm.Shown: break;

                case EnumCmdFromForm.Resize:
                    if (dlgGraph != null)
                        if (dlgGraph.WindowState == FormWindowState.Maximized || dlgGraph.WindowState == FormWindowState.Normal)
                        {
                        }
                    break;
                case EnumCmdFromForm.ResizeEnd:
                    if (!dlgGraph.Visible) break;
                    // Online the rebuild is deferred to the next sample; offline the surface is
                    // rebuilt, rescaled to default and redrawn at once.
                    if (dataMode == EnumDataMode.OnLine) SizeChange = true;
                    if (dataMode == EnumDataMode.OffLine)
                    {
                        ReInit2(true);
                        ScaleAction(EnumGraphAction.Default, true);
                    }
                    break;

                case EnumCmdFromForm.Setting:
                    // The settings window is created lazily, owned by the window given at init,
                    // and re-bound to the current items on every request.
                    if (dlgSettings == null)
                    {
                        dlgSettings = new GraphSimpleSettings();
                        if (ownerInt != null) dlgSettings.Owner = ownerInt;
                    }
                    dlgSettings.Init(items);
                    if (dlgSettings.Visibility != Visibility.Visible) dlgSettings.Show();
                    break;

                case EnumCmdFromForm.Refresh:
                    if (dataMode == EnumDataMode.OffLine) GraphOffLineData();
                    break;

                case EnumCmdFromForm.RangeDef: ScaleAction(EnumGraphAction.Default, dataMode == EnumDataMode.OffLine); break;
                case EnumCmdFromForm.RangeMinus: ScaleAction(EnumGraphAction.Minus, dataMode == EnumDataMode.OffLine); break;
                case EnumCmdFromForm.RangePlus: ScaleAction(EnumGraphAction.Plus, dataMode == EnumDataMode.OffLine); break;

                case EnumCmdFromForm.ZoomDef: ZoomAction(EnumGraphAction.Default, dataMode == EnumDataMode.OffLine); break;
                case EnumCmdFromForm.ZoomMinus: ZoomAction(EnumGraphAction.Minus, dataMode == EnumDataMode.OffLine); break;
                case EnumCmdFromForm.ZoomPlus: ZoomAction(EnumGraphAction.Plus, dataMode == EnumDataMode.OffLine); break;

                case EnumCmdFromForm.ShiftDef: ShiftAction(EnumGraphAction.Default, dataMode == EnumDataMode.OffLine); break;
                case EnumCmdFromForm.ShiftMinus: ShiftAction(EnumGraphAction.Minus, dataMode == EnumDataMode.OffLine); break;
                case EnumCmdFromForm.ShiftPlus: ShiftAction(EnumGraphAction.Plus, dataMode == EnumDataMode.OffLine); break;
            }
        }

        public static void ScrollDataIntOnScroll(ScrollEventArgs e)
        {
            // Unchanged positions are ignored to avoid a needless full redraw.
            if (e.NewValue == e.OldValue) return;
            dataPos = e.NewValue;
            GraphOffLineData();
        }

        #endregion
    }

    public class GraphSimpleItem
    {
        public delegate double DelegateFetchValueExt(int pos);

        public string Name { get; set; } = "---";
        public bool Enable { get; set; } = true;

        public double ValueMin { get; set; } = -1000;
        public double ValueMax { get; set; } = 1000;

        /// <summary>
        /// A new brush is built on each read from the current PenColor.
        /// </summary>
        public System.Windows.Media.Brush BrushX
        {
            get
            {
                return new System.Windows.Media.SolidColorBrush()
                { Color = Graphics.GraphicsUtils01.DrawingColorToMediaColor(this.PenColor) };
            }
        }
        public string RangeScaleStr => $"{ValueMin} / {ValueMax}";

        private Color penColor = Color.Black;
        /// <summary>
        /// Changing color or width drops the cached pen, so the Pen property rebuilds it on next
        /// use.
        /// </summary>
        public Color PenColor { get => penColor; set { penColor = value; pen = null; } }

        private int penWidth = 1;
        public int PenWidth { get => penWidth; set { penWidth = value; pen = null; } }

        private Pen pen = null;
        public Pen Pen { get { if (pen == null) pen = new Pen(penColor, penWidth); return pen; } }

        public double ScaleY { get; set; } = 1;

        /// <summary>
        /// Current and previous samples; each drawn segment runs from valueLast to value.
        /// </summary>
        public double value = 0;
        public double valueLast = 0;

        public void Init(int dlgHeight)
        {
            // Leaves a 50-pixel margin: a height of 450 with range -1000 to 1000 gives 400 / 2000
            // = 0.2 pixels per unit.
            ScaleY = (dlgHeight - 50) / (ValueMax - ValueMin);
        }
        public void FetchValue(int pos)
        {
            // Without a delegate, value keeps its last setting.
            if (this.FetchValueExt != null) value = this.FetchValueExt(pos);
        }

        public DelegateFetchValueExt FetchValueExt = null;
    }
}
