/*
 * Serves the same storage interface through a remote script. Each call packs its action, folder,
 * file name, data and optional password into outgoing values inherited from HttpWebServerPOST. It
 * then hands a callback to the base Action, which later receives the reply. Each public method
 * wraps that callback in a TaskCompletionSource, so its task completes only when a reply arrives.
 * Text replies can end with a DoneOK( or DoneERR( marker, which ExtractStatus strips and reads.
 * List replies are split into names, and the text store turns a failed status into an IOException.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using EvtaDor.Server;

using System.Text.RegularExpressions;

namespace EvtaDor.FileStorage
{
  public class FileStorageServer : HttpWebServerPOST, IFileStorage
  {
    /// <summary>
    /// The three values go straight to the base class; nothing is set here.
    /// </summary>
    public FileStorageServer(string baseAddress, string dirName, string scriptName) : base(baseAddress, dirName, scriptName)
    {


    }


    public string Pswd { get; set; }


    // ========================================================================
    public string GetDirFilePath(string path, string name = null)
    {
      // Always returns an empty string, whatever is asked.
      return string.Empty;
    }


    public Task<string> ActionSpecial(EnumServerAction action)
    {
      // tells the server to do the special action
      var task = new TaskCompletionSource<string>();


      Action(action, EnumDataType.Text, null, null, null,
        delegate (Object outObject)
        {
          try
          {
            // A reply that is not a string makes the cast throw, which is caught and gives null.
            task.SetResult((string)outObject);
          }
          catch
          {
            task.SetResult(null);
          }
        }
      );


      return task.Task;
    }


    public Task<string> RequestData(string data)
    {
      var task = new TaskCompletionSource<string>();

      // data is sent as the Data value, with no folder or file name.
      Action(EnumServerAction.Request, EnumDataType.Text, null, null, data,
        delegate (Object outObject)
        {
          try
          {
            task.SetResult((string)outObject);
          }
          catch
          {
            task.SetResult(null);
          }
        }
      );

      return task.Task;
    }


    public Task<string[]> GetFileNames(string path, string filter) // filter e.g. records*.xml
    {
      var task = new TaskCompletionSource<string[]>();

      Action(EnumServerAction.ListOfFiles, EnumDataType.Text, path, filter, null,
        delegate (Object outObject)
        {
          // Action turns the reply into a string array only when the status is OK and the text is
          // not empty; any other reply gives null.
          task.SetResult(outObject as string[]);
        }
      );

      return task.Task;
    }


    public Task<string[]> GetDirNames(string path, string filter)
    {
      var task = new TaskCompletionSource<string[]>();

      Action(EnumServerAction.ListOfDirectories, EnumDataType.Text, path, filter, null,
        delegate (Object outObject)
        {
          task.SetResult(outObject as string[]);
        }
      );

      return task.Task;
    }


    // ========================================================================
    public Task<byte[]> LoadFileAsBinary(string path, string name)
    {
      var task = new TaskCompletionSource<byte[]>();

      Action(EnumServerAction.FileDataLoad, EnumDataType.Binary, path, name, null,
        delegate (Object dataTemp)
        {
          // The reply object is passed on as the file bytes, with no status marker stripped.
          byte[] data = (byte[])dataTemp;

          task.SetResult(data);
        }
      );

      return task.Task;
    }


    public async Task<byte[][]> LoadFilesAsBinary(string path, string[] names)
    {
      var tasks = new List<Task<byte[]>>();

      // All requests start before any is awaited; WhenAll returns results in the order of names,
      // and a fault in one faults the whole.
      foreach (var name in names)
        tasks.Add(LoadFileAsBinary(path, name));

      var filesToBinary = await Task.WhenAll(tasks);

      return filesToBinary;
    }


    public Task<string> LoadFileAsText(string path, string name)
    {
      var task = new TaskCompletionSource<string>();

      Action(EnumServerAction.FileDataLoad, EnumDataType.Text, path, name, null,
        delegate (Object dataTemp)
        {
          EnumStatus status = EnumStatus.OK;

          string data = (string)dataTemp;
          ExtractStatus(ref data, ref status);

          // Only the text before the marker is kept, and a blank remainder, such as a reply that
          // was only a marker, gives null.
          task.SetResult((string.IsNullOrWhiteSpace(data) ? null : data));
        }
      );

      return task.Task;
    }


    public async Task<string[]> LoadFilesAsText(string[] files)
    {
      var tasks = new List<Task<string>>();

      // Entries split at the last '/', unlike the local store's backslash, and Action then turns
      // any backslash in the folder into '/'.
      foreach (var file in files)
        tasks.Add(LoadFileAsText(GetFilePath(file), GetFileName(file)));

      var filesTostrings = await Task.WhenAll(tasks);

      return filesTostrings;
    }


    public Task<T> LoadFileAsXmlClass<T>(string path, string name) where T : class, new()
    {
      var task = new TaskCompletionSource<T>();

      Action(EnumServerAction.FileDataLoad, EnumDataType.Text, path, name, null,
        delegate (Object dataTemp)
        {
          EnumStatus status = EnumStatus.OK;

          string data = (string)dataTemp;
          ExtractStatus(ref data, ref status);

          T temp = null;
          try
          {
            // All backslashes are removed before parsing, as in the local store.
            var correct = new System.Text.StringBuilder(data).Replace("\\", "").ToString();
            temp = EvtaDor.Xml.XmlSerialization.XmlStringToClass<T>(correct);
          }
          catch
          {
            temp = null;
            status = EnumStatus.Failed;
          }
          // A reply that is blank after its marker is stripped, or one that fails to parse, gives
          // null.
          task.SetResult((string.IsNullOrWhiteSpace(data) ? null : temp));
        }
      );

      return task.Task;
    }


    public Task StoreFileAsBinary(string path, string name, byte[] data, bool apend = false, EnumOtherParams paramsOthers = EnumOtherParams.None)
    {
      // The bytes travel as Base64 text, marked by DataType=Binary; the reply is a status.
      return ActionDone((apend) ? EnumServerAction.FileDataAppend : EnumServerAction.FileDataStore, path, name, Convert.ToBase64String(data), paramsOthers, EnumDataType.Binary);
    }


    public Task StoreFileAsText(string path, string name, string data, bool apend = false, EnumOtherParams prms = EnumOtherParams.None)
    {
      var task = new TaskCompletionSource<Object>();

      // apend chooses FileDataAppend over FileDataStore, and the server decides what each one
      // does.
      Action((apend) ? EnumServerAction.FileDataAppend : EnumServerAction.FileDataStore,
        EnumDataType.Text, path, name, data,
        delegate (Object dataOut)
        {
          EnumStatus status = EnumStatus.OK;
          string dataResult = (string)dataOut;
          ExtractStatus(ref dataResult, ref status);
          // A reply without DoneOK, or none at all, fails the task with the reply's text.
          if (status != EnumStatus.OK)
            task.SetException(new System.IO.IOException((string)dataOut));
          else
            task.SetResult(null);
        },
        prms
      );

      return task.Task;
    }


    public Task StoreFileAsXmlClass<T>(string path, string name, T data, bool apend = false, EnumOtherParams prms = EnumOtherParams.None)
      where T : class, new()
    {
      // Serialized with the Mini option, where the local store uses None.
      string xmlString = EvtaDor.Xml.XmlSerialization.ClassToXmlString(data, EvtaDor.Xml.XmlSerialization.EnumParams.Mini);

      return StoreFileAsText(path, name, xmlString, apend, prms);
    }


    /// <summary>
    /// FileCreate and FileDelete with a directory and no file name act on the directory.
    /// </summary>
    public Task CreateDir(string path, string name)
    {
      // Folder and new name are joined into one Directory value and no FileName is sent; a null
      // path counts as empty.
      return ActionDone(EnumServerAction.FileCreate, System.IO.Path.Combine(path ?? string.Empty, name), null, null);
    }


    public Task DeleteFile(string path, string name)
    {
      return ActionDone(EnumServerAction.FileDelete, path, name, null);
    }


    public Task DeleteDir(string path)
    {
      return ActionDone(EnumServerAction.FileDelete, path, null, null);
    }


    private Task ActionDone(EnumServerAction action, string path, string name, string data, EnumOtherParams prms = EnumOtherParams.None, EnumDataType dataType = EnumDataType.Text)
    {
      var task = new TaskCompletionSource<Object>();

      // The task completes with null on any reply; neither the status nor the text is examined.
      Action(action, dataType, path, name, data, delegate (Object dataOut) { task.SetResult(null); }, prms);

      return task.Task;
    }


    // ========================================================================
    public void Action(EnumServerAction action, EnumDataType dataType, string path = null, string name = null, string data = null,
      DelegateActionDone delegateOnResponseDoneObject = null, EnumOtherParams prms = EnumOtherParams.None)
    {
      // Backslashes become '/', so "a\\b" is sent as "a/b".
      if (!string.IsNullOrWhiteSpace(path))
        path = Regex.Replace(path, @"\\", "/");

      // Values left from an earlier call are cleared first, so each request carries only its own
      // fields. Blank ones, including an unset password, are not sent at all.
      ValuesOutClear();
      if (!string.IsNullOrWhiteSpace(Pswd))
      ValuesOutSet(EnumActionParams.Password.ToString(), Pswd);
    if (action != EnumServerAction.None)
      ValuesOutSet(EnumActionParams.Action.ToString(), action.ToString());
      if (!string.IsNullOrWhiteSpace(path))
        ValuesOutSet(EnumActionParams.Directory.ToString(), path);
      if (!string.IsNullOrWhiteSpace(name))
        ValuesOutSet(EnumActionParams.FileName.ToString(), name);
      if (!string.IsNullOrWhiteSpace(data))
        ValuesOutSet(EnumActionParams.Data.ToString(), data);
      if (prms != EnumOtherParams.None)
      ValuesOutSet(EnumActionParams.OtherParams.ToString(), prms.ToString());
      // DataType is sent only for Binary; Text is left out.
      if (dataType == EnumDataType.Binary)
        ValuesOutSet(EnumActionParams.DataType.ToString(), dataType.ToString());

      Action(dataType,
        delegate (Object dataOut)
        {
          // Only list replies are changed here; every other reply reaches the callback as
          // received.
          if ((action == EnumServerAction.ListOfFiles) || (action == EnumServerAction.ListOfDirectories))
          {
            EnumStatus status = EnumStatus.None;
            string dataResult = (string)dataOut;
            ExtractStatus(ref dataResult, ref status);
            if ((status == EnumStatus.OK) && (dataResult != null) && (dataResult.Length > 0))
            {
              try
              {
                // "a.xml\r\nb.xml\r\nDoneOK(…)" first loses its marker, then is split and trimmed
                // to ["a.xml", "b.xml"]; blank lines are dropped.
                var names = dataResult.Split(new char[] { '\n' });
                var onlynames = names.Select(item => item.TrimEnd('\r', '\n')).Where(item => !String.IsNullOrWhiteSpace(item));
                dataOut = onlynames.ToArray();
              }
              catch
              {
                // A failure before the assignment leaves dataOut as the raw string, which the
                // callers' as string[] turns into null.
                status = EnumStatus.Error;
              }
            }
          }

          // With no callback the reply is dropped.
          if (delegateOnResponseDoneObject != null)
            delegateOnResponseDoneObject(dataOut);
        },
        false
      );
    }


    private void ExtractStatus(ref string data, ref EnumStatus status)
    {
      // status starts as OK, so text with neither marker comes back unchanged and OK.
      status = EnumStatus.OK;
      try
      {
        // The last DoneOK( wins, and DoneERR( is looked for only when no DoneOK( appears. For
        // "abc\nDoneERR(x)", data becomes "abc\n" and status becomes Failed.
        int pos = data.LastIndexOf("DoneOK(");
        if (pos < 0)
          pos = data.LastIndexOf("DoneERR(");
        if (pos >= 0)
        {
          string extractedStatus = data.Substring(pos).Trim(new char[] { '\r', '\n' });
          // A marker at the very start leaves no data, so data becomes null.
          if (pos > 0)
            data = data.Substring(0, pos);
          else
            data = null;

          if (extractedStatus.StartsWith("DoneOK("))
            status = EnumStatus.OK;
          if (extractedStatus.StartsWith("DoneERR("))
            status = EnumStatus.Failed;
        }
      }
      catch
      {
        // A null reply throws on LastIndexOf and lands here as Failed, with data still null.
        status = EnumStatus.Failed;
      }
    }


    // ========================================================================
    private string GetFilePath(string filePathName)
    {
      // Splits at the last '/'; with no slash the path is empty and the name is the whole text.
      int pos = filePathName.LastIndexOf('/');

      if (pos >= 0)
        return filePathName.Substring(0, pos);
      else
        return string.Empty;
    }


    private string GetFileName(string filePathName)
    {
      int pos = filePathName.LastIndexOf('/');

      if (pos >= 0)
        return filePathName.Substring(pos + 1);
      else
        return filePathName;
    }


    public new string GetTotalStringPathAndFileName(string path, string name)
    {
      // new hides the base member of the same signature, and the call goes straight to it.
      return base.GetTotalStringPathAndFileName(path, name);
    }


    public new Uri GetTotalUriPathAndFileName(string path, string name)
    {
      return base.GetTotalUriPathAndFileName(path, name);
    }
  }
}
