/*
 * Builds a directory path piece by piece in one string field, and offers a check, creation and
 * recursive deletion on the path built so far. Clear resets it to empty before a new path is
 * built.
 */
using System.IO;


namespace EvtaDor.DirsAndFiles
{
  public class DirPath
  {
    // ---------------------------------------------------------
    private string directory = string.Empty;


    // ---------------------------------------------------------
    public void Clear()
    {
      directory = string.Empty;
    }


    public bool Add(params string[] dirs)
    {
      // Each piece is joined with Path.Combine, so a rooted piece such as "D:\\x" replaces
      // everything before it.
      foreach (string d in dirs)
        directory = Path.Combine(directory, d);
      return true;
    }


    public string ActualPath
    {
      get { return directory; }
    }


    public bool IsExist
    {
      get { return Directory.Exists(directory); }
    }


    public bool CreateIfNotExist()
    {
      if (!Directory.Exists(directory))
        Directory.CreateDirectory(directory);
      return true;
    }


    public bool Delete()
    {
      Directory.Delete(directory, true);
      return true;
    }


    public static bool IsAbsolutePath(string path)
    {
      return (path.Length < 3) ? false : ((path[1] == ':') && (path[2] == '\\'));
    }
  }
}
