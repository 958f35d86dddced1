using System;
using System.Text;
using System.Threading;
using Commun.Connects.Base;
using Commun.Debug;
using Commun.Global;
using Commun.Protocols.TextTypeA;
using Commun.Setup;

namespace Commun.Protocols.Base
{
  /// <summary>
  /// Raised with the bytes of a received packet; true stops the handlers after it.
  /// </summary>
  public delegate bool PaketPreReceiveBin(byte[] paketBytesOut, int paketBytesCount);
  public delegate bool PaketPreReceivedStr(string paketStrOut);

  /// <summary>
  /// Sends packets framed as "&lt;packet&gt;" over a link and cuts the received bytes into packets.
  /// The link is read as the saved paketRecvType says: ByCheck reads only after a send (and when
  /// Check is called), the other types read on a thread of their own.
  /// </summary>
  public class ProtocolBaseMain
  {
    /// <summary>
    /// Packets received since it was last zeroed; the Commun window shows it as a rate.
    /// </summary>
    public static int paketCount = 0;

    public event ConstsCommun.PaketReceivedBytes OnPaketReceivedBytes;
    public PaketPreReceiveBin OnPaketPreReceiveBin = null;
    public PaketPreReceivedStr OnPaketPreReceivedStr = null;

    protected IConnect iCommun;

    private byte[] bufferIn = new byte[64 * 1024];
    private byte[] paket = new byte[64 * 1024];
    private int paketLength = -1;                 // -1: outside a packet
    private Thread receiveThread = null;
    private volatile bool receiveStop = false;
    private DateTime timeSendLast = DateTime.MinValue;
    private readonly object receiveLock = new object();

    public ProtocolBaseMain(IConnect iCommunIn)
    {
      iCommun = iCommunIn;
    }

    public bool IsOpen
    {
      get { return iCommun.IsOpen; }
    }

    public bool Start()
    {
      Stop();
      iCommun.ReceiveType = StaticSetupApp.SetupCntPrmsItems.paketRecvType;
      if (!iCommun.Start())
        return false;

      paketLength = -1;
      if (iCommun.ReceiveType != ConstsCommun.EnumReceiveType.ByCheck)
      {
        receiveStop = false;
        receiveThread = new Thread(ReceiveThread) { IsBackground = true, Name = "Commun receive" };
        receiveThread.Start();
      }
      return true;
    }

    public void Stop()
    {
      receiveStop = true;
      if (receiveThread != null)
      {
        receiveThread.Join();
        receiveThread = null;
      }
      iCommun.Stop();
    }

    /// <summary>
    /// Sends one packet between its frame marks, for example "C V=2" as "&lt;C V=2&gt;".
    /// </summary>
    public void Send(string paketOut)
    {
      SendRawData(PaketConsts.PAKET_START + paketOut + PaketConsts.PAKET_END);
      DebugMain.Send(paketOut);

      // ByCheck: the answer is read now, for up to the receive interval.
      if (iCommun.ReceiveType == ConstsCommun.EnumReceiveType.ByCheck)
      {
        DateTime end = DateTime.Now.AddMilliseconds(StaticSetupApp.SetupCntPrmsItems.paketsRecvInterval);
        do Check(); while (DateTime.Now < end);
      }
    }

    /// <summary>
    /// Sends the text as it is, at least the send interval after the previous send.
    /// </summary>
    public void SendRawData(string data)
    {
      int wait = StaticSetupApp.SetupCntPrmsItems.paketsSendInterval - (int)(DateTime.Now - timeSendLast).TotalMilliseconds;
      if (wait > 0)
        Thread.Sleep(wait);
      iCommun.Send(data);
      timeSendLast = DateTime.Now;
    }

    /// <summary>
    /// Reads what the link holds now and raises OnPaketReceivedBytes for each packet that it
    /// completes. Gives the count read, 0 for nothing, -1 without a link or when the read fails
    /// (a device pulled out, say).
    /// </summary>
    public int Check()
    {
      lock (receiveLock)
      {
        int count;
        try
        {
          count = iCommun.Receive(ref bufferIn, bufferIn.Length);
        }
        catch (Exception)
        {
          return -1;
        }
        for (int i = 0; i < count; i++)
        {
          byte b = bufferIn[i];
          if (b == PaketConsts.PAKET_START)
            paketLength = 0;
          else if (paketLength < 0)
            continue;
          else if (b == PaketConsts.PAKET_END)
          {
            int length = paketLength;
            paketLength = -1;
            paketCount++;
            DebugMain.Recv(Encoding.ASCII.GetString(paket, 0, length));
            OnPaketReceivedBytes?.Invoke(paket, length);
          }
          else if (paketLength < paket.Length)
            paket[paketLength++] = b;
        }
        return count;
      }
    }

    private void ReceiveThread()
    {
      while (!receiveStop)
      {
        if (Check() > 0)
          continue;
        // ByOneTimer reads once a receive interval; the thread types read again at once.
        Thread.Sleep(iCommun.ReceiveType == ConstsCommun.EnumReceiveType.ByOneTimer
          ? Math.Max(1, StaticSetupApp.SetupCntPrmsItems.paketsRecvInterval) : 1);
      }
    }
  }
}
