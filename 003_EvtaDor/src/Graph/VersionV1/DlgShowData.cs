using System.Drawing;
using System.Windows.Forms;

namespace EvtaDor.Graph.VersionV1
{
    /// <summary>
    /// The graph window of UtilsSimpleGraph: it draws on the client area; a click sets the level
    /// marker (pos), the buttons zoom and shift (steps of UtilsSimpleGraph, bigger with Shift) and
    /// switch the averaging. Closing only hides it.
    /// </summary>
    public class DlgShowData : Form
    {
        /// <summary>
        /// The y of the last click, for the level line; 0 when there is none.
        /// </summary>
        public int pos = 0;
        public Pen penValueLevel = new Pen(Color.DarkOrange, 1);

        /// <summary>
        /// Samples a second; TimeMarkCalc puts a time mark every second from it.
        /// </summary>
        public int speed = 0;
        internal int timeMark = 0;

        private readonly Label labelValue = new Label { AutoSize = true, Margin = new Padding(3, 8, 3, 3), Text = "---" };

        public DlgShowData()
        {
            Text = "Graf";
            Size = new Size(1000, 600);
            BackColor = Color.White;

            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, BackColor = SystemColors.Control };
            panel.Controls.Add(NewButton("Zoom -", () => UtilsSimpleGraph.ZoomOrShift(true, -1)));
            panel.Controls.Add(NewButton("Zoom +", () => UtilsSimpleGraph.ZoomOrShift(true, 1)));
            panel.Controls.Add(NewButton("Posun -", () => UtilsSimpleGraph.ZoomOrShift(false, -1)));
            panel.Controls.Add(NewButton("Posun +", () => UtilsSimpleGraph.ZoomOrShift(false, 1)));
            CheckBox average = new CheckBox { Text = "Odecist prumer", AutoSize = true, Margin = new Padding(3, 6, 3, 3) };
            average.CheckedChanged += (sender, e) => UtilsSimpleGraph.valueEvrAnable = average.Checked;
            panel.Controls.Add(average);
            panel.Controls.Add(labelValue);
            Controls.Add(panel);

            MouseClick += (sender, e) => pos = e.Y;
            ResizeEnd += (sender, e) => UtilsSimpleGraph.SizeChanged();
            FormClosing += (sender, e) =>
            {
                if (e.CloseReason != CloseReason.UserClosing) return;
                e.Cancel = true;
                Visible = false;
            };
        }

        public void TimeMarkCalc()
        {
            timeMark = speed;
        }

        /// <summary>
        /// Shows the value at the level marker.
        /// </summary>
        public void ValueText(int value)
        {
            labelValue.Text = "Uroven: " + value;
        }

        private static Button NewButton(string text, System.Action click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += (sender, e) => click();
            return button;
        }
    }
}
