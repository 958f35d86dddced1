/*
 * Converts colors between WPF Media.Color, System.Drawing.Color and a packed 32-bit number; the
 * two uint methods undo each other.
 */
namespace EvtaDor.Graphics
{
  public class GraphicsUtils01
  {
    /// <summary>
    /// ARGB in one number, alpha in the highest byte.
    /// </summary>
    public static uint MediaColorToUInt32(System.Windows.Media.Color color)
    {
      // For example, A=0xFF, R=0x10, G=0x20, B=0x30 packs to 0xFF102030.
      return ((uint)color.A << 24) | ((uint)color.R << 16) | ((uint)color.G << 8) | color.B;
    }

    public static System.Windows.Media.Color UInt32ToMediaColor(uint value)
    {
      // Each byte cast keeps only the low 8 bits of its shift, so 0xFF102030 unpacks to A=0xFF,
      // R=0x10, G=0x20, B=0x30.
      return System.Windows.Media.Color.FromArgb((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
    }

    public static System.Windows.Media.Color DrawingColorToMediaColor(System.Drawing.Color color)
    {
      return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
    }
  }
}
