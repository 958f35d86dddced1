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
        // 建立连接
        bool Start();

        //------------------------------------------------------------------------------
        // 断开连接
        void Stop();

        // 返回连接是否打开
        bool IsOpen { get; }

        //------------------------------------------------------------------------------
        // 发送Packet包
        void Send(string paketOut);

        //------------------------------------------------------------------------------
        // 用于执行一次阻塞的接收操作
        ConstsCommun.EnumReceiveType ReceiveType { get; set; }

        /// <summary>
        /// Blocking receive into buffer, limited to bufferSize bytes; buffer is passed by ref.
        /// </summary>
        int Receive(
            ref byte[]                  buffer,
            int                         bufferSize);
    }
}
