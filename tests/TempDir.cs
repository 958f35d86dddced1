using System;
using System.IO;

namespace Tests
{
  /// <summary>
  /// A fresh folder under the system temp folder, removed when the test ends.
  /// </summary>
  public sealed class TempDir : IDisposable
  {
    public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "adstests-" + Guid.NewGuid().ToString("N"));

    public TempDir()
    {
      Directory.CreateDirectory(Path);
    }

    /// <summary>
    /// A port on 127.0.0.1 that nothing listens on now.
    /// </summary>
    public static int FreePort()
    {
      System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
      listener.Start();
      int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      return port;
    }

    public void Dispose()
    {
      try { Directory.Delete(Path, true); } catch { }
    }
  }
}
