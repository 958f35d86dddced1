/*
 * Lets the user choose one FTDI device: on load the list is filled from FTDIHigh.GetDeviceInfos
 * and its first entry is selected, and the button closes the dialog with DialogResult true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Commun.Connects.USBFTDI
{
    public partial class DlgDeviceSelect : Window
    {
        public DlgDeviceSelect()
        {
            InitializeComponent();
        }

        private void WindowOnLoaded(object sender, RoutedEventArgs e)
        {
            FTDIDeviceInfo[] items = FTDIHigh.GetDeviceInfos(null, null);

            Sensors.ItemsSource = items;
            SensorsCount.Content = Sensors.Items != null ? Sensors.Items.Count.ToString() : "-";

            if (Sensors.Items != null && Sensors.Items.Count > 0)
            {
                Sensors.SelectedIndex = 0;
            }
        }

        private void ButtonDefaultOnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Read after the dialog closes; null when nothing is selected, such as when no device was
        /// found.
        /// </summary>
        public FTDIDeviceInfo SelectedItem => (FTDIDeviceInfo)Sensors.SelectedItem;
    }
}
