/*
 * Code-behind for the tester window that hands every button to the static AdsConfigV02 class and
 * keeps enable states in step with whether a device is open. On load it gives the window to
 * AdsConfigV02 and loads Default.xml into the config grid. Open, Close, Update and a Shift-Reset
 * switch the device controls as a group, reusing the Close handler to return to the closed state.
 * Holding Shift sends register reads and writes to the file instead of the device, and the 16/24
 * combo choice travels as a bool.
 */
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Input;
using System.ComponentModel;

namespace ADSTester
{
    public partial class MainWindow : Window
    {

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window reference is handed over before Init, so it is already set when Init
            // loads Default.xml into the grid.
            AdsConfigV02.MainWindow = this;
            config.AutoGenerateColumns = false;
            config.CanUserAddRows = false;
            // Index 0 is 16 and index 1 is 24; the register read and write handlers map index 1 to
            // true.
            cbBits.ItemsSource = new string[] { "16", "24" };
            cbBits.SelectedIndex = 0;
            // No measurement runs at start, so only Start is usable.
            bMeasureStop.IsEnabled = false;
            AdsConfigV02.Init(config, "Default.xml");
        }

        private void OpenOnClick(object sender, RoutedEventArgs e)
        {
            bool devOpened = AdsConfigV02.DevOpen(tbDeviceInfo);

            // The chained assignment gives every device control the DevOpen result, so a failed
            // open leaves them disabled and Open still usable.
            bDevClose.IsEnabled = tbDeviceInfo.IsEnabled = bInfo.IsEnabled = tbIdent.IsEnabled = bDevIdent.IsEnabled = bDevUpdate.IsEnabled = devOpened;

            bRegs.IsEnabled = gControl.IsEnabled = devOpened;

            bDevOpen.IsEnabled = !devOpened;

            if (!devOpened)
            {
                tbDeviceInfo.Text = "---";
            };
        }

        private void CloseOnClick(object sender, RoutedEventArgs e)
        {
            AdsConfigV02.DevClose();

            bDevClose.IsEnabled = tbDeviceInfo.IsEnabled = bInfo.IsEnabled = tbIdent.IsEnabled = bDevIdent.IsEnabled = bDevUpdate.IsEnabled = false;

            bRegs.IsEnabled = gControl.IsEnabled = false;

            bDevOpen.IsEnabled = true;

            tbDeviceInfo.Text = "---";
        }

        private void InfoOnClick(object sender, RoutedEventArgs e)
        {
            AdsConfigV02.SelectInfo(tbDeviceInfo);
        }

        private void IdentOnClick(object sender, RoutedEventArgs e)
        {
            if (AdsConfigV02.SetIdent(tbIdent.Text))
            {
                tbIdent.Text = string.Empty;
            }
        }

        private void UpdateOnClick(object sender, RoutedEventArgs e)
        {
            AdsConfigV02.Update();
            // Called with null arguments only to reset the controls; the handler ignores its
            // arguments.
            CloseOnClick(null, null);
        }

        private void CFGOnClick(object sender, RoutedEventArgs e)
        {
            AdsConfigV02.Config();
        }

        private void ResetOnClick(object sender, RoutedEventArgs e)
        {
            bReset.IsEnabled = false;
            // Shift is passed to Reset, and if it is still held afterwards the UI switches to the
            // closed state. The button stays disabled through the call and the 100 ms pause, which
            // block the UI thread.
            AdsConfigV02.Reset(Keyboard.Modifiers.HasFlag(ModifierKeys.Shift));
            Thread.Sleep(100);
            bReset.IsEnabled = true;
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                CloseOnClick(null, null);
            }
        }

        private void ReadRegsOnClick(object sender, RoutedEventArgs e)
        {
            bReadRegs.IsEnabled = false;
            // A plain click reads from the device; with Shift, the read comes from the file
            // instead.
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                var small = AdsConfigV02.AdsRegsToAppRegs();
                if (small != null)
                {
                    // A non-null result chooses the width: false picks 16 and true picks 24. A
                    // null result leaves the combo box unchanged.
                    cbBits.SelectedIndex = (bool)small == false ? 0 : 1;
                }
            }
            else
            {
                AdsConfigV02.FileRegsToAppRegs();
            };
            Thread.Sleep(100);
            bReadRegs.IsEnabled = true;
        }

        private void WriteRegsClick(object sender, RoutedEventArgs e)
        {
            bWriteRegs.IsEnabled = false;
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                // Index 1 (24) is passed as true, the same mapping the read handler sets.
                AdsConfigV02.AppRegsToAdsRegs(cbBits.SelectedIndex == 1);
            }
            else
            {
                AdsConfigV02.AppRegsToFileRegs();
            };
            Thread.Sleep(100);
            bWriteRegs.IsEnabled = true;
        }

        private void SetupActionOnClick(object sender, RoutedEventArgs e)
        {
            AdsConfigV02.SetupAction();
        }

        private void GetValueOnClick(object sender, RoutedEventArgs e)
        {
            // The button is disabled for the call and the 100 ms pause, both on the UI thread.
            bMeasure1X.IsEnabled = false;
            AdsConfigV02.GetOneValue();
            Thread.Sleep(100);
            bMeasure1X.IsEnabled = true;
        }

        private void MeasureStartOnClick(object sender, RoutedEventArgs e)
        {
            // Start and Stop are toggled so only one is usable at a time.
            AdsConfigV02.MeasureStart();
            bMeasureStart.IsEnabled = false;
            bMeasureStop.IsEnabled = true;
        }

        private void MeasureStopOnClick(object sender, RoutedEventArgs e)
        {
            AdsConfigV02.MeasureStop();
            bMeasureStart.IsEnabled = true;
            bMeasureStop.IsEnabled = false;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing hands shutdown to AdsConfigV02; the close is not cancelled here.
            AdsConfigV02.Close();
        }
    }
}
