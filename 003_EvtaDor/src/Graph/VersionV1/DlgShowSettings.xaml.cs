/*
 * A WPF window that lists graph items in a grid and hides itself instead of closing, so it can be
 * shown again.
 */
using System.ComponentModel;
using System.Windows;
using EvtaDor.Graphics;

namespace EvtaDor.Graph.VersionV1
{
    public partial class DlgShowSet : Window
    {
        public DlgShowSet()
        {
            InitializeComponent();
        }

        private void WindowOnLoaded(object sender, RoutedEventArgs e)
        {
            grid.AutoGenerateColumns = false;
            grid.CanUserAddRows = false;
        }

        public void Init(System.Collections.ObjectModel.ObservableCollection<UtilsSimpleGraphItem> items)
        {
            grid.ItemsSource = items;
        }

        private void WindowOnClosing(object sender, CancelEventArgs e)
        {
            Visibility = Visibility.Hidden;
            UtilsSimpleGraph.dlgShowSetVisible = false;
            // Cancelling the close keeps the window alive, and the dlgShowSetVisible flag is
            // cleared so the hidden state is recorded.
            e.Cancel = true;
        }
    }
}
