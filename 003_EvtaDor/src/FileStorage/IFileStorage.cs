/*
 * Defines an asynchronous storage contract for creating, listing, loading, storing and deleting
 * files and directories addressed by a path and name, in binary, text or XML-class form. The file
 * also holds the enums used for request parameters, server actions and statuses. Store calls take
 * an append flag and EnumOtherParams flags, both of which default to off.
 */
using System;
using System.Threading.Tasks;

namespace EvtaDor.FileStorage
{
    public enum EnumActionParams
    {
        Password = 0,
        Action = 1,
        Directory = 2,
        FileName = 3,
        Data = 4,
        OtherParams = 5,
        DataType = 6,
    }

    /// <summary>
    /// The values are powers of two, so TimeFile | TimeItem gives 0x06 and can be passed as one
    /// argument.
    /// </summary>
    public enum EnumOtherParams
    {
        None = 0x00,
        Default = 0x01,
        TimeFile = 0x02,
        TimeItem = 0x04,
    }

    public enum EnumServerAction
    {
        None = 0,
        GetDateTime = 1,
        ListOfFiles = 2,
        FileCreate = 3,
        FileDataStore = 4,
        FileDataAppend = 5,
        FileDataLoad = 6,
        ListOfDirectories = 7,
        FileDelete = 8,
        Request = 9,
    }

    /// <summary>
    /// These are also powers of two, so a status can combine flags, for example Failed | Error =
    /// 0x06.
    /// </summary>
    public enum EnumStatus
    {
        None = 0x00,
        OK = 0x01,
        Failed = 0x02,
        Error = 0x04,
    }

    public interface IFileStorage
    {
        Task<string> ActionSpecial(EnumServerAction action);
        string GetDirFilePath(string path, string name = null);
        Task<string[]> GetDirNames(string path, string filter);
        Task<string[]> GetFileNames(string path, string filter);
        Task<byte[]> LoadFileAsBinary(string path, string name);
        Task<byte[][]> LoadFilesAsBinary(string path, string[] name);
        Task<string> LoadFileAsText(string path, string name);
        Task<string[]> LoadFilesAsText(string[] files);
        /// <summary>
        /// T must be a reference type with a parameterless constructor.
        /// </summary>
        Task<T> LoadFileAsXmlClass<T>(string path, string name) where T : class, new();
        Task StoreFileAsBinary(string path, string name, byte[] data, bool apend = false, EnumOtherParams parms = EnumOtherParams.None);
        Task StoreFileAsText(string path, string name, string data, bool apend = false, EnumOtherParams parms = EnumOtherParams.None);
        Task StoreFileAsXmlClass<T>(string path, string name, T data, bool apend = false, EnumOtherParams parms = EnumOtherParams.None) where T : class, new();
        Task CreateDir(string path, string name);
        Task DeleteFile(string path, string name);
        Task DeleteDir(string path);
        Task<string> RequestData(string data);
        string GetTotalStringPathAndFileName(string path, string name);
        Uri GetTotalUriPathAndFileName(string path, string name);
    }
}
