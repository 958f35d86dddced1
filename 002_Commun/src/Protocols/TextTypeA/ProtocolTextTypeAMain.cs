/*
 * Runs a text protocol on top of a base connection. Incoming packet bytes go first to an optional
 * binary pre-handler, then as ASCII to an optional string pre-handler; either one stops further
 * handling by returning true. Commands are built as text of the form "[address]C V=n[ D=x]" and
 * sent at once. SendCmdByQueue instead spaces sends at least 200 ms apart, keeping one queued
 * entry per command that a 100 ms timer drains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Commun.Connects.Base;
using Commun.Debug;
using Commun.Global;
using Commun.Protocols.Base;
using Commun.Setup;

namespace Commun.Protocols.TextTypeA
{
  public class ProtocolTextTypeAMain : ProtocolBaseMain
  {
    private StringBuilder sb = new StringBuilder();

    /// <summary>
    /// Starts 2000 ms in the past, so the first queued command is sent at once instead of waiting
    /// out the 200 ms interval.
    /// </summary>
    private DateTime timeSendLast = DateTime.Now - TimeSpan.FromMilliseconds(2000);
    private TimeSpan timeSendInterval = TimeSpan.FromMilliseconds(200);
    private Queue<SendInQueue> queueSend = new Queue<SendInQueue>();
    private DispatcherTimer timerSend = new DispatcherTimer();

    public ProtocolTextTypeAMain(IConnect iCommunIn) : base(iCommunIn)
    {
      InitSend();

      OnPaketReceivedBytes += OnPaketReadyBytes;
    }

    /// <summary>
    /// The binary handler runs first; returning true keeps the packet from the ASCII string
    /// handler.
    /// </summary>
    private void OnPaketReadyBytes(byte[] paketBytesOut, int paketBytesCount)
    {
      if (OnPaketPreReceiveBin != null)
      {
        if (OnPaketPreReceiveBin(paketBytesOut, paketBytesCount)) 
          return;
      }

      if (OnPaketPreReceivedStr != null)
      {
        string paketLine = Encoding.ASCII.GetString(paketBytesOut, 0, paketBytesCount);
        if (OnPaketPreReceivedStr(paketLine)) 
          return;
      }
    }

    private void InitSend()
    {
      timerSend.Interval = TimeSpan.FromMilliseconds(100);
      timerSend.Tick += TimerSendOnTick;
    }

    public void SendCmd(ConstsPaket.EnumCmd cmd, params object[] param)
    {
      SendCmd(-1, cmd, param);
    }

    public void SendCmd(int adr, ConstsPaket.EnumCmd cmd, params object[] param)
    {
      sb.Clear();

      if (adr >= 0)
        sb.Append(adr.ToString());

      // Gives "[address]C V=" and the command's byte number; speed, gain and data commands add "
      // D=" and param[0], so those three need at least one parameter. Example: address 5 with
      // parameter 100 ends in " D=100".
      sb.Append("C V=").Append(((byte)cmd).ToString());

      switch (cmd)
      {
        case ConstsPaket.EnumCmd.Info:
          break;
        case ConstsPaket.EnumCmd.Stop:
          break;
        case ConstsPaket.EnumCmd.Start:
          break;
        case ConstsPaket.EnumCmd.SetSpeed:
        case ConstsPaket.EnumCmd.SetGain:
        case ConstsPaket.EnumCmd.SetData:
          sb.Append(" D=").Append(param[0].ToString());
          break;
        case ConstsPaket.EnumCmd.Open:
          break;
        case ConstsPaket.EnumCmd.Close:
          break;
      }

      if (sb.Length > 2)
        Send(sb.ToString());
    }

    public void SendCmdByQueue(ConstsPaket.EnumCmd cmd, params object[] param)
    {
      lock (queueSend)
      {
        // Sends directly only when nothing is waiting and the interval has passed, so queued
        // commands keep their order.
        if ((queueSend.Count == 0) && ((DateTime.Now - timeSendLast) > timeSendInterval))
        {
          SendCmd(cmd, param);
          timeSendLast = DateTime.Now;
        }
        else
        {
          try
          {
            // First throws when no queued item has this command, and the catch enqueues a new one.
            // Otherwise the queued item takes the new parameters and keeps its place, so only the
            // latest value per command is sent.
            SendInQueue sendParamsIn = queueSend.First(item => item.cmd == cmd);
            sendParamsIn.Set(cmd, param);
          }
          catch
          {
            queueSend.Enqueue(new SendInQueue(cmd, param));
          }

          timerSend.IsEnabled = true;
        }
      }
    }

    private void TimerSendOnTick(object sender, EventArgs e)
    {
      lock (queueSend)
      {
        if (queueSend.Count == 0)
        {
          timerSend.IsEnabled = false;
          return;
        }
        else
        {
          // Sends at most one command per tick, and only once 200 ms have passed since the last
          // send; the 100 ms tick only sets how often this is checked.
          if ((DateTime.Now - timeSendLast) < timeSendInterval)
            return;

          SendInQueue sendParamsIn = queueSend.Dequeue();
          SendCmd(sendParamsIn.cmd, sendParamsIn.param);
          timeSendLast = DateTime.Now;
        }

        if (queueSend.Count == 0)
          timerSend.IsEnabled = false;
      }
    }

  }
}
