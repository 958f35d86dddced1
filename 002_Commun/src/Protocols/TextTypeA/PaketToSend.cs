/*
 * Builds outgoing text packets in a shared StringBuilder. A Begin call clears the buffer, advances
 * the rolling ident and writes the optional address, type, name and ident. Each following group is
 * written as a space, a name and '=', with its values joined by ';'. The numberBefore flag carries
 * the separator rule from one Add call to the next. For example, with IdentMax 9, BeginName("C")
 * then AddCmdAndData(2, 5, 6) gives "C1 V=2 D=5;6".
 */
using System.Linq;
using System.Text;

namespace Commun.Protocols.TextTypeA
{
  public class PaketConsts
  {
    public const char PAKET_START = '<';
    public const char PAKET_END = '>';
    public const char PAKET_END_TOTAL = '\0';

    public const char GROUP_START = '=';
    public const char GROUP_SEPARATOR = ' ';
    public const char ITEMS_SEPARATOR = ';';

    public const char NUMBER_DEC_POINT = '.';
    public const char NUMBER_DEC_COMMA = ',';
  }

  public class PaketToSendData
  {
    protected StringBuilder sb = new StringBuilder();
    protected byte ident = 0;
    /// <summary>
    /// True once a value was written in the current group, so the next value gets a ';' first; each
    /// new group or Begin resets it.
    /// </summary>
    protected bool numberBefore = false;

    public int IdentMax { get; set; }

    public byte Ident
    {
      get { return ident; }
    }

    public string Paket
    {
      get { return sb.ToString(); }
    }

    /// <summary>
    /// When IdentMax is above 0, the ident advances on each reset and drops to 0 after IdentMax.
    /// BeginTypeName then lifts 0 to 1, so with IdentMax 3 the idents run 1, 2, 3, 1.
    /// </summary>
    public void Reset()
    {
      sb.Clear();
      numberBefore = false;

      if (IdentMax > 0)
      {
        if (++ident > IdentMax)
          ident = 0;
      }
    }

    public virtual void Begin()
    {
      Reset();
    }

    public virtual void End()
    {
    }

    public void AddDataName(string dataName)
    {
      // string.Empty selects the string overload with one blank value, which is skipped, so only
      // the " name=" header is written.
      AddDataNameAndValues(dataName, string.Empty);
    }

    public void AddDataValues(params int[] dataValues)
    {
      // A null name adds the values to the group already open, after a ';' if a value precedes
      // them.
      AddDataNameAndValues(null, dataValues);
    }

    public void AddDataNameAndValues(string dataName, params int[] dataValues)
    {
      if (!string.IsNullOrWhiteSpace(dataName))
      {
        sb.Append(PaketConsts.GROUP_SEPARATOR).Append(dataName).Append(PaketConsts.GROUP_START);
        numberBefore = false;
      }

      if ((dataValues != null) && (dataValues.Length != 0))
      {
        foreach (int dataValue in dataValues)
        {
          if (numberBefore)
            sb.Append(PaketConsts.ITEMS_SEPARATOR);
          sb.Append(dataValue.ToString());
          numberBefore = true;
        }
      }
    }

    public void AddDataNameAndValues(string dataName, params string[] dataValues)
    {
      if (!string.IsNullOrWhiteSpace(dataName))
      {
        sb.Append(PaketConsts.GROUP_SEPARATOR).Append(dataName).Append(PaketConsts.GROUP_START);
        numberBefore = false;
      }

      if ((dataValues != null) && (dataValues.Length != 0))
      {
        foreach (string dataValue in dataValues)
        {
          // Blank values are dropped along with their separator, so no ';' is doubled.
          if (string.IsNullOrWhiteSpace(dataValue))
            continue;
          if (numberBefore)
            sb.Append(PaketConsts.ITEMS_SEPARATOR);
          sb.Append(dataValue);
          numberBefore = true;
        }
      }
    }

    public void AddCmdAndData(int cmd, params int[] dataValues)
    {
      // Example: cmd 2 with values 5 and 6 appends " V=2 D=5;6".
      AddDataNameAndValues("V", cmd);
      AddDataNameAndValues("D", dataValues);
    }

    public void AddCmdAndData(int cmd, params string[] dataValues)
    {
      AddDataNameAndValues("V", cmd);
      AddDataNameAndValues("D", dataValues);
    }
  }

  public class PaketToSendTypeNameData : PaketToSendData
  {
    public virtual void BeginName(string paketName)
    {
      BeginTypeName(Global.ConstsPaket.Type.None, paketName);
    }

    public virtual void BeginTypeName(char paketType, string paketName)
    {
      base.Begin();

      // Type None writes no type character, only the name.
      if (paketType != Global.ConstsPaket.Type.None)
        sb.Append(paketType);

      sb.Append(paketName);

      if (IdentMax > 0)
      {
        if (ident == 0)
          ident++;
        sb.Append(ident.ToString());
      }

      numberBefore = false;
    }

    public override void End()
    {
    }
  }

  public class PaketToSendAdrTypeNameData : PaketToSendTypeNameData
  {
    public virtual void BeginAdrName(byte adr, string paketName)
    {
      BeginName(paketName);
      // The decimal address goes in front of the whole packet: address 3, name C and ident 1 give
      // "3C1".
      sb.Insert(0, adr.ToString());
      numberBefore = false;
    }

    public virtual void BeginAdrTypeName(byte adr, char paketType, string paketName)
    {
      BeginTypeName(paketType, paketName);
      sb.Insert(0, adr.ToString());
      numberBefore = false;
    }
  }

  /// <summary>
  /// The packet that the device commands are built with, for example "C7 V=2 X=1".
  /// </summary>
  public class PaketToSend : PaketToSendAdrTypeNameData
  {
    /// <summary>
    /// A packet with one group of one value, for example name "C", group "V" and 10 give "C8 V=10".
    /// </summary>
    public void CreateSimplePaket(string name, string dataName, int value)
    {
      BeginName(name);
      AddDataNameAndValues(dataName, value);
      End();
    }
  }
}
