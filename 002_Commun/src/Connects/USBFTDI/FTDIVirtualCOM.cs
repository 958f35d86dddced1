/*
 * Looks up the virtual COM port number of an FTDI device by opening it by serial number, asking
 * for the port number and closing it again. Every failure returns -2, so callers cannot tell which
 * step failed.
 */
#region USINGS

using System.Text;

#endregion

namespace Commun.Connects.USBFTDI
{
    public class FTDIVirtualCOM
    {
        /// <summary>
        /// Static and shared by all calls; it holds a handle only between the open and close inside
        /// GetVCPNumber.
        /// </summary>
        static System.IntPtr ftHandleTemp = System.IntPtr.Zero;

        public static int GetVCPNumber(string serialNumber)
            {
            FTDIConstants.FTStatus status = FTDIConstants.FTOpenEx(System.Text.Encoding.ASCII.GetBytes(serialNumber + "\0"), FTDIConstants.FTOpenBy.SerialNumber, out ftHandleTemp);

            // Nothing was opened, so no close is needed before returning.
            if (status != FTDIConstants.FTStatus.OK) return -2; ;

            int comPort = 0;

            status = FTDIConstants.FTGetComPortNumber(ftHandleTemp, out comPort);

            if (status != FTDIConstants.FTStatus.OK)
                {
                // Closed here too, otherwise the device would stay held after a failed lookup.
                FTDIConstants.FTClose(ftHandleTemp);
                return -2;
                }

            status = FTDIConstants.FTClose(ftHandleTemp);

            if (status != FTDIConstants.FTStatus.OK) return -2; ;

            return comPort;
            }
    }
}
