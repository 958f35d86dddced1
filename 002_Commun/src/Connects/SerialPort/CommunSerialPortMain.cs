/*
 * Exposes a serial port through IConnect, taking the port name and baud rate from an XML setup
 * file. Start builds a new port from the setup, opens it and clears both buffers. Send writes
 * text, and Receive reads only bytes that are already waiting. SetupParamsItems loads or creates
 * the setup file on first access.
 */
using System;
using System.Windows;
using Commun.Connects.Base;
using Commun.Global;
using EvtaDor.Classes;
using EvtaDor.Setup;

namespace Commun.Connects.SerialPort
{
    public class CommunSerialPortMain : IConnect
    {
        /// <summary>
        /// Start replaces this instance with a port built from the setup; until then IsOpen reports
        /// false.
        /// </summary>
        protected System.IO.Ports.SerialPort serialPort = new System.IO.Ports.SerialPort("COM1");



        public CommunSerialPortMain()
        {
        }



        #region Interface IConnect

        public bool ShowDebugInfo { get; set; }

        public ConstsCommun.EnumReceiveType ReceiveType { get; set; }

        #endregion Interface IConnect


        #region Public

        public bool Start()
        {
            // 9600 baud is used unless the setup names another rate; None means no rate was set.
            int baudRate = (int)ConstsCommun.SerialBaudRate.Baud_9600;
            if (SetupParamsItems.baudRate != ConstsCommun.SerialBaudRate.None)
            {
                baudRate = (int)SetupParamsItems.baudRate;
            }
            // The port name comes straight from the setup, so the default "---" only opens if such
            // a port exists.
            serialPort = new System.IO.Ports.SerialPort(SetupParamsItems.name, baudRate);
            try
            {
                // The read buffer size can only be set while the port is closed.
                serialPort.ReadBufferSize = 64 * 1024 * 1024;
                serialPort.Open();
            }
            catch (Exception ex)
            {
                // Open errors are shown only when the debug display is enabled. Either way, the
                // result comes from IsOpen below.
                if (ConstsApp.DebugShowEnable == true)
                {
                    MessageBox.Show(ex.ToString(), "!!! SerialPort - Open !!!");
                }
            }

            if (serialPort.IsOpen == true)
            {
                // Bytes left from before the open are dropped, and later reads time out after 500
                // ms.
                serialPort.DiscardInBuffer();
                serialPort.DiscardOutBuffer();
                serialPort.ReadTimeout = 500;
            }

            return serialPort.IsOpen;
        }


        public void Stop()
        {
            // Only an open port is closed; an error while closing is shown in a message box.
            if ((serialPort != null) && (serialPort.IsOpen == true))
            {
                try
                {
                    serialPort.Close();
                }
                catch
                {
                    MessageBox.Show("Komunikaci se neporila spravne uzavrit!", "!!! Chyba pri komunikaci");
                }
            }
        }


        public bool IsOpen
        {
            get
            {
                if (serialPort == null) return false;

                return serialPort.IsOpen;
            }
        }


        public void Send(string data)
        {
            if (serialPort.IsOpen == false) return;
            // Write(string) encodes the text with the port's Encoding, which is ASCII by default.
            serialPort.Write(data);
        }


        /// <summary>
        /// Follows the same contract as the other links: -1 when closed, 0 with nothing waiting,
        /// otherwise up to bufferSize bytes. For example, with 10 bytes waiting and a bufferSize of
        /// 4, it reads 4 and leaves 6 for the next call.
        /// </summary>
        public int Receive(ref byte[] buffer, int bufferSize)
        {
            if (serialPort.IsOpen == false) return (-1);

            int rw = serialPort.BytesToRead;
            if (rw == 0) return 0;

            if (rw > bufferSize) rw = bufferSize;
            return serialPort.Read(buffer, 0, rw);
        }

        #endregion Public


        #region Setup

        public static SetupParamsCOM SetupParamsItems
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


        private static SetupWrapper<SetupParamsCOM> SetupParamsWrap = new SetupWrapper<SetupParamsCOM>()
        {
            LocationType = EvtaDor.Profile.ProfileStatic.Profiles.ProfileActualExtLoc,
            InPath = EvtaDor.Profile.ProfileStatic.Profiles.ProfileActualExtDir,
            FilePath = System.IO.Path.Combine(ConstsApp.dirMain, ConstsApp.dirApp),
            FileName = ConstsApp.namefileSetupCOMName,
            FileExtension = "xml",
        };

        #endregion Setup
    }



    public class SetupParamsCOM : Setup.SetupParamsBase
    {
        [System.Xml.Serialization.XmlElement("Name")]
        public string name = "---";

        [System.Xml.Serialization.XmlElement("BaudRate")]
        public ConstsCommun.SerialBaudRate baudRate = ConstsCommun.SerialBaudRate.None;
    }
}
