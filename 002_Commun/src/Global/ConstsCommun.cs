#region USINGS

using System;
using System.Windows;
using EvtaDor.Controls;

using Commun.Connects.Base;

#endregion

namespace Commun.Global
{
    /// <summary>
    /// Shared enums, delegates and baud rates used by every connection type in the library.
    /// </summary>
    public class ConstsCommun
    {
        #region TYPES

        /// <summary>
        /// Values are single bits so several connection kinds can be combined in one mask.
        /// </summary>
        [Flags()]
        public enum ConnectType
        {
            [DescriptionAttribute(Name = "Nic")]
            None = 0x01,
            [DescriptionAttribute(Name = "BlueTooth")]
            BlueTooth = 0x02,
            [DescriptionAttribute(Name = "USB HID")]
            USBHID = 0x04,
            [DescriptionAttribute(Name = "USB FTDI")]
            USBFTDI = 0x08,
            [DescriptionAttribute(Name = "COM / VCP")]
            COMVCP = 0x10,
            [DescriptionAttribute(Name = "USB (GUID/VID/PID)")]
            USBDev = 0x20,
            /// <summary>
            /// The host leaves the choice of the link to the saved setup.
            /// </summary>
            [DescriptionAttribute(Name = "Auto")]
            ConAuto = 0x40,

            /// <summary>
            /// All is the OR of every real connection bit (0x02|0x04|0x08|0x10|0x20 = 0x3E), so it
            /// leaves out None.
            /// </summary>
            All = 0x3E,
            /// <summary>
            /// NoneAll adds the None bit to All: 0x3E | 0x01 = 0x3F.
            /// </summary>
            NoneAll = 0x3F,
        }


        /// <summary>
        /// Result of parsing incoming bytes into a packet.
        /// </summary>
        public enum EnumProtocolState
        {
            None = 0x00,
            PaketReady = 0x01,
            PaketError = 0x02,
            CommunError = 0x03,
        }

        /// <summary>
        /// Chooses how the receiving side polls the device.
        /// </summary>
        public enum EnumReceiveType      // dle typu zarizeni 
            {
            ByCheck = 0x00, // Receive only by send command - for slow device
            ByOneTimer = 0x01, // with low priority
            ByOneThreat = 0x02,
            ByThreeThreats = 0x03,
            }

        // Receieved
        public enum EnumRecv
        {
            Default = 0x00, // With Cmd only, need FrstCmd
            NoIdentCheck = 0x01,  // all incoming bytes
            NoWaitToAnswer = 0x02,  // not to Wait to answer with same cmd - simple protocol
            Ok = 0x03,  // answer with same cmd that carries data
            UniversalPaket = 0x04,  // any answer but the streamed X packets - start/stop while measuring
        }


        /// <summary>
        /// Outcome of a send that may wait for an answer; None means no wait was made.
        /// </summary>
        public enum EnumSendEndRecvStatus
        {
            None = 0x00, // No Wait
            Ok = 0x01,
            TimeOut = 0x02,
            Error = 0x03,
        }


        #endregion
        #region DELEGATES

        /// <summary>
        /// Signature for receivers that want the raw bytes of a finished packet plus its length.
        /// </summary>
        public delegate void PaketReceivedBytes(byte[] paketBytesOut, int paketBytesCount);
        public delegate void PaketReceivedString(string paketStrOut);
        #endregion

        #region RS232

        /// <summary>
        /// The underlying uint is passed straight to the driver as bits per second, so each value
        /// must equal its real rate.
        /// </summary>
        public enum SerialBaudRate : uint
        {
                /// <summary>
                /// None is 0 and is also the default in the saved settings; it is not a usable
                /// rate.
                /// </summary>
                None = 0,
                // UART RS232
                Baud_9600 = 9600,
                Baud_19200 = 19200,
                Baud_38400 = 38400,
                Baud_57600 = 57600,
                Baud_115200 = 115200,
                Baud_230400 = 230400,
                // BlueModule
                Baud_250000 = 250000,
                Baud_460800 = 460800,
                Baud_921600 = 921600,

        }

        #endregion

    }
}
