/*
 * Tests the EvtaDor helper library: XML files and SetupWrapper, SpecialDirs and Dirs, the time
 * stamp, enum description texts, language text collections, small collections, LogType01 rotation,
 * high-byte-first field reading, averaging and the isolated store. File tests work inside a
 * TempDir that its using removes again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EvtaDor.Collections;
using EvtaDor.DirsAndFiles;
using EvtaDor.Enum;
using EvtaDor.FieldBinary;
using EvtaDor.IsolatedStorage;
using EvtaDor.Logs;
using EvtaDor.Math;
using EvtaDor.Others;
using EvtaDor.Setup;
using EvtaDor.Store;
using EvtaDor.Time;
using EvtaDor.Xml;
using Xunit;

namespace Tests
{
  /// <summary>
  /// A plain class with public fields and defaults, shared by the XML and setup tests;
  /// XmlSerializer needs the public type and the parameterless constructor.
  /// </summary>
  public class SetupItems
  {
    public int Number = 1;
    public string Text = "default";
  }

  public class EvtaDorFoundationsTests
  {
    [Fact]
    public void XmlSerializationRoundTripsAFileAndGivesNullForMissingOrBadFiles()
    {
      using TempDir dir = new TempDir();
      XmlSerialization.ClassToXmlFile(dir.Path, "a.xml", new SetupItems { Number = 7, Text = "a much longer text than the next one" });
      // A long text followed by a shorter one in the same file: reading back "short" cleanly
      // expects the second write to replace the file rather than leave the tail of the first.
      XmlSerialization.ClassToXmlFile(dir.Path, "a.xml", new SetupItems { Number = 8, Text = "short" });

      SetupItems back = XmlSerialization.XmlFileToClass<SetupItems>(dir.Path, "a.xml");
      Assert.Equal(8, back.Number);
      Assert.Equal("short", back.Text);

      // A missing file and a truncated one both load as null.
      Assert.Null(XmlSerialization.XmlFileToClass<SetupItems>(dir.Path, "missing.xml"));
      File.WriteAllText(Path.Combine(dir.Path, "bad.xml"), "<SetupItems><Number>x");
      Assert.Null(XmlSerialization.XmlFileToClass<SetupItems>(dir.Path, "bad.xml"));
    }

    [Fact]
    public void XmlSerializationStringFormsRoundTripAndLetTypeErrorsThrough()
    {
      string mini = XmlSerialization.ClassToXmlString(new SetupItems { Number = 3 }, XmlSerialization.EnumParams.Mini);
      // The Mini form starts straight at the root element, with no declaration and no xmlns
      // attributes, as set up at 183 and 185.
      Assert.StartsWith("<SetupItems>", mini);
      Assert.Equal(3, XmlSerialization.XmlStringToClass<SetupItems>(mini).Number);
      Assert.Equal(4, XmlSerialization.XmlStringToClass<SetupItems>(XmlSerialization.ClassToXmlString(new SetupItems { Number = 4 })).Number);

      // XmlSerializer cannot handle a type that implements IDictionary and throws
      // NotSupportedException; the string form does not catch it.
      Assert.Throws<NotSupportedException>(() => XmlSerialization.ClassToXmlString(new Dictionary<string, string>()));
    }

    [Fact]
    public void SetupWrapperCreatesTheDefaultFileThenSavesAndLoads()
    {
      using TempDir dir = new TempDir();
      // Location InPath with subfolder Commun/AppBase and name SetupX; ".xml" is added, as the
      // check at 760 shows.
      SetupWrapper<SetupItems> first = new SetupWrapper<SetupItems> { LocationType = SpecialDirs.EnumLocationType.InPath, InPath = dir.Path, FilePath = Path.Combine("Commun", "AppBase"), FileName = "SetupX" };

      // LoadOrCreate gives false when it had to create the file with defaults, and true when it
      // read an existing file.
      Assert.False(first.LoadOrCreate());
      Assert.True(File.Exists(Path.Combine(dir.Path, "Commun", "AppBase", "SetupX.xml")));
      first.Items.Number = 42;
      first.Save();

      SetupWrapper<SetupItems> second = new SetupWrapper<SetupItems> { LocationType = SpecialDirs.EnumLocationType.InPath, InPath = dir.Path, FilePath = Path.Combine("Commun", "AppBase"), FileName = "SetupX" };
      Assert.True(second.LoadOrCreate());
      Assert.Equal(42, second.Items.Number);
    }

    [Fact]
    public void SpecialDirsGivesTheExeFolderAndNothingForPathlessTypes()
    {
      Assert.Equal(AppDomain.CurrentDomain.BaseDirectory, SpecialDirs.GetDirectory(SpecialDirs.EnumLocationType.LocationExe));
      Assert.Equal(AppDomain.CurrentDomain.BaseDirectory, SpecialDirs.GetDirectory(SpecialDirs.EnumLocationType.appRootExt));
      Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SpecialDirs.GetDirectory(SpecialDirs.EnumLocationType.ActualUserApplicationData));
      // InPath gives an empty string here, since that path comes from a wrapper's own InPath.
      Assert.Equal(string.Empty, SpecialDirs.GetDirectory(SpecialDirs.EnumLocationType.InPath));
    }

    [Fact]
    public void DirsCopiesRecursivelyAndSkipsAMissingSource()
    {
      using TempDir dir = new TempDir();
      string src = Path.Combine(dir.Path, "src");
      Directory.CreateDirectory(Path.Combine(src, "Commun", "AppBase"));
      File.WriteAllText(Path.Combine(src, "Commun", "AppBase", "SetupCOM.xml"), "x");
      string dst = Path.Combine(dir.Path, "dst");
      Dirs.CreateIfNotExist(dst);
      // An empty path is expected not to throw.
      Dirs.CreateIfNotExist("");

      Dirs.DirectoryCopy(src, dst);
      // A missing source copies nothing and does not create the destination.
      Dirs.DirectoryCopy(Path.Combine(dir.Path, "none"), Path.Combine(dir.Path, "none2"));

      Assert.Equal("x", File.ReadAllText(Path.Combine(dst, "Commun", "AppBase", "SetupCOM.xml")));
      Assert.False(Directory.Exists(Path.Combine(dir.Path, "none2")));
    }

    [Fact]
    public void TimeUtil01GivesAPathSafeStamp()
    {
      // 45 ms becomes "045" and 5 minutes "05", because the format pads each field.
      DateTime t = new DateTime(2026, 12, 14, 19, 5, 10, 45);
      Assert.Equal("2026y12m14d_19h05m10s", TimeUtil01.DateTimeToString(t, TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSs, TimeUtil01.EnumDateTimeLang.Universal));
      Assert.Equal("2026y12m14d_19h05m10s045", TimeUtil01.DateTimeToString(t, TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSsLLL, TimeUtil01.EnumDateTimeLang.Universal));
    }

    [Fact]
    public void EnumTextsComeFromTheDescriptionAttribute()
    {
      // The description text is returned in place of the member name; an unknown text gives None,
      // and a type with no DescriptionAttribute, like DayOfWeek, gives null.
      Assert.Equal("Běžný průměr", Enum01.EnumToString(Everage.EnumEverageType.Simple));
      Assert.Equal(3, Enum01.EnumToStrings<Everage.EnumEverageType>().Length);
      Assert.Equal(Everage.EnumEverageType.Weighted, Enum01.StringToEnum<Everage.EnumEverageType>("Váhový průmer"));
      Assert.Equal(Everage.EnumEverageType.None, Enum01.StringToEnum<Everage.EnumEverageType>("unknown"));
      Assert.Equal(Everage.EnumEverageType.Weighted, Enum02.Parse<Everage.EnumEverageType>("Weighted"));
      Assert.Equal("Běžný průměr", EvtaDor.Controls.AttributesUtils.GetDescriptionAttribute(Everage.EnumEverageType.Simple).Name);
      Assert.Null(EvtaDor.Controls.AttributesUtils.GetDescriptionAttribute(DayOfWeek.Monday));
    }

    [Fact]
    public void LanguageTextsAreFoundByIdentAndKey()
    {
      CollectionKeyText keyText = new CollectionKeyText();
      // A line starting with '!' is skipped, "$Key text" starts an entry, and '|' continues the
      // previous entry after a "\n"; a missing key gives null.
      Assert.True(keyText.FromString("! comment\r\n$Title Main window\r\n|second line\r\n$Open Open file"));
      Assert.Equal("Main window\nsecond line", keyText["Title"]);
      Assert.Null(keyText["Missing"]);

      // The texts are added for language "TST". "$Menu-Close" is key Close in group Menu, and {1}
      // and {2} are filled from the trailing arguments under NNN. A missing key gives "---", or
      // "[(Menu)Save]" with KeyInBrackes, and a second Add for the same language returns false.
      EvtaDor.AppWPF.LanguagesTexts.texts.Add("TST", "$Open Otevrit\n$Menu-Close Zavrit\n$Copy Kopie {1} do {2}");
      CollectionLanguagesTexts texts = EvtaDor.AppWPF.LanguagesTexts.texts;
      Assert.Equal("Otevrit", texts.GetText("Open", "TST"));
      Assert.Equal("Zavrit", texts.GetText("Close", "TST", "Menu"));
      Assert.Equal("Kopie a do b", texts.GetText("Copy", "TST", null, null, EvtaDor.AppWPF.LanguagesTexts.EnumGetTextPrms.NNN, "a", "b"));
      Assert.Equal("[(Menu)Save]", texts.GetText("Save", "TST", "Menu", null, EvtaDor.AppWPF.LanguagesTexts.EnumGetTextPrms.KeyInBrackes));
      Assert.Equal("---", texts.GetText("Save", "TST"));
      Assert.False(texts.Add("TST", "$Open Other"));
    }

    [Fact]
    public void StringToTMapsBothWays()
    {
      // Each row pairs a string with its value; a miss gives 0, the int default, one way and
      // string.Empty the other.
      StringToT<int> map = new StringToT<int>(new object[,] { { "one", 1 }, { "two", 2 } });
      Assert.Equal(2, map.GetTByString("two"));
      Assert.Equal(0, map.GetTByString("three"));
      Assert.Equal("one", map.GetStringByT(1));
      Assert.Equal(string.Empty, map.GetStringByT(5));
    }

    [Fact]
    public void RandomCollectionEndsWhenOnlyCopiesOfTheLastItemRemain()
    {
      RandomCollection<string> random = new RandomCollection<string> { Source = new List<string> { "A", "A", "B" } };
      List<string> got = new List<string>();
      for (int i = 0; i < 30; i++)
        got.Add(random.Next());
      // Exactly 20 A and 10 B over 30 draws expects every run of three draws to use each source
      // item once, that is 10 rounds of A, A, B in some order.
      Assert.Equal(20, got.Count(s => s == "A"));
      Assert.Equal(10, got.Count(s => s == "B"));
    }

    [Fact]
    public void LogType01WritesAStampedFileAndRotates()
    {
      using TempDir dir = new TempDir();
      // TimeDir makes one folder named by the millisecond stamp at Start. ItemsInSingleFile 2 puts
      // "1" and "2" in file 00000000 and "3" in 00000001, and the Write before Start is dropped.
      LogType01 log = new LogType01 { DirName = dir.Path, FileName = "log", FileExt = "txt", Params = LogType01.EnumParams.TimeDir, ItemsInSingleFile = 2 };
      log.Write("ignored before Start");
      log.Start();
      log.Write("1");
      log.Write("2");
      log.Write("3");
      log.Stop();

      string timeDir = Assert.Single(Directory.GetDirectories(dir.Path));
      Assert.Matches(new Regex(@"^\d{4}y\d\dm\d\dd_\d\dh\d\dm\d\ds\d{3}$"), Path.GetFileName(timeDir));
      Assert.Equal(new[] { "1", "2" }, File.ReadAllLines(Path.Combine(timeDir, "log 00000000.txt")));
      Assert.Equal(new[] { "3" }, File.ReadAllLines(Path.Combine(timeDir, "log 00000001.txt")));
    }

    [Fact]
    public void FieldBinaryReadsHighByteFirst()
    {
      // High byte first: 12 34 reads as 0x1234 and 00 00 01 02 as 0x0102. The string is read up to
      // the 0, and pos moves past it, so the last read gives 0xFF.
      byte[] data = { 0x12, 0x34, 0x00, 0x00, 0x01, 0x02, (byte)'A', (byte)'B', 0, 0xFF };
      ushort pos = 0;
      Assert.Equal(0x1234, FieldBinaryDataFirstHigh.GetUInt16(ref data, ref pos));
      Assert.Equal(0x0102u, FieldBinaryDataFirstHigh.GetUInt32(ref data, ref pos));
      Assert.Equal("AB", FieldBinaryDataFirstHigh.GetString(ref data, ref pos));
      Assert.Equal(0xFF, FieldBinaryDataFirstHigh.GetByte(ref data, ref pos));
    }

    [Fact]
    public void EverageAveragesOverItsWindowAndSpeedMeterCountsEveryNth()
    {
      // With a window of 2, the average after 10, 20, 30 is (20+30)/2 = 25. Weighted over 3, the
      // weights are 1, 2, 3: (10+40+90)/6 = 23.33.
      Everage simple = new Everage(Everage.EnumEverageType.Simple, 2);
      simple.NextValue(10);
      simple.NextValue(20);
      Assert.Equal(25, simple.NextValue(30));
      Everage weighted = new Everage(Everage.EnumEverageType.Weighted, 3);
      weighted.NextValue(10);
      weighted.NextValue(20);
      Assert.Equal(140.0 / 6, weighted.NextValue(30), 6);
      // A window of 0 keeps just the newest value.
      Everage single = new Everage(Everage.EnumEverageType.Simple, 0);
      Assert.Equal(5, single.NextValue(5));
      Assert.Equal(7, single.NextValue(7));

      // With CountNax 3, calls 1 and 4 give true, so after the first call every third call
      // reports.
      SpeedMeter meter = new SpeedMeter { CountNax = 3 };
      Assert.True(meter.Count());
      Assert.False(meter.Count());
      Assert.False(meter.Count());
      Assert.True(meter.Count());
    }

    [Fact]
    public void FileAndDirUtilsSaveLoadAndReportFailuresAsNull()
    {
      using TempDir dir = new TempDir();
      string sub = Path.Combine(dir.Path, "a", "b");
      DirUtils02.Create(sub);
      Assert.True(DirUtils02.Exists(sub));
      string file = Path.Combine(sub, "f.txt");
      FileUtils02.SaveAsLines(file, new[] { "x", "y" });
      // The saved lines are read back as text, one per line; "\r" is stripped so the check holds
      // whatever line ending is written.
      Assert.Equal("x\ny\n", FileUtils02.LoadAsText(file).Replace("\r", ""));
      FileUtils02.Delete(file);
      Assert.False(FileUtils02.Exists(file));
      // A deleted file loads as null.
      Assert.Null(FileUtils02.LoadAsLines(file));
    }

    [Fact]
    public void IsolatedStorageKeepsTextAndClassesInTheApplicationStore()
    {
      // The application store outlives the test, which reuses the same folder and file names on
      // every run.
      SpecialDirs.EnumLocationType app = SpecialDirs.EnumLocationType.IsolatedStorageApplication;
      Assert.True(IsolatedStorageX.StringToFile(app, "tests", "text.txt", "hello"));
      Assert.Equal("hello", IsolatedStorageX.FileToString(app, "tests", "text.txt"));
      Assert.True(IsolatedStorageX.ClassToXmlFile(app, "tests", "setup.xml", new SetupItems { Number = 9 }));
      Assert.Equal(9, IsolatedStorageX.XmlFileToClass<SetupItems>(app, "tests", "setup.xml").Number);

      IsolatedStorageX.DeleteFile(app, "tests", "text.txt");
      Assert.Null(IsolatedStorageX.FileToString(app, "tests", "text.txt"));
    }
  }
}
