using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using EvtaDor.Graphics;

namespace EvtaDor.Others
{
  public class CanvasExt
  {
    // ---------------------------------------------------------------------
    // CanvasToBitmap
    // ---------------------------------------------------------------------
    /// <summary>
    /// Method render canvas to WriteableBitmap
    /// </summary>
    /// <param name="canvas">canvas to render</param>
    /// <returns>WriteableBitmap</returns>
    public static WriteableBitmap CanvasToBitmap(Canvas canvas)
    {
      // Canvas.Width/Height must be set explicitly; NaN from an unset size or a zero size makes
      // the bitmap constructor throw. The fractional parts are truncated.
      RenderTargetBitmap retVal = new RenderTargetBitmap(
        (int)canvas.Width,
        (int)canvas.Height,
        96,
        96,
        PixelFormats.Pbgra32);

      Size size = new Size(canvas.Width, canvas.Height);

      // Measure and Arrange at the canvas's own size force a layout pass, so a canvas not yet
      // shown still renders with its children placed.
      canvas.Measure(size);
      canvas.Arrange(new Rect(size));

      retVal.Render(canvas);

      // The WriteableBitmap copies the rendered pixels, so the result can be edited without
      // touching the render target.
      return new WriteableBitmap(retVal);
    }
    /// <summary>
    /// Save WriteableBitmap to file (compressed copy and image in given format)
    /// </summary>
    /// <param name="wb">Bitmap</param>
    /// <param name="fileName">path and name of file (name without extension</param>
    public static void WriteableBitmapToFile(WorkingBitmap wb, string fileName, EnumFormat format)
    {
      // The compressed copy is always written alongside the image, as fileName plus ".dat", before
      // the format is chosen.
      WriteableBitmapToFileCompresed(wb, fileName + ".dat");
      PngBitmapEncoder encoder = null;
      switch (format)
      {
        // -----------
        case EnumFormat.Png:
          encoder = new PngBitmapEncoder();
          fileName += ".png";
          break;
          // -----------
      }
      // The encoder stays null for any format other than Png, because the switch has no other
      // case.
      using (var stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
      {
        encoder.Frames.Add(BitmapFrame.Create(wb.WriteableBitmap));
        encoder.Save(stream);
      }
    }
    public enum EnumFormat
    {Png}
    // save canvas to CanvasG2 kompresed format
    public static void WriteableBitmapToFileCompresed(WorkingBitmap wb, string fileName)
    {
      // Each row is written as one run-length record. Bit 7 holds the pixel state (1 for any
      // non-zero pixel), and bits 0..6 hold the run length, up to 127.
      System.Collections.Generic.List<byte> bytes = new System.Collections.Generic.List<byte>();
      /*header*/
      /// bit0..bit6 = pocet opatkovanych bodu (0..127 , 1..128)
      /// bit7..bit7 = 0 perzistence
      /// bit0..bit6 = pocet opatkovanych bodu (0..127 , 1..128)
      /// bit7..bit7 = 1 kresba
      using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
      {
        for (int j = 0; j < wb.Height; j++)
        {
          bytes.Clear();
          // Every row starts with a 0 byte, which acts as the row separator in the output.
          bytes.Add(0);
          byte actByte = 0;
          byte lastByte = (wb.GetPixel(0, j)) != 0 ? (byte)128 : (byte)0;
          byte repated = 0;
          for (int i = 0; i < wb.Width; i++)
          {
            actByte = (wb.GetPixel(i, j)) != 0 ? (byte)128 : (byte)0;
            if (actByte == lastByte)
            {
              repated++;
              // A run longer than 127 is split. For 300 equal pixels the bytes are 127, 127, then
              // a final run of 46.
              if (repated > 127)
              {
                bytes.Add((byte)(lastByte | 127));
                repated = 1;
              }
            }
            else
            {
              bytes.Add((byte)(lastByte | repated));
              repated = 1;
            }
            lastByte = actByte;
          }//for (int i = 0; i < Width; i++)
          // A trailing run is added here only when the row ends on a set pixel. A trailing run of
          // clear pixels is not needed to draw anything.
          if (repated != 0 && actByte != 0)
          {
            bytes.Add((byte)(actByte | repated));
          }
          //smazani nepotrebnych 'byte.Max'
          int n = bytes.Count - 1;
          // Trailing bytes with bit 7 clear are dropped, but the leading 0 is kept. A row with no
          // set pixels therefore becomes just the single 0 byte.
          while ((bytes.Count > 1) && ((bytes[n] & 0x80) == 0))
          {
            bytes.RemoveAt(n);
            n--;
          }
          foreach (byte b in bytes)
          {
            fs.WriteByte(b);
          }
        }
      }// using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
    }

  }
}
