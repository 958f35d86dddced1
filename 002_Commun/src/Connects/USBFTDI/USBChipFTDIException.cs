/*
 * Carries the native FTStatus of a failed FTDI call; ToString returns only that status name,
 * without message or stack trace.
 */
#region USINGS

using System;

#endregion

namespace Commun.Connects.USBFTDI
{
    /// <summary>
    /// Exceptions thrown by the FTDI device classes
    /// </summary>
    public class USBChipFTDIException : Exception
    {
        public FTDIConstants.FTStatus status;

        public USBChipFTDIException(FTDIConstants.FTStatus status)
        {
            this.status = status;
        }

        public override string ToString()
        {
            return status.ToString();
        }
    }
}
