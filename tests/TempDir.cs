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

    public void Dispose()
    {
      try { Directory.Delete(Path, true); } catch { }
    }
  }
}
