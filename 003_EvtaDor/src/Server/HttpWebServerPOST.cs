/*
 * Posts form-encoded fields to one script address built from a base address, a folder and a script
 * name, and returns the reply as text or bytes through a one-argument callback. Fields are set
 * with ValuesOutClear and ValuesOutSet and copied into the body when Action starts. The two path
 * helpers build the address of a file under the same base and folder without sending anything.
 */
namespace EvtaDor.Server
{
using System;
using System.Text;
using System.IO;
using System.Web;
using System.Net;

public class HttpWebServerPOST
{
//----------------------------------------------------------------------------------
public enum EnumDataType : int
	{
	Text,
	Binary
	}
/// <summary>
/// Parts kept for GetTotalStringPathAndFileName; only the three-argument constructor sets them.
/// </summary>
private string srvBaseAddress = string.Empty;
private string srvDirName = string.Empty;
private string srvScriptName = string.Empty;
private Uri srvAddressScriptURI = null;

public delegate void DelegateActionDone(object dataFirst);
private System.Collections.Generic.Dictionary<string, string> valuesOut = new System.Collections.Generic.Dictionary<string, string>();
//----------------------------------------------------------------------------------
public void ValuesOutClear() { valuesOut.Clear(); }
public void ValuesOutSet(string key, string value)
{
	valuesOut[key] = value;
}
//----------------------------------------------------------------------------------
public HttpWebServerPOST() { }
public HttpWebServerPOST(string baseAddress, string dirName, string scriptName)
{
srvBaseAddress = baseAddress;
srvDirName = dirName;
srvScriptName = scriptName;
// The parts are joined with Path.Combine and must form an absolute Uri, or the constructor throws
// UriFormatException; the parameterless constructor leaves this null, so Action needs the
// three-argument constructor.
srvAddressScriptURI = new Uri(Path.Combine(srvBaseAddress, srvDirName, srvScriptName), UriKind.Absolute);
}
//----------------------------------------------------------------------------------
public void Action(EnumDataType dataType, DelegateActionDone delegateOnResponseDone, bool wait = false)
{
StringBuilder sb = new StringBuilder();
foreach(var vo in valuesOut)
	sb.AppendFormat("{0}={1}&", vo.Key, HttpUtility.UrlEncode(vo.Value));
var webRequest = (HttpWebRequest) WebRequest.Create(srvAddressScriptURI);
webRequest.Method = "POST";
webRequest.ContentType = "application/x-www-form-urlencoded";
webRequest.BeginGetRequestStream((asyncResultStream) =>
	{
	var requestLocal = asyncResultStream.AsyncState as HttpWebRequest;
	Stream postStream = requestLocal.EndGetRequestStream(asyncResultStream);
	StreamWriter writer = new StreamWriter(postStream);
	writer.Write(sb.ToString());	
	writer.Flush();
	writer.Close();
	//
	requestLocal.BeginGetResponse((asyncResultResponse) =>
		{
		// Any failure while getting or reading the response calls the callback with null instead;
		// the callback runs on the response thread with no dispatcher switch.
		try 
			{
			var request = asyncResultResponse.AsyncState as HttpWebRequest;
			var response = (HttpWebResponse) request.EndGetResponse(asyncResultResponse);
			Stream responseStream = response.GetResponseStream();
			object data = null;
			switch(dataType)
				{
				case EnumDataType.Text:
					using(var reader = new StreamReader(responseStream))
						data = reader.ReadToEnd();
					break;
				case EnumDataType.Binary:
					using(var reader = new MemoryStream())
						{ responseStream.CopyTo(reader); data = reader.ToArray(); }
					break;
				}
			if(delegateOnResponseDone != null)
				delegateOnResponseDone(data);
			} 
		catch
			{
			if(delegateOnResponseDone != null)
				delegateOnResponseDone(null);
			}
		}, requestLocal);
	}, webRequest);
}
//----------------------------------------------------------------------------------
public string GetTotalStringPathAndFileName(string path, string name)
{
// Joins base, folder, path and name the same way the script address is joined, so file addresses
// line up with it.
return Path.Combine(srvBaseAddress, srvDirName, path, name);
}
public Uri GetTotalUriPathAndFileName(string path, string name)
{
// Throws UriFormatException when the joined text is not an absolute URI.
return new Uri(GetTotalStringPathAndFileName(path, name), UriKind.Absolute);
}
//----------------------------------------------------------------------------------
}
}
