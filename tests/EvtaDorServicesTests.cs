/*
 * Exercises the service classes through their public calls: XML signing, user and activation
 * checks, validation against an in-process licence server, local and HTTP-backed file storage, and
 * profile lookup on disk. Several tests overwrite static settings such as InfoAppStatic.Info and
 * InfoUserStatic.Info before calling, so their results depend on that shared state. Servers run on
 * ports from TempDir.FreePort and are disposed by using declarations. All file work stays inside a
 * TempDir.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using EvtaDor.FileStorage;
using EvtaDor.Infos;
using EvtaDor.Profile;
using EvtaDor.Security;
using EvtaDor.Server;
using EvtaDor.Xml;
using Xunit;

namespace Tests
{
  /// <summary>
  /// XML payload for the storage tests; the field starts as "x", so reading back "xml" shows the
  /// stored value was really loaded.
  /// </summary>
  public class Sample
  {
    public string Text = "x";
  }

  /// <summary>
  /// The InfoStatics collection makes xUnit run this class serially with the other classes in that
  /// collection, because its tests replace static settings.
  /// </summary>
  [Collection("InfoStatics")]
  public class SecurityTests
  {
    [Fact]
    public void SignedXmlChecksWithItsKeyOnlyAndUnchanged()
    {
      string xml = SecuritySignature.CreateXmlSignature(new AppValidation { MsgIdent = "0123456789" }, "key-1");
      // The signature element must hold 64 uppercase hex digits, the length of a SHA-256 value
      // written in hex.
      Assert.Matches("<MsgSignature>[0-9A-F]{64}</MsgSignature>", xml);
      // Checking passes only with the signing key; another key, or one changed digit of MsgIdent
      // in the signed XML, makes it fail.
      Assert.True(SecuritySignature.CheckXmlSignature(xml, "key-1"));
      Assert.False(SecuritySignature.CheckXmlSignature(xml, "key-2"));
      Assert.False(SecuritySignature.CheckXmlSignature(xml.Replace("0123456789", "0123456788"), "key-1"));
      // The HMAC helper is pinned to a fixed hex result for a fixed key and message.
      Assert.Equal("F7BC83F430538424B13298E6AA6FB143EF4D59A14946175997479DBC2D1A3CD8",
        HashAndSignatureStatic.CreateHashHMACSHA256AsString("key", "The quick brown fox jumps over the lazy dog"));
    }

    [Fact]
    public void UserCheckRefusesAWrongAndAnExpiredPassword()
    {
      InfoApp app = new InfoApp();
      app.Base.AppIdent = "A";
      InfoUserStatic.Info = new InfoUser { Ident = "0101000011", Psw = "ZZZAAAAQQQ" };
      // This password is refused with ErrCrcPswd; this call passes true as the last argument,
      // while the later calls pass false.
      UserIdentAndPsw.CheckUserParams(app, InfoUserStatic.Info, "key", true);
      Assert.Equal(UserIdentAndPsw.EnumUserErr.ErrCrcPswd, InfoUserStatic.Info.UserError);

      InfoUserStatic.Info = new InfoUser { Ident = "0101000011", Psw = "AAZAAAAQQQ" };
      // This password is refused with ErrTime instead.
      UserIdentAndPsw.CheckUserParams(app, InfoUserStatic.Info, "key", false);
      Assert.Equal(UserIdentAndPsw.EnumUserErr.ErrTime, InfoUserStatic.Info.UserError);

      InfoUserStatic.Info = new InfoUser { Ident = "12", Psw = "AAZAAAAQQQ" };
      // With that same password, the ident "12" is refused with ErrUserIdent.
      UserIdentAndPsw.CheckUserParams(app, InfoUserStatic.Info, "key", false);
      Assert.Equal(UserIdentAndPsw.EnumUserErr.ErrUserIdent, InfoUserStatic.Info.UserError);
    }

    [Fact]
    public async Task ActivationWithoutFileIsNotActiveAndAWrongPasswordContactsNoServer()
    {
      using TempDir dir = new TempDir();
      // The setup directory is empty, so Check finds no activation file and reports ErrFileNone.
      AppActivationUtils.SetupDirectory = dir.Path;
      InfoAppStatic.Info = new InfoApp();
      InfoAppStatic.Info.Base.AppIdent = "A";
      InfoAppStatic.Info.AppActivation.SignKey = "key";
      InfoAppStatic.Info.AppActivation.ServerAddress = "http://127.0.0.1:" + TempDir.FreePort() + "/";

      AppActivationUtils.Check();
      Assert.NotEqual(AppActivationUtils.EnumActivationState.DoneActive, AppActivationUtils.ActivationState);
      Assert.Equal(AppActivationUtils.EnumActivationError.ErrFileNone, AppActivationUtils.ActivationError);

      InfoUserStatic.Info = new InfoUser { Ident = "0101000011", Psw = "ZZZAAAAQQQ" };
      // Activate stops in CheckUser with ErrActUsr for the refused password, and it writes no
      // AppActivation.xml.
      await AppActivationUtils.Activate();
      Assert.Equal(AppActivationUtils.EnumActivationState.CheckUser, AppActivationUtils.ActivationState);
      Assert.Equal(AppActivationUtils.EnumActivationError.ErrActUsr, AppActivationUtils.ActivationError);
      Assert.False(File.Exists(Path.Combine(dir.Path, "AppActivation.xml")));
    }

    [Fact]
    public async Task ValidationEndsInTheServersRefusal()
    {
      int port = TempDir.FreePort();
      using HttpListener server = LicenceServer.LicenceServer.Start(port);
      InfoAppStatic.Info = new InfoApp();
      InfoAppStatic.Info.AppActivation.SignKey = "key";
      InfoAppStatic.Info.Base.AppNameShort = "Test";
      InfoAppStatic.Info.AppValidation.ServerPsw = "psw";
      InfoAppStatic.Info.AppValidation.ServerAddress = "http://127.0.0.1:" + port + "/";

      await AppValidationUtils.Validate();
      Assert.Equal(EnumValidationState.ErrSrvOther, AppValidationUtils.ValidationState);

      // A port with no listener gives ErrValWeb instead, which separates a failed connection from
      // a refusal.
      InfoAppStatic.Info.AppValidation.ServerAddress = "http://127.0.0.1:" + TempDir.FreePort() + "/";
      await AppValidationUtils.Validate();
      Assert.Equal(EnumValidationState.ErrValWeb, AppValidationUtils.ValidationState);
    }
  }

  public class FileStorageTests
  {
    [Fact]
    public async Task LocalStorageStoresLoadsListsAndDeletes()
    {
      using TempDir dir = new TempDir();
      FileStorageLocal local = new FileStorageLocal(dir.Path);
      await local.CreateDir("data", "sub");
      await local.StoreFileAsText("data", "a.txt", "text a");
      await local.StoreFileAsBinary("data", "b.bin", new byte[] { 0, 1, 255 });
      await local.StoreFileAsXmlClass("data", "c.xml", new Sample { Text = "xml" });

      Assert.Equal("text a", await local.LoadFileAsText("data", "a.txt"));
      Assert.Equal(new byte[] { 0, 1, 255 }, await local.LoadFileAsBinary("data", "b.bin"));
      Assert.Equal("xml", (await local.LoadFileAsXmlClass<Sample>("data", "c.xml")).Text);
      // A missing XML file loads as null instead of throwing.
      Assert.Null(await local.LoadFileAsXmlClass<Sample>("data", "missing.xml"));
      await local.StoreFileAsText("", "top.txt", "top");
      // Local batch paths use a backslash, an empty folder means the root, and the results keep
      // the order of the paths.
      Assert.Equal(new[] { "text a", "top" }, await local.LoadFilesAsText(new[] { "data\\a.txt", "top.txt" }));
      // The trailing true appends to the file: "text a" plus " more" gives "text a more".
      await local.StoreFileAsText("data", "a.txt", " more", true);
      Assert.Equal("text a more", await local.LoadFileAsText("data", "a.txt"));
      // Storing into a folder that was never created throws DirectoryNotFoundException, so the
      // folder must exist first.
      await Assert.ThrowsAsync<DirectoryNotFoundException>(() => local.StoreFileAsText("missing", "x.txt", "x"));
      Assert.Equal(new[] { "a.txt" }, await local.GetFileNames("data", "*.txt"));
      Assert.Equal(new[] { "sub" }, await local.GetDirNames("data", "*"));
      Assert.NotNull(await local.ActionSpecial(EnumServerAction.GetDateTime));

      await local.DeleteFile("data", "a.txt");
      // Listing order is not asserted, so the names are sorted ordinally before comparing.
      Assert.Equal(new[] { "b.bin", "c.xml" }, Sorted(await local.GetFileNames("data", "*")));
      await local.DeleteDir("data");
      Assert.False(Directory.Exists(Path.Combine(dir.Path, "data")));
    }

    [Fact]
    public async Task ServerStorageWorksAgainstTheStorageScript()
    {
      using TempDir dir = new TempDir();
      int port = TempDir.FreePort();
      using HttpListener server = StorageServer.StorageServer.Start(port, dir.Path, "secret");
      EvtaDor.FileStorage.FileStorageServer storage = new EvtaDor.FileStorage.FileStorageServer("http://127.0.0.1:" + port + "/", "store", "script.php") { Pswd = "secret" };

      await storage.StoreFileAsText("data", "a.txt", "line 1\n");
      await storage.StoreFileAsText("data", "a.txt", "line 2\n", true);
      await storage.StoreFileAsBinary("data", "b.bin", new byte[] { 0, 1, 255 });
      await storage.StoreFileAsXmlClass("data", "c.xml", new Sample { Text = "xml" });
      await storage.CreateDir("data", "sub");

      Assert.Equal("line 1\nline 2\n", await storage.LoadFileAsText("data", "a.txt"));
      Assert.Equal(new byte[] { 0, 1, 255 }, await storage.LoadFileAsBinary("data", "b.bin"));
      Assert.Equal("xml", (await storage.LoadFileAsXmlClass<Sample>("data", "c.xml")).Text);
      // Over HTTP a missing file loads as null, and in a batch it leaves null in its slot; these
      // batch paths use forward slashes.
      Assert.Null(await storage.LoadFileAsText("data", "missing.txt"));
      Assert.Equal(new[] { "line 1\nline 2\n", null }, await storage.LoadFilesAsText(new[] { "data/a.txt", "top.txt" }));
      Assert.Equal(new[] { "a.txt", "b.bin", "c.xml" }, Sorted(await storage.GetFileNames("data", "*.*")));
      Assert.Equal(new[] { "sub" }, await storage.GetDirNames("data", "*"));
      Assert.Equal("ping", await storage.RequestData("ping"));

      await storage.DeleteFile("data", "a.txt");
      Assert.False(File.Exists(Path.Combine(dir.Path, "data", "a.txt")));
      await storage.DeleteDir("data");
      Assert.False(Directory.Exists(Path.Combine(dir.Path, "data")));

      // Without Pswd the same store throws IOException, and nothing is written to disk.
      EvtaDor.FileStorage.FileStorageServer intruder = new EvtaDor.FileStorage.FileStorageServer("http://127.0.0.1:" + port + "/", "store", "script.php");
      await Assert.ThrowsAsync<IOException>(() => intruder.StoreFileAsText("", "x.txt", "x"));
      Assert.False(File.Exists(Path.Combine(dir.Path, "x.txt")));
    }

    [Fact]
    public async Task CallbackStorageStoresAndListsOnTheServerAndLoadsSeveralLocalFiles()
    {
      using TempDir dir = new TempDir();
      int port = TempDir.FreePort();
      using HttpListener server = StorageServer.StorageServer.Start(port, dir.Path);
      EvtaDor.Server.FileStorageServer storage = new EvtaDor.Server.FileStorageServer("http://127.0.0.1:" + port + "/script.php");

      Assert.Equal((int)HttpServeDirAndFileUtils.EnumStatus.OK, await storage.StoreFileAsText("d", "1.txt", "one"));
      Assert.Equal((int)HttpServeDirAndFileUtils.EnumStatus.OK, await storage.StoreFileAsText("", "2.txt", "two"));
      // A store to a port with no listener must finish within ten seconds; WhenAny returning down
      // shows it ended before the delay, and it reports Failed instead of throwing.
      Task<int> down = new EvtaDor.Server.FileStorageServer("http://127.0.0.1:" + TempDir.FreePort() + "/script.php").StoreFileAsText("d", "1.txt", "one");
      Assert.Same(down, await Task.WhenAny(down, Task.Delay(10000)));
      Assert.Equal((int)HttpServeDirAndFileUtils.EnumStatus.Failed, await down);
      TaskCompletionSource<bool> stored = new TaskCompletionSource<bool>();
      // Callback methods are made awaitable by completing a TaskCompletionSource inside the
      // callback.
      storage.FileStoreAsBinary("d", "3.bin", new byte[] { 7, 0, 9 }, (status, data, tag) => stored.SetResult(status == HttpServeDirAndFileUtils.EnumStatus.OK));
      Assert.True(await stored.Task);
      // The inner folder is made directly on disk, so the listing below shows that the server
      // reads the real directory.
      Directory.CreateDirectory(Path.Combine(dir.Path, "d", "inner"));

      TaskCompletionSource<string[]> dirs = new TaskCompletionSource<string[]>();
      storage.GetDirectories("d", (status, names, tag) => dirs.SetResult(names));
      Assert.Equal(new[] { "inner" }, await dirs.Task);
      TaskCompletionSource<byte[]> binary = new TaskCompletionSource<byte[]>();
      storage.FileLoadAsBinary("d", "3.bin", (status, data, tag) => binary.SetResult(data));
      Assert.Equal(new byte[] { 7, 0, 9 }, await binary.Task);

      HttpServeDirAndFileUtils local = new HttpServeDirAndFileUtils(HttpServeDirAndFileUtils.EnumStorageLocation.LocalFiles, dir.Path);
      List<string> texts = new List<string>();
      bool all = false;
      local.FileStoreAsText("d", "1.txt", " more", null, null, true);
      // The asserts follow with no wait, so in LocalFiles mode the per-file callbacks and the
      // final callback run before FilesLoadAsText returns; "one more" shows the append took
      // effect.
      local.FilesLoadAsText(new[] { "d/1.txt", "2.txt" }, (status, data, tag) => texts.Add(data), (status, tag) => all = true);
      Assert.Equal(new[] { "one more", "two" }, texts);
      Assert.True(all);
      local.FileDelete("d", "1.txt");
      Assert.False(File.Exists(Path.Combine(dir.Path, "d", "1.txt")));
      Assert.NotNull(await local.GetString(HttpServeDirAndFileUtils.EnumServerAction.GetDateTime));
    }

    /// <summary>
    /// Sorts in place with ordinal comparison and returns the same array, which fixes an order the
    /// listings do not guarantee.
    /// </summary>
    static string[] Sorted(string[] items)
    {
      Array.Sort(items, StringComparer.Ordinal);
      return items;
    }
  }

  public class ProfileTests
  {
    [Fact]
    public void TheLastProfileIsFoundByNameAndKeepsADottedFolder()
    {
      using TempDir dir = new TempDir();
      // The last profile is named "Lab 2" but lives in the folder "Lab.2"; only its own
      // ProfileSetup.xml carries the name.
      XmlSerialization.ClassToXmlFile(dir.Path, "ProfilesSetup.xml", new ProfilesSetup { Enable = true, ProfileLast = "Lab 2" });
      Directory.CreateDirectory(Path.Combine(dir.Path, "Lab.2"));
      XmlSerialization.ClassToXmlFile(Path.Combine(dir.Path, "Lab.2"), "ProfileSetup.xml", new OneProfileSetup { Name = "Lab 2" });
      Directory.CreateDirectory(Path.Combine(dir.Path, "Other"));

      ProfileUtils01 profiles = new ProfileUtils01();
      // Init is expected to find the last profile by the name in its setup file, not by folder
      // name, and to report the dotted folder.
      profiles.Init(null, dir.Path);
      Assert.Equal("Lab 2", profiles.ProfileActualName);
      Assert.Equal(Path.Combine(dir.Path, "Lab.2"), profiles.ProfileActualExtDir);

      ProfileUtils01 named = new ProfileUtils01();
      // The folder "Other" has no setup file but is still chosen when named; an unknown name falls
      // back to ProfileUtils01.Default.
      named.Init(null, dir.Path, "Other");
      Assert.Equal("Other", named.ProfileActualDir);

      ProfileUtils01 unknown = new ProfileUtils01();
      unknown.Init(null, dir.Path, "None such");
      Assert.Equal(ProfileUtils01.Default, unknown.ProfileActualDir);
    }
  }
}
