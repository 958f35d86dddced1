/*
 * Opens, configures, reads from and writes to one FTDI device as an IConnect link, delegating
 * every device call to a private FTDILow instance. Start opens the device by the serial number
 * stored in the saved setup, purges its queues, sets 8 data bits, 2 stop bits, no parity and the
 * saved baud rate, and must succeed before Send or Receive are used. The setup comes from a static
 * wrapper that loads or creates its XML file on first access and is shared by all instances.
 */
#region USINGS

using System;
using System.Xml.Serialization;
using System.Windows;
using System.IO;

using Commun.Global;
using Commun.Connects.Base;
using EvtaDor.Controls;
using EvtaDor.Setup;
using EvtaDor.Profile;
using Commun.Setup;


#endregion

namespace Commun.Connects.USBFTDI
    {
    public class CommunUSBFTDIMain : IConnect
        {
        #region VARIABLES

        /// <summary>
        /// Owns the single device handle for this connection; Start, Stop, Send, Receive and IsOpen
        /// all act on it.
        /// </summary>
        FTDILow usb = new FTDILow();

        #endregion

        public bool ShowDebugInfo { get; set; }
        public ConstsCommun.EnumReceiveType ReceiveType { get; set; }

        public bool Start()
        {
            // Open
            try
                {
                // Throws USBChipFTDIException when the native open fails; the catch only reports
                // it, and the IsOpen check below turns the failure into a false result.
                usb.OpenDeviceBySerialNumber(SetupParamsItems.ident);
                }
            catch 
                {
                MessageBox.Show("USB zarizeni s identem '" + SetupParamsItems.ident + "' se nepodarilo otevrit!", "!!! Chyba zarizeni !!!");
                }

            if (usb.IsOpen == false)
            return false;

            // Setup
            try
                {
                usb.PurgeQueuesDevice(); //purge data already in the buffers
                System.Threading.Thread.Sleep(100); //empirical. After the purge if no delay
                // add it in after writing data never see the response
                usb.SerialSetDataCharacteristics(FTDIConstants.FTDataBits.Bits_8,
                    FTDIConstants.FTStopBits.Bits_2, FTDIConstants.FTParity.None); //setup bits

                // Throws if the native call rejects the rate, so a setup left at
                // SerialBaudRate.None (0) ends in the catch below and Start returns false.
                usb.SerialBaudRate = SetupParamsItems.baudRate;
                }
            catch (Exception ar)
                {
                MessageBox.Show(ar.ToString(), "CommunUSBFTDIMain - Start");
                // The device is closed again, so it is not left locked for the next open.
                usb.CloseDevice();
                return false;
                }

            System.Threading.Thread.Sleep(100); //empirical. After the purge if no delay
            return true;

            }

        /// <summary>
        /// Purges both queues before closing so unread bytes do not survive into the next Start.
        /// </summary>
        public void Stop()
            {
            usb.PurgeQueuesDevice(); //purge data already in the buffers
            System.Threading.Thread.Sleep(100); //empirical. After the purge if no delay
            usb.CloseDevice();
            }

        public bool IsOpen
            {
            get { return usb.IsOpen; }
            }

        public void Send(string paketOut)
            {
            // Characters outside ASCII are encoded as '?', so the packet string should hold only
            // 7-bit text.
            usb.Write(System.Text.Encoding.ASCII.GetBytes(paketOut));
            }


        /// <summary>
        /// Returns 0 when nothing is queued, otherwise at most bufferSize bytes; a native error
        /// surfaces as USBChipFTDIException.
        /// </summary>
        public int Receive(ref byte[] buffer, int bufferSize)
            {
            return (int)usb.ReadReceived(ref buffer, bufferSize);
            }

        

        #region Setup
        /// <summary>
        /// Loads the file on first access, so the first read of any setting may touch the disk.
        /// </summary>
        public static SetupParamsUSBFTDI SetupParamsItems
            {
            get
                {
                    if (SetupParamsWrap.IsLoaded == false)
                        {
                        SetupParamsWrap.LoadOrCreate(false);
                        }
                    return SetupParamsWrap.Items;
                }
            }

        public static void SetupSave()
            {
            SetupParamsWrap.Save(EvtaDor.Xml.XmlSerialization.EnumParams.None);
            }

        private static SetupWrapper<SetupParamsUSBFTDI> SetupParamsWrap = new SetupWrapper<SetupParamsUSBFTDI>(true)
            {
                LocationType = ProfileStatic.Profiles.ProfileActualExtLoc,
                InPath = ProfileStatic.Profiles.ProfileActualExtDir,

                FilePath = Path.Combine(ConstsApp.dirMain, ConstsApp.dirApp),
                FileName = ConstsApp.namefileSetupFTDIName,
                FileExtension = "xml",

            };
        #endregion

        }




}
