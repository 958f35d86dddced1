/*
 * Talks to a USB device through LibUsbDotNet and exposes it through IConnect, with VID, PID and
 * endpoints read from an XML setup file. CntUSBDevice01 opens the device by VID and PID, then
 * writes ASCII packets to one endpoint and reads from another. In the ByCheck, ByOneTimer and
 * ByOneThreat modes, ReceiveInt reads the endpoint directly. In ByThreeThreats mode, thread A
 * reads into pooled buffers and queues them with their byte counts. Thread B then copies them into
 * a 1,024,000-byte ring, which ReceiveInt drains. The mode must be set before StartInt, because
 * StartInt, StopInt and ReceiveInt all branch on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.ComponentModel;
using Commun.Connects.Base;
using Commun.Global;
using EvtaDor.Classes;
using EvtaDor.Setup;
using LibUsbDotNet;
using LibUsbDotNet.Main;

namespace Commun.Connects.USBDevice
{
    public class CommunUSBDeviceMain : CntUSBDevice01, IConnect
    {
        #region Constructor - Destructor

        public CommunUSBDeviceMain()
        {
            // Int32Converter accepts decimal, and hexadecimal with a 0x prefix, for example
            // "0x0483" gives 1155. The default "---" does not convert and leaves 0, which no device
            // matches, so Start reports that the link did not open.
            try
            {
                VID = (int)(new System.ComponentModel.Int32Converter().ConvertFromString(SetupParamsItems.vid));
                PID = (int)(new System.ComponentModel.Int32Converter().ConvertFromString(SetupParamsItems.pid));
            }
            catch (ArgumentException)
            {
            }

            // Endpoint ids are copied as they stand; a new setup uses endpoint 1 for both
            // directions.
            EndPointSend = SetupParamsItems.endpointSend;
            EndPointRead = SetupParamsItems.endpointReceive;
        }

        #endregion Constructor - Destructor


        #region IConnect

        /// <summary>
        /// Stored in the base class as ReceiveTypeLow.
        /// </summary>
        public ConstsCommun.EnumReceiveType ReceiveType 
        {
            get { return ReceiveTypeLow; }
            set { ReceiveTypeLow = value; }
        }


        public bool Start()
        {
            return StartInt();
        }


        public void Stop()
        {
            StopInt();
        }


        /// <summary>
        /// True only between a successful StartInt and the next StopInt.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return isOpen;
            }
        }


        public void Send(string paketOut)
        {
            SendInt(paketOut);
        }


        public int Receive(ref byte[] buffer, int bufferSize)
        {
            return ReceiveInt(ref buffer, bufferSize);
        }


        public bool ShowDebugInfo { get; set; }

        #endregion IConnect


        #region Setup

        public static SetupParamsUSBDev SetupParamsItems
        {
            get
            {
                if (SetupParamsWrap.IsLoaded == false)
                {
                    SetupParamsWrap.LoadOrCreate();
                }
                return SetupParamsWrap.Items;
            }
        }


        public static void SetupSave()
        {
            SetupParamsWrap.Save();
        }


        private static SetupWrapper<SetupParamsUSBDev> SetupParamsWrap = new SetupWrapper<SetupParamsUSBDev>()
        {
            LocationType = EvtaDor.Profile.ProfileStatic.Profiles.ProfileActualExtLoc,
            InPath = EvtaDor.Profile.ProfileStatic.Profiles.ProfileActualExtDir,
            FilePath = System.IO.Path.Combine(ConstsApp.dirMain, ConstsApp.dirApp),
            FileName = ConstsApp.namefileSetupUSBName,
            FileExtension = "xml",
        };

        #endregion Setup
    }



    public class SetupParamsUSBDev : Setup.SetupParamsBase
    {
        public enum EnumFindDeviceBy
        {
            VIDandPID,
            DeviceGUID,
        }
        [System.Xml.Serialization.XmlElement("FindDeviceBy")]
        public EnumFindDeviceBy findDeviceBy = EnumFindDeviceBy.VIDandPID;


        [System.Xml.Serialization.XmlElement("VID")]
        public string vid = "---";

        [System.Xml.Serialization.XmlElement("PID")]
        public string pid = "---";

        [System.Xml.Serialization.XmlElement("DeviceGUID")]
        public string deviceGUID = "---";


        [System.Xml.Serialization.XmlElement("EndpointSend")]
        public LibUsbDotNet.Main.WriteEndpointID endpointSend = WriteEndpointID.Ep01;

        [System.Xml.Serialization.XmlElement("EndpointReceive")]
        public LibUsbDotNet.Main.ReadEndpointID endpointReceive = ReadEndpointID.Ep01;
    }



    public class CntUSBDevice01
    {
        /// <summary>
        /// Size of each pool buffer and of bufferA, and so the most bytes that one endpoint read
        /// can return.
        /// </summary>
        private const int bufferLowSize = 1024;
        static AutoResetEvent autoEvent = new AutoResetEvent(false);

        public int VID { get; set; }
        public int PID { get; set; }
        public WriteEndpointID EndPointSend { get; set; }
        public ReadEndpointID EndPointRead { get; set; }
        /// <summary>
        /// Time limit in milliseconds for each read by thread A; the constructor sets 10000.
        /// </summary>
        public int ReceiveTimeOut { get; set; }
        /// <summary>
        /// Static, so it is shared by all instances and reset by each constructor. It is the read
        /// size thread A asks for, and it must not exceed bufferLowSize, the size of the buffers it
        /// reads into.
        /// </summary>
        public static int RecvBufferLowSizeUsed { get; set; }
        public ConstsCommun.EnumReceiveType ReceiveTypeLow { get; set; }

        private UsbDevice MyUsbDevice;


        #region Constructor - Destructor

        public CntUSBDevice01()
        {
            RecvBufferLowSizeUsed = bufferLowSize;
            ReceiveTimeOut = 10000;
        }

        #endregion Constructor - Destructor


        #region Public

        /// <summary>
        /// Opens the first device that matches VID and PID. It selects configuration 1 and claims
        /// interface 1 when the device exposes the whole-device interface, then opens both
        /// endpoints. In three-thread mode it also starts the two receive threads. Returns false,
        /// with isOpen false, when no device is found.
        /// </summary>
        public bool StartInt()
        {
            // Create buffers
            if (ReceiveTypeLow == ConstsCommun.EnumReceiveType.ByThreeThreats)
            {
                // Ten buffers of 1024 bytes form the pool that thread A reads into and thread B
                // returns.
                for (int i = 0; i < 10; ++i)
                {
                    buffersTemp.Enqueue(new byte[bufferLowSize]);
                }
            }

            isOpen = false;

            // Find and open the usb device.
            MyUsbDevice = UsbDevice.OpenUsbDevice(new UsbDeviceFinder(VID, PID));

            // If the device is open and ready
            if (MyUsbDevice == null)
            {
                return isOpen;
            }


            // If this is a "whole" usb device (libusb-win32, linux libusb)
            // it will have an IUsbDevice interface. If not (WinUSB) the 
            // variable will be null indicating this is an interface of a 
            // device.
            IUsbDevice wholeUsbDevice = MyUsbDevice as IUsbDevice;
            if (wholeUsbDevice != null)
            {
                // This is a "whole" USB device. Before it can be used, 
                // the desired configuration and interface must be selected.

                // Select config #1
                wholeUsbDevice.SetConfiguration(1);

                // Claim interface #1.
                wholeUsbDevice.ClaimInterface(1);
            }

            // open write endpoint.
            writer = MyUsbDevice.OpenEndpointWriter(EndPointSend);



            // open read endpoint
            reader = MyUsbDevice.OpenEndpointReader(EndPointRead);




            if (ReceiveTypeLow == ConstsCommun.EnumReceiveType.ByThreeThreats)
            {
                receiveStopB = false;
                // Thread B, the consumer, is started before thread A, so queued buffers are
                // drained from the first read on.
                receiveThreadB = new Thread(ReceiveByThreadB);
                receiveThreadB.IsBackground = false;
                receiveThreadB.Priority = ThreadPriority.Highest;
                // The final IsBackground value is true, so neither thread keeps the process alive.
                receiveThreadB.IsBackground = true;
                receiveThreadB.Start();

                receiveStopA = false;
                receiveThreadA = new Thread(ReceiveByThreadA);
                receiveThreadA.IsBackground = false;
                receiveThreadA.Priority = ThreadPriority.Highest;
                receiveThreadA.IsBackground = true;
                receiveThreadA.Start();
            }

            isOpen = true;

            return isOpen;
        }


        /// <summary>
        /// Stops the threads with the stop flags, waiting up to 200 s for each to end (thread A ends
        /// after its current read), then releases the endpoints and the device. All errors are
        /// ignored.
        /// </summary>
        public void StopInt()
        {
            if (ReceiveTypeLow == ConstsCommun.EnumReceiveType.ByThreeThreats)
            {
                try
                {
                    if (receiveThreadA != null)
                    {
                        receiveStopA = true;
                        Thread.Sleep(1000);
                        receiveThreadA.Join(TimeSpan.FromSeconds(200));
                    }
                }
                catch
                {
                }
                Thread.Sleep(500);
                try
                {
                    if (receiveThreadB != null)
                    {
                        receiveStopB = true;
                        Thread.Sleep(1000);
                        receiveThreadB.Join(TimeSpan.FromSeconds(200));
                    }
                }
                catch
                {
                }
                Thread.Sleep(500);
            }

            try
            {
                // The endpoints are released only after the threads have been told to stop and
                // waited for, so a running read in thread A does not use a disposed reader.
                reader.Dispose();
                writer.Dispose();
                MyUsbDevice.Close();
            }
            catch
            {
            }

            isOpen = false;
        }
        #endregion Public


        protected bool isOpen = false;
        private UsbEndpointWriter writer = null;
        private UsbEndpointReader reader = null;

        protected Thread receiveThreadA = null;
        /// <summary>
        /// Each receive thread checks its flag on every loop; StopInt sets the flags.
        /// </summary>
        protected bool receiveStopA = false;
        protected Thread receiveThreadB = null;
        protected bool receiveStopB = false;


        #region

        /// <summary>
        /// Sends the text as ASCII bytes with a 1000 ms timeout, and does nothing before StartInt
        /// has opened the writer. ASCII gives one byte per character, so a full write has
        /// bytesWritten equal to paketOut.Length. Any other count, or an error code, shows an error
        /// box.
        /// </summary>
        public void SendInt(string paketOut)
        {
            if (MyUsbDevice == null) return;
            if (writer == null) return;

            int bytesWritten = 0;
            ErrorCode ecWrite = writer.Write(ASCIIEncoding.ASCII.GetBytes(paketOut), 1000, out bytesWritten);
            if ((ecWrite != ErrorCode.None) || (bytesWritten != paketOut.Length))
            {
                MessageBox.Show("Chyba!", "!!! CntUSBDevice01 - SendInt !!!");
            }

        }

        #endregion



        #region Receive

        /// <summary>
        /// Ring capacity in bytes; the store and read positions wrap back to 0 when they reach it.
        /// </summary>
        private const int recvBufferSize = 1024000;

        /// <summary>
        /// Thread A fills buffers and buffersCounts in step, one buffer and its byte count at a
        /// time, and thread B drains them in the same order. buffersTemp holds the free buffers.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentQueue<byte[]> buffers = new System.Collections.Concurrent.ConcurrentQueue<byte[]>();
        private System.Collections.Concurrent.ConcurrentQueue<int> buffersCounts = new System.Collections.Concurrent.ConcurrentQueue<int>();
        private System.Collections.Concurrent.ConcurrentQueue<byte[]> buffersTemp = new System.Collections.Concurrent.ConcurrentQueue<byte[]>();
        /// <summary>
        /// Guards only recvBufferBytesCount, the one value that both thread B and the caller of
        /// ReceiveInt change. The store position belongs to thread B and the read position to the
        /// caller.
        /// </summary>
        private Object lockObject = new Object();

        private byte[] recvBuffer = new byte[recvBufferSize];
        private int recvBufferPosStore = 0;
        private int recvBufferBytesCount = 0;
        private int recvBufferPosRead = 0;
        private int recvBytesOut = 0;
        /// <summary>
        /// Target for the direct-read modes in ReceiveInt.
        /// </summary>
        private byte[] bufferA = new byte[bufferLowSize];


        /// <summary>
        /// Takes a free buffer and reads from the endpoint until bytes arrive or a stop is
        /// requested, then queues the count and the buffer for thread B. An exception from a read
        /// ends the thread.
        /// </summary>
        private void ReceiveByThreadA()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-us");

            if (MyUsbDevice == null) return;
            if (reader == null) return;


            int bytesTemp = 0;

            try
            {
                byte[] bufferRecv = null;
                while (receiveStopA == false)
                {
                    // The queues are shared with thread B, so they are concurrent ones. While
                    // thread B has every pool buffer, this waits for one to come back.
                    if (!buffersTemp.TryDequeue(out bufferRecv)) continue;
                    do
                    {
                        try
                        {
                            // Asks for RecvBufferLowSizeUsed bytes and waits up to ReceiveTimeOut
                            // ms; a timeout leaves 0 bytes, and the read is repeated.
                            ErrorCode ecRecv = reader.Read(bufferRecv, 0, RecvBufferLowSizeUsed, ReceiveTimeOut, out bytesTemp);
                        }
                        catch
                        {
                            return;
                        }
                    }
                    while (bytesTemp == 0 && receiveStopA == false);

                    // When a stop ends the retry loop with 0 bytes, the buffer is still queued;
                    // thread B copies nothing from it and returns it to the pool.
                    buffersCounts.Enqueue(bytesTemp);
                    buffers.Enqueue(bufferRecv);
                }

            }
            catch
            {
            }
        }


        /// <summary>
        /// Drains the filled queue into the ring and returns each buffer to the pool. The outer
        /// loop keeps polling without waiting until receiveStopB is set.
        /// </summary>
        private void ReceiveByThreadB()
        {
            try
            {
                byte[] bufferRecv = null;

                while (receiveStopB == false)
                {
                    while (buffers.TryDequeue(out bufferRecv))
                    {
                        // Only the bytes that thread A read go to the ring; A queues the count
                        // before the buffer.
                        DoBufferGlobal(bufferRecv, buffersCounts.TryDequeue(out int bytesRead) ? bytesRead : 0);

                        // Returning the buffer lets thread A read into it again.
                        buffersTemp.Enqueue(bufferRecv);
                    }
                }

            }
            catch
            {
            }
        }


        /// <summary>
        /// Copies the chunk into the ring and wraps at the end. For example, with the store
        /// position at 1023500 and 1024 bytes, the first 500 bytes go to the end and the other 524
        /// to the start.
        /// </summary>
        private void DoBufferGlobal(byte[] bufferTemp, int bytesTemp)
        {
            int rw = 0;
            int posTemp = 0;
            while (bytesTemp > 0)
            {
                rw = bytesTemp;
                if (recvBufferPosStore + rw > recvBufferSize) rw = recvBufferSize - recvBufferPosStore;
                Array.Copy(bufferTemp, posTemp, recvBuffer, recvBufferPosStore, rw);

                posTemp += rw;
                bytesTemp -= rw;
                recvBufferPosStore += rw;
                if (recvBufferPosStore == recvBufferSize) recvBufferPosStore = 0;

                lock (lockObject)
                {
                    // The count is raised only after the bytes are copied, so ReceiveInt only sees
                    // bytes already stored.
                    recvBufferBytesCount += rw;
                }
            }
        }


        /// <summary>
        /// In the ByCheck, ByOneTimer and ByOneThreat modes it reads the endpoint directly. In
        /// ByThreeThreats mode it takes bytes from the ring. Any other mode returns 0.
        /// </summary>
        public int ReceiveInt(ref byte[] bufferOut, int bufferSizeOut)
        {
            if ((ReceiveTypeLow == ConstsCommun.EnumReceiveType.ByCheck)
                || (ReceiveTypeLow == ConstsCommun.EnumReceiveType.ByOneTimer)
                || (ReceiveTypeLow == ConstsCommun.EnumReceiveType.ByOneThreat))
            {
                recvBytesOut = 0;
                // Reads up to 1024 bytes into bufferA with a 1000 ms timeout, then copies the
                // bytes received to the start of bufferOut.
                ErrorCode ecRecv = reader.Read(bufferA, 1000, out recvBytesOut);
                if (recvBytesOut > 0)
                {
                    Array.Copy(bufferA, bufferOut, recvBytesOut);
                }
                return recvBytesOut;
            }

            if (ReceiveTypeLow == ConstsCommun.EnumReceiveType.ByThreeThreats)
            {
                lock (lockObject)
                {
                    // A snapshot: bytes that arrive after it are returned by a later call.
                    recvBytesOut = recvBufferBytesCount;
                }

                if (recvBytesOut == 0) return recvBytesOut;

                if (recvBytesOut > bufferSizeOut) recvBytesOut = bufferSizeOut;

                // One call never wraps. With the read position at 1023800, 500 bytes stored and a
                // bufferSizeOut of 4096, it returns 200 bytes, and the next call starts at 0 with
                // the other 300.
                if (recvBufferPosRead + recvBytesOut > recvBufferSize) recvBytesOut = recvBufferSize - recvBufferPosRead;
                Array.Copy(recvBuffer, recvBufferPosRead, bufferOut, 0, recvBytesOut);

                recvBufferPosRead += recvBytesOut;

                if (recvBufferPosRead == recvBufferSize) recvBufferPosRead = 0;


                lock (lockObject)
                {
                    // Lowering the count after the copy frees that space for thread B.
                    recvBufferBytesCount -= recvBytesOut;
                }

                return recvBytesOut;
            }


            return 0;
        }
        #endregion
    }
}
