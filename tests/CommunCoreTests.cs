/*
 * Tests the Commun text protocol: building outgoing packets, parsing incoming ones, resource
 * texts, framing in ProtocolBaseMain over a pseudo-terminal pair, and saving the connection setup.
 * ProtocolTests change the static StaticSetupApp settings, so it belongs to the CommunSetup
 * collection, which xUnit never runs in parallel with its other members. Each test sets the fields
 * it relies on, and some put them back afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading;
using Commun.Connects.SerialPort;
using Commun.Global;
using Commun.Protocols.Base;
using Commun.Protocols.TextTypeA;
using Commun.Setup;
using Xunit;

namespace Tests
{
  public class PaketTests
  {
    [Fact]
    public void PaketToSendBuildsTheDeviceCommands()
    {
      // Each finished packet takes the next ident, written straight after the name: 1 for the
      // first packet, 2 for the second.
      PaketToSend paket = new PaketToSend { IdentMax = 99 };
      paket.CreateSimplePaket("C", "V", 10);
      Assert.Equal("C1 V=10", paket.Paket);

      paket.BeginName("C");
      paket.AddDataNameAndValues("V", 11);
      paket.AddDataNameAndValues("A", 1);
      paket.AddDataNameAndValues("C", 3);
      // AddDataName opens a list that the following AddDataValues calls fill, joined by ';', which
      // gives "D=6;7;1"; End completes the packet.
      paket.AddDataName("D");
      paket.AddDataValues(6);
      paket.AddDataValues(7);
      paket.AddDataValues(1);
      paket.End();
      Assert.Equal("C2 V=11 A=1 C=3 D=6;7;1", paket.Paket);

      // Each default history entry named after a command sends that command's code.
      foreach (string line in ConstsApp.fileContentHistoryDefault)
      {
        // Group 1 takes the digits after the first "V=", and group 2 takes the last quoted word on
        // the line, because the .* is greedy.
        System.Text.RegularExpressions.Match entry = System.Text.RegularExpressions.Regex.Match(line, "V=(\\d+).*\"(\\w+)\"");
        // Lines whose quoted word is not an EnumCmd name are skipped.
        if (Enum.TryParse(entry.Groups[2].Value, out ConstsPaket.EnumCmd cmd))
          Assert.Equal((int)cmd, int.Parse(entry.Groups[1].Value));
      }
    }

    [Fact]
    public void PaketToReceiveReadsGroupsListsAndXData()
    {
      // The leading '$' marks an answer; the name C and ident 12 follow, then name=value groups.
      PaketToReceive reply = new PaketToReceive("$C12 P=1 N=ADS8 A=1 C=3 D=6;7;x");
      Assert.True(reply.IsAnswer);
      Assert.Equal("C", reply.Name);
      Assert.Equal(12, reply.Ident);
      Assert.Equal("ADS8", reply.GetDataStringByName("N"));
      Assert.Equal(1, reply.GetDataNumberByName("P"));
      Assert.Null(reply.GetDataStringByName("Q"));
      // A missing name and a non-numeric value both read as int.MaxValue when asked for a number;
      // a missing name gives null when asked for a string.
      Assert.Equal(int.MaxValue, reply.GetDataNumberByName("Q"));
      Assert.Equal(int.MaxValue, reply.GetDataNumberByName("N"));

      // FindDataName puts a cursor on D's list, and GetDataNumberNext then walks it: 6, then 7,
      // then int.MaxValue for "x" and again once the list has run out.
      Assert.True(reply.FindDataName("D"));
      Assert.Equal(6, reply.GetDataNumberNext());
      Assert.Equal(7, reply.GetDataNumberNext());
      Assert.Equal(int.MaxValue, reply.GetDataNumberNext());
      Assert.Equal(int.MaxValue, reply.GetDataNumberNext());
      Assert.False(reply.FindDataName("Z"));

      // GetPaketXData counts from the '$': "$X0001" fills indexes 0 to 5, so (6, 4) takes "FFFE".
      PaketToReceive x = new PaketToReceive("$X0001FFFE1");
      Assert.Equal("X", x.Name);
      Assert.False(x.HasData);
      Assert.Equal("FFFE", x.GetPaketXData(6, 4));

      // With no leading '$' the packet is not an answer; its ident 3 is still read.
      PaketToReceive request = new PaketToReceive("7C3 V=5");
      Assert.False(request.IsAnswer);
      Assert.Equal(3, request.Ident);
    }

    [Fact]
    public void TextComesFromTheResourcesOrAsTheKeyInBrackets()
    {
      // Texts are looked up by key; an unknown key comes back as the key in square brackets.
      Assert.Equal("COM / VCP", Text.GetText("ConnectTypeCOM"));
      Assert.Equal("115200", Text.GetText("COMPortSpeedBaud_115200"));
      Assert.Equal("[NoSuchKey]", Text.GetText("NoSuchKey"));
    }
  }

  [Collection("CommunSetup")]
  public class ProtocolTests
  {
    [Fact]
    public void ProtocolFramesWhatItSendsAndCutsWhatItReceives()
    {
      using PtyPair pty = new PtyPair();
      using System.IO.Ports.SerialPort far = pty.OpenB();
      pty.SetComLink();
      StaticSetupApp.SetupCntPrmsItems.paketRecvType = ConstsCommun.EnumReceiveType.ByOneThreat;

      ProtocolBaseMain protocol = new ProtocolBaseMain(new CommunSerialPortMain());
      BlockingCollection<string> received = new BlockingCollection<string>();
      // The handler gets a buffer and a byte count, and only the first count bytes are decoded.
      protocol.OnPaketReceivedBytes += (bytes, count) => received.Add(Encoding.ASCII.GetString(bytes, 0, count));
      Assert.True(protocol.Start());
      try
      {
        protocol.Send("C1 V=2 X=1");
        // Send wraps the 10 characters in '<' and '>', so the far end reads 12 bytes.
        Assert.Equal("<C1 V=2 X=1>", ReadFar(far, 12));

        // Bytes before '<' and after '>', here "noise" and the NUL, are dropped, and the packet is
        // delivered without its brackets.
        far.Write("noise<$C1 P=1 N=A>\0");
        Assert.True(received.TryTake(out string first, 5000));
        Assert.Equal("$C1 P=1 N=A", first);

        // A frame split across two writes 100 ms apart must come out joined, and a second frame in
        // the same write must come out after it as its own packet.
        far.Write("<$X00");
        Thread.Sleep(100);
        far.Write("01FFFE1><$C2>");
        Assert.True(received.TryTake(out string split, 5000));
        Assert.Equal("$X0001FFFE1", split);
        Assert.True(received.TryTake(out string next, 5000));
        Assert.Equal("$C2", next);
      }
      finally
      {
        protocol.Stop();
      }
      Assert.False(protocol.IsOpen);
    }

    [Fact]
    public void ByCheckReadsTheAnswerRightAfterTheSend()
    {
      using PtyPair pty = new PtyPair();
      using System.IO.Ports.SerialPort far = pty.OpenB();
      pty.SetComLink();
      // The finally puts the interval back to 20, because this setting is static and later tests
      // in the collection use it.
      StaticSetupApp.SetupCntPrmsItems.paketRecvType = ConstsCommun.EnumReceiveType.ByCheck;
      StaticSetupApp.SetupCntPrmsItems.paketsRecvInterval = 2000;
      try
      {
        ProtocolBaseMain protocol = new ProtocolBaseMain(new CommunSerialPortMain());
        string answer = null;
        protocol.OnPaketReceivedBytes += (bytes, count) => answer = Encoding.ASCII.GetString(bytes, 0, count);
        Assert.True(protocol.Start());
        // The device thread waits for the 5 bytes of "<C V>" and then replies; there is no wait
        // after Join, so the assert expects Send in ByCheck mode to have taken the reply before it
        // returned.
        Thread device = new Thread(() => { ReadFar(far, 5); far.Write("<$C1>"); });
        device.Start();
        protocol.Send("C V");
        device.Join();
        Assert.Equal("$C1", answer);
        protocol.Stop();
      }
      finally
      {
        StaticSetupApp.SetupCntPrmsItems.paketsRecvInterval = 20;
      }
    }

    [Fact]
    public void ConnectionSetupIsSavedAndLoadedUnderTheProfileFolder()
    {
      using TempDir dir = new TempDir();
      // InPath is saved here and restored in the finally, followed by a Load, so the static setup
      // returns to its former file and values for the other tests.
      string saved = StaticSetupApp.SetupCntPrmsWrap.InPath;
      try
      {
        StaticSetupApp.SetupCntPrmsWrap.InPath = dir.Path;
        StaticSetupApp.SetupCntPrmsWrap.Load();
        StaticSetupApp.SetupCntPrmsItems.connectType = ConstsCommun.ConnectType.COMVCP;
        StaticSetupApp.SetupCntPrmsItems.paketRecvType = ConstsCommun.EnumReceiveType.ByOneTimer;
        StaticSetupApp.SetupCntPrmsWrap.Save();

        // Save writes under InPath, in Commun/AppBase/SetupCommunParams.xml, with enum values
        // stored by name.
        string file = Path.Combine(dir.Path, "Commun", "AppBase", "SetupCommunParams.xml");
        Assert.Contains("<connectType>COMVCP</connectType>", File.ReadAllText(file));

        // Cleared first, so the assert after Load shows the value came from the file.
        StaticSetupApp.SetupCntPrmsItems.connectType = ConstsCommun.ConnectType.None;
        Assert.True(StaticSetupApp.SetupCntPrmsWrap.Load());
        Assert.Equal(ConstsCommun.ConnectType.COMVCP, StaticSetupApp.SetupCntPrmsItems.connectType);
        Assert.Equal(ConstsCommun.EnumReceiveType.ByOneTimer, StaticSetupApp.SetupCntPrmsItems.paketRecvType);
        // The same wrapper instance is expected as the first data source of the first config tab.
        Assert.Same(StaticSetupApp.SetupCntPrmsWrap, StaticSetupApp.ConfigTabs[0].dataToFromPage[0]);
      }
      finally
      {
        StaticSetupApp.SetupCntPrmsWrap.InPath = saved;
        StaticSetupApp.SetupCntPrmsWrap.Load();
      }
    }

    /// <summary>
    /// SerialPort.Read may return fewer bytes than asked, so this loops until count bytes arrive;
    /// with the default infinite ReadTimeout it blocks if they never do.
    /// </summary>
    static string ReadFar(System.IO.Ports.SerialPort far, int count)
    {
      byte[] bytes = new byte[count];
      int read = 0;
      while (read < count)
        read += far.Read(bytes, read, count - read);
      return Encoding.ASCII.GetString(bytes);
    }
  }
}
