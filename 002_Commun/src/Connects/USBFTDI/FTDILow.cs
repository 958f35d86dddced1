using Commun.Global;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Commun.Connects.USBFTDI
{
    /// <summary>
    /// Thin wrapper over the D2XX calls for one device handle; each call stores its result in
    /// ftStatus.
    /// </summary>
    public class FTDILow
        {
        #region Variables

        /// <summary>
        /// 0 means no device has been opened; CloseDevice tests for it.
        /// </summary>
        IntPtr ftHandle = IntPtr.Zero; // handle for USB device
        FTDIConstants.FTStatus ftStatus = FTDIConstants.FTStatus.OtherError; // Status code from each function
        bool isOpen = false;


        #endregion


        /// <summary>
        /// Get the number of connected FTDI devices
        /// </summary>
        /// <returns>number of devices or uint.MaxValue in case of an error</returns>
        public uint GetDevicesNumber()
            {
            ftStatus = FTDIConstants.FTStatus.OtherError;

            UInt32 numDevs = 0;
            ftStatus = FTDIConstants.FTListDevices(ref numDevs, System.IntPtr.Zero, FTDIConstants.FTListFlags.NumberOnly);

            if (ftStatus != FTDIConstants.FTStatus.OK) return UInt32.MaxValue;

            return numDevs;
            }

        /// <summary>
        /// Return the serial number of the devices connected
        /// </summary>
        /// <param name="from">first device to check</param>
        /// <param name="to">last device to check</param>
        /// <returns>list of serial numbers</returns>
        public string[] GetDevicesName(UInt32 from, UInt32 to)
            {
            List<string> ls = new List<string>();
            // Serial numbers are copied up to the first zero byte in a 64-byte buffer.
            byte[] data = new byte[64];
            StringBuilder sb = new StringBuilder();

            for (UInt32 i = from; i < to; i++)
                {
                ftStatus = FTDIConstants.FTStatus.OtherError;
                ftStatus = FTDIConstants.FT_GetDeviceString(i, data, (int)FTDIConstants.FTListFlags.ByIndex | (int)FTDIConstants.FTOpenBy.SerialNumber);

                if (ftStatus == FTDIConstants.FTStatus.OK)
                    {
                    // The builder is reused, so it is emptied for each device.
                    sb.Remove(0, sb.Length);

                    for (int j = 0; j < data.Length; j++)
                        {
                        if (data[j] != 0x00)
                            {
                            sb.Append((char)data[j]);
                            }
                        else
                            {
                            break;
                            }
                        }

                    ls.Add(sb.ToString());
                    }
                }

            return ls.ToArray();
            }

        /// <summary>
        /// Open a USB device by its device index number
        /// </summary>
        /// <param name="deviceIndex">Index of device to open</param>
        /// <returns>true if the operation is succefull</returns>
        public bool OpenDeviceByIndex(int deviceIndex) //open by device number
            {
            ftStatus = FTDIConstants.FTStatus.OtherError;
            ftStatus = FTDIConstants.FTOpen(deviceIndex, out ftHandle);

            if (ftStatus != FTDIConstants.FTStatus.OK) return false;

            isOpen = true;
            return true;
            }

        /// <summary>
        /// Open a USB device specifying its serial number
        /// </summary>
        /// <param name="serialNumber">serial number to open</param>
        public void OpenDeviceBySerialNumber(string serialNumber)   //open by serial number
            {
            ftStatus = FTDIConstants.FTOpenEx(System.Text.Encoding.ASCII.GetBytes(serialNumber + "\0"), FTDIConstants.FTOpenBy.SerialNumber, out ftHandle);

            if (ftStatus != FTDIConstants.FTStatus.OK)
                {
                throw new USBChipFTDIException(ftStatus);
                }

            isOpen = true;
            }

        /// <summary>
        /// Close the current opened FTDI
        /// device. Register command using this method
        /// when the device will not be used (ex. when form is being closed). <br/>
        /// <b>Important:</b> If this method is not used all handlers will not be closed and you'll have
        /// to unplug and plug in your device to open it again (the same actually happens in some
        /// official drivers).
        /// </summary>
        public void CloseDevice()
            {
            // Returns quietly when no handle was ever obtained.
            if (ftHandle == IntPtr.Zero)
                {
                return;
                }

            ftStatus = FTDIConstants.FTStatus.OtherError;
            ftStatus = FTDIConstants.FTClose(ftHandle);
            // Cleared before the status check, so the device counts as closed even when FT_Close
            // reports an error and the method throws; a second close then returns quietly.
            isOpen = false;
            ftHandle = IntPtr.Zero;

            if (ftStatus != FTDIConstants.FTStatus.OK) throw new USBChipFTDIException(ftStatus);
            }

        /// <summary>
        /// Reset a device to lose
        /// its configuration.
        /// </summary>
        /// <returns></returns>
        public bool ResetDevice()
            {
            ftStatus = FTDIConstants.FTStatus.OtherError;
            ftStatus = FTDIConstants.FTResetDevice(ftHandle);
            if (ftStatus != FTDIConstants.FTStatus.OK) return false;

            return true;
            }

        /// <summary>
        /// Clear the receive and transmit buffers <br/>
        /// of the device
        /// </summary>
        /// <returns></returns>
        public bool PurgeQueuesDevice()
            {
            ftStatus = FTDIConstants.FTStatus.OtherError;
            ftStatus = FTDIConstants.FTPurge(ftHandle, FTDIConstants.FTPurgeMask.RX | FTDIConstants.FTPurgeMask.TX);

            if (ftStatus != FTDIConstants.FTStatus.OK) return false;

            return true;
            }

        /// <summary>
        /// Write some bytes in
        /// the serial like device
        /// </summary>
        /// <param name="data">bytes to write</param>
        /// <returns>bytes written</returns>
        public UInt32 Write(byte[] data)
            {
            // Writes the whole array; a null array throws.
            return Write(data, data.Length);
            }

        /// <summary>
        /// Write some bytes in
        /// the serial like device
        /// </summary>
        /// <param name="data">bytes to write</param>
        /// <param name="length">number of bytes to write from index 0</param>
        /// <returns>bytes written</returns>
        public UInt32 Write(byte[] data, Int32 length)
            {
            UInt32 dwBytesWritten = 0; // bytes which are actually written

            ftStatus = FTDIConstants.FTStatus.OtherError;
            ftStatus = FTDIConstants.FTWrite(ftHandle, data, (UInt32)length, out dwBytesWritten);
            if (ftStatus != FTDIConstants.FTStatus.OK)
                {
                // Failures are shown in a message box and not thrown; the return value then gives
                // what the driver reports as written.
                System.Windows.MessageBox.Show("FTStatus = " + ftStatus.ToString(), "USB FTDI - Write");
                }

            return dwBytesWritten;
            }

        /// <summary>
        /// Reads length bytes into data, which must hold at least that many. FT_Read may wait until
        /// enough bytes arrive.
        /// </summary>
        public UInt32 Read(ref byte[] data, int length)
            {
            // The queue count is fetched but not used here.
            UInt32 dwRxBytes = GetReceiveQueueBytes();

            UInt32 dwBytesRead = 0;
            ftStatus = FTDIConstants.FTStatus.OtherError;
            ftStatus = FTDIConstants.FTRead2(ftHandle, data, (UInt32)length, out dwBytesRead);

            if (ftStatus != FTDIConstants.FTStatus.OK)
                {
                throw new USBChipFTDIException(ftStatus);
                }

            return dwBytesRead;
            }

        /// <summary>
        /// Read bytes from the device buffer
        /// </summary>
        /// <param name="data">where the bytes read will be placed</param>
        /// <param name="length">maximum number of bytes to read</param>
        /// <returns>number of bytes read</returns>
        public UInt32 ReadReceived(ref byte[] data, Int32 length)
            {
            ftStatus = FTDIConstants.FTStatus.OtherError;
            UInt32 dwRxBytes = 0;

            ftStatus = FTDIConstants.FTGetQueueStatus(ftHandle, out dwRxBytes);

            if (ftStatus != FTDIConstants.FTStatus.OK)
                {
                throw new USBChipFTDIException(ftStatus);
                }

            if (dwRxBytes == 0)
                {
                return 0;
                }

            // Example: 50 bytes queued with length 32 reads 32; the other 18 stay for the next
            // call.
            if (dwRxBytes > length)
                dwRxBytes = (uint)length;

            return Read(ref data, (Int32)dwRxBytes);
            }

        /// <summary>
        /// Returns the number of bytes in the receive queue waiting to be read. <br/>
        /// Use to determine how many bytes need to be read from the receive queue.
        /// </summary>
        public UInt32 GetReceiveQueueBytes()
            {
            ftStatus = FTDIConstants.FTStatus.OtherError;
            UInt32 dwRxBytes = 0;

            ftStatus = FTDIConstants.FTGetQueueStatus(ftHandle, out dwRxBytes);

            if (ftStatus != FTDIConstants.FTStatus.OK)
                {
                throw new USBChipFTDIException(ftStatus);
                }

            return dwRxBytes;
            }

        /// <summary>
        /// Returns the number of bytes in the receive queue waiting to be read and the transmit queue
        /// waiting to be sent.
        /// </summary>
        /// <param name="bytesInReceiveQueue">Number of bytes in the receive queue waiting to be read</param>
        /// <param name="bytesInTransmitQueue">Number of bytes in the transmit queue waiting to be sent</param>
        /// <returns>if the operation succeded or not</returns>
        public bool GetReceiveAndTransitQueueBytes(out int bytesInReceiveQueue, out int bytesInTransmitQueue)
            {
            ftStatus = FTDIConstants.FTStatus.OtherError;
            UInt32 dwRxBytes = 0;
            UInt32 dwTxBytes = 0;
            UInt32 dwEventStatus = 0;

            ftStatus = FTDIConstants.FTGetStatus(ftHandle, out dwRxBytes, out dwTxBytes, out dwEventStatus);

            if (ftStatus != FTDIConstants.FTStatus.OK)
                {
                bytesInReceiveQueue = 0;
                bytesInTransmitQueue = 0;
                return false;
                }

            bytesInReceiveQueue = (int)dwRxBytes;
            bytesInTransmitQueue = (int)dwTxBytes;
            return true;
            }

        /// <summary>
        /// Check if the device is currently open
        /// </summary>
        public bool IsOpen
            {
            get { return isOpen; }
            }

        /// <summary>
        /// Sets the latency timer and the USB in transfer size of the device.
        /// </summary>
        public bool SetUSBParameters(byte latencyTime, UInt32 dwInTransferSize)
            {
            ftStatus = FTDIConstants.FTSetLatencyTimer(ftHandle, latencyTime);
            if (ftStatus != FTDIConstants.FTStatus.OK) return false;
            ftStatus = FTDIConstants.FTSetUSBParameters(ftHandle, dwInTransferSize, 4096);

            return ftStatus == FTDIConstants.FTStatus.OK;
            }

        /// <summary>
        /// Set the baud rate in bps
        /// </summary>
        public Commun.Global.ConstsCommun.SerialBaudRate SerialBaudRate
            {
            set
                {
                ftStatus = FTDIConstants.FTSetBaudRate(ftHandle, (uint)value);

                if (ftStatus != FTDIConstants.FTStatus.OK)
                    {
                    throw new USBChipFTDIException(ftStatus);
                    }
                }
            }

        /// <summary>
        /// Configure the settings of the port
        /// </summary>
        /// <param name="dataBits">data bits as specified in FTDIConstants.FTDataBits</param>
        /// <param name="stopBits">stop bits as specified in FTDIConstants.FTStopBits</param>
        /// <param name="parity">parity as specified in FTDIConstants.FTParity</param>
        public void SerialSetDataCharacteristics(FTDIConstants.FTDataBits dataBits, FTDIConstants.FTStopBits stopBits,
                                                 FTDIConstants.FTParity parity)
            {
            ftStatus = FTDIConstants.FTSetDataCharacteristics(ftHandle, (byte)dataBits, (byte)stopBits, (byte)parity);

            if (ftStatus != FTDIConstants.FTStatus.OK)
                {
                throw new USBChipFTDIException(ftStatus);
                }
            }

        /// <summary>
        /// true raises RTS, false clears it; a driver error throws.
        /// </summary>
        public bool SerialRts
            {
            set
                {
                if (value) ftStatus = FTDIConstants.FTSetRts(ftHandle);
                else ftStatus = FTDIConstants.FTClrRts(ftHandle);

                if (ftStatus != FTDIConstants.FTStatus.OK)
                    {
                    throw new USBChipFTDIException(ftStatus);
                    }
                }
            }

        public bool SerialDtr
            {
            set
                {
                if (value) ftStatus = FTDIConstants.FTSetDtr(ftHandle);
                else ftStatus = FTDIConstants.FTClrDtr(ftHandle);

                if (ftStatus != FTDIConstants.FTStatus.OK)
                    {
                    throw new USBChipFTDIException(ftStatus);
                    }
                }
            }

        }
}
