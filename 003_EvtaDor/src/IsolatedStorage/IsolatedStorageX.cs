/*
 * Saves and loads text and XML-serialized objects in the per-user isolated storage, choosing
 * either the application store or the domain store from a location value. Every read and write
 * first checks IsEnabled, then joins the optional sub-directory onto the file name after making
 * sure that directory exists, and opens a fresh store for that single operation. Writes replace
 * any existing file and report failure by showing the exception text and returning false; reads
 * return null on any failure, including a missing file. DeleteFile and DirectoryCreateIfNotExists
 * act only for the two isolated-storage location values.
 */
using System;
using System.Windows;
using System.IO;
using System.IO.IsolatedStorage;

using EvtaDor.DirsAndFiles;

namespace EvtaDor.IsolatedStorage
{
  public class IsolatedStorageX
  {
    /// <summary>
    /// Writes data as the whole content of the file, creating or truncating it. Any location value
    /// other than IsolatedStorageApplication selects the domain store here. Returns false when
    /// storage is disabled or the write throws.
    /// </summary>
    public static bool StringToFile(SpecialDirs.EnumLocationType locationType, string fileDir, string fileName, string data)
    {
      if (!IsEnabled)
        return false;
      if (!String.IsNullOrEmpty(fileDir))
      {
        // The directory must exist before a stream is opened inside it; for example fileDir "cfg"
        // and fileName "a.txt" become the path of a.txt under cfg in the store.
        DirectoryCreateIfNotExists(locationType, fileDir);
        fileName = Path.Combine(fileDir, fileName);
      }
      using (IsolatedStorageFile userStore = (locationType == SpecialDirs.EnumLocationType.IsolatedStorageApplication) ? IsolatedStorageFile.GetUserStoreForApplication() : IsolatedStorageFile.GetUserStoreForDomain())
      {
        try
        {
          using (IsolatedStorageFileStream iso = new IsolatedStorageFileStream(fileName, FileMode.Create, userStore))
          {
            using (StreamWriter writer = new StreamWriter(iso))
            {
              writer.Write(data);
              writer.Flush();
              writer.Close();
            }
          } // write file
        }
        catch (Exception e)
        { MessageBox.Show(e.ToString()); return false; }
        return true;
      }//using( ...userStore )
    }

    /// <summary>
    /// Same flow as StringToFile, with t serialized to XML through the XmlSerialization helper
    /// instead of written as plain text.
    /// </summary>
    public static bool ClassToXmlFile<T>(SpecialDirs.EnumLocationType locationType, string fileDir, string fileName, T t) where T : class, new()
    {
      if (!IsEnabled) return false;
      if (!String.IsNullOrEmpty(fileDir))
      {
        DirectoryCreateIfNotExists(locationType, fileDir);
        fileName = Path.Combine(fileDir, fileName);
      }
      using (IsolatedStorageFile userStore = (locationType == SpecialDirs.EnumLocationType.IsolatedStorageApplication) ? IsolatedStorageFile.GetUserStoreForApplication() : IsolatedStorageFile.GetUserStoreForDomain())
      {
        try
        {
          using (IsolatedStorageFileStream iso = new IsolatedStorageFileStream(fileName, FileMode.Create, userStore))
          {
            Xml.XmlSerialization.ClassToXmlTextStream<T>(new StreamWriter(iso), t);
          } // write file
        }
        catch (Exception e)
        { MessageBox.Show(e.ToString()); return false; }
        return true;
      }//using( ...userStore )
    }

    /// <summary>
    /// Returns the whole file as a string, or null when storage is disabled, the file is missing or
    /// any step throws; the exception itself is discarded. It also creates fileDir when that
    /// directory is absent.
    /// </summary>
    public static string FileToString(SpecialDirs.EnumLocationType locationType, string fileDir, string fileName)
    {
      try
      {
        if (!IsEnabled)
          return null;
        if (!String.IsNullOrEmpty(fileDir))
        {
          DirectoryCreateIfNotExists(locationType, fileDir);
          fileName = Path.Combine(fileDir, fileName);
        }
        using (IsolatedStorageFile userStore = (locationType == SpecialDirs.EnumLocationType.IsolatedStorageApplication) ? IsolatedStorageFile.GetUserStoreForApplication() : IsolatedStorageFile.GetUserStoreForDomain())
        {
          // FileMode.Open throws for a missing file, which the outer catch turns into a null
          // result.
          using (IsolatedStorageFileStream iso = new IsolatedStorageFileStream(fileName, FileMode.Open, userStore))
          {
            using (StreamReader reader = new StreamReader(iso))
            {
              return reader.ReadToEnd();
            }
          }
        }
      }
      catch {}
      return null;
    }


