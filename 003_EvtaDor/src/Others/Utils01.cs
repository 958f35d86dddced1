/*
 * Helpers for WPF code alongside Windows Forms: a wait that keeps the message loop running, and
 * making a Forms window the owner of a WPF window.
 */
using System.Windows;
using System.Windows.Interop;

using System.Threading;
using System.Windows.Forms;

namespace EvtaDor.Others
{
  public class Utils01
  {


    /// <summary>
    /// Loops in 10 ms steps, so 25 gives three rounds of about 30 ms; zero or less returns at once.
    /// </summary>
    public static void WaitForGUI(int timeToWait10ms)
    {
      while (timeToWait10ms > 0)
      {
        System.Windows.Forms.Application.DoEvents();
        Thread.Sleep(10);
        timeToWait10ms -= 10;
      }
    }


    // wpf okna nelze nahradit
    public static void SetOwner(Form ownerForm, Window window)
    {
      WindowInteropHelper helper = new WindowInteropHelper(window);
      helper.Owner = ownerForm.Handle;
    }
  }
}
