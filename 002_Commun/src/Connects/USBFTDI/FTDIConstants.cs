/*
 * Declares the enums passed to and returned by the native FTD2XX.dll and the P/Invoke signatures
 * for its functions. Enum values are handed to the library unchanged, so each value must match
 * what the native function expects rather than a readable meaning; FTDILow, FTDIHigh and
 * FTDIVirtualCOM call these externs and check every result against FTStatus.OK. All functions use
 * CallingConvention.Winapi and take or return the device handle as an IntPtr obtained from FTOpen
 * or FTOpenEx.
 */
#region USINGS

using System;
using System.Runtime.InteropServices;

#endregion

namespace Commun.Connects.USBFTDI
    {
    /// <summary>
    /// Constants used by FTD2XX.dll library
    /// </summary>
    public class FTDIConstants
        {
        /// <summary>
        /// Common Data bits
        /// </summary>
        public enum FTDataBits : byte
            {
            /// <summary>
            /// Each value equals its bit count and is cast straight to byte for
            /// FTSetDataCharacteristics.
            /// </summary>
            Bits_8 = 8,
            Bits_7 = 7,
            Bits_6 = 6,
            Bits_5 = 5
            }

        /// <summary>
        /// Flags to use when listing devices
        /// </summary>
        public enum FTListFlags : uint
            {
            /// <summary>
            /// These high bits are combined with FTOpenBy values in one flags argument, for example
            /// ByIndex | SerialNumber gives 0x40000001 when reading a device's serial number by
            /// index.
            /// </summary>
            NumberOnly = 0x80000000,
            ByIndex = 0x40000000,
            All = 0x20000000
            }

        /// <summary>
        /// When opening by description, serial number or location, you can use the following flags
        /// </summary>
        public enum FTOpenBy : uint
            {
            /// <summary>
            /// FTOpenEx expects the key as a NUL-terminated ASCII byte array; callers append "\0"
            /// themselves.
            /// </summary>
            SerialNumber = 0x00000001,
            Description = 0x00000002,
            Location = 0x00000004
            }

        /// <summary>
        /// Parity mode
        /// </summary>
        public enum FTParity : byte
            {
            /// <summary>
            /// Passed as the parity byte of FTSetDataCharacteristics, so the numbers follow the
            /// library's codes, not an ordering.
            /// </summary>
            None = 0x00,
            Odd = 0x01,
            Even = 0x02,
            Mark = 0x03,
            Space = 0x04
            }

        /// <summary>
        /// Specify which queue to erase
        /// </summary>
        public enum FTPurgeMask : int
            {
            /// <summary>
            /// Bits can be combined; PurgeQueuesDevice passes RX | TX, which is 3, to clear both
            /// queues in one call.
            /// </summary>
            None = 0x00000000,
            RX = 0x00000001,
            TX = 0x00000002,
            }

        /// <summary>
        /// General status codes
        /// </summary>
        public enum FTStatus : uint
            {
            /// <summary>
            /// Members after OK are numbered implicitly, InvalidHandle 1 through OtherError 18, so
            /// inserting or reordering members would misread every native status.
            /// </summary>
            OK = 0,
            InvalidHandle,
            DeviceNotFound,
            DeviceNotOpened,
            IOError,
            InsufficientResources,
            InvalidParameter,
            InvalidBaudRate,
            DeviceNotOpenedForErase,
            DeviceNotOpenedForWrite,
            FailedToWriteDevice,
            EEPromRreadFailed,
            EEPropWriteFailed,
            EEPromEraseFailed,
            EEPromNotPresent,
            EEPromNotProgrammed,
            InvalidArgs,
            NotSupported,
            OtherError
            }

        /// <summary>
        /// Common stop bits
        /// </summary>
        public enum FTStopBits : byte
            {
            /// <summary>
            /// Values are codes, not counts: Bits_2 is 2 but Bits_1 is 0, and the byte is passed to
            /// the library as is.
            /// </summary>
            Bits_1 = 0x00,
            Bits_1_5 = 0x01,
            Bits_2 = 0x02
            }

        #region External Calls

        /// <summary>
        /// With NumberOnly the first argument receives the count of attached devices and the second
        /// must be IntPtr.Zero.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_ListDevices", CallingConvention=CallingConvention.Winapi)]
        public static extern FTStatus FTListDevices(ref UInt32 pvArg1, IntPtr pvArg2, FTListFlags dwFlags);

        /// <summary>
        /// Binds the same FT_ListDevices entry with a different signature: the index goes in by
        /// value and the string is written into the caller's byte array, which must be large enough
        /// for the NUL-terminated result.
        /// </summary>
        [DllImport("FTD2XX.DLL", EntryPoint = "FT_ListDevices", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FT_GetDeviceString(UInt32 lngDeviceIndex,
                                            [MarshalAs(UnmanagedType.LPArray)] Byte[] name,
                                            int lngFlags);

        /// <summary>
        /// Handles are pointers (FT_HANDLE), held as IntPtr throughout this library.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_Open", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTOpen(int iDevice, out IntPtr ftHandle);

        /// <summary>
        /// On success ftHandle holds the handle that every other call here needs; it stays valid
        /// until FTClose.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_OpenEx", CallingConvention =CallingConvention.Winapi)]
        public static extern FTStatus FTOpenEx([MarshalAs(UnmanagedType.LPArray)] byte[] data, FTOpenBy openBy, out IntPtr ftHandle);

        /// <summary>
        /// Skipping this leaves the device held, and later opens of the same device fail.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_Close", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTClose(IntPtr ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_ResetDevice", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTResetDevice(IntPtr ftHandle);
        
        /// <summary>
        /// lpdwBytesWritten may be less than dwBytesToWrite, so callers should compare the two.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_Write", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTWrite(IntPtr ftHandle,
                                [MarshalAs(UnmanagedType.LPArray)] byte[] data, UInt32 dwBytesToWrite, out UInt32 lpdwBytesWritten);

        /// <summary>
        /// Takes an unmanaged buffer pointer; the caller must keep that memory valid and at least
        /// dwBytesToRead bytes long during the call.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_Read", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTRead(IntPtr ftHandle, IntPtr lpBuffer, UInt32 dwBytesToRead, out UInt32 lpdwBytesReturned);

        /// <summary>
        /// Same native entry as FTRead but marshals a managed byte array; FTDILow.Read uses this
        /// form.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_Read", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTRead2(IntPtr ftHandle,
                                [MarshalAs(UnmanagedType.LPArray)] byte[] data, UInt32 dwBytesToRead, out UInt32 lpdwBytesReturned);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Purge", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTPurge(IntPtr ftHandle, FTPurgeMask dwMask);

        /// <summary>
        /// Reports only the receive queue count; FTDILow.ReadReceived uses it to cap a read so
        /// FT_Read does not wait for bytes that have not arrived.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetQueueStatus", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTGetQueueStatus(IntPtr ftHandle, out UInt32 lpdwAmountInRxQueue);

        /// <summary>
        /// Returns receive and transmit counts plus event flags in one call.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetStatus", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTGetStatus(IntPtr ftHandle, out UInt32 lpdwAmountInRxQueue, out UInt32 lpdwAmountInTxQueue, out UInt32 lpdwEventStatus);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetLatencyTimer", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTGetLatencyTimer(IntPtr ftHandle, out byte pucTimer);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetLatencyTimer", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTSetLatencyTimer(IntPtr ftHandle, byte pucTimer);

        /// <summary>
        /// FTDILow.SetUSBParameters sets the latency timer first and then calls this with a fixed
        /// 4096 out transfer size.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetUSBParameters", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTSetUSBParameters(IntPtr ftHandle, UInt32 dwInTransferSize, UInt32 dwOutTransferSize);

        /// <summary>
        /// Receives the bps number directly; SerialBaudRate enum values are cast to uint, so
        /// Baud_115200 sends 115200.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetBaudRate", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTSetBaudRate(IntPtr ftHandle, UInt32 dwBaudRate);

        /// <summary>
        /// mask and mode are raw bytes with no enum defined in this class.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetBitMode", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTSetBitMode(IntPtr ftHandle, byte mask, byte mode);

        /// <summary>
        /// usFlowControl takes raw codes, and uxon and uxoff are the characters used for software
        /// flow control.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetFlowControl", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTSetFlowControl(IntPtr ftHandle, UInt16 usFlowControl, byte uxon, byte uxoff);

        /// <summary>
        /// Takes the three enum values above, each cast to byte by the caller.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetDataCharacteristics", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTSetDataCharacteristics(IntPtr ftHandle, byte uWordLength, byte uStopBits, byte uParity);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetRts", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTSetRts(IntPtr ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_ClrRts", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTClrRts(IntPtr ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetDtr", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTSetDtr(IntPtr ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_ClrDtr", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTClrDtr(IntPtr ftHandle);

        /// <summary>
        /// Gives the size of the user area in the device EEPROM, which bounds dwDataLen for
        /// FTEEUARead and FTEEUAWrite.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_EE_UASize", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTEEUASize(IntPtr ftHandle, out UInt32 lpdwSize);

        /// <summary>
        /// pucData must point to unmanaged memory of at least dwDataLen bytes.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_EE_UARead", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTEEUARead(IntPtr ftHandle, IntPtr pucData, UInt32 dwDataLen, out UInt32 lpdwBytesRead);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_EE_UAWrite", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTEEUAWrite(IntPtr ftHandle, IntPtr pucData, UInt32 dwDataLen);

        //FT_GetComPortNumber (for virtual COM port installed with ForceD2XX=0, and NumOfPort!=0x00)
        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetComPortNumber", CallingConvention = CallingConvention.Winapi)]
        public static extern FTStatus FTGetComPortNumber(IntPtr ftHandle, out Int32 lpdwAmountInRxQueue);

        #endregion

        }
    }
