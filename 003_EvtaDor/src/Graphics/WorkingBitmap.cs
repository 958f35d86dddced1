using System.Windows.Media.Imaging;

namespace EvtaDor.Graphics
{
  /// <summary>
  /// A bitmap whose pixels are read one at a time (32 bits a pixel, 0 = not drawn).
  /// </summary>
  public class WorkingBitmap
  {
    public WorkingBitmap(WriteableBitmap writeableBitmap)
    {
      WriteableBitmap = writeableBitmap;
    }

    public WriteableBitmap WriteableBitmap { get; private set; }

    public int Width
    {
      get { return WriteableBitmap.PixelWidth; }
    }

    public int Height
    {
      get { return WriteableBitmap.PixelHeight; }
    }

    public int GetPixel(int x, int y)
    {
      int[] pixel = new int[1];
      WriteableBitmap.CopyPixels(new System.Windows.Int32Rect(x, y, 1, 1), pixel, 4, 0);
      return pixel[0];
    }
  }
}
