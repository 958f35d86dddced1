/*
 * Defines the byte and text codes of the application packet protocol: command codes with their
 * sub-commands, receive and application status codes, and the single-character markers that label
 * packet type and packet parts. The enums with a byte base fit in one packet byte; the others are
 * ordinary ints.
 */
#region USINGS

using System;
using System.Windows;
using EvtaDor.Controls;

#endregion

namespace Commun.Global
{
    public class ConstsPaket
    {
        #region ENUMS


        public enum EnumAppStatusCode
        {
            None = 0x00,
            OK = 0x0001,
            Error = 0xFF,
        }

        /// <summary>
        /// Codes are not contiguous, for example nothing between 0x0C and 0x0F, and values from
        /// 0x65 upward are separate output and status codes.
        /// </summary>
        public enum EnumCmd : byte
        {
            None = 0x00,
            Reset = 0x01,
            Info = 0x02,
            Open = 0x03,
            Close = 0x04,
            Stop = 0x05,
            Start = 0x06,
            Check = 0x07,
            DevSet = 0x08,
            Setup = 0x09,
            Update = 0x0A,

            SetParams = 0x0B,
            GetParams = 0x0C,

            SetSpeed = 0x0F,
            SetGain = 0x10,
            SetData = 0x11,

            GetVlalue = 0x13,

            SetupRead = 0x15,
            SetupWrite = 0x16,
            SetupStore = 0x17,
            SetupClear = 0x18,

            DevSubCmd = 0x1F,
            ErrorClaer = 0x29,
            ErrorGet = 0x2A,

            CustomExtra = 0x32,



            OutData = 0x65,
            OutStatusInit = 0xc9,
            OutStatusRun = 0xca,



        }

        public enum EnumInfoSubCmd : byte
        {
            Dev = 0x01,
            HW = 0x02,
            SW = 0x03,
        }

        /// <summary>
        /// Status of one send-and-receive exchange; the values are spaced apart, from 0x01 to 0xFE.
        /// </summary>
        public enum EnumReceiveStatus
        {
            None = 0x00,
            OK = 0x01,
            SendError = 0x64,
            TimeOut = 0xC8,
            Error = 0xFE,


        }

        public enum EnumResetSubCmd : byte
        {
            Hard = 0x01,
            Soft = 0x02,
        }
        public enum EnumSetupSubCmd : byte
        {
            Store = 0x01,
            Load = 0x02,
            Clear = 0x03,
        }


        #endregion

        #region PAKET TEXT PARTS

        /// <summary>
        /// Send and None share '\x00', so a received type byte of zero cannot tell them apart; only
        /// Ans is a visible character.
        /// </summary>
        public class Type
        {
            public const char None = '\x00';

            // ZADOST
            public const char Send = '\x00';

            // ODPOVED
            public const char Ans = '$';

        }
        /// <summary>
        /// Each string is one letter that starts a packet part, followed by fields separated by
        /// ':'.
        /// </summary>
        public class Name
        {
            // C:CmdType:Subbyte
            public const string Cmd = "C";

            // D:LenData:Data
            public const string Data = "D";

            // S:LenData:Data
            public const string Status = "S";

            // INFO / dlouhy popis
            public const string Info = "I";

            // B:LenData:Data - Count of Buttons
            public const string Buttons = "B";



            public const string X = "X";

        }

        #endregion



    }
}