    /// <summary>
    /// Loads a T from an XML file through the XmlSerialization helper, with the same
    /// null-on-failure rule as FileToString.
    /// </summary>
    public static T XmlFileToClass<T>(SpecialDirs.EnumLocationType locationType, string fileDir, string fileName, string infoText = null) where T : class, new()
    {
      try
      {
        if (!IsEnabled)
          return null;
        if (!String.IsNullOrEmpty(fileDir))
        {
          DirectoryCreateIfNotExists(locationType, fileDir);
          fileName = Path.Combine(fileDir, fileName);
        }
        using (IsolatedStorageFile userStore = (locationType == SpecialDirs.EnumLocationType.IsolatedStorageApplication) ? IsolatedStorageFile.GetUserStoreForApplication() : IsolatedStorageFile.GetUserStoreForDomain())
        {
          using (IsolatedStorageFileStream iso = new IsolatedStorageFileStream(fileName, FileMode.Open, userStore))
          {
            using (StreamReader reader = new StreamReader(iso))
            {
              return Xml.XmlSerialization.XmlTextStreamToClass<T>(reader);
            }
          }
        }
      }
      catch {}
      return null;
    }



    /// <summary>
    /// Reports whether isolated storage is available; when it is not, each read of this property
    /// shows a modal warning box, so a caller that checks it several times shows the box several
    /// times.
    /// </summary>
    public static bool IsEnabled
    {
      get
      {
        if (!IsolatedStorageFile.IsEnabled)
        {
          MessageBox.Show(
              "V prohlizeci neni pravdepodobne povolena polozka 'Ízolovane uloziste'.\nAplikace nemuze ulozit sve nastaveni",
              "!!! Chyba ulozeni konfigurace !!!", MessageBoxButton.OK);
          return false;
        }
        return true;
      }
    }


    /// <summary>
    /// A null or empty directory means the store root, which always exists, so nothing is done.
    /// Location values other than the two isolated-storage ones are ignored.
    /// </summary>
    public static void DirectoryCreateIfNotExists(SpecialDirs.EnumLocationType locationType, string directory)
    {
      if (string.IsNullOrEmpty(directory)) return; // create at Depth 0 .. allready exists
      switch (locationType)
      {
        // -----------
        case SpecialDirs.EnumLocationType.IsolatedStorageApplication:
          using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication())
          {
            if (!userStore.DirectoryExists(directory))
            {
              userStore.CreateDirectory(directory);
            }
          }
          break;
        // -----------
        case SpecialDirs.EnumLocationType.IsolatedStorageSite:
          using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForDomain())
          {
            if (!userStore.DirectoryExists(directory))
            {
              userStore.CreateDirectory(directory);
            }
          }
          break;
        // -----------
      }//switch

    }
    /// <summary>
    /// Deletes one file from the chosen store. It does not check IsEnabled and catches nothing, so
    /// errors from the store reach the caller.
    /// </summary>
    public static void DeleteFile(SpecialDirs.EnumLocationType locationType, string directory, string fileName)
    {
      if (!String.IsNullOrEmpty(directory))
      {
        fileName = Path.Combine(directory, fileName);
      }
      switch (locationType)
      {
        case EvtaDor.DirsAndFiles.SpecialDirs.EnumLocationType.IsolatedStorageApplication:
          using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication())
          {
            userStore.DeleteFile(fileName);
          }
          break;
        case EvtaDor.DirsAndFiles.SpecialDirs.EnumLocationType.IsolatedStorageSite:
          using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForDomain())
          {
            userStore.DeleteFile(fileName);
          }
          break;
      }
    }

  }
}
