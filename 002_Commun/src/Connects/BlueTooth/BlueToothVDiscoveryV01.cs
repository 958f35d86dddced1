/*
 * Shows a modal list of nearby Bluetooth devices and returns the one the user double-clicks.
 * DiscoverDevicesTask starts an asynchronous inquiry and collects devices as progress events
 * arrive. When the inquiry completes, it fills the grid grouped by paired state, while a
 * one-second timer animates dots in the column header. The result lives in a static
 * TaskCompletionSource that is completed either by the double-click handler or by the dialog
 * closing, so the returned task has finished by the time the method returns. The timer, the column
 * and the task source are static and shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Threading;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using EvtaDor.DialogsSimple;

namespace Commun.Connects.BlueTooth
{
    public class BlueToothVDiscoveryV01
    {
        #region Base

        private const string HeaderText = "[Zařízení v dosahu] ";
        private const string HeaderText2 = "...";

        /// <summary>
        /// Ticks counted since the current discovery started; it drives the number of dots in the
        /// header.
        /// </summary>
        private static int seconds;
        /// <summary>
        /// A DispatcherTimer runs its Tick on the dispatcher of the thread that first used this
        /// class, so it can change the column header directly.
        /// </summary>
        private static DispatcherTimer timer;

        /// <summary>
        /// One column instance is reused by every dialog. It is removed from the grid after each
        /// dialog so the next call can add it again, because a column can belong to only one grid
        /// at a time.
        /// </summary>
        private static DataGridTextColumn columnName = new DataGridTextColumn() { Header = HeaderText, Width = new DataGridLength(200, DataGridLengthUnitType.Auto), Binding = new Binding("Name") };

        static BlueToothVDiscoveryV01()
        {
            seconds = 0;
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += TimerOnTick;
        }


        private static void TimerOnTick(object sender, EventArgs e)
        {
            seconds++;
            // seconds % 4 picks 0 to 3 dots: after 5 ticks, 5 % 4 = 1 gives one dot. The length
            // never exceeds the 3 characters of HeaderText2.
            columnName.Header = HeaderText + " Hledají se " + HeaderText2.Substring(0, seconds % 4);
        }



        /// <summary>
        /// A null result means the dialog was closed without a device being chosen.
        /// </summary>
        public static async Task<BTDevice> DiscoverDevices()
        {
            return await DiscoverDevicesTask();
        }


        /// <summary>
        /// Returns the primary radio's address, or null if any exception is raised while reading
        /// it; index is not used.
        /// </summary>
        public static BluetoothAddress LocalMacAddress(int index = 0)
        {
            try
            {
                BluetoothRadio localRadio = BluetoothRadio.PrimaryRadio;
                BluetoothAddress localAddress = localRadio.LocalAddress;
                return localAddress;
            }
            catch
            {
                return null;
            }
        }

        #endregion Base




        private static TaskCompletionSource<BTDevice> task = null;




        public static Task<BTDevice> DiscoverDevicesTask()
        {
            seconds = 0;
            timer.Start();

            task = new TaskCompletionSource<BTDevice>();

            try
            {
                DlgSimpleDataGrid dlgSimpleDataGrid = new DlgSimpleDataGrid();



                List<BTDevice> devicesBT = new List<BTDevice>();


                // The inquiry runs on a client bound to the local radio and to the same service id
                // used for connecting.
                BluetoothEndPoint localEndpoint = new BluetoothEndPoint(LocalMacAddress(), BlueToothV01.GetChannelGUID());
                BluetoothClient localClient = new BluetoothClient(localEndpoint);

                BluetoothComponent bc = new BluetoothComponent(localClient);
                // Asks for up to 255 devices, including authenticated, remembered and unknown
                // ones. Results arrive through the two events attached below.
                bc.DiscoverDevicesAsync(255, true, true, true, true, null);


                // Each progress batch is appended to devicesBT; the grid shows the list only when
                // the complete event fires.
                bc.DiscoverDevicesProgress += (sender, e) =>
                {

                    BluetoothComponent localComponent = ((BluetoothComponent)sender);
                    for (int i = 0; i < e.Devices.Length; ++i)
                    {
                        devicesBT.Add(new BTDevice()
                        {
                            bluetoothDeviceInfo = e.Devices[i],
                        });
                    }
                };

                bc.DiscoverDevicesComplete += (sender, e) =>
                {
                    // All done.

                    if ((dlgSimpleDataGrid != null) && (dlgSimpleDataGrid.IsVisible == true))
                    {
                        // Grouping by Paired puts remembered devices and the others under separate
                        // headers, styled by groupHeaderStyle.
                        ListCollectionView view = new ListCollectionView(devicesBT);
                        view.GroupDescriptions.Add(new PropertyGroupDescription("Paired"));
                        dlgSimpleDataGrid.DG.ItemsSource = view;

                        columnName.Header = "[Zařízení v dosahu] Nalezeno: " + devicesBT.Count.ToString();
                        // Once there are rows, the column switches to star width and fills the
                        // grid.
                        if (devicesBT.Count > 0) columnName.Width = new DataGridLength(200, DataGridLengthUnitType.Star);
                    }
                    // The timer is stopped whether or not the dialog is still visible.
                    timer.Stop();
                };

                devicesBT.Clear();



                #region DG

                dlgSimpleDataGrid.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                dlgSimpleDataGrid.Width = SystemParameters.PrimaryScreenWidth * 0.70;
                dlgSimpleDataGrid.Height = SystemParameters.PrimaryScreenHeight * 0.80;


                GroupStyle groupHeaderStyle = new GroupStyle();
                groupHeaderStyle.HeaderTemplate = new DataTemplate();
                groupHeaderStyle.HeaderTemplate.VisualTree = new FrameworkElementFactory(typeof(TextBlock));
                groupHeaderStyle.HeaderTemplate.VisualTree.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Name"));
                groupHeaderStyle.HeaderTemplate.VisualTree.SetValue(TextBlock.ForegroundProperty, Brushes.Blue);
                groupHeaderStyle.HeaderTemplate.VisualTree.SetValue(TextBlock.BackgroundProperty, Brushes.LightGreen);

                dlgSimpleDataGrid.DG.GroupStyle.Add(groupHeaderStyle);



                dlgSimpleDataGrid.DG.IsReadOnly = true;
                dlgSimpleDataGrid.DG.AutoGenerateColumns = false;
                columnName.Header = HeaderText + " Hledají se " + HeaderText2;
                columnName.Width = new DataGridLength(200, DataGridLengthUnitType.Auto);
                dlgSimpleDataGrid.DG.Columns.Add(columnName);
                dlgSimpleDataGrid.DG.CanUserAddRows = dlgSimpleDataGrid.DG.CanUserDeleteRows = false;

                // Setting DialogResult to true closes the modal dialog, so ShowDialog returns true
                // and the null result below is not set. The task gets a new BTDevice that holds
                // the selected device info.
                dlgSimpleDataGrid.DG.MouseDoubleClick += (sender2, e2) =>
                {
                    if (dlgSimpleDataGrid.DG.SelectedItem == null) return;

                    BTDevice EO = dlgSimpleDataGrid.DG.SelectedItem as BTDevice;

                    dlgSimpleDataGrid.DialogResult = true;
                    task.SetResult(new BTDevice() { bluetoothDeviceInfo = EO.bluetoothDeviceInfo });
                };

                dlgSimpleDataGrid.DG.FontSize = 40;
                dlgSimpleDataGrid.DG.FontWeight = FontWeights.Bold;


                // Blocks until the dialog closes. Closing without a double-click returns false,
                // which completes the task with null.
                bool? dlgResult = dlgSimpleDataGrid.ShowDialog();
                if (dlgResult == false) { task.SetResult(null); }

                // Frees the shared column so the next call can add it to its own grid.
                dlgSimpleDataGrid.DG.Columns.Clear();
                dlgSimpleDataGrid.Close();
                dlgSimpleDataGrid = null;

                #endregion DG

                // The discovery component is disposed only after the dialog has closed, so its
                // events cannot fire during the dialog.
                bc.Dispose();
            }
            catch (Exception ex)
            {
                // The error is shown, the header timer stopped and a task not yet completed ends
                // with null, as for a cancelled dialog.
                MessageBox.Show(ex.ToString());
                timer.Stop();
                task.TrySetResult(null);
            }

            return task.Task;
        }
    }
}
