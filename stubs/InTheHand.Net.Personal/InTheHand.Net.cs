// Stand-in for the Bluetooth library 32feet.NET 3.x (assembly InTheHand.Net.Personal), which is
// not served here. It has only the members that Commun's Bluetooth link calls. A machine without
// a Bluetooth radio is what it stands for: no radio and no device is found, a search ends with no
// device, and a connection fails as with no device in reach. Addresses parse and format for real.
using System;
using System.Globalization;
using System.Net.Sockets;
using System.Threading;

namespace InTheHand.Net
{
  /// <summary>
  /// A 48-bit Bluetooth device address, e.g. "00:11:22:33:44:55" or "001122334455".
  /// </summary>
  public class BluetoothAddress
  {
    private readonly long address;

    public BluetoothAddress(long address)
    {
      this.address = address;
    }

    public static BluetoothAddress Parse(string text)
    {
      string hex = (text ?? string.Empty).Replace(":", string.Empty).Replace("-", string.Empty);
      if (hex.Length != 12 || !long.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out long value))
        throw new FormatException("Not a Bluetooth address: " + text);
      return new BluetoothAddress(value);
    }

    /// <summary>
    /// Six bytes, the least significant first.
    /// </summary>
    public byte[] ToByteArray()
    {
      byte[] bytes = new byte[6];
      for (int i = 0; i < 6; i++)
        bytes[i] = (byte)(address >> (8 * i));
      return bytes;
    }

    public override string ToString()
    {
      return address.ToString("X12", CultureInfo.InvariantCulture);
    }
  }

  public class BluetoothEndPoint
  {
    public BluetoothEndPoint(BluetoothAddress address, Guid service)
    {
      Address = address;
      Service = service;
    }

    public BluetoothAddress Address { get; }
    public Guid Service { get; }
  }
}

namespace InTheHand.Net.Sockets
{
  /// <summary>
  /// A client with no radio behind it: it never gets connected.
  /// </summary>
  public class BluetoothClient : IDisposable
  {
    public BluetoothClient(BluetoothEndPoint localEndpoint)
    {
    }

    public bool Connected { get; private set; }

    public int Available
    {
      get { return 0; }
    }

    public void Connect(BluetoothAddress address, Guid service)
    {
      throw new SocketException((int)SocketError.HostUnreachable);
    }

    public NetworkStream GetStream()
    {
      throw new InvalidOperationException("Not connected.");
    }

    public void Close()
    {
      Connected = false;
    }

    public void Dispose()
    {
      Close();
    }
  }

  public class BluetoothDeviceInfo
  {
    public string DeviceName { get; set; }
    public bool Remembered { get; set; }
    public BluetoothAddress DeviceAddress { get; set; }
  }
}

namespace InTheHand.Net.Bluetooth
{
  using InTheHand.Net.Sockets;

  public class BluetoothRadio
  {
    /// <summary>
    /// Null: this machine has no radio.
    /// </summary>
    public static BluetoothRadio PrimaryRadio
    {
      get { return null; }
    }

    public BluetoothAddress LocalAddress { get; set; }
  }

  public static class BluetoothSecurity
  {
    public static bool PairRequest(BluetoothAddress device, string pin)
    {
      return false;
    }
  }

  public static class BluetoothService
  {
    /// <summary>
    /// The Serial Port Profile (SPP) service class.
    /// </summary>
    public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
  }

  public class DiscoverDevicesEventArgs : EventArgs
  {
    public DiscoverDevicesEventArgs(BluetoothDeviceInfo[] devices)
    {
      Devices = devices;
    }

    public BluetoothDeviceInfo[] Devices { get; }
  }

  /// <summary>
  /// A device search. With no radio it finds nothing: the completion comes later, on the caller's
  /// synchronization context, with no device.
  /// </summary>
  public class BluetoothComponent : IDisposable
  {
    public BluetoothComponent(BluetoothClient client)
    {
    }

    public event EventHandler<DiscoverDevicesEventArgs> DiscoverDevicesProgress;
    public event EventHandler<DiscoverDevicesEventArgs> DiscoverDevicesComplete;

    public void DiscoverDevicesAsync(int maxDevices, bool authenticated, bool remembered, bool unknown, bool discoverableOnly, object state)
    {
      SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
      context.Post(_ => DiscoverDevicesComplete?.Invoke(this, new DiscoverDevicesEventArgs(new BluetoothDeviceInfo[0])), null);
    }

    public void Dispose()
    {
      DiscoverDevicesProgress = null;
      DiscoverDevicesComplete = null;
    }
  }
}
