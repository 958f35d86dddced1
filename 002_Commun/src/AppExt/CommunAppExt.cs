using System;
using System.Threading;
using System.Windows;
using Commun.Connects.Base;
using Commun.Global;
using Commun.Protocols.Base;
using Commun.Protocols.TextTypeA;
using Commun.Setup;

namespace Commun.AppExt
{
  /// <summary>
  /// The command codes that a host sends to the device in group V; they are the protocol's own
  /// codes (ConstsPaket.EnumCmd) under the device's names, with 0x0D and 0x0E for the ident.
  /// </summary>
  public enum EnumDeviceCmds : byte
  {
    ResetErrorBuffer = ConstsPaket.EnumCmd.Reset,
    Info = ConstsPaket.EnumCmd.Info,
    MeasurementStop = ConstsPaket.EnumCmd.Stop,
    MeasurementStart = ConstsPaket.EnumCmd.Start,
    SetupAction = ConstsPaket.EnumCmd.Setup,
    Update = ConstsPaket.EnumCmd.Update,
    AppRegsToAdsRegs = ConstsPaket.EnumCmd.SetParams,
    AdsRegsToAppRegs = ConstsPaket.EnumCmd.GetParams,
    Ident = 0x0D,
    SetIdent = 0x0E,
    GetOneValue = ConstsPaket.EnumCmd.GetVlalue,
  }

  /// <summary>
  /// Commun for a host program: opens the link of the saved setup, sends a packet and waits for
  /// its answer, passes on the streamed X packets and shows the Commun window with the host's
  /// link.
  /// </summary>
  public static class CommunAppExt
  {
    public delegate void DelegateReceivePaket(PaketToReceive paket);

    /// <summary>
    /// Raised on the receive thread for each packet named X.
    /// </summary>
    public static event DelegateReceivePaket OnReceivePaketNameX;

    /// <summary>
    /// Packets are written to the Commun window's log only while this is set.
    /// </summary>
    public static bool DebugOutput { get; set; }

    public static ProtocolBaseMain Protocol { get; private set; }

    /// <summary>
    /// How long SendAndReceive waits for the answer, in ms.
    /// </summary>
    private const int answerTimeOut = 2000;

    private static readonly object waitLock = new object();
    private static PaketToReceive waitFor = null;
    private static ConstsCommun.EnumRecv waitRecv = ConstsCommun.EnumRecv.Default;
    private static PaketToReceive answer = null;
    private static readonly ManualResetEventSlim answered = new ManualResetEventSlim();
    private static AppBase.MainWindow debugWindow = null;

    public static bool Start()
    {
      return Start(Protocol ?? new ProtocolTextTypeAMain(new ConnectsBase()));
    }

    internal static bool Start(ProtocolBaseMain protocol)
    {
      Protocol = protocol;
      Protocol.OnPaketPreReceivedStr = OnPaketReceivedStr;
      return Protocol.Start();
    }

    public static void Stop()
    {
      if (Protocol != null)
        Protocol.Stop();
    }

    /// <summary>
    /// Sends the packet and waits for its answer as recv says: Default the answer with the same
    /// name and ident, Ok the same with data, NoIdentCheck any ident, UniversalPaket any answer
    /// but an X packet, NoWaitToAnswer none (None).
    /// </summary>
    public static ConstsCommun.EnumSendEndRecvStatus SendAndReceive(PaketToSend paket, ref PaketToReceive reply, ConstsCommun.EnumRecv recv = ConstsCommun.EnumRecv.Default)
    {
      if ((Protocol == null) || !Protocol.IsOpen)
        return ConstsCommun.EnumSendEndRecvStatus.Error;

      lock (waitLock)
      {
        waitFor = (recv == ConstsCommun.EnumRecv.NoWaitToAnswer) ? null : new PaketToReceive(paket.Paket);
        waitRecv = recv;
        answer = null;
        answered.Reset();
      }

      Protocol.Send(paket.Paket);
      if (recv == ConstsCommun.EnumRecv.NoWaitToAnswer)
        return ConstsCommun.EnumSendEndRecvStatus.None;

      // ByCheck reads the link only when asked, so it is read here while waiting.
      bool byCheck = StaticSetupApp.SetupCntPrmsItems.paketRecvType == ConstsCommun.EnumReceiveType.ByCheck;
      DateTime end = DateTime.Now.AddMilliseconds(answerTimeOut);
      bool done;
      do
      {
        if (byCheck)
          Protocol.Check();
        done = answered.Wait(byCheck ? 1 : answerTimeOut);
      }
      while (!done && (DateTime.Now < end));

      lock (waitLock)
      {
        waitFor = null;
        if (!done)
          return ConstsCommun.EnumSendEndRecvStatus.TimeOut;
        reply = answer;
      }
      return ConstsCommun.EnumSendEndRecvStatus.Ok;
    }

    private static bool OnPaketReceivedStr(string text)
    {
      PaketToReceive paket = new PaketToReceive(text);
      if (paket.Name == ConstsPaket.Name.X)
      {
        OnReceivePaketNameX?.Invoke(paket);
        return true;
      }

      lock (waitLock)
      {
        if ((waitFor == null) || (answer != null) || !paket.IsAnswer)
          return false;
        bool match = (waitRecv == ConstsCommun.EnumRecv.UniversalPaket)
          || ((paket.Name == waitFor.Name) && ((waitRecv == ConstsCommun.EnumRecv.NoIdentCheck) || (paket.Ident == waitFor.Ident))
              && ((waitRecv != ConstsCommun.EnumRecv.Ok) || paket.HasData));
        if (!match)
          return false;
        answer = paket;
        answered.Set();
        return true;
      }
    }

    /// <summary>
    /// Shows the Commun window over the host's main window, with the host's link, or forgets it
    /// (the window calls this when it closes).
    /// </summary>
    public static void ShowDebug(string ownerName, bool show, AppBase.MainWindow.EnumAppState state = AppBase.MainWindow.EnumAppState.Library)
    {
      if (!show)
      {
        debugWindow = null;
        AppBase.MainWindow.appState = state;
        return;
      }

      if (debugWindow == null)
      {
        if (Protocol == null)
          Protocol = new ProtocolTextTypeAMain(new ConnectsBase());
        debugWindow = new AppBase.MainWindow(Application.Current.MainWindow, ownerName, state) { Protocol = Protocol };
      }
      debugWindow.Show();
      debugWindow.Activate();
    }
  }
}
