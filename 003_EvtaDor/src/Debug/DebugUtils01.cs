namespace EvtaDor.Debug
{
  public class DebugUtils01
  {
    /// <summary>
    /// Shows a message with the module and method it comes from in the title.
    /// </summary>
    public static void MessageBox(string module, string method, string text)
    {
      System.Windows.MessageBox.Show(text, module + " - " + method);
    }
  }
}
