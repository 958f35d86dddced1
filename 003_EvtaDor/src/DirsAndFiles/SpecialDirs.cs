/*
 * Maps a location type to a folder path. The three exe-based types share the application base
 * directory, and three map to the user data, all-users data and documents special folders. Every
 * other type, including InPath and the isolated stores, gives an empty string.
 */
using System;

namespace EvtaDor.DirsAndFiles
{
  public class SpecialDirs
  {
    /// <summary>
    /// Where a file lies. InPath means a path given beside it; the isolated stores are not folders
    /// and give no directory.
    /// </summary>
    public enum EnumLocationType
    {
      None,
      InPath,
      LocationExe,
      StartUpExe,
      appRootExt,
      ActualUserApplicationData,
      AllUsersApplicationData,
      Documents,
      IsolatedStorageApplication,
      IsolatedStorageSite
    }

    public static string GetDirectory(EnumLocationType locationType)
    {
      switch (locationType)
      {
        case EnumLocationType.LocationExe:
        case EnumLocationType.StartUpExe:
        case EnumLocationType.appRootExt:
          return AppDomain.CurrentDomain.BaseDirectory;
        case EnumLocationType.ActualUserApplicationData:
          return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        case EnumLocationType.AllUsersApplicationData:
          return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        case EnumLocationType.Documents:
          return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        // An empty string rather than null is returned, so Path.Combine with it gives the other
        // path unchanged.
        default:
          return string.Empty;
      }
    }
  }
}
