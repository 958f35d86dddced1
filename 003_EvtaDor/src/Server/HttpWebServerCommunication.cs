/*
 * Sends an HTTP POST with form-encoded fields to one absolute address and hands the reply, read as
 * text or as bytes, to a callback. Callers fill the field set with ValuesOutClear and ValuesOutSet
 * before each Start. Start copies the fields into the body before going asynchronous, so refilling
 * them for the next request does not alter one already started.
 */
namespace EvtaDor.Server
{
using System;
using System.Text;
using System.IO;
using System.Web;
using System.Net;
using System.Windows;
using System.Collections.Generic;
public class HttpWebServerCommunication
{
//----------------------------------------------------------------------------------
private Uri serverAddress = null;
/// <summary>
/// Keyed by field name, so setting a key again replaces its value.
/// </summary>
private Dictionary<string, string> valuesOut = new Dictionary<string, string>();
//----------------------------------------------------------------------------------
public string ServerAddress {  set { serverAddress = new Uri(value, UriKind.Absolute); } } 
public void ValuesOutClear() { valuesOut.Clear(); }
public void ValuesOutSet(string key, string value)
{
	valuesOut[key] = value;
}
public bool EventOnUIDispatcher
{
get; set;
}
//------------------------------------
public void Start(
	EnumDataType dataType,
	EvtaDor.Delegates.DelegatesUniversal.DelegateUniversalObjectObjectToVoid delegateOnResponseDone,
	bool wait = false,
	object tag = null
	)
{
StringBuilder sb = new StringBuilder();
foreach(var vo in valuesOut)
	sb.AppendFormat("{0}={1}&", vo.Key, Uri.EscapeDataString(vo.Value));
var webRequest = (HttpWebRequest) WebRequest.Create(serverAddress);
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
		object data = null;
		// A server that cannot be reached or answers with an HTTP error status gives a null result.
		try
			{
		var request = asyncResultResponse.AsyncState as HttpWebRequest;
		var response = (HttpWebResponse) request.EndGetResponse(asyncResultResponse);
		Stream responseStream = response.GetResponseStream();
		switch(dataType)
			{
			case EnumDataType.Text:
				using(var reader = new System.IO.StreamReader(responseStream))
				data = reader.ReadToEnd();
				break;
			case EnumDataType.Binary:
				using(var reader = new System.IO.MemoryStream())
				{ responseStream.CopyTo(reader); data = reader.ToArray(); }
				break;
			}
			}
		catch
			{
			data = null;
			}
		if(delegateOnResponseDone != null)
			{
			// The callback runs on the response thread, or is queued on the WPF dispatcher when
			// EventOnUIDispatcher is set.
			if(!EventOnUIDispatcher)
				delegateOnResponseDone(data, tag);
			else
				Application.Current.Dispatcher.BeginInvoke(new Action(()=>{ delegateOnResponseDone(data, tag); }));
			}
		}, requestLocal);
	}, webRequest);
}
}
}
