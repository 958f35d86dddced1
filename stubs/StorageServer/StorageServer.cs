// Stand-in for the file-storage script on the web server that EvtaDor's HttpServeDirAndFileUtils
// and FileStorage.FileStorageServer post to. It listens on 127.0.0.1 and carries out each form
// action on a local folder.
// Start: dotnet StorageServer.dll <port> <folder> [password]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace StorageServer
{
  public class StorageServer
  {
    public static void Main(string[] args)
    {
      using (HttpListener listener = Start(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null))
      {
        Console.WriteLine("Storage stand-in on http://127.0.0.1:" + args[0] + "/ for " + Path.GetFullPath(args[1]) + "; Enter ends it.");
        Console.ReadLine();
      }
    }

    /// <summary>
    /// Serves requests until the listener is closed; a set password must come with each request.
    /// </summary>
    public static HttpListener Start(int port, string root, string password = null)
    {
      HttpListener listener = new HttpListener();
      listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
      listener.Start();
      Directory.CreateDirectory(root);
      listener.BeginGetContext(OnRequest, Tuple.Create(listener, Path.GetFullPath(root), password));
      return listener;
    }

    static void OnRequest(IAsyncResult result)
    {
      var state = (Tuple<HttpListener, string, string>)result.AsyncState;
      HttpListenerContext context;
      try
      {
        context = state.Item1.EndGetContext(result);
        state.Item1.BeginGetContext(OnRequest, state);
      }
      catch (Exception)
      {
        return; // closed
      }
      byte[] reply;
      try
      {
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        reply = Answer(HttpUtility.ParseQueryString(body), state.Item2, state.Item3);
      }
      catch (Exception ex)
      {
        reply = Encoding.UTF8.GetBytes("DoneERR(" + ex.GetType().Name + ")");
      }
      context.Response.OutputStream.Write(reply, 0, reply.Length);
      context.Response.Close();
    }

    static byte[] Answer(System.Collections.Specialized.NameValueCollection form, string root, string password)
    {
      if (password != null && form["Password"] != password)
        return Text("DoneERR(Password)");
      bool binary = form["DataType"] == "Binary";
      string dir = Inside(root, form["Directory"]);
      string name = form["FileName"];
      string file = string.IsNullOrEmpty(name) ? null : Inside(dir, name);
      switch (form["Action"])
      {
        case "GetDateTime":
          return Text(DateTime.Now.ToString("yyyy'y'MM'm'dd'd_'HH'h'mm'm'ss's'"));
        case "Request":
          return Text(form["Data"] ?? string.Empty);
        case "ListOfFiles":
        case "ListOfDirectories":
          if (!Directory.Exists(dir))
            return Text("DoneERR(NoDir)");
          string pattern = string.IsNullOrEmpty(name) ? "*" : name;
          var names = form["Action"] == "ListOfFiles" ? Directory.GetFiles(dir, pattern) : Directory.GetDirectories(dir, pattern);
          return Text(string.Concat(names.Select(n => Path.GetFileName(n) + "\n")) + "DoneOK(List)");
        case "FileCreate":
          Directory.CreateDirectory(dir);
          if (file != null)
            File.Create(file).Dispose();
          return Text("DoneOK(Create)");
        case "FileDataStore":
        case "FileDataAppend":
          if (file == null)
            return Text("DoneERR(FileName)");
          if (IsTimeFile(form["OtherParams"]))
            file = Inside(dir, "[" + DateTime.Now.ToString("yyyy'y'MM'm'dd'd_'HH'h'mm'm'ss's'") + "] " + name);
          Directory.CreateDirectory(dir);
          byte[] data = binary ? Convert.FromBase64String(form["Data"] ?? string.Empty) : Encoding.UTF8.GetBytes(form["Data"] ?? string.Empty);
          using (FileStream stream = new FileStream(file, form["Action"] == "FileDataAppend" ? FileMode.Append : FileMode.Create))
            stream.Write(data, 0, data.Length);
          return Text("DoneOK(Store)");
        case "FileDataLoad":
          if (file == null || !File.Exists(file))
            return Text("DoneERR(NoFile)");
          return binary ? File.ReadAllBytes(file) : File.ReadAllBytes(file).Concat(Encoding.UTF8.GetBytes("DoneOK(Load)")).ToArray();
        case "FileDelete":
          if (file != null)
            File.Delete(file);
          else if (dir != root && Directory.Exists(dir))
            Directory.Delete(dir, true);
          return Text("DoneOK(Delete)");
        default:
          return Text("DoneERR(Action)");
      }
    }

    /// <summary>
    /// TimeFile comes by name or as a number with its bit (2) set.
    /// </summary>
    static bool IsTimeFile(string otherParams)
    {
      return otherParams != null && (otherParams.Contains("TimeFile") || (int.TryParse(otherParams, out int flags) && (flags & 2) != 0));
    }

    /// <summary>
    /// A path under the folder; one that leads out of it is refused.
    /// </summary>
    static string Inside(string root, string part)
    {
      string full = Path.GetFullPath(Path.Combine(root, (part ?? string.Empty).Replace('\\', '/').TrimStart('/')));
      if (full != root && !full.StartsWith(root.TrimEnd('/') + "/"))
        throw new UnauthorizedAccessException();
      return full.TrimEnd('/');
    }

    static byte[] Text(string text)
    {
      return Encoding.UTF8.GetBytes(text);
    }
  }
}
