using System.Collections.Generic;
using System.Text;
using System.Threading;
using Commun.AppExt;
using Commun.Connects.SerialPort;
using Commun.Global;
using Commun.Protocols.Base;
using Commun.Protocols.TextTypeA;
using Commun.Setup;
using Xunit;

namespace Tests
{
  /// <summary>
  /// CommunAppExt over the serial link of a pseudo-terminal pair, with the test as the device. Its
  /// own Start builds ProtocolTextTypeAMain, whose DispatcherTimer cannot be made here, so the
  /// protocol base is handed in and the one line of ProtocolTextTypeAMain that passes packets on
  /// as text is written out below.
  /// </summary>
  [Collection("CommunSetup")]
  public class CommunAppExtTests
  {
    [Fact]
    public void AnswersAreMatchedToTheirPaketAndXPaketsPassedOn()
    {
      PaketToReceive reply = null;
      PaketToSend paket = new PaketToSend { IdentMax = 99 };
      paket.CreateSimplePaket("C", "V", (int)EnumDeviceCmds.Info);
      CommunAppExt.Stop();
      Assert.Equal(ConstsCommun.EnumSendEndRecvStatus.Error, CommunAppExt.SendAndReceive(paket, ref reply));

      using PtyPair pty = new PtyPair();
      using System.IO.Ports.SerialPort far = pty.OpenB();
      pty.SetComLink();
      StaticSetupApp.SetupCntPrmsItems.paketRecvType = ConstsCommun.EnumReceiveType.ByOneThreat;

      ProtocolBaseMain protocol = new ProtocolBaseMain(new CommunSerialPortMain());
      protocol.OnPaketReceivedBytes += (bytes, count) => protocol.OnPaketPreReceivedStr(Encoding.ASCII.GetString(bytes, 0, count));
      List<string> xData = new List<string>();
      CommunAppExt.DelegateReceivePaket onX = x => { lock (xData) xData.Add(x.GetPaketXData(2, 4)); };
      CommunAppExt.OnReceivePaketNameX += onX;
      Assert.True(CommunAppExt.Start(protocol));
      try
      {
        // Default: the answer with the same name and ident; another ident and an X packet are not it.
        paket.CreateSimplePaket("C", "V", (int)EnumDeviceCmds.Info);
        Assert.Equal("C2 V=2", paket.Paket);
        Device(far, "<$C9 N=wrong>", "<$X00FF1>", "<$C2 P=1 N=ADS8>");
        Assert.Equal(ConstsCommun.EnumSendEndRecvStatus.Ok, CommunAppExt.SendAndReceive(paket, ref reply));
        Assert.Equal("ADS8", reply.GetDataStringByName("N"));
        Assert.True(SpinWait.SpinUntil(() => { lock (xData) return xData.Count == 1; }, 5000));
        Assert.Equal("00FF", xData[0]);

        // Ok: an answer without data is not it.
        paket.CreateSimplePaket("C", "V", (int)EnumDeviceCmds.GetOneValue);
        Device(far, "<$C3>", "<$C3 D=0000FF>");
        Assert.Equal(ConstsCommun.EnumSendEndRecvStatus.Ok, CommunAppExt.SendAndReceive(paket, ref reply, ConstsCommun.EnumRecv.Ok));
        Assert.Equal("0000FF", reply.GetDataStringByName("D"));

        // NoIdentCheck: any ident of the same name; UniversalPaket: any answer but X.
        paket.CreateSimplePaket("C", "V", (int)EnumDeviceCmds.Update);
        Device(far, "<$S4 A=1>", "<$C77 A=2>");
        Assert.Equal(ConstsCommun.EnumSendEndRecvStatus.Ok, CommunAppExt.SendAndReceive(paket, ref reply, ConstsCommun.EnumRecv.NoIdentCheck));
        Assert.Equal(2, reply.GetDataNumberByName("A"));
        paket.CreateSimplePaket("C", "V", (int)EnumDeviceCmds.MeasurementStart);
        Device(far, "<$X0001>", "<$S0 A=3>");
        Assert.Equal(ConstsCommun.EnumSendEndRecvStatus.Ok, CommunAppExt.SendAndReceive(paket, ref reply, ConstsCommun.EnumRecv.UniversalPaket));
        Assert.Equal(3, reply.GetDataNumberByName("A"));

        // No answer: TimeOut; no wait: None.
        paket.CreateSimplePaket("C", "V", (int)EnumDeviceCmds.MeasurementStop);
        Device(far, "<C6 V=5>");
        Assert.Equal(ConstsCommun.EnumSendEndRecvStatus.TimeOut, CommunAppExt.SendAndReceive(paket, ref reply));
        Assert.Equal(3, reply.GetDataNumberByName("A"));
        paket.CreateSimplePaket("C", "V", (int)EnumDeviceCmds.ResetErrorBuffer);
        Assert.Equal(ConstsCommun.EnumSendEndRecvStatus.None, CommunAppExt.SendAndReceive(paket, ref reply, ConstsCommun.EnumRecv.NoWaitToAnswer));
      }
      finally
      {
        CommunAppExt.OnReceivePaketNameX -= onX;
        CommunAppExt.Stop();
      }
    }

    /// <summary>
    /// Reads the next request on the far end, then writes the answers.
    /// </summary>
    static void Device(System.IO.Ports.SerialPort far, params string[] answers)
    {
      new Thread(() =>
      {
        while (far.ReadByte() != '>') { }
        foreach (string answer in answers)
          far.Write(answer);
      }) { IsBackground = true }.Start();
    }
  }
}
