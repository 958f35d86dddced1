/*
 * Reads, writes, appends, deletes and lists files either through a remote script reached by form
 * POST or directly in a local folder, chosen once at construction. Each public helper funnels into
 * Start. In server mode Start fills the inherited outgoing field set and sends it; in local mode
 * it does the file operation at once. Server replies are text that may end in a DoneOK( or
 * DoneERR( marker, which ExtractStatus splits off and maps to a status. Results reach callers
 * through callbacks carrying the caller's tag, and the Async region wraps these callbacks in
 * tasks.
 */
namespace EvtaDor.Server
{
using System;
using System.Text;
using System.IO;
using System.Web;
using System.Windows;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
//--------------------------------------------------------------------------------------
public class HttpServeDirAndFileUtils : HttpWebServerCommunication
{
/// <summary>
/// Names of the form fields sent to the server; each member's ToString() is the field key, e.g.
/// Directory becomes the key "Directory".
/// </summary>
public enum EnumActionParams : int
	{
	Password, 
	Directory,
	Action,
	FileName,
	Data,
	OtherParams,
	DataType
	};

/// <summary>
/// Sent as the Action field by name, e.g. "FileDataAppend"; the local branch of Start has a case
/// for every member except None.
/// </summary>
public enum EnumServerAction : int
	{
	None,
	GetDateTime,
	ListOfFiles,
	FileCreate,
	FileDataStore,
	FileDataAppend,
	FileDataLoad,
	ListOfDirectories,
	FileDelete
	};
/// <summary>
/// Bit values, tested with a mask in the local store branch; there only TimeFile changes behaviour,
/// by prefixing the stored file name with a timestamp.
/// </summary>
public enum EnumOtherParams : int 
	{
	None = 0,
	Default = 1,
	TimeFile = 2,
	TimeItem = 4
	};
public enum EnumStatus : int
	{
	None = 0,
	OK = 1,
	Failed = 2,
	Error = 4
	};
public enum EnumStorageLocation : int
	{
	ServerFiles,
	LocalFiles
	}
//-------------------------------------------------------------
private EnumStorageLocation storageLocation = EnumStorageLocation.ServerFiles;
/// <summary>
/// Root folder for LocalFiles mode; every local path is built as Path.Combine(localDirectory, path,
/// name).
/// </summary>
private string localDirectory = string.Empty;
//-------------------------------------------------------------
//-------------------------------------------------------------
public HttpServeDirAndFileUtils(EnumStorageLocation location, string baseAddress)
{
// The meaning of baseAddress depends on the location: in server mode it must form an absolute Uri
// or the ServerAddress setter throws, and in local mode it is the root folder.
storageLocation = location;
//
switch(storageLocation)
	{
	case EnumStorageLocation.ServerFiles:
		ServerAddress = baseAddress;
		break;
	case EnumStorageLocation.LocalFiles:
		localDirectory = baseAddress;
		break;
	}
}

/// <summary>
/// When non-blank, sent with every server request as the Password field; local mode does not use
/// it.
/// </summary>
public string Pass
{
get; set;
}
//-------------------------------------------------------------
public delegate void DoneVoid(EnumStatus status, object tagOut);
/// <summary>
/// Callback shapes used by the helpers; tagOut hands back the tag the caller passed in, so one
/// callback can serve several requests.
/// </summary>
public delegate void DoneObject(EnumStatus status, object dataOut, object tagOut);
public delegate void DoneString(EnumStatus status, string dataOut, object tagOut);
public delegate void DoneStringArray(EnumStatus status, string[] dataOut, object tagOut);
public delegate void DoneBinary(EnumStatus status, byte[] dataOut, object tagOut);
public delegate void DoneParam<T>(EnumStatus status, T dataOut, object tagOut); 

//-------------------------------------------------------------
public void GetFiles(string path, DoneStringArray done, string pattern = "*.*", object tag = null)
{
GetFilesOrDirectories(false, path, pattern, done, tag);
}
//-------------------------------------------------------------
public void GetDirectories(string path, DoneStringArray done, string pattern = "*", object tag = null)
{
GetFilesOrDirectories(true, path, pattern, done, tag);
}
//-------------------------------------------------------------
private void GetFilesOrDirectories(bool directories, string path, string pattern, DoneStringArray done = null, object tag = null)
{
Start(
	directories ? EnumServerAction.ListOfDirectories : EnumServerAction.ListOfFiles,
	EnumDataType.Text, 
	path,
	pattern,
	null,
	tag,
	(data, tagOut) =>
		{
		// Start replaces the server text with an array only when the reply was OK and non-empty,
		// and local mode gives null for an empty folder, so both an error and an empty folder end
		// up here as Failed.
		EnumStatus status = EnumStatus.OK;
		string[] dataOut = null;
		if(data != null && data is string[])
			{
			dataOut = (string[]) data;
			if(dataOut.Length == 0)
				status = EnumStatus.Failed;
			}
		else
			status = EnumStatus.Failed;
		//
		if(done != null)
			done(status, dataOut, tagOut);
		}
	);
}
//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
public void FileLoadAsBinary(string path, string name, DoneBinary done, object tag = null)
{
Start(
	EnumServerAction.FileDataLoad,
	EnumDataType.Binary,
	path, 
	name,
	null,
	tag,
	(dataTemp, tagOut) =>
		{
		EnumStatus status = EnumStatus.OK;
		// Binary replies are raw bytes with no marker check; a failed server request arrives here
		// as null.
		byte[] dataOut = (byte[]) dataTemp;
		//
		if(done != null)
			done(status, dataOut, tagOut);
		}
	);
}
//-------------------------------------------------------------
public void FileStoreAsBinary(string path, string name, byte[] data, DoneBinary done, object tag = null, bool apend = false, EnumOtherParams paramsOthers = EnumOtherParams.None)
{
// The bytes travel as Base64 in the Data field, marked by DataType=Binary; the reply is a status.
Start(
	apend ? EnumServerAction.FileDataAppend : EnumServerAction.FileDataStore,
	EnumDataType.Binary,
	path, 
	name,
	Convert.ToBase64String(data),
	tag,
	(dataOut, tagOut) =>
		{
		EnumStatus status = EnumStatus.OK;
		// The reply was read as bytes because dataType is Binary, so it is decoded as UTF-8 before
		// the marker check; done receives the bytes that were sent, not the reply.
		string temp = dataOut is byte[] ? Encoding.UTF8.GetString((byte[]) dataOut) : null;
		ExtractStatus(ref temp, ref status);
		if(done != null)
			done(status, data, tagOut);
		},
	paramsOthers
	);
}
//-------------------------------------------------------------
public void FileLoadAsText(string path, string name, DoneString done, object tag = null)
{
Start(
	EnumServerAction.FileDataLoad,
	EnumDataType.Text,
	path, 
	name,
	null,
	tag,
	(dataTemp, tagOut) =>
		{
		EnumStatus status = EnumStatus.OK;
		string dataOut = (string) dataTemp;
		// Example: "abc\r\nDoneOK(" leaves "abc\r\n" with status OK; a blank remainder is passed
		// on as null.
		ExtractStatus(ref dataOut, ref status);
		if(done != null)
			done(status, string.IsNullOrWhiteSpace(dataOut) ? null : dataOut, tagOut);
		}
	);
}
//-------------------------------------------------------------
public void FilesLoadAsText(string[] filesPathsNames, DoneString done = null, DoneVoid doneAll = null)
{ 
// Shared countdown of outstanding loads; each callback decrements it atomically because replies
// may arrive on different threads, and the one that reaches zero fires doneAll once. With an empty
// array no load starts and doneAll is not called.
int itemsTotalToDo = filesPathsNames.Length; //toDown
for(int fi = 0; fi < filesPathsNames.Length; fi++)
	{
	// Each entry is split at its last '/' into path and name; the loop index is the tag, so done's
	// tagOut tells which entry a reply belongs to, since replies may come back in any order.
	FileLoadAsText(
		GetFilePath(filesPathsNames[fi]), 
		GetFileName(filesPathsNames[fi]), 
		(statusOut, dataOut, tagOut) =>
			{
			if(done != null)
				done(statusOut, dataOut, tagOut);
			//
			int itemTotalAfterOne = System.Threading.Interlocked.Decrement(ref itemsTotalToDo);
			//
			if(itemTotalAfterOne == 0)
				{
				if(doneAll != null)
					doneAll(EnumStatus.OK, null);
				}
			}
		, fi
		);
	}
}
//-------------------------------------------------------------
public void FileStoreAsText(string path, string name, string data, DoneVoid done = null, object tag = null, bool apend = false, EnumOtherParams paramsOthers = EnumOtherParams.None)
{
Start(
	apend ? EnumServerAction.FileDataAppend : EnumServerAction.FileDataStore,
	EnumDataType.Text,
	path, 
	name,
	data,
	tag,
	(dataOut, tagOut) =>
		{
		EnumStatus status = EnumStatus.OK;
		// Local stores reply with null, which ExtractStatus leaves as OK because it returns before
		// touching the text.
		string temp = (string) dataOut;
		ExtractStatus(ref temp, ref status);
		if(done != null)
			done(status, tagOut);
		},
	paramsOthers
	);
}
//-------------------------------------------------------------
public void FileLoadAsXmlToObject<T>(string path, string name, DoneParam<T> done, object tag = null) where T : class, new()
{
FileLoadAsText(path, name, (statusTemp, dataTemp, tagTemp) =>
	{
	T outObject = default(T);
	if(statusTemp == EnumStatus.OK)
		{
		try
			{
			// Every backslash is removed before deserializing; a parse failure gives Failed and a
			// null object, and a non-OK load skips parsing and also gives null.
			dataTemp = new StringBuilder(dataTemp).Replace("\\", "").ToString();
			outObject = EvtaDor.Xml.XmlSerialization.XmlStringToClass<T>(dataTemp);
			}
		catch
			{
			outObject = default(T);
			statusTemp = EnumStatus.Failed;
			}
		}
	//
	if(done != null)
		done(statusTemp, outObject, tagTemp);
	}, tag);
}
//-------------------------------------------------------------
public void FilesLoadAsXmlToObject<T>(string path, string[] names, DoneParam<T> done = null, DoneVoid doneAll = null) where T : class, new()
{
// Same countdown as FilesLoadAsText, with the index into names as each callback's tag.
int itemsTotalToDo = names.Length; //toDown
for(int fi = 0; fi < names.Length; fi++)
	{
	FileLoadAsXmlToObject<T>(
		path,  
		names[fi], 
		(statusOut, dataOut, tagOut) =>
			{
			if(done != null)
				done(statusOut, dataOut, tagOut);
			//
			int itemTotalAfterOne = System.Threading.Interlocked.Decrement(ref itemsTotalToDo);
			//
			if(itemTotalAfterOne == 0)
				{
				if(doneAll != null)
					doneAll(EnumStatus.OK, null);
				}
			}
		, fi
		);
	}
}
//-------------------------------------------------------------
public void FileStoreAsXmlToObject<T>(string path, string name, T t, DoneVoid done, object tag = null, bool apend = false, EnumOtherParams paramsOthers = EnumOtherParams.None) where T : class, new()
{
// Serialized with the Mini option and then stored as ordinary text, so append and TimeFile behave
// as they do for FileStoreAsText.
string data = EvtaDor.Xml.XmlSerialization.ClassToXmlString(t, EvtaDor.Xml.XmlSerialization.EnumParams.Mini);
FileStoreAsText(path, name, data, (statusTemp, tagTemp) =>
	{
	if(done != null)
		done(statusTemp, tagTemp);
	},
	tag,
	apend,
	paramsOthers
	);
}
//-------------------------------------------------------------
public void FileDelete(string path, string name, DoneVoid done = null, object tag = null)
{
Start(
	EnumServerAction.FileDelete,
	EnumDataType.Text,
	path, 
	name,
	null,
	tag,
	(data, tagOut) =>
		{
		EnumStatus status = EnumStatus.OK;
		string temp = (string) data;
		ExtractStatus(ref temp, ref status);
		if(done != null)
			done(status, tagOut);
		}
	);
}
//-------------------------------------------------------------
public void ExtractStatus(ref string data, ref EnumStatus status)
{
// Status starts at OK, so text with neither marker comes back unchanged as OK; in LocalFiles mode
// there are no markers and nothing is checked.
status = EnumStatus.OK;
//
if(storageLocation == EnumStorageLocation.LocalFiles)
	return;
//
try {
	// The last DoneOK( wins; DoneERR( is only searched for when no DoneOK( exists. A null data
	// throws here and lands in the catch as Failed.
	int i = data.LastIndexOf("DoneOK("); if(i < 0) i = data.LastIndexOf("DoneERR(");
	if(i >= 0)
		{
		// Example: "a.txt\nDoneERR(x)" gives i = 6, data "a.txt\n" and status Failed; a marker at
		// position 0 leaves data null.
		string t = data.Substring(i).Trim(new char[] { '\n', '\r' });
		if(i > 0)
			data = data.Substring(0, i);
		else
			data = null;
		if(t.StartsWith("DoneOK("))
			status = EnumStatus.OK;
		if(t.StartsWith("DoneERR("))
			status = EnumStatus.Failed;
		}
	}
catch
	{
	status = EnumStatus.Failed;
	}

}
//-------------------------------------------------------------
public void Start(
	EnumServerAction action, 
	EnumDataType dataType,
	string path = null,
	string name = null,
	string data = null,
	object tag = null,
	EvtaDor.Delegates.DelegatesUniversal.DelegateUniversalObjectObjectToVoid delegateOnResponseDoneObject = null,
	EnumOtherParams otherParams = EnumOtherParams.None
	)
{
// Server mode is asynchronous and the callback runs when the reply arrives; local mode does the
// file work before Start returns and lets file-system exceptions reach the caller instead of the
// callback.
switch(storageLocation)
	{
	case EnumStorageLocation.ServerFiles:
		// The outgoing fields live in the base class and are shared by all requests on this
		// instance, so they are cleared and refilled on each call; the base Start copies them into
		// the request body before it returns.
		ValuesOutClear();
		if(!string.IsNullOrWhiteSpace(Pass))
			ValuesOutSet(EnumActionParams.Password.ToString(), Pass);
		if(action != EnumServerAction.None)
			ValuesOutSet(EnumActionParams.Action.ToString(), action.ToString());
		if(!string.IsNullOrWhiteSpace(path))
			ValuesOutSet(EnumActionParams.Directory.ToString(), path);
		if(!string.IsNullOrWhiteSpace(name))
			ValuesOutSet(EnumActionParams.FileName.ToString(), name);
		if(!string.IsNullOrWhiteSpace(data))
			ValuesOutSet(EnumActionParams.Data.ToString(), data);
		if(otherParams != EnumOtherParams.None)
			ValuesOutSet(EnumActionParams.OtherParams.ToString(), otherParams.ToString());
		// Text is the server's default, so DataType is only sent for Binary.
		if(dataType == EnumDataType.Binary)
			ValuesOutSet(EnumActionParams.DataType.ToString(), dataType.ToString());
		Start(dataType, (dataOut, tagOut) => 
			{
			if(delegateOnResponseDoneObject == null)
				return;
			// File and directory lists are split into a string array here.
			if(action == EnumServerAction.ListOfFiles || action == EnumServerAction.ListOfDirectories)
				{
				// Example: "a.txt\r\nb.txt\r\nDoneOK(" becomes ["a.txt","b.txt"]; on a non-OK
				// status or empty remainder dataOut stays the raw reply (or null), which
				// GetFilesOrDirectories then reports as Failed.
				EnumStatus statusTemp = EnumStatus.None;
				string dataTemp = (string) dataOut;
				ExtractStatus(ref dataTemp, ref statusTemp);
				if(statusTemp == EnumStatus.OK && dataTemp != null && dataTemp.Length > 0)
					{
					try {
						dataOut = dataTemp
							.Split(new char[] { '\n' })
							.Select(item => item.TrimEnd(new char[] { '\r', '\n' }))
							.Where(item => !string.IsNullOrWhiteSpace(item))
							.ToArray();
						}
						catch
						{
						statusTemp = EnumStatus.Error;
						}
					}
				}
			//
			delegateOnResponseDoneObject(dataOut, tagOut);
			}, 
			false, tag);
		break;
	case EnumStorageLocation.LocalFiles:
		// Only None has no case below, so for it nothing happens and the callback never runs.
		switch(action)
			{
			case EnumServerAction.FileDataLoad:
				{
				object dataOut = null;
				switch(dataType)
					{
					case EnumDataType.Text:
						dataOut = File.ReadAllText(Path.Combine(localDirectory, path, name));
						break;
					case EnumDataType.Binary:
						dataOut = File.ReadAllBytes(Path.Combine(localDirectory, path, name));
						break;
}
				//
				if(delegateOnResponseDoneObject != null)
					{
					// With EventOnUIDispatcher set, the callback is queued on the WPF application
					// dispatcher instead of running on the caller's thread; each local case makes
					// the same choice.
					if(!EventOnUIDispatcher)
						delegateOnResponseDoneObject(dataOut, tag);
					else
						Application.Current.Dispatcher.BeginInvoke(new Action(() => { delegateOnResponseDoneObject(dataOut, tag); }));
					}
				}
				break;
			case EnumServerAction.GetDateTime:
			case EnumServerAction.FileCreate:
			case EnumServerAction.FileDelete:
				{
				object dataOut = null;
				// Only GetDateTime produces data, the local clock formatted by TimeUtil01; create
				// and delete reply with null.
				if(action == EnumServerAction.GetDateTime)
					dataOut = EvtaDor.Time.TimeUtil01.DateTimeToString(DateTime.Now, EvtaDor.Time.TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSs, EvtaDor.Time.TimeUtil01.EnumDateTimeLang.Universal);
				if(action == EnumServerAction.FileCreate)
					File.Create(Path.Combine(localDirectory, path, name)).Dispose();
				if(action == EnumServerAction.FileDelete)
					File.Delete(Path.Combine(localDirectory, path, name));
				//
				if(delegateOnResponseDoneObject != null)
					{
					if(!EventOnUIDispatcher)
						delegateOnResponseDoneObject(dataOut, tag);
					else
						Application.Current.Dispatcher.BeginInvoke(new Action(() => { delegateOnResponseDoneObject(dataOut, tag); }));
					}
				}
				break;
			case EnumServerAction.FileDataStore:
			case EnumServerAction.FileDataAppend:
				{
				// The target folder is created on demand, so a store into a new subfolder
				// succeeds.
				if(!Directory.Exists(Path.Combine(localDirectory, path)))
					Directory.CreateDirectory(Path.Combine(localDirectory, path));
				// The stored name becomes "[" + current timestamp + "] " + name, so the file name
				// carries the time of the write.
				if((otherParams & EnumOtherParams.TimeFile) == EnumOtherParams.TimeFile)
					name = "[" + EvtaDor.Time.TimeUtil01.DateTimeToString(DateTime.Now, EvtaDor.Time.TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSs, EvtaDor.Time.TimeUtil01.EnumDateTimeLang.Universal) + "] " + name;
				switch(dataType)
					{
					case EnumDataType.Text:
						// Append adds to the end of the file, Store replaces it.
						if(action == EnumServerAction.FileDataAppend)
							File.AppendAllText(Path.Combine(localDirectory, path, name), data);
						else
							File.WriteAllText(Path.Combine(localDirectory, path, name), data);
						break;
					case EnumDataType.Binary:
						// Binary data arrives Base64-encoded from FileStoreAsBinary, the same form
						// the server receives, and is decoded here before writing.
						if(action == EnumServerAction.FileDataAppend)
							File.AppendAllBytes(Path.Combine(localDirectory, path, name), Convert.FromBase64String(data));
						else
							File.WriteAllBytes(Path.Combine(localDirectory, path, name), Convert.FromBase64String(data));
						break;
					}    
				//
				if(delegateOnResponseDoneObject != null)
					{
					// Stores reply with null, which the text and binary store helpers treat as OK.
					if(!EventOnUIDispatcher)
						delegateOnResponseDoneObject(null, tag);
					else
						Application.Current.Dispatcher.BeginInvoke(new Action(() => { delegateOnResponseDoneObject(null, tag); }));
					}
				}
				break;
			case EnumServerAction.ListOfFiles:
			case EnumServerAction.ListOfDirectories:
				{
				List<string> items = null;
				IEnumerable<string> searcRes = null;

				if(action == EnumServerAction.ListOfFiles)
					searcRes = Directory.EnumerateFiles(Path.Combine(localDirectory, path));
				if(action == EnumServerAction.ListOfDirectories)
					searcRes = Directory.EnumerateDirectories(Path.Combine(localDirectory, path));

				foreach(var file in searcRes)
					{
					if(items == null)
						items = new List<string>();
					// Only bare names are returned, not full paths; an empty folder leaves items
					// null, so dataOut stays null.
					items.Add(Path.GetFileName(file));
					}
				string[] dataOut = null;
				if(items != null && items.Count > 0)
					dataOut = items.ToArray();
				//
				if(delegateOnResponseDoneObject != null)
					{
					if(!EventOnUIDispatcher)
						delegateOnResponseDoneObject(dataOut, tag);
					else
						Application.Current.Dispatcher.BeginInvoke(new Action(() => { delegateOnResponseDoneObject(dataOut, tag); }));
					}
				}
				break;
			}
		break;
	}
}
//-------------------------------------------------------------
private string GetFilePath(string filePathName)
{
// Paths use '/' separators; a name with no '/' gives an empty path and the whole text as the name.
int index = filePathName.LastIndexOf('/');
// Example: "logs/day/a.txt" has its last '/' at index 8, giving path "logs/day"; GetFileName below
// gives "a.txt".
return index >= 0 ? filePathName.Substring(0, index) : string.Empty;
}
private string GetFileName(string filePathName)
{
int index = filePathName.LastIndexOf('/');
return index >= 0 ? filePathName.Substring(index + 1) : filePathName;
}
//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
#region Async

//  1
public Task<string> GetString(EnumServerAction action)
{
// Each async method completes a TaskCompletionSource from the callback, so the task finishes when
// the server replies or, in local mode, before Start returns.
TaskCompletionSource<string> task = new TaskCompletionSource<string>();
Start(
	action,
	EnumDataType.Text,
	null,
	null,
	null,
	null,
	(outObject, obj) =>
		{
		try {
			// Non-text results such as a list's string array fail the cast and complete the task
			// with null instead of faulting it.
			task.SetResult((string) outObject);
			} 
		catch
			{
			task.SetResult(null);
			}
		}
	);
return task.Task;
}

//  2
public Task<T> GetFileToClass<T>(string path, string name) where T : class, new()
{
TaskCompletionSource<T> task = new TaskCompletionSource<T>();
FileLoadAsXmlToObject<T>(path, name, (statusOut, dataOut, tagOut) =>
	{
	// The status is dropped; a failed load or parse completes with null.
	task.SetResult(dataOut);
	}
	);
return task.Task;
}

//  3
public Task<byte[]> GetFileAsBinary(string path, string name)
{
TaskCompletionSource<byte[]> task = new TaskCompletionSource<byte[]>();
Start(
	EnumServerAction.FileDataLoad,
	EnumDataType.Binary,
	path, 
	name,
	null,
	null,
	(dataTemp, tagOut) =>
		{
		EnumStatus status = EnumStatus.OK;
		// Bytes pass through with no marker check; a failed server request completes with null.
		byte[] dataOut = (byte[]) dataTemp;
		task.SetResult(dataOut);
		}
	);
return task.Task;
}

//  4
public Task<string> GetFileToString(string path, string name)
{
TaskCompletionSource<string> task = new TaskCompletionSource<string>();
Start(
	EnumServerAction.FileDataLoad,
	EnumDataType.Text,
	path, 
	name,
	null,
	null,
	(dataTemp, tagOut) =>
		{
		EnumStatus status = EnumStatus.OK;
		string dataOut = (string) dataTemp;
		// Same marker stripping as FileLoadAsText; a blank remainder completes as null.
		ExtractStatus(ref dataOut, ref status);
		task.SetResult(
			string.IsNullOrWhiteSpace(dataOut) ? null : dataOut
			);
		}
	);
return task.Task;
}

//  5
public async Task<string[]> GetFilesToStrings(string[] files)
{
var tasks = new List<Task<string>>();
foreach(var file in files)
	tasks.Add(GetFileToString(GetFilePath(file), GetFileName(file)));
// Task.WhenAll keeps input order, so result i belongs to files[i] even though the loads run
// concurrently.
var filesTostrings = await Task.WhenAll(tasks);
return filesTostrings;
}

#endregion
//-------------------------------------------------------------
//-------------------------------------------------------------
}
}
