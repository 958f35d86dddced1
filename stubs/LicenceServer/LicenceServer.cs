// Stand-in for the activation and validation server that EvtaDor's SecurityUtils posts to. It
// listens on 127.0.0.1 and refuses every request, as a licence server that knows no user does.
// Start: dotnet LicenceServer.dll <port>
using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace LicenceServer
{
  public class LicenceServer
  {
    public static void Main(string[] args)
    {
      using (HttpListener listener = Start(int.Parse(args[0])))
      {
        Console.WriteLine("Licence stand-in on http://127.0.0.1:" + args[0] + "/, refusing all; Enter ends it.");
        Console.ReadLine();
      }
    }

    public static HttpListener Start(int port)
    {
      HttpListener listener = new HttpListener();
      listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
      listener.Start();
      listener.BeginGetContext(OnRequest, listener);
      return listener;
    }

    static void OnRequest(IAsyncResult result)
    {
      HttpListener listener = (HttpListener)result.AsyncState;
      HttpListenerContext context;
      try
      {
        context = listener.EndGetContext(result);
        listener.BeginGetContext(OnRequest, listener);
      }
      catch (Exception)
      {
        return; // closed
      }
      // The Action part of the multipart form: its headers, a blank line, then its text.
      string body = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
      string action = Regex.Match(body, "name=\"?Action\"?[^\r\n]*\r\n(?:[^\r\n]+\r\n)*\r\n([^\r\n]*)").Groups[1].Value;
      // Refused: an unknown action by its name, any other request as Other.
      byte[] reply = Encoding.UTF8.GetBytes(action == "Activation" || action == "Validation" ? "DoneERR(Other)" : "DoneERR(Action)");
      context.Response.OutputStream.Write(reply, 0, reply.Length);
      context.Response.Close();
    }
  }
}
