using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests
{
  /// <summary>
  /// Two linked pseudo-terminals made by socat: what is written to one end is read at the other,
  /// as over a serial cable.
  /// </summary>
  public sealed class PtyPair : IDisposable
  {
    readonly TempDir dir = new TempDir();
    readonly Process socat;

    public string A { get; }
    public string B { get; }

    public PtyPair()
    {
      A = Path.Combine(dir.Path, "ttyA");
      B = Path.Combine(dir.Path, "ttyB");
      socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={A} pty,raw,echo=0,link={B}") { UseShellExecute = false });
      if (!SpinWait.SpinUntil(() => File.Exists(A) && File.Exists(B), TimeSpan.FromSeconds(10)))
        throw new InvalidOperationException("socat made no pseudo-terminals");
    }

    /// <summary>
    /// The far end, opened as a serial port.
    /// </summary>
    public System.IO.Ports.SerialPort OpenB()
    {
      System.IO.Ports.SerialPort port = new System.IO.Ports.SerialPort(B, 9600) { ReadTimeout = 5000 };
      port.Open();
      return port;
    }

    /// <summary>
    /// Points Commun's saved COM link at end A. The setup is read once before it is saved: on a
    /// first run the next read would load the file just created.
    /// </summary>
    public void SetComLink()
    {
      Commun.Connects.SerialPort.SetupParamsCOM com = Commun.Connects.SerialPort.CommunSerialPortMain.SetupParamsItems;
      com.name = A;
      Commun.Connects.SerialPort.CommunSerialPortMain.SetupSave();
    }

    public void Dispose()
    {
      try { socat.Kill(); socat.WaitForExit(); } catch { }
      dir.Dispose();
    }
  }
}
