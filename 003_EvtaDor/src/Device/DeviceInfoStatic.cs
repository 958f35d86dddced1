/*
 * Reads the motherboard serial number through a WMI query and exposes it, with a fixed model
 * placeholder, as static properties. Nothing is cached, so each read of DeviceIdent runs the query
 * again.
 */
using System.Management;

namespace EvtaDor.Device
{
    public class DeviceInfoStatic
    {
        public static string DeviceIdent
        {
            get
            {
                string serial = "";
                try
                {
                    ManagementObjectSearcher baseboardSearcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BaseBoard");
                    ManagementObjectCollection information = baseboardSearcher.Get();

                    // With several baseboard rows the last serial wins. With no rows, or on any
                    // exception, the serial collected so far is returned, which starts as an empty
                    // string.
                    foreach (ManagementObject obj in information)
                    {
                        serial = obj["SerialNumber"].ToString();
                    }
                    return serial;
                }
                catch
                {
                    return serial;
                }
            }
        }

        public static string DeviceModel
        {
            get
            {
                return "---";
            }
        }
    }
}
