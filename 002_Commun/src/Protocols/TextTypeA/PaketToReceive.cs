using System.Collections.Generic;

namespace Commun.Protocols.TextTypeA
{
  /// <summary>
  /// A received packet without its frame marks: "[adr][$]Name[ident] K=v;v K2=text", for example
  /// "$C7 P=1 N=ADS8". The name is one letter; '$' marks an answer. An X packet carries its data
  /// right after "$X", without groups.
  /// </summary>
  public class PaketToReceive
  {
    private Dictionary<string, string> groups = new Dictionary<string, string>();
    private string[] items = new string[0];
    private int itemsPos = 0;

    public PaketToReceive(string paket)
    {
      Paket = paket;

      int pos = 0;
      while ((pos < paket.Length) && char.IsDigit(paket[pos]))
        pos++;
      if ((pos < paket.Length) && (paket[pos] == Global.ConstsPaket.Type.Ans))
      {
        IsAnswer = true;
        pos++;
      }
      if (pos < paket.Length)
        Name = paket.Substring(pos++, 1);
      int identStart = pos;
      while ((pos < paket.Length) && char.IsDigit(paket[pos]))
        pos++;
      Ident = (pos > identStart) && int.TryParse(paket.Substring(identStart, pos - identStart), out int ident) ? ident : -1;

      foreach (string group in paket.Split(PaketConsts.GROUP_SEPARATOR))
      {
        int start = group.IndexOf(PaketConsts.GROUP_START);
        if (start > 0)
          groups[group.Substring(0, start)] = group.Substring(start + 1);
      }
    }

    /// <summary>
    /// The whole text, as it came.
    /// </summary>
    public string Paket { get; private set; }

    public bool IsAnswer { get; private set; }

    public string Name { get; private set; } = string.Empty;

    /// <summary>
    /// -1 where the packet has none.
    /// </summary>
    public int Ident { get; private set; }

    public bool HasData
    {
      get { return groups.Count > 0; }
    }

    /// <summary>
    /// The text after "name=", or null when the packet has no such group.
    /// </summary>
    public string GetDataStringByName(string dataName)
    {
      return groups.TryGetValue(dataName, out string text) ? text : null;
    }

    /// <summary>
    /// The group as a decimal number; Int32.MaxValue when it is missing or not a number.
    /// </summary>
    public int GetDataNumberByName(string dataName)
    {
      return ToNumber(GetDataStringByName(dataName));
    }

    /// <summary>
    /// Sets the cursor on the first value of the group, for GetDataNumberNext.
    /// </summary>
    public bool FindDataName(string dataName)
    {
      string text = GetDataStringByName(dataName);
      items = (text == null) ? new string[0] : text.Split(PaketConsts.ITEMS_SEPARATOR);
      itemsPos = 0;
      return text != null;
    }

    /// <summary>
    /// The next ';' value of the found group; Int32.MaxValue past its end.
    /// </summary>
    public int GetDataNumberNext()
    {
      return (itemsPos < items.Length) ? ToNumber(items[itemsPos++]) : int.MaxValue;
    }

    /// <summary>
    /// len characters of the text from pos, for example a sample of an X packet.
    /// </summary>
    public string GetPaketXData(int pos, int len)
    {
      return Paket.Substring(pos, len);
    }

    private static int ToNumber(string text)
    {
      return int.TryParse(text, out int value) ? value : int.MaxValue;
    }
  }
}
