#region USINGS

using System;

#endregion

namespace Commun.Connects.USBFTDI
    {
    /// <summary>
    /// One entry from the device list, filled by FTDIHigh.GetDeviceInfos.
    /// </summary>
    public class FTDIDeviceInfo
        {
        /// <summary>
        /// Device number
        /// </summary>
        public UInt32 Number
            {
            // Index at the time of listing; it can change when devices are plugged or unplugged.
            get;
            set;
            }

        /// <summary>
        /// Device description
        /// </summary>
        public string Description
            {
            get;
            set;
            }

        /// <summary>
        /// Device serial number
        /// </summary>
        public string SerialNumber
            {
            get;
            set;
            }

        /// <summary>
        /// Get a friendly name for this device
        /// </summary>
        /// <returns></returns>
        public override string ToString()
            {
            // Example: device 0 "FT232R USB UART" with serial "A1" gives "[0] FT232R USB UART
            // (A1)".
            return "[" + Number + "] " + Description + " (" + SerialNumber + ")";
            }
        }
    }
