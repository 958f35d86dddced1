#region USINGS

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Commun.Connects.USBFTDI
    {
    /// <summary>
    /// Static helpers for listing devices without keeping a handle open.
    /// </summary>
    public class FTDIHigh
        {
        /// <summary>
        /// Get a list of connected FTDI devices
        /// </summary>
        /// <param name="filterDescription">If not null will only return devices matching this device description</param>
        /// <param name="filterSerialNumber">If not null will only return devices matching this serial number</param>
        /// <returns>Array of all connected FTDIDeviceInfo</returns>
        public static FTDIDeviceInfo[] GetDeviceInfos(string filterDescription, string filterSerialNumber)
            {
            FTDIConstants.FTStatus status = FTDIConstants.FTStatus.OtherError;
            UInt32 numOfDevices = 0;

            // Get number of devices
            status = FTDIConstants.FTListDevices(ref numOfDevices, System.IntPtr.Zero, FTDIConstants.FTListFlags.NumberOnly);

            if (numOfDevices == 0) return null;

            // Prepare return list
            List<FTDIDeviceInfo> devices = new List<FTDIDeviceInfo>();

            // One 200-byte buffer is reused for each string; the driver writes a zero-terminated
            // string into it.
            byte[] data = new byte[200];

            for (uint i = 0; i < numOfDevices; i++)
                {
                FTDIDeviceInfo info = new FTDIDeviceInfo();
                info.Number = i;

                // Get description
                status = FTDIConstants.FT_GetDeviceString(i, data, (int)FTDIConstants.FTListFlags.ByIndex | (int)FTDIConstants.FTOpenBy.Description);
                // A device whose strings cannot be read, e.g. one unplugged meanwhile, is left out.
                if (status != FTDIConstants.FTStatus.OK) continue;
                // The length comes from the first zero byte, so the text stops there.
                info.Description = System.Text.Encoding.ASCII.GetString(data, 0, Array.IndexOf(data, (byte)0));

                // Get serial number
                status = FTDIConstants.FT_GetDeviceString(i, data, (int)FTDIConstants.FTListFlags.ByIndex | (int)FTDIConstants.FTOpenBy.SerialNumber);
                if (status != FTDIConstants.FTStatus.OK) continue;
                info.SerialNumber = System.Text.Encoding.ASCII.GetString(data, 0, Array.IndexOf(data, (byte)0));

                // Filter by description
                if (filterDescription != null && filterDescription != string.Empty && !info.Description.Contains(filterDescription)) continue;

                // Filter by serial number
                if (filterSerialNumber != null && filterSerialNumber != string.Empty && !info.SerialNumber.Contains(filterSerialNumber)) continue;

                // If we reach here -> match
                devices.Add(info);
                }

            return devices.ToArray();
            }
        }
    }
