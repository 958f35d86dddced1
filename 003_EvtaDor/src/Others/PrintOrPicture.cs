/*
 * Renders a WPF element to a bitmap at a chosen scale and sends it either to an image file picked
 * in a save dialog or to the clipboard, as an image or as a PNG file placed there as a file drop.
 * The low byte of the target value selects the destination and must equal exactly ToFile or
 * ToClipboard; the higher bits choose the clipboard form.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using EvtaDor.Others;

namespace EvtaDor.Others
{
  public class PrintOrPicture
  {
    /// <summary>
    /// ToMask covers the destination byte; AsImage and AsFilePng lie above it.
    /// </summary>
    [Flags]
    public enum EnumTarget : uint
    {
      ToFile = 1,
      ToClipboard = 2,
      ToMask = 0xff,
      AsImage = 0x0100,
      AsFilePng = 0x0200,
    }
    /// <summary>
    /// Folder of the last saved file, shared by all calls so the dialog reopens there.
    /// </summary>
    static string lastDir = string.Empty;
    public static void ElementToImage(EnumTarget param, FrameworkElement element, string fileName = null, double scale = 1.0)
    {
      RenderTargetBitmap screenBitmap;
      // Bitmap size is the element's actual size times scale, truncated to whole pixels; for
      // example 300.7 at scale 2 gives 601.
      screenBitmap = new RenderTargetBitmap((int)(element.ActualWidth * scale), (int)(element.ActualHeight * scale), 96, 96, PixelFormats.Default);
      BitmapEncoder enc = null;
      if ((param & EnumTarget.ToMask) == EnumTarget.ToFile)
      {
        if (string.IsNullOrWhiteSpace(fileName)) { fileName = "Obrazek"; }
        SaveFileDialog sfd = new SaveFileDialog();
        sfd.FileName = fileName;
        sfd.Filter = "Fromat 'Png' (.png - kompromis kvalita / velikost)|*.png"
                  + "|Fromat 'Jpg' (.jpg - minimální velikost)|*.jpg"
                  + "|Fromat 'Bmp' (.bmp - kvalitní ale velký)|*.bmp";
        sfd.AddExtension = true;
        sfd.InitialDirectory = lastDir;
        sfd.FilterIndex = 0;//index to format
        if (sfd.ShowDialog() == false)
        {
          return;
        }
        lastDir = Path.GetDirectoryName(sfd.FileName);
        // FilterIndex counts the filter entries from 1, so 2 is Jpg, 3 is Bmp and anything else is
        // Png.
        switch (sfd.FilterIndex)
        {
          case 2:
            enc = new JpegBitmapEncoder();
            break;
          case 3:
            enc = new BmpBitmapEncoder();
            break;
          default:
            enc = new PngBitmapEncoder();
            break;
        }//switch (sfd.FilterIndex)
        // The element is drawn at 'scale' through a VisualBrush, as for the clipboard below.
        DrawingVisual dvFile = new DrawingVisual() { Transform = new ScaleTransform(scale, scale) };
        using (var context = dvFile.RenderOpen())
          context.DrawRectangle(new VisualBrush(element), null, new Rect(new Point(), new Size((int)(element.ActualWidth), (int)(element.ActualHeight))));
        screenBitmap.Render(dvFile);
        enc.Frames.Add(BitmapFrame.Create(screenBitmap));
        using (FileStream fs = File.Open(sfd.FileName, FileMode.Create))
        { enc.Save(fs); }
      }
      if ((param & EnumTarget.ToMask) == EnumTarget.ToClipboard)
      {
        DrawingVisual dv = new DrawingVisual()
        {
          Transform = new ScaleTransform() { ScaleX = scale, ScaleY = scale }
        };
        using (var context = dv.RenderOpen())
        {
          var vb = new VisualBrush(element);
          context.DrawRectangle(vb, null, new
            Rect(new Point(), new Size((int)(element.ActualWidth), (int)(element.ActualHeight))));
        }
        screenBitmap.Render(dv);
        // AsImage takes precedence when both clipboard forms are set; with neither, the rendered
        // bitmap is discarded.
        if ((param & EnumTarget.AsImage) == EnumTarget.AsImage)
        {
          System.Windows.Clipboard.SetImage(screenBitmap);
        }
        else if ((param & EnumTarget.AsFilePng) == EnumTarget.AsFilePng)
        {
          enc = new PngBitmapEncoder();
          enc.Frames.Add(BitmapFrame.Create(screenBitmap));
          // fileName is used exactly as given here, with no dialog and no added extension.
          using (FileStream fs = File.Open(fileName, FileMode.Create))
          { enc.Save(fs); }
          Others.Clipboard.StoreFile(fileName);
        }
      }// if ((param & Export.ToClipboard) != 0)      
    }

  }//class PrintOrPicture
}
