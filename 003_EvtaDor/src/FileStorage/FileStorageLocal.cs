/*
 * Serves the storage interface from the local disk, joining every path under the base address
 * given to the constructor. Each call does its file work synchronously and then returns a task
 * that is already complete. Because of that, most I/O errors are thrown by the call itself rather
 * than carried in the task. Only the store methods catch write errors and fault the task, and the
 * XML load turns any failure into a null result. Entries for LoadFilesAsText split folder and name
 * at the last backslash.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using System.IO;
using System.Text;


using System.Windows;

using EvtaDor.Xml;


namespace EvtaDor.FileStorage
{
  public class FileStorageLocal : IFileStorage
  {
    // ======================================================================
    private string baseAddress = string.Empty;


    // ======================================================================
    public FileStorageLocal(string baseAddress)
    {
      // Kept as given and put in front of every path; an empty value leaves paths relative to the
      // working folder.
      this.baseAddress = baseAddress;
    }


    public string Pswd { get; set; }


    // ======================================================================
    public string GetDirFilePath(string path, string name = null)
    {
      // A blank name leaves only base plus path; if path is itself rooted, Path.Combine drops the
      // base address.
      if (string.IsNullOrWhiteSpace(name))
        return Path.Combine(baseAddress, path);
      else
        return Path.Combine(baseAddress, path, name);
    }


    /// <summary>
    /// Only GetDateTime has an answer here, the local time; other actions and requests give null.
    /// </summary>
    public Task<string> ActionSpecial(EnumServerAction action)
    {
      return Task.FromResult(action == EnumServerAction.GetDateTime ? EvtaDor.Time.TimeUtil01.DateTimeToString(DateTime.Now, EvtaDor.Time.TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSs, EvtaDor.Time.TimeUtil01.EnumDateTimeLang.Universal) : null);
    }


    public Task<string> RequestData(string data)
    {
      // Always completes with null, whatever data is passed.
      return Task.FromResult<string>(null);
    }


    public Task<string[]> GetDirNames(string path, string filter)
    {
      var task = new TaskCompletionSource<string[]>();

      List<string> names = null;

      // A missing folder throws here, out of the call itself, not through the task.
      foreach (var dir in Directory.EnumerateDirectories(Path.Combine(baseAddress, path), filter))
      {
        // The list is created on the first match only, so a folder with no match gives null rather
        // than an empty array.
        if (names == null)
          names = new List<string>();
        names.Add(Path.GetFileName(dir));
      }

      string[] data = null;
      if ((names != null) && (names.Count > 0))
        data = names.ToArray();

      task.SetResult(data);

      return task.Task;
    }


    public Task<string[]> GetFileNames(string path, string filter) // filter e.g. records*.xml
    {
      var task = new TaskCompletionSource<string[]>();

      List<string> names = null;

      foreach (var file in Directory.EnumerateFiles(Path.Combine(baseAddress, path), filter))
      {
        if (names == null)
          names = new List<string>();
        names.Add(Path.GetFileName(file)); // fileonly
      }

      string[] data = null;
      if ((names != null) && (names.Count > 0))
        data = names.ToArray();

      task.SetResult(data);

      return task.Task;
    }


    // ======================================================================
    public Task<byte[]> LoadFileAsBinary(string path, string name)
    {
      var task = new TaskCompletionSource<byte[]>();

      var data = File.ReadAllBytes(Path.Combine(baseAddress, path, name));
      task.SetResult(data);

      return task.Task;
    }


    public Task<byte[][]> LoadFilesAsBinary(string path, string[] files)
    {
      var task = new TaskCompletionSource<byte[][]>();

      var rows = new List<byte[]>();

      // Results keep the order of files, and one unreadable file throws so that nothing is
      // returned.
      foreach (var file in files)
      {
        var data = File.ReadAllBytes(Path.Combine(baseAddress, path, file));
        rows.Add(data);
      }

      task.SetResult(rows.ToArray());

      return task.Task;
    }


    public Task<string> LoadFileAsText(string path, string name)
    {
      var task = new TaskCompletionSource<string>();

      var data = File.ReadAllText(Path.Combine(baseAddress, path, name), System.Text.Encoding.UTF8);
      task.SetResult(data);

      return task.Task;
    }


    public Task<string[]> LoadFilesAsText(string[] files)
    {
      var task = new TaskCompletionSource<string[]>();

      var rows = new List<string>();

      foreach (var file in files)
      {
        // Each entry holds folder and name separated by '\\'; an entry without one is a bare name.
        var data = File.ReadAllText(Path.Combine(baseAddress, GetFilePath(file), GetFileName(file)));
        // Each text is read with File.ReadAllText's default decoding, and rows keep the order of
        // files.
        rows.Add(data);
      }

      task.SetResult(rows.ToArray());

      return task.Task;
    }


    public Task<T> LoadFileAsXmlClass<T>(string path, string name) where T : class, new()
    {
      var task = new TaskCompletionSource<T>();

      try
      {
        var data = File.ReadAllText(Path.Combine(baseAddress, path, name));

        T temp = default(T);
        try
        {
          // Every backslash is stripped from the whole text before parsing, so one inside a value
          // is lost too.
          var correct = new StringBuilder(data).Replace("\\", "").ToString();
          temp = EvtaDor.Xml.XmlSerialization.XmlStringToClass<T>(correct);
        }
        catch
        {
          // A parse failure here, or a read failure in the outer catch, completes the task with
          // null instead of faulting it.
          temp = null;
        }
        task.SetResult(temp);
      }
      catch
      {
        task.SetResult(null);
      }

      return task.Task;
    }


    public Task StoreFileAsBinary(string path, string name, byte[] data, bool apend = false, EnumOtherParams parms = EnumOtherParams.None)
    {
      var task = new TaskCompletionSource<Object>();

      try
      {
        // WriteAllBytes creates or overwrites the whole file, AppendAllBytes adds to its end; a
        // write error fails the task.
        if (apend)
          File.AppendAllBytes(Path.Combine(baseAddress, path, name), data);
        else
          File.WriteAllBytes(Path.Combine(baseAddress, path, name), data);
      }
      catch (Exception e)
      {
        task.SetException(e);
      }

      // TrySetResult does nothing once SetException has run, so a failed write stays faulted and a
      // good one completes with null.
      task.TrySetResult(null);
      return task.Task;
    }


    public Task StoreFileAsText(string path, string name, string data, bool apend = false, EnumOtherParams parms = EnumOtherParams.None)
    {
      var task = new TaskCompletionSource<Object>();

      try
      {
        // Without apend the file is replaced; File.WriteAllText and AppendAllText write UTF-8
        // without a byte-order mark.
        if (apend)
          File.AppendAllText(Path.Combine(baseAddress, path, name), data);
        else
          File.WriteAllText(Path.Combine(baseAddress, path, name), data);
      }
      catch (Exception e)
      {
        task.SetException(e);
      }

      // As in StoreFileAsBinary, an exception already set is kept.
      task.TrySetResult(null);
      return task.Task;
    }


    public Task StoreFileAsXmlClass<T>(string path, string name, T data, bool apend = false, EnumOtherParams parms = EnumOtherParams.None) where T : class, new()
    {
      // Serialization runs before the store, so its errors reach the caller, while write errors
      // fail the task.
      string xmlString = XmlSerialization.ClassToXmlString(data, XmlSerialization.EnumParams.None);

      return StoreFileAsText(path, name, xmlString, apend, parms);
    }


    public Task CreateDir(string path, string name)
    {
      var task = new TaskCompletionSource<Object>();

      // CreateDirectory also makes any missing parent folders and does nothing if the folder
      // already exists.
      Directory.CreateDirectory(Path.Combine(baseAddress, path, name));

      task.SetResult(null);
      return task.Task;
    }


    public Task DeleteFile(string path, string name)
    {
      var task = new TaskCompletionSource<Object>();

      // File.Delete raises no error for an absent file, but it does for an absent folder.
      File.Delete(Path.Combine(baseAddress, path, name));

      task.SetResult(null);
      return task.Task;
    }


    public Task DeleteDir(string path)
    {
      var task = new TaskCompletionSource<Object>();

      // true removes all files and subfolders; a missing folder throws from the call.
      Directory.Delete(Path.Combine(baseAddress, path), true);

      task.SetResult(null);
      return task.Task;
    }


    // ======================================================================
    private string GetFilePath(string filePathName)
    {
      // "a\\b\\c.txt" gives "a\\b"; with no backslash the file sits directly under the base
      // address.
      int pos = filePathName.LastIndexOf('\\');

      if (pos >= 0)
        return filePathName.Substring(0, pos);
      else
        return string.Empty;
    }


    /// <summary>
    /// "a\\b\\c.txt" gives "c.txt"; with no backslash the result is the whole input.
    /// </summary>
    private string GetFileName(string filePathName)
    {
      int pos = filePathName.LastIndexOf('\\');

      if (pos >= 0)
        return filePathName.Substring(pos + 1);
      else
        return filePathName;
    }


    public string GetTotalStringPathAndFileName(string path, string name)
    {
      // A blank name becomes an empty string, which Path.Combine ignores, giving just base plus
      // path.
      return Path.Combine(baseAddress, path, (!string.IsNullOrWhiteSpace(name)) ? name : string.Empty);
    }


    public Uri GetTotalUriPathAndFileName(string path, string name)
    {
      // UriKind.Absolute makes the constructor throw when the combined path is not absolute, for
      // example when the base address is relative.
      return new Uri(GetTotalStringPathAndFileName(path, name), UriKind.Absolute);
    }
  }
}
