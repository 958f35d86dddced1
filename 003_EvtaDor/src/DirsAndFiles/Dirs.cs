using System.IO;

namespace EvtaDor.DirsAndFiles
{
  public class Dirs
  {
    /// <summary>
    /// An empty name means the current directory, which exists.
    /// </summary>
    public static void CreateIfNotExist(string dir)
    {
      if (!string.IsNullOrEmpty(dir))
        Directory.CreateDirectory(dir);
    }

    /// <summary>
    /// Copies the files and subdirectories of src into dst, creating dst; a missing src copies nothing.
    /// </summary>
    public static void DirectoryCopy(string src, string dst)
    {
      if (!Directory.Exists(src))
        return;
      Directory.CreateDirectory(dst);
      foreach (string file in Directory.GetFiles(src))
        File.Copy(file, Path.Combine(dst, Path.GetFileName(file)), true);
      foreach (string dir in Directory.GetDirectories(src))
        DirectoryCopy(dir, Path.Combine(dst, Path.GetFileName(dir)));
    }
  }
}
