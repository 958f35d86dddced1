/*
 * Tests ConnectsBase, which opens the link type named by
 * StaticSetupApp.SetupCntPrmsItems.connectType. It runs over a pseudo-terminal serial pair and
 * with USB settings that match no attached device, and also checks BTDevice's address text. It
 * belongs to the CommunSetup collection because it changes the same static setup as ProtocolTests.
 */
using System.Text;
using Commun.Connects.Base;
using Commun.Connects.BlueTooth;
using Commun.Connects.SerialPort;
using Commun.Connects.USBDevice;
using Commun.Global;
using Commun.Setup;
using InTheHand.Net;
using InTheHand.Net.Sockets;
using Xunit;

namespace Tests
{
  [Collection("CommunSetup")]
  public class LinkTests
  {
    [Fact]
    public void SerialLinkChosenBySetupOpensSendsReceivesAndCloses()
    {
      using PtyPair pty = new PtyPair();
      using System.IO.Ports.SerialPort far = pty.OpenB();
      StaticSetupApp.SetupCntPrmsItems.connectType = ConstsCommun.ConnectType.COMVCP;
      pty.SetComLink();

      ConnectsBase link = new ConnectsBase();
      byte[] buffer = new byte[100];
      // Before Start and after Stop, Receive gives -1; while the link is open with nothing
      // waiting, it gives 0.
      Assert.Equal(-1, link.Receive(ref buffer, buffer.Length));
      Assert.False(link.IsOpen);

      Assert.True(link.Start());
      Assert.True(link.IsOpen);
      link.Send("<C1 V=2>");
      byte[] got = new byte[8];
      int read = 0;
      while (read < got.Length)
        read += far.Read(got, read, got.Length - read);
      Assert.Equal("<C1 V=2>", Encoding.ASCII.GetString(got));

      Assert.Equal(0, link.Receive(ref buffer, buffer.Length));
      far.Write("<$C1>");
      // Reads 3 bytes straight from the underlying serial object, which leaves "1>" for
      // ConnectsBase.Receive and shows both read the same port; SpinUntil polls for up to 5
      // seconds.
      Assert.True(System.Threading.SpinWait.SpinUntil(() => ((CommunSerialPortMain)link.iCommun).Receive(ref buffer, 3) > 0, 5000));
      Assert.Equal("<$C", Encoding.ASCII.GetString(buffer, 0, 3));
      Assert.True(System.Threading.SpinWait.SpinUntil(() => link.Receive(ref buffer, buffer.Length) == 2, 5000));
      Assert.Equal("1>", Encoding.ASCII.GetString(buffer, 0, 2));

      link.Stop();
      Assert.False(link.IsOpen);
      Assert.Equal(-1, link.Receive(ref buffer, buffer.Length));

      // The port name is pointed at a device that does not exist and saved, so the next Start must
      // fail and the link stays closed.
      CommunSerialPortMain.SetupParamsItems.name = pty.A + "-missing";
      CommunSerialPortMain.SetupSave();
      Assert.False(link.Start());
      Assert.False(link.IsOpen);
    }

    [Fact]
    public void UsbLinkWithoutItsDeviceDoesNotOpen()
    {
      StaticSetupApp.SetupCntPrmsItems.connectType = ConstsCommun.ConnectType.USBDev;
      SetupParamsUSBDev usb = CommunUSBDeviceMain.SetupParamsItems;
      // Both ids are set to the default vid of a fresh SetupParamsUSBDev before the save.
      usb.vid = usb.pid = new SetupParamsUSBDev().vid;
      CommunUSBDeviceMain.SetupSave();
      Assert.False(new ConnectsBase().Start());

      usb = CommunUSBDeviceMain.SetupParamsItems;
      // One id is given as hex text and one as decimal; the asserts expect VID 0x0483 and PID
      // 22336, with no such device attached, so Start still fails.
      usb.vid = "0x0483";
      usb.pid = "22336";
      CommunUSBDeviceMain.SetupSave();

      ConnectsBase link = new ConnectsBase();
      Assert.False(link.Start());
      Assert.False(link.IsOpen);
      Assert.Equal(0x0483, ((CommunUSBDeviceMain)link.iCommun).VID);
      Assert.Equal(22336, ((CommunUSBDeviceMain)link.iCommun).PID);

      // For USBHID the test expects Start to fail and to leave iCommun null.
      StaticSetupApp.SetupCntPrmsItems.connectType = ConstsCommun.ConnectType.USBHID;
      Assert.False(link.Start());
      Assert.Null(link.iCommun);
    }

    [Fact]
    public void BluetoothDeviceAddressIsShownMostSignificantByteFirst()
    {
      // The address is parsed from colon-separated hex and expected back in the same order; a
      // BTDevice without device info gives null.
      BTDevice device = new BTDevice { bluetoothDeviceInfo = new BluetoothDeviceInfo { DeviceAddress = BluetoothAddress.Parse("00:11:22:33:44:5A") } };
      Assert.Equal("00:11:22:33:44:5A", device.GetAddresStr());
      Assert.Null(new BTDevice().GetAddresStr());
    }
  }
}
