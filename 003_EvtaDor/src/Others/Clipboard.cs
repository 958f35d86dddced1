/*
 * Puts one file path on the system clipboard as a file-drop list; the copy flag keeps the data
 * there after the application exits.
 */
using System.Windows;


namespace EvtaDor.Others
{
  public class Clipboard
  {
    public static void StoreFile(string filePathName)
    {
      DataObject dataObject = new DataObject();
      string[] paths = { filePathName };
      dataObject.SetData(DataFormats.FileDrop, paths, true);
      System.Windows.Clipboard.SetDataObject(dataObject, true);

    }

  }
}
