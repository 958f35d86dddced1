/*
 * Opens the given file in Notepad as a separate process.
 */
using System.Diagnostics;



namespace EvtaDor.DirsAndFiles
{
  public class Files
  {
    public static void ShowFileInNotePad(string filePathName)
    {
      Process.Start("notepad.exe", filePathName);
    }
  }
}
