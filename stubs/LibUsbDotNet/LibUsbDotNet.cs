// Stand-in for the USB library LibUsbDotNet 2.2.x, which is not served here. It has only the
// members that Commun's USB device link calls. A machine with no matching USB device is what it
// stands for: OpenUsbDevice finds none, so the link reports that it could not open. The device
// finder and the endpoint and error values are real values.
using System;

namespace LibUsbDotNet.Main
{
  public enum ErrorCode
  {
    None = 0,
  }

  public enum WriteEndpointID : byte
  {
    Ep01 = 0x01, Ep02 = 0x02, Ep03 = 0x03, Ep04 = 0x04, Ep05 = 0x05, Ep06 = 0x06, Ep07 = 0x07, Ep08 = 0x08,
  }

  public enum ReadEndpointID : byte
  {
    Ep01 = 0x81, Ep02 = 0x82, Ep03 = 0x83, Ep04 = 0x84, Ep05 = 0x85, Ep06 = 0x86, Ep07 = 0x87, Ep08 = 0x88,
  }

  /// <summary>
  /// Which device to open: by vendor and product id.
  /// </summary>
  public class UsbDeviceFinder
  {
    public UsbDeviceFinder(int vid, int pid)
    {
      Vid = vid;
      Pid = pid;
    }

    public int Vid { get; }
    public int Pid { get; }
  }
}

namespace LibUsbDotNet
{
  using LibUsbDotNet.Main;

  public interface IUsbDevice
  {
    bool SetConfiguration(byte config);
    bool ClaimInterface(int interfaceID);
  }

  public abstract class UsbDevice
  {
    /// <summary>
    /// The device that the finder describes, or null when none is attached; here none is.
    /// </summary>
    public static UsbDevice OpenUsbDevice(UsbDeviceFinder finder)
    {
      return null;
    }

    public abstract UsbEndpointWriter OpenEndpointWriter(WriteEndpointID writeEndpointID);
    public abstract UsbEndpointReader OpenEndpointReader(ReadEndpointID readEndpointID);
    public abstract bool Close();
  }

  public abstract class UsbEndpointWriter : IDisposable
  {
    public abstract ErrorCode Write(byte[] buffer, int timeout, out int transferLength);
    public abstract void Dispose();
  }

  public abstract class UsbEndpointReader : IDisposable
  {
    public abstract ErrorCode Read(byte[] buffer, int offset, int count, int timeout, out int transferLength);
    public abstract ErrorCode Read(byte[] buffer, int timeout, out int transferLength);
    public abstract void Dispose();
  }
}
