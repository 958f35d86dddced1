using System;
using System.Windows.Controls;

namespace Commun.Debug
{
  /// <summary>
  /// The packet log of the Commun window: one line a packet in ListViewOutput and the count
  /// "received/sent" in TextBlockOutput, written on the window's thread. Nothing is logged while no
  /// list is set or CommunAppExt.DebugOutput is off.
  /// </summary>
  public static class DebugMain
  {
    public static ListView ListViewOutput { get; set; }
    public static TextBlock TextBlockOutput { get; set; }

    public static int ItemsCountRecv;
    public static int ItemsCountSend;

    public static void Recv(string paket)
    {
      Add("<< " + paket, true);
    }

    public static void Send(string paket)
    {
      Add(">> " + paket, false);
    }

    private static void Add(string line, bool recv)
    {
      ListView list = ListViewOutput;
      if ((list == null) || !AppExt.CommunAppExt.DebugOutput)
        return;
      list.Dispatcher.BeginInvoke(new Action(() =>
      {
        if (recv) ItemsCountRecv++; else ItemsCountSend++;
        list.Items.Add(line);
        list.ScrollIntoView(line);
        if (TextBlockOutput != null)
          TextBlockOutput.Text = ItemsCountRecv + "/" + ItemsCountSend;
      }));
    }
  }
}
