/*
 * Picks a concrete transport (serial port, FTDI USB, Bluetooth or USB device) from the loaded
 * connection settings and forwards start, stop, send, receive and open-state calls to it. The
 * static constructor loads those settings before the type is first used. Start must succeed first;
 * until then the other members do nothing, report closed, or return -1.
 */
using Commun.Setup;

namespace Commun.Connects.Base
{
    public class ConnectsBase : IConnect
    {
        static ConnectsBase()
        {
            if (!StaticSetupApp.SetupCntPrmsWrap.IsLoaded)
                StaticSetupApp.SetupCntPrmsWrap.LoadOrCreate(false);
        }

        public bool ShowDebugInfo { get; set; }

        public IConnect iCommun { get; set; }

        public Global.ConstsCommun.EnumReceiveType ReceiveType { get; set; }

        public bool Start()
        {
            // Cleared first so that a None or unknown selection leaves no earlier transport for
            // Stop, Send or Receive to reach.
            iCommun = null;

            switch (StaticSetupApp.SetupCntPrmsItems.connectType)
            {
                // None leaves iCommun null and falls through to the error message below, while an
                // unlisted value returns false without any message.
                case Global.ConstsCommun.ConnectType.None: { break; }
                case Global.ConstsCommun.ConnectType.COMVCP: { iCommun = new SerialPort.CommunSerialPortMain(); break; }
                case Global.ConstsCommun.ConnectType.USBFTDI: { iCommun = new USBFTDI.CommunUSBFTDIMain(); break; }
                case Global.ConstsCommun.ConnectType.BlueTooth: { iCommun = new BlueTooth.CommunBlueToothMain(); break; }
                case Global.ConstsCommun.ConnectType.USBDev: { iCommun = new USBDevice.CommunUSBDeviceMain(); break; }
                default: { return false; }
            }

            if (iCommun == null)
            {
                System.Windows.MessageBox.Show("No connection type selected!", "!!! Commun - Error !!!");
                return false;
            }
            else
            {
                // Handed on before the transport's Start; changing ReceiveType here afterwards
                // does not reach the running transport.
                iCommun.ReceiveType = ReceiveType;
                return iCommun.Start();
            }
        }

        public void Stop()
        {
            if (iCommun != null)
                iCommun.Stop();
        }

        public bool IsOpen
        {
            get { return (iCommun != null) ? iCommun.IsOpen : false; }
        }

        public void Send(string paketOut)
        {
            if (iCommun != null)
                iCommun.Send(paketOut);
        }

        public int Receive(ref byte[] bytes, int count)
        {
            if (iCommun != null)
                return iCommun.Receive(ref bytes, count);
            // -1 means no transport was created.
            return -1;
        }
    }
}
