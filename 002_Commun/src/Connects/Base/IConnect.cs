using Commun.Global;

namespace Commun.Connects.Base
{
    /// <summary>
    /// Common contract for a link to a hardware device; callers open it with Start, send text
    /// packets, and do blocking receives whose behaviour follows ReceiveType.
    /// </summary>
    public interface IConnect
    {
        bool ShowDebugInfo { get; set; }

        //------------------------------------------------------------------------------
        // Opens the link
        bool Start();

        //------------------------------------------------------------------------------
        // Closes the link
        void Stop();

        // Whether the link is open
        bool IsOpen { get; }

        //------------------------------------------------------------------------------
        // Sends one packet
        void Send(string paketOut);

        //------------------------------------------------------------------------------
        // How the link is read by the blocking receive below
        ConstsCommun.EnumReceiveType ReceiveType { get; set; }

        /// <summary>
        /// Blocking receive into buffer, limited to bufferSize bytes; buffer is passed by ref.
        /// </summary>
        int Receive(
            ref byte[]                  buffer,
            int                         bufferSize);
    }
}
