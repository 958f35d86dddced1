/*
 * Writes text lines to log files on disk, one instance per log, with all file handling under a
 * private lock. Start fixes the target folder and resets the counters and must run before Write
 * does anything; Stop closes the open file. Write builds a file name on demand from FileName,
 * FileExt and the Params flags, appends the line, and clears the name after ItemsInSingleFile
 * lines so the next Write starts a new numbered file.
 */
using System;
using System.IO;
using EvtaDor.Time;

namespace EvtaDor.Logs
{
  public class LogType01
  {
    public string DirName { get; set; }
    public string FileName { get; set; }
    public string FileExt { get; set; }
    public EnumParams Params { get; set; }
    public int ItemsInSingleFile { get; set; }
    /// <summary>
    /// Counts down the lines still allowed in the current file.
    /// </summary>
    private int itemsInSingleFileTemp = 0;
    public int ItemsForTimeMark { get; set; }
    /// <summary>
    /// Counts down to the next time-stamp line; its value 0 after Start puts a stamp before the
    /// first line.
    /// </summary>
    private int itemsForTimeMarkTemp = 0;
    public bool IsActive { get; protected set; }

    // stav klasy
    private string dirName = string.Empty;
    private string fileName = string.Empty;
    private int fileNumber = 0;
    [Flags]
    public enum EnumParams
    {
      None = 0,
      TimeDir = 1,         // Dir contain actual Time
      TimeFilePred = 2,    // FileName has actual Time in front
      TimeFilePost = 4,    // FileName has actual Time behind
      SingleWrite = 8,     // File is opened and closed for every write
    }

    /// <summary>
    /// With TimeDir the folder gets a time-stamped sub-folder, so each Start logs into a new
    /// folder. Clearing fileName and fileNumber means the next Write opens file number 0 again,
    /// which appends if that file already exists.
    /// </summary>
    public void Start()
    {
      lock (locObject)
      {
        dirName = DirName;
        if ((Params & EnumParams.TimeDir) != 0)
        {
          dirName = Path.Combine(dirName, TimeUtil01.DateTimeToString(DateTime.Now, TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSsLLL, TimeUtil01.EnumDateTimeLang.Universal));
        }
        if (!Directory.Exists(dirName)) { Directory.CreateDirectory(dirName); }
        if (sw != null) sw.Close();
        sw = null;
        fileName = string.Empty;
        fileNumber = 0;
        itemsInSingleFileTemp = ItemsInSingleFile;
        itemsForTimeMarkTemp = 0;

        IsActive = true;
      }
    }
    public void Stop()
    {
      lock (locObject)
      {
        IsActive = false;
        if (sw != null)
        {
          sw.Close();
          sw = null;
        }
      }
    }
    StreamWriter sw = null;
    object locObject = new object();

    public void Write(string text)
    {
      if (!IsActive) return;
      lock (locObject)
      {
        // Checked again under the lock, so a Stop that ran meanwhile opens no new file.
        if (!IsActive) return;
        if (string.IsNullOrWhiteSpace(fileName))
        {
          if (sw != null)
          {
            sw.Close();
            sw = null;
          }
          fileName = FileName;
          // If both time flags are set, TimeFilePost wins because it rebuilds the name from
          // FileName.
          if ((Params & EnumParams.TimeFilePred) != 0)
          {
            fileName = TimeUtil01.DateTimeToString(DateTime.Now, TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSsLLL, TimeUtil01.EnumDateTimeLang.Universal) + " " + FileName;
          }
          if ((Params & EnumParams.TimeFilePost) != 0)
          {
            fileName = FileName + " " + TimeUtil01.DateTimeToString(DateTime.Now, TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSsLLL, TimeUtil01.EnumDateTimeLang.Universal);
          }
          // Example: FileName "log", FileExt "txt" and ItemsInSingleFile 3 give "log 00000000.txt"
          // for three lines, then "log 00000001.txt".
          if (ItemsInSingleFile > 0)
          {
            fileName = fileName + " " + fileNumber.ToString("D8");
            fileNumber++;
            itemsInSingleFileTemp = ItemsInSingleFile;
          }
          fileName = fileName + "." + FileExt;
        }
        if (sw == null)
        {
          // AppendText keeps existing content; with SingleWrite the same file is reopened here for
          // every line.
          sw = File.AppendText(Path.Combine(dirName, fileName));
        }
        if (ItemsForTimeMark > 0)
        {
          if (--itemsForTimeMarkTemp <= 0)
          {
            sw.WriteLine("[" + TimeUtil01.DateTimeToString(DateTime.Now, TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSsLLL, TimeUtil01.EnumDateTimeLang.Universal) + "]");
            itemsForTimeMarkTemp = ItemsForTimeMark;
          }
        }
        sw.WriteLine(text);
        if (ItemsInSingleFile > 0)
        {
          if (--itemsInSingleFileTemp <= 0)
          {
            fileName = string.Empty;
          }
        }
        if ((Params & EnumParams.SingleWrite) != 0)
        {
          if (sw != null)
          {
            sw.Close();
            sw = null;
          }
        }//if ((Params & EnumParams.SingleWrite) != 0)
      }//lock (locObject)
    }//public void Write(string text)



  }
}
