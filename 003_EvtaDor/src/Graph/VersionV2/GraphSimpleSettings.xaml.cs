using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace EvtaDor.Graph.VersionV2
{
    /// <summary>
    /// The graph items with their colour and range; a trace is switched on and off here.
    /// </summary>
    public partial class GraphSimpleSettings : Window
    {
        public GraphSimpleSettings()
        {
            InitializeComponent();
        }

        public void Init(List<GraphSimpleItem> items)
        {
            grid.ItemsSource = null;
            grid.ItemsSource = items;
        }

        /// <summary>
        /// Closing only hides the window, so GraphSimpleUtils shows the same one again; it closes
        /// for good with GraphSimpleUtils.Close(true).
        /// </summary>
        private void WindowOnClosing(object sender, CancelEventArgs e)
        {
            if (GraphSimpleUtils.closeTotal) return;
            Visibility = Visibility.Hidden;
            e.Cancel = true;
        }
    }
}
