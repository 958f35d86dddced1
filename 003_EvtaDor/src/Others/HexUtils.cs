using System;
using System.Text;

namespace EvtaDor.Others
{
  public class HexUtils
  {

      /// <summary>Provede konverzi dvojtkoveho cisla (byte) na hex retezce</summary>
    /// <param name="bytes">pole byte - jedno byte 1!!</param>
    /// <param name="uppercase">==true pouzity velka pismena misto malych</param>
    public static String BytesToHexString(byte[] bytes, bool uppercase = true)
    {
      StringBuilder hex = new StringBuilder();
      foreach (byte b in bytes)
      {
        hex.Append(b.ToString(uppercase ? "X2" : "x2"));
      }
      return hex.ToString();
    }

  }
}
