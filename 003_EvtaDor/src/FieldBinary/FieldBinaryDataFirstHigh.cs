/*
 * Reads big-endian numbers and strings from a byte array. Each reader advances the shared
 * position, so calls can run one after another through a record.
 */
using System.Linq;

using System.Text;


namespace  EvtaDor.FieldBinary
{
  public class FieldBinaryDataFirstHigh
  {
    public static byte GetByte(ref byte[] data, ref ushort pos)
    {
      return data[pos++];
    }


    public static ushort GetUInt16(ref byte[] data, ref ushort pos)
    {
      // C# evaluates operands left to right, so bytes 0x12, 0x34 give 0x1234 and pos moves on by
      // two.
      return (ushort) (data[pos++] << 8 | data[pos++]);
    }


    public static uint GetUInt32(ref byte[] data, ref ushort pos)
    {
      return (uint) (data[pos++] << 24 | data[pos++] << 16 | data[pos++] << 8 | data[pos++]);
    }


    public static ulong GetUInt64(ref byte[] data, ref ushort pos)
    {
      return (ulong)data[pos++] << 56 | (ulong)data[pos++] << 48 | (ulong)data[pos++] << 40 | (ulong)data[pos++] << 32
        | (ulong)data[pos++] << 24 | (ulong)data[pos++] << 16 | (ulong)data[pos++] << 8 | data[pos++];
    }


    public static void GetSkip(ref byte[] data, ref ushort pos, ushort count)
    {
      pos += count;
    }


    public static string GetString(ref byte[] data, ref ushort pos )
    {
      var sb = new StringBuilder();
      // Reads up to a zero byte, mapping each byte to the char with the same code, then steps past
      // the zero.
      while (data[pos] != 0x00)
      {
        sb.Append((char)data[pos]);
        pos++;
      }

      ++pos;

      return sb.ToString();
    }


    public static string GetString(ref byte[] data, ushort pos, ushort length)
    {
      var sb = new StringBuilder();
      // length is an end index, not a count: pos 2 with length 5 reads three bytes, and the
      // caller's position does not move.
      while (pos < length)
      {
        sb.Append((char)data[pos]);
        pos++;
      }

      return sb.ToString();
    }
  }
}
