/*
 * Builds the graph window's controls in code: a scroll bar and an auto-sized flow panel of buttons
 * and labels, both docked to the bottom. Every control is wired to a static GraphSimpleUtils entry
 * point with a fixed command value, so the form keeps no graph state of its own. GraphSimpleUtils
 * sets the three info labels through the string properties and shows or hides the two store
 * buttons through EnableStore. Form events (Load, Shown, Resize, ResizeEnd) go to CmdFromForm in
 * the order WinForms raises them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvtaDor.Graph.VersionV2
{
    /// <summary>
    /// The graph window: GraphSimpleUtils draws on its client area above the scroll bar, and every
    /// button and form event goes to GraphSimpleUtils.CmdFromForm. Closing only hides it, unless
    /// GraphSimpleUtils closes it for good.
    /// </summary>
    public class GraphSimpleForm : Form
    {
        /// <summary>
        /// Public so GraphSimpleUtils can set its range and position; only its ScrollEventArgs is
        /// forwarded, at 43.
        /// </summary>
        public HScrollBar ScrollData = new HScrollBar { Dock = DockStyle.Bottom };

        /// <summary>
        /// With AutoSize on, the docked panel grows taller when its buttons wrap onto another row
        /// in a narrow window.
        /// </summary>
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, BackColor = SystemColors.Control };
        /// <summary>
        /// The 8-pixel top margin moves the label text down so it sits level with the text of the
        /// buttons beside it.
        /// </summary>
        private readonly Label labelRange = new Label { AutoSize = true, Margin = new Padding(3, 8, 3, 3) };
        private readonly Label labelZoom = new Label { AutoSize = true, Margin = new Padding(3, 8, 3, 3) };
        private readonly Label labelShift = new Label { AutoSize = true, Margin = new Padding(3, 8, 3, 3) };
        private readonly Button buttonStoreStart;
        private readonly Button buttonStoreStop;

        public GraphSimpleForm()
        {
            Text = "Graf";
            Size = new Size(900, 500);
            BackColor = Color.White;

            AddButton("Nastaveni", GraphSimpleUtils.EnumCmdFromForm.Setting);
            AddButton("Obnovit", GraphSimpleUtils.EnumCmdFromForm.Refresh);
            // Each group adds its name button, which sends the Def command, then "-", the info
            // label and "+", so the value sits between its two step buttons.
            AddGroup("Rozsah", labelRange, GraphSimpleUtils.EnumCmdFromForm.RangeDef, GraphSimpleUtils.EnumCmdFromForm.RangeMinus, GraphSimpleUtils.EnumCmdFromForm.RangePlus);
            AddGroup("Zoom", labelZoom, GraphSimpleUtils.EnumCmdFromForm.ZoomDef, GraphSimpleUtils.EnumCmdFromForm.ZoomMinus, GraphSimpleUtils.EnumCmdFromForm.ZoomPlus);
            AddGroup("Posun", labelShift, GraphSimpleUtils.EnumCmdFromForm.ShiftDef, GraphSimpleUtils.EnumCmdFromForm.ShiftMinus, GraphSimpleUtils.EnumCmdFromForm.ShiftPlus);
            buttonStoreStart = AddButton("Ulozit start", GraphSimpleUtils.EnumCmdFromForm.StoreStart);
            buttonStoreStop = AddButton("Ulozit stop", GraphSimpleUtils.EnumCmdFromForm.StoreStop);
            // Set only after both store buttons exist, because the setter writes to both of them.
            EnableStore = false;

            // WinForms docks the control added last first, so the panel takes the bottom edge and
            // the scroll bar sits just above it.
            Controls.Add(ScrollData);
            Controls.Add(panel);

            ScrollData.Scroll += (sender, e) => GraphSimpleUtils.ScrollDataIntOnScroll(e);
            Load += (sender, e) => GraphSimpleUtils.CmdFromForm(GraphSimpleUtils.EnumCmdFromForm.Load);
            Shown += (sender, e) => GraphSimpleUtils.CmdFromForm(GraphSimpleUtils.EnumCmdFromForm.Shown);
            Resize += (sender, e) => GraphSimpleUtils.CmdFromForm(GraphSimpleUtils.EnumCmdFromForm.Resize);
            ResizeEnd += (sender, e) => GraphSimpleUtils.CmdFromForm(GraphSimpleUtils.EnumCmdFromForm.ResizeEnd);
            // Unless closeTotal is set, closing is cancelled and the window is only hidden, so the
            // same instance and its handlers can be shown again.
            FormClosing += (sender, e) =>
            {
                if (GraphSimpleUtils.closeTotal) return;
                e.Cancel = true;
                Visible = false;
            };
        }

        /// <summary>
        /// Hidden stops the designer from writing these runtime-only values into generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnableStore
        {
            // The getter reads only the start button; the setter always changes both buttons
            // together.
            get { return buttonStoreStart.Visible; }
            set { buttonStoreStart.Visible = buttonStoreStop.Visible = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RangeInfoText { get => labelRange.Text; set => labelRange.Text = value; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ZoomInfoText { get => labelZoom.Text; set => labelZoom.Text = value; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ShiftInfoText { get => labelShift.Text; set => labelShift.Text = value; }

        private Button AddButton(string text, GraphSimpleUtils.EnumCmdFromForm cmd)
        {
            Button button = new Button { Text = text, AutoSize = true };
            // Each lambda captures its own cmd argument, so a click sends only the command that
            // button was made with.
            button.Click += (sender, e) => GraphSimpleUtils.CmdFromForm(cmd);
            panel.Controls.Add(button);
            return button;
        }

        private void AddGroup(string name, Label info, GraphSimpleUtils.EnumCmdFromForm cmdDef, GraphSimpleUtils.EnumCmdFromForm cmdMinus, GraphSimpleUtils.EnumCmdFromForm cmdPlus)
        {
            AddButton(name, cmdDef);
            AddButton("-", cmdMinus);
            panel.Controls.Add(info);
            AddButton("+", cmdPlus);
        }
    }
}
