/*
 * Drives a measuring device over a text packet protocol from a WPF window: it opens and closes the
 * link, reads device info, sends commands, copies register values between the device, the
 * grid-bound register list and XML files, and plots streamed samples. All state is static, and one
 * reusable outgoing packet and one reply slot serve every command, so starting a second command
 * before the first reply is read would reuse the same packet. MainWindow must be set and Init
 * called first: Init fills the register list, sets graph steps, creates eight channels and
 * subscribes OnReceivePaketNameX. MeasureStart fetches the sample width and channel mask that this
 * handler then decodes by.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Commun;
using Commun.AppBase;
using Commun.AppExt;
using Commun.Global;
using Commun.Protocols.TextTypeA;
using Commun.Setup;
using Microsoft.Win32;
using EvtaDor.Graph.VersionV1;
using EvtaDor.Others;
using EvtaDor.Xml;

namespace ADSTester
{
    class AdsConfigV02
    {
        /// <summary>
        /// Runs once per process. It builds the shared packet objects and the register list, and
        /// the path to Setup/RegistersPredef under the base directory. That path is the start
        /// folder for the file dialogs and the folder passed to XML load and save. paketToReceive
        /// starts as null and is filled through the ref argument of every SendAndReceive call.
        /// </summary>
        static AdsConfigV02()
        {
            paketToSend = new PaketToSend();
            paketToSend.IdentMax = 99;
            paketToReceive = null;

            registry = new ObservableCollection<AdsRegister>();

            pathStoreRegPredef = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setup", "RegistersPredef");

            speedMeter.CountNax = 1000;
        }
        /// <summary>
        /// Must be assigned before Init, Config, MeasureStart and FileRegsToAppRegs run, since each
        /// of them uses it directly.
        /// </summary>
        public static Window MainWindow { get; set; }

        /// <summary>
        /// Matches the eight graph items created in Init; loops index UtilsSimpleGraph.items from 0
        /// to 7, and item i pairs with bit i of actChannels.
        /// </summary>
        const int ChannelsTotal = 8;

        /// <summary>
        /// Channel mask reported by the device in MeasureStart; bit i set enables Channel(i+1).
        /// </summary>
        static int actChannels = 0;
        /// <summary>
        /// True means 24-bit samples, sent as 6 hex digits each; false means 16-bit samples, sent
        /// as 4 hex digits each.
        /// </summary>
        static bool bits16or24 = false;

        /// <summary>
        /// Info lines collected by DevOpen; SelectInfo shows them one at a time, and infosPos is
        /// the index it shows next.
        /// </summary>
        static List<string> infos = new List<string>();
        static int infosPos = 0;

        static PaketToSend paketToSend;
        static PaketToReceive paketToReceive;

        static ObservableCollection<AdsRegister> registry;
        static string pathStoreRegPredef;

        static EvtaDor.Others.SpeedMeter speedMeter = new EvtaDor.Others.SpeedMeter();


        /// <summary>
        /// valueTemp holds the sample being decoded; valueSumCount counts packets summed since the
        /// last average update.
        /// </summary>
        static int valueTemp = 0;
        static int valueSumCount = 0;
        /// <summary>
        /// Pixel row of the level marker; it stays 0 until the graph dialog reports a position.
        /// </summary>
        static int posVer = 0;
        /// <summary>
        /// Per-packet error flags, reset at the start of every packet, with running counts that
        /// Reset and MeasureStart zero.
        /// </summary>
        static byte adsStatus = 0;
        static bool errDataARMBuffer = false;
        static bool errDataARMTimeOver = false;
        static bool errDataPC = false;
        static int errDataARMBufferCount = 0;
        static int errDataARMTimeOverCount = 0;
        static int errDataPCCount = 0;

        /// <summary>
        /// Colours of the vertical lines drawn at the current x for each kind of packet error.
        /// </summary>
        static Pen penErrARMBuffer = new Pen(Color.DarkGreen, 1);
        static Pen penErrARMTime = new Pen(Color.Red, 1);
        static Pen penErrPC = new Pen(Color.Blue, 1);

        /// <summary>
        /// Loads register definitions from the XML file regsName in Setup/Registers and appends
        /// them to registry. If that file does not load, the grid stays unbound but the rest of the
        /// setup still runs. Calling Init twice would append the registers again and subscribe the
        /// packet handler a second time.
        /// </summary>
        public static void Init(DataGrid dg, string regsName)
        {
            string dirPath = Path.Combine(EvtaDor.DirsAndFiles.SpecialDirs.GetDirectory(EvtaDor.DirsAndFiles.SpecialDirs.EnumLocationType.appRootExt), "Setup", "Registers");

            Registers regs =  XmlSerialization.XmlFileToClass<Registers>(dirPath, regsName);
            if (regs != null)
            {
                // All with a lambda that always returns true only serves to visit every item,
                // adding each in file order.
                regs.regs.All(item =>
                {
                    registry.Add(item);
                    return true;
                });

                // Binding the ObservableCollection lets the grid follow items added to or removed
                // from registry.
                dg.ItemsSource = registry;
            }

            MainWindow.Title = GlobalConsts.AppNameStr + GlobalConsts.AppVersionStr;

            UtilsSimpleGraph.opticalZoomStep = 10;
            UtilsSimpleGraph.opticalZoomStepShift = 100;

            UtilsSimpleGraph.opticalShiftStep = 1000;
            UtilsSimpleGraph.opticalShiftStepShift = 5000;

            StaticSetupApp.SetupCntPrmsItems.ConnectEnable = ConstsCommun.ConnectType.ConAuto;

            // From here on, every packet the communication layer raises through
            // OnReceivePaketNameX is decoded by this class.
            CommunAppExt.OnReceivePaketNameX += OnReceivePaketNameX;

            // All channels start in the 16-bit range; MeasureStart switches the ranges once the
            // device reports its sample width.
            UtilsSimpleGraph.CreateGraphItems(
                new UtilsSimpleGraphItem { Name = "Channel1", PenColor = UtilsSimpleGraph.GetColor(0), ValueMin = GlobalConsts.ConstValue16bitsMin, ValueMax = GlobalConsts.ConstValue16bitsMax },
                new UtilsSimpleGraphItem { Name = "Channel2", PenColor = UtilsSimpleGraph.GetColor(1), ValueMin = GlobalConsts.ConstValue16bitsMin, ValueMax = GlobalConsts.ConstValue16bitsMax },
                new UtilsSimpleGraphItem { Name = "Channel3", PenColor = UtilsSimpleGraph.GetColor(2), ValueMin = GlobalConsts.ConstValue16bitsMin, ValueMax = GlobalConsts.ConstValue16bitsMax },
                new UtilsSimpleGraphItem { Name = "Channel4", PenColor = UtilsSimpleGraph.GetColor(3), ValueMin = GlobalConsts.ConstValue16bitsMin, ValueMax = GlobalConsts.ConstValue16bitsMax },
                new UtilsSimpleGraphItem { Name = "Channel5", PenColor = UtilsSimpleGraph.GetColor(4), ValueMin = GlobalConsts.ConstValue16bitsMin, ValueMax = GlobalConsts.ConstValue16bitsMax },
                new UtilsSimpleGraphItem { Name = "Channel6", PenColor = UtilsSimpleGraph.GetColor(5), ValueMin = GlobalConsts.ConstValue16bitsMin, ValueMax = GlobalConsts.ConstValue16bitsMax },
                new UtilsSimpleGraphItem { Name = "Channel7", PenColor = UtilsSimpleGraph.GetColor(6), ValueMin = GlobalConsts.ConstValue16bitsMin, ValueMax = GlobalConsts.ConstValue16bitsMax },
                new UtilsSimpleGraphItem { Name = "Channel8", PenColor = UtilsSimpleGraph.GetColor(7), ValueMin = GlobalConsts.ConstValue16bitsMin, ValueMax = GlobalConsts.ConstValue16bitsMax });
        }

        /// <summary>
        /// Starts the link; on failure it shows an error box, sets "---" and returns false.
        /// Otherwise it sends four queries: device, hardware and software info (command C, V=Info,
        /// X=subcommand), then the ident. Each Ok reply adds one line to infos, built from the
        /// fields the reply holds, and a missing field is simply skipped. A query that fails adds
        /// no line. It returns true even when every query failed.
        /// </summary>
        public static bool DevOpen(TextBlock tbDeviceInfo)
        {
            // Cleared so reopening the device does not keep lines from an earlier session.
            infos.Clear();

            if (!CommunAppExt.Start())
            {
                MessageBox.Show("Zarizeni nenalezeno!", "!!! Chyba !!!");
                tbDeviceInfo.Text = "---";
                return false;
            }

            var sb = new StringBuilder();

            string text = null;

            paketToSend.BeginName("C");
            paketToSend.AddDataNameAndValues("V", (int)EnumDeviceCmds.Info);
            paketToSend.AddDataNameAndValues("X", (int)ConstsPaket.EnumInfoSubCmd.Dev);
            paketToSend.End();

            if (CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive) == ConstsCommun.EnumSendEndRecvStatus.Ok)
            {
                if ((text = paketToReceive.GetDataStringByName("P")) != null)
                {
                    // Fields are joined with " / "; when a later field is absent, the trailing
                    // separator stays in the line.
                    sb.Append("Prod=").Append(text).Append(" / ");
                }
            
                if ((text = paketToReceive.GetDataStringByName("N")) != null)
                {
                    sb.Append("Name=").Append(text);
                }

                infos.Add("Dev: " + sb.ToString());

                // Cleared so the next query's line starts empty.
                sb.Clear();
            }

            paketToSend.BeginName("C");
            paketToSend.AddDataNameAndValues("V", (int)EnumDeviceCmds.Info);
            paketToSend.AddDataNameAndValues("X", (int)ConstsPaket.EnumInfoSubCmd.HW);
            paketToSend.End();

            if (CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive) == ConstsCommun.EnumSendEndRecvStatus.Ok)
            {
                if ((text = paketToReceive.GetDataStringByName("T")) != null)
                {
                    sb.Append("Type=").Append(text).Append(" / ");
                }
             
                if ((text = paketToReceive.GetDataStringByName("V")) != null)
                {
                    sb.Append("Ver=").Append(text).Append(" / ");
                }
             
                if ((text = paketToReceive.GetDataStringByName("R")) != null)
                {
                    sb.Append("Rev=").Append(text).Append(" / ");
                }
             
                if ((text = paketToReceive.GetDataStringByName("U")) != null)
                {
                    sb.Append("Uid=").Append(text);
                }

                infos.Add("HW: " + sb.ToString());

                sb.Clear();
            }

            paketToSend.BeginName("C");
            paketToSend.AddDataNameAndValues("V", (int)EnumDeviceCmds.Info);
            paketToSend.AddDataNameAndValues("X", (int)ConstsPaket.EnumInfoSubCmd.SW);
            paketToSend.End();

            if (CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive) == ConstsCommun.EnumSendEndRecvStatus.Ok)
            {
                if ((text = paketToReceive.GetDataStringByName("T")) != null)
                {
                    sb.Append("Type=").Append(text).Append(" / ");
                }
             
                if ((text = paketToReceive.GetDataStringByName("V")) != null)
                {
                    sb.Append("Ver=").Append(text).Append(" / ");
                }
             
                if ((text = paketToReceive.GetDataStringByName("R")) != null)
                {
                    sb.Append("Rev=").Append(text).Append(" / ");
                }
             
                if ((text = paketToReceive.GetDataStringByName("U")) != null)
                {
                    sb.Append("Uid=").Append(text);
                }

                infos.Add("SW: " + sb.ToString());

                sb.Clear();
            }

            // Single name/value packet with command C and V=Ident.
            paketToSend.CreateSimplePaket("C", "V", (int)EnumDeviceCmds.Ident);
            if (CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive) == ConstsCommun.EnumSendEndRecvStatus.Ok)
            {
                int val = paketToReceive.GetDataNumberByName("N");
                // A result of Int32.MaxValue is left out, so the line then reads only "Ident: ".
                if (val < Int32.MaxValue)
                {
                    sb.Append("ID=").Append(val.ToString());
                }

                infos.Add("Ident: " + sb.ToString());

                sb.Clear();
            }

            var s = sb.ToString();

            tbDeviceInfo.Text = s.TrimEnd(' ', '/');

            // Restarting at 0 makes SelectInfo show the first collected line and advance to the
            // second.
            infosPos = 0;
            SelectInfo(tbDeviceInfo);
            
            return true;
        }

        /// <summary>
        /// Stops the link, exactly as Close does.
        /// </summary>
        public static void DevClose()
        {
            CommunAppExt.Stop();
        }

        /// <summary>
        /// Shows infos[infosPos] and then advances the index, wrapping to 0. For example, with 3
        /// lines and infosPos 2, it shows infos[2] and infosPos becomes 0. With no lines, it shows
        /// "---".
        /// </summary>
        public static void SelectInfo(TextBlock tbDeviceInfo)
        {
            if (infos.Count == 0)
            {
                tbDeviceInfo.Text = "---";
            }
            else
            {
                tbDeviceInfo.Text = infos[infosPos];
                if ((++infosPos) >= infos.Count)
                {
                    infosPos = 0;
                }
            }
        }

        /// <summary>
        /// Byte.Parse accepts decimal 0 to 255. Any other text, such as letters, a minus sign, 256,
        /// empty or null, throws; the catch then shows a message and returns false without sending
        /// anything. After sending, it returns true whatever the reply.
        /// </summary>
        public static bool SetIdent(string text)
        {
            byte val = 0;
            try
            {
                val = Byte.Parse(text);
            }
            catch
            {
                MessageBox.Show("Ident musi obsahovat pouze cisla a pismena!", "!!! Ident - Error !!!");
                return false;
            }
            
            paketToSend.BeginName("C");
            paketToSend.AddDataNameAndValues("V", (int)EnumDeviceCmds.SetIdent);
            paketToSend.AddDataNameAndValues("N", val);
            paketToSend.End();
            
            if (CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive) == ConstsCommun.EnumSendEndRecvStatus.Ok)
            {
            }

            return true;
        }

        /// <summary>
        /// Sends command C with V=Update; the reply status is not acted on.
        /// </summary>
        public static void Update()
        {
            paketToSend.CreateSimplePaket("C", "V", (int)EnumDeviceCmds.Update);
            if (CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive) == ConstsCommun.EnumSendEndRecvStatus.Ok)
            {
            }
        }

        /// <summary>
        /// With Shift held, it opens the communication layer's debug window; otherwise it opens the
        /// graph settings dialog for MainWindow.
        /// </summary>
        public static void Config()
        {
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                CommunAppExt.ShowDebug(GlobalConsts.AppNameStr, true);
            }
            else
            {
                UtilsSimpleGraph.ShowSettings(MainWindow);
            }
        }

        /// <summary>
        /// The local error counters are zeroed before sending, so they are cleared even when the
        /// device does not answer. hard picks the Hard subcommand, and the default picks Soft.
        /// </summary>
        public static void Reset(bool hard = false)
        {
            errDataPCCount = errDataARMTimeOverCount = errDataARMBufferCount = 0;

            paketToSend.BeginName("C");
            paketToSend.AddDataNameAndValues("V", (int)EnumDeviceCmds.ResetErrorBuffer);
            paketToSend.AddDataNameAndValues("X", !hard ? (int)ConstsPaket.EnumResetSubCmd.Soft : (int)ConstsPaket.EnumResetSubCmd.Hard);
            paketToSend.End();

            if (CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive) == ConstsCommun.EnumSendEndRecvStatus.Ok)
            {
            }
        }

        /// <summary>
        /// Asks the device for its registers. The reply carries A (start index), C (count) and,
        /// after FindDataName positions the cursor, a run of D values read in order. It returns
        /// null when the reply is not Ok or when count does not exceed registry.Count. Otherwise it
        /// returns bit 0 of the value read right after those written into registers.
        /// </summary>
        public static bool? AdsRegsToAppRegs()
        {
            bool? status = null;

            paketToSend.CreateSimplePaket("C", "V", (int)EnumDeviceCmds.AdsRegsToAppRegs);
            if (CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive, ConstsCommun.EnumRecv.Ok) == ConstsCommun.EnumSendEndRecvStatus.Ok)
            {
                int start = paketToReceive.GetDataNumberByName("A");
                int count = paketToReceive.GetDataNumberByName("C");
                paketToReceive.FindDataName("D");

                // Writes registry[start] up to index min(count, registry.Count) - 1. For example,
                // with A=1, C=26 and 30 registers, it fills indexes 1 to 25 and reads no status
                // byte.
                for (int i = start; i < (count <= registry.Count ? count : registry.Count); i++)
                {
                    // The byte cast keeps only the low 8 bits of each value.
                    registry[i].ValueExt = (byte)paketToReceive.GetDataNumberNext();
                }

                if (count > registry.Count)
                {
                    byte val = (byte)paketToReceive.GetDataNumberNext();
                    status = (val & 1) != 0;
                }
            }

            // Pauses the calling thread for 100 ms before returning, whatever the outcome.
            Thread.Sleep(100);

            return status;
        }

        /// <summary>
        /// Sends A=1 and C=26, then registry[1] through registry[25] (25 values) and a 26th value:
        /// 1 for 24-bit or 0 for 16-bit. So C also counts the mode flag. registry[0] is never sent,
        /// and registry must hold at least 26 entries or the indexer throws. The reply is ignored,
        /// and the thread then pauses for 100 ms.
        /// </summary>
        public static void AppRegsToAdsRegs(bool bits16or24In)
        {
            byte ident = 01;
            byte count0 = 25;

            paketToSend.BeginName("C");
            paketToSend.AddDataNameAndValues("V", (int)EnumDeviceCmds.AppRegsToAdsRegs);
            paketToSend.AddDataNameAndValues("A", ident);
            paketToSend.AddDataNameAndValues("C", count0 + 1);
            paketToSend.AddDataName("D");

            for (int i = ident; i < ident + count0; i++)
            {
                paketToSend.AddDataValues(registry[i].ValueExt);
            }

            paketToSend.AddDataValues(bits16or24In ? 1 : 0);
            paketToSend.End();

            if (CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive) == ConstsCommun.EnumSendEndRecvStatus.Ok)
            {
            }

            Thread.Sleep(100);
        }

        public static void FileRegsToAppRegs()
        {
            // Opens in the predefined-registers folder; Cancel leaves everything unchanged.
            var d = new OpenFileDialog { InitialDirectory = pathStoreRegPredef };
            if (d.ShowDialog() == true)
            {
                var storeRegsIn = XmlSerialization.XmlFileToClass<StoreRegValues>(pathStoreRegPredef, d.FileName);
                // A file that is no saved register set loads as null and changes nothing.
                if (storeRegsIn == null)
                {
                    MessageBox.Show("Soubor neobsahuje ulozene registry!", "!!! Chyba !!!");
                    return;
                }

                // Copies values by index, not by Address, so the file must hold at least
                // registry.Count entries in the same order that AppRegsToFileRegs writes them.
                for (int i = 0; i < registry.Count; i++)
                {
                    registry[i].ValueExt = storeRegsIn.regs[i].Value;
                }

                // Replaces the version string in the title with the name of the loaded file.
                MainWindow.Title = GlobalConsts.AppNameStr + " ( Regs from file: " + System.IO.Path.GetFileNameWithoutExtension(d.FileName) + " )";
            }
        }

        public static void AppRegsToFileRegs()
        {
            // The snapshot is built before the dialog opens. Cancel discards it, and each entry
            // keeps the Address and ValueExt of one register in list order.
            var storeRegsOut = new StoreRegValues();

            for (int i = 0; i < registry.Count; i++)
            {
                storeRegsOut.regs.Add(new StoreRegValue() { Address = registry[i].Address, Value = registry[i].ValueExt });
            }

            var d = new SaveFileDialog { InitialDirectory = pathStoreRegPredef };
            if (d.ShowDialog() == true)
            {
                // ".xml" is appended to whatever name the dialog returned.
                XmlSerialization.ClassToXmlFile<StoreRegValues>(pathStoreRegPredef, d.FileName + ".xml", storeRegsOut);
                }
        }

        public static void SetupAction()
        {
            paketToSend.BeginName("C");
            paketToSend.AddDataNameAndValues("V", (int)EnumDeviceCmds.SetupAction);
            // Sends subcommand 3 when Shift is held and 1 otherwise.
            paketToSend.AddDataNameAndValues("X", Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) ? 3 : 1);
            paketToSend.End();

            if (CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive) == ConstsCommun.EnumSendEndRecvStatus.Ok)
            {
            }
        }

        /// <summary>
        /// Expects D as nine 6-hex-digit fields: the status first, then channels 1 to 8, so it
        /// needs at least 54 characters. Each field is shown raw and as an unsigned number, with no
        /// sign extension; for example, "FFFFFF" shows 16777215.
        /// </summary>
        public static void GetOneValue()
        {
            paketToSend.CreateSimplePaket("C", "V", (int)EnumDeviceCmds.GetOneValue);
            if (CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive, ConstsCommun.EnumRecv.Ok) == ConstsCommun.EnumSendEndRecvStatus.Ok)
            {
                var data = paketToReceive.GetDataStringByName("D");
                
                var sb = new StringBuilder();
                for (int i = 0; i < 9; i++)
                {
                    if (i == 0)
                    { 
                        sb.Append("Status ").Append(" - ");
                    }
                    else
                    {
                        sb.Append("Channel ").Append(i.ToString()).Append(" - ");
                    }
                    
                    sb.Append(data.Substring(i * 6, 6));
                    sb.Append(" / ");
                    sb.Append(UInt32.Parse(data.Substring(i * 6, 6), NumberStyles.AllowHexSpecifier));
                    sb.Append("\n");
                }

                MessageBox.Show(sb.ToString(), "One Value Set");
            }
        }

        public static void MeasureStart()
        {
            // Counters and the title suffix are cleared, and the graph is rebuilt, before anything
            // is sent.
            errDataPCCount = errDataARMTimeOverCount = errDataARMBufferCount = 0;
            
            UtilsSimpleGraph.titleTextExtra = null;

            DataGraphInit();

            // With Shift held, only the graph is reset and no command goes to the device.
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
            }
            else
            {
                int speed = 0;

                paketToSend.CreateSimplePaket("C", "V", (int)GlobalConsts.EnumDeviceExtCmdsExt.MeasureParms);
                if(CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive, ConstsCommun.EnumRecv.Ok) == ConstsCommun.EnumSendEndRecvStatus.Ok)
                {
                    // P=1 selects 24-bit samples, S is the sample speed and C is the channel mask.
                    bits16or24 = paketToReceive.GetDataNumberByName("P") == 1;
                    speed = paketToReceive.GetDataNumberByName("S");

                    actChannels = paketToReceive.GetDataNumberByName("C");
                    
                    for (int i = 0; i < ChannelsTotal; i++)
                    {
                        // Bit i of the mask enables item i; for example, mask 0x05 enables
                        // Channel1 and Channel3. OnPropertyChanged is raised by hand so bound
                        // controls show the new state.
                        UtilsSimpleGraph.items[i].Enable = (actChannels & (1 << i)) != 0;
                        UtilsSimpleGraph.items[i].OnPropertyChanged("Enable");
                        UtilsSimpleGraph.items[i].ValueMin = bits16or24 ? GlobalConsts.ConstValue24bitsMin : GlobalConsts.ConstValue16bitsMin;
                        UtilsSimpleGraph.items[i].ValueMax = bits16or24 ? GlobalConsts.ConstValue24bitsMax : GlobalConsts.ConstValue16bitsMax;
                    }

                    paketToSend.CreateSimplePaket("C", "V", (int)EnumDeviceCmds.MeasurementStart);
                }

                // The reply is expected as a universal packet; its status is not acted on.
                if (CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive, ConstsCommun.EnumRecv.UniversalPaket) == ConstsCommun.EnumSendEndRecvStatus.Ok)
                {
                
                }

                // speed stays 0 when the parameter reply was not Ok; TimeMarkCalc recomputes the
                // time marks from it.
                UtilsSimpleGraph.dlgShowData.speed = speed;
                UtilsSimpleGraph.dlgShowData.TimeMarkCalc();
            }
        }

        public static void MeasureStop()
        {
            // Sends command C with V=MeasurementStop, expecting a universal packet; the reply is
            // not acted on.
            paketToSend.CreateSimplePaket("C", "V", (int)EnumDeviceCmds.MeasurementStop);
            if (CommunAppExt.SendAndReceive(paketToSend, ref paketToReceive, ConstsCommun.EnumRecv.UniversalPaket) == ConstsCommun.EnumSendEndRecvStatus.Ok)
            {
            }
        }

        /// <summary>
        /// Handles each streamed sample packet. From character 2 on, every enabled channel in order
        /// takes 4 or 6 hex digits in two's complement, and one status character follows them.
        /// Disabled channels take no space, so the Enable flags must match the device's mask. Any
        /// exception while decoding sets the PC error flag and skips the rest of the decode. The
        /// handler then draws error lines, plots the values and updates the level marker.
        /// </summary>
        static void OnReceivePaketNameX(PaketToReceive paketX)
        {
            // Parametrs for Error graph.
            errDataARMBuffer = errDataARMTimeOver = errDataPC = false;
            try
            {
                // Sample data begins at character offset 2 of the packet data.
                int inPos = 2;
                for (int i = 0; i < ChannelsTotal; i++)
                {
                    if (!UtilsSimpleGraph.items[i].Enable)
                    {
                        continue;
                    }

                    if (!bits16or24)
                    {
                        valueTemp = Int32.Parse(paketX.GetPaketXData(inPos, 4), NumberStyles.AllowHexSpecifier);
                        // Sign extension from 16 bits. For example, "FFFE" parses to 65534; bit 15
                        // is set, so the value becomes 65534 - 65536 = -2.
                        if ((valueTemp & 0x8000) == 0x8000)
                        {
                            valueTemp -= 0x10000;
                        }

                        inPos += 4;
                    }
                    else
                    {
                        valueTemp = Int32.Parse(paketX.GetPaketXData(inPos, 6), NumberStyles.AllowHexSpecifier);
                        // Sign extension from 24 bits. For example, "800000" parses to 8388608 and
                        // becomes -8388608.
                        if ((valueTemp & 0x800000) == 0x800000)
                        {
                            valueTemp -= 0x1000000;
                        }

                        inPos += 6;
                    }

                    // The raw sample is stored first; when averaging is on, the lines below add it
                    // to the sum and subtract the last average, so the graph shows the deviation
                    // from that average.
                    UtilsSimpleGraph.items[i].value = valueTemp;
                    if (UtilsSimpleGraph.valueEvrAnable)
                    {
                        // Calculating evr sum value
                        UtilsSimpleGraph.items[i].valueSum += valueTemp;
                        // Calculating actual value - using evr value
                        UtilsSimpleGraph.items[i].value -= UtilsSimpleGraph.items[i].valueEvr;

                    }
                }

                if (UtilsSimpleGraph.valueEvrAnable)
                {
                    valueSumCount++;
                    // Updates the average after valueEvrCount packets, the count the sum is
                    // divided by. All eight channels are processed, enabled or not.
                    if (valueSumCount >= UtilsSimpleGraph.valueEvrCount)
                    {
                        // calculate avereage valus - evr
                        for (int i = 0; i < ChannelsTotal; i++)
                        {
                            // Integer result; for example, a sum of 1000 over a count of 3 gives
                            // an average of 333.
                            UtilsSimpleGraph.items[i].valueEvr = (int)(UtilsSimpleGraph.items[i].valueSum / UtilsSimpleGraph.valueEvrCount);
                            UtilsSimpleGraph.items[i].valueSum = 0;
                        }

                        valueSumCount = 0;
                    }
                }

                // The status character sits right after the last sample. For example, in 16-bit
                // mode with two channels enabled, inPos is 2 + 4 + 4 = 10.
                adsStatus = (byte)paketX.GetPaketXData(inPos, 1)[0];
                switch (adsStatus)
                {
                    case (byte)'1':
                        errDataARMBuffer = true;
                        break;
                    case (byte)'2':
                        errDataARMTimeOver = true;
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                errDataPC = true;
            }
            
            // Lines are drawn and counts raised only while the graph surface g exists; the title
            // suffix then shows the running totals.
            if (errDataARMBuffer || errDataARMTimeOver || errDataPC)
            {
                if (UtilsSimpleGraph.g != null)
                {
                    if (errDataARMBuffer)
                    {
                        errDataARMBufferCount++;
                        UtilsSimpleGraph.g.DrawLine(penErrARMBuffer, UtilsSimpleGraph.posActualX, 0, UtilsSimpleGraph.posActualX, UtilsSimpleGraph.dlgShowData.Height);
                    }

                    if (errDataARMTimeOver)
                    {
                        errDataARMTimeOverCount++;
                        UtilsSimpleGraph.g.DrawLine(penErrARMTime, UtilsSimpleGraph.posActualX, 0, UtilsSimpleGraph.posActualX, UtilsSimpleGraph.dlgShowData.Height);
                    }

                    if (errDataPC)
                    {
                        errDataPCCount++;
                        UtilsSimpleGraph.g.DrawLine(penErrPC, UtilsSimpleGraph.posActualX, 0, UtilsSimpleGraph.posActualX, UtilsSimpleGraph.dlgShowData.Height);
                    }

                    UtilsSimpleGraph.titleTextExtra = " [ ARM errBuffer = " + errDataARMBufferCount.ToString() + " / ARM errTime = " + errDataARMTimeOverCount.ToString() + " / PC err = " + errDataPCCount.ToString() + " ]";
                }
            }

            // Plots this packet's values after any error lines have been drawn at the same x.
            UtilsSimpleGraph.DataGraphValues();

            // Graph over limit
            if ((posVer != 0) || (UtilsSimpleGraph.dlgShowData.pos != 0))
            {
                UtilsSimpleGraph.g.DrawLine(UtilsSimpleGraph.dlgShowData.penValueLevel, 0, posVer, UtilsSimpleGraph.dlgShowData.Width, posVer);
                // The marker value is recomputed only when the dialog reports a new row or the
                // update flag is set; both are cleared afterwards.
                if ((UtilsSimpleGraph.dlgShowData.pos != 0) || UtilsSimpleGraph.update)
                {
                    if (UtilsSimpleGraph.dlgShowData.pos != 0)
                    {
                        posVer = UtilsSimpleGraph.dlgShowData.pos;
                    }

                    // Turns the marker's pixel row into a value. The graph middle is
                    // (Height-50)/2+32; the distance from it is scaled so that half the height
                    // equals the full range, then divided by the optical zoom, and the optical shift
                    // that the graph adds is taken back out. The sign is flipped because screen y
                    // grows downward.
                    int  val = posVer - (UtilsSimpleGraph.dlgShowData.Height - 50) / 2 - 32;
                    // The product is taken as a long because, in 24-bit mode, 300 × 8388607
                    // already exceeds the int range. For example, with Height 450, posVer 100,
                    // 16-bit mode, zoom 1 and shift 0: the middle is 232, the offset is -132, and
                    // -132 × 32767 / 225 = -19223, so the dialog shows 19223.
                    val = (int)((long)val * (bits16or24 ? GlobalConsts.ConstValue24bitsMax : GlobalConsts.ConstValue16bitsMax) / (UtilsSimpleGraph.dlgShowData.Height / 2));
                    val = (int)(val / UtilsSimpleGraph.opticalZoom) + UtilsSimpleGraph.opticalShift;

                    // Dispatcher.Invoke runs ValueText on the application's UI thread and waits
                    // until it finishes.
                    Application.Current.Dispatcher.Invoke(delegate()
                    {
                        UtilsSimpleGraph.dlgShowData.ValueText(-val);
                    });

                    UtilsSimpleGraph.dlgShowData.pos = 0;
                    UtilsSimpleGraph.update = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds the graph window state for MainWindow; MeasureStart calls it before each
        /// measurement.
        /// </summary>
        static void DataGraphInit()
        {
            UtilsSimpleGraph.DataGraphInit(MainWindow);
        }

        /// <summary>
        /// Stops the link, exactly as DevClose does.
        /// </summary>
        public static void Close()
        {
            CommunAppExt.Stop();
        }
    }
}
