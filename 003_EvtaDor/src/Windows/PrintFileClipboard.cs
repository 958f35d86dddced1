/*
 * Renders a WPF element to a bitmap and, depending on flags, puts it on the clipboard, saves it as
 * a PNG file chosen in a save dialog, or both. For files, the dialog offers the element's own size
 * or widths of 800, 640 and 320 pixels, and the chosen filter sets the scale. The element is
 * scaled and aligned top-left only for the rendering, then its layout settings are restored. The
 * last folder used is kept in a static property for the next dialog.
 */
using System.Windows;
using System.Windows.Controls;

using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Shapes;
using Microsoft.Win32;

namespace EvtaDor.Windows
{
    public class PrintFileClipboard
    {
        public static string LastDir { get; set; } = string.Empty;
        /// <summary>
        /// The low byte (ToMask) holds the target and the higher bits the form; values combine with
        /// bitwise or, as in ToFile | ToClipboard.
        /// </summary>
        public enum EnumTarget : uint
        {
            ToFile = 0x00000001,
            ToClipboard = 0x00000002,
            ToMask = 0x000000FF,
            AsImage = 0x00000100,
            AsFilePng = 0x00000200,
        }

        public static void ElementToImage(FrameworkElement element, EnumTarget param, double scale = 1, string fileName = null)
        {
            // Measured before any transform is applied, so this is the unscaled size from the last
            // layout pass.
            var sizeX = element.ActualWidth;
            var sizeY = element.ActualHeight;
            
            SaveFileDialog saveFileDialog = null;
            if ((param & EnumTarget.ToFile) == EnumTarget.ToFile)
            {
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    fileName = "Obrazek";
                }
                saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = fileName;
                var filters = new System.Text.StringBuilder();
                // Filter 1 .. puvodní velikost
                filters.Append("Format 'Png' (velikost: ").Append((int)sizeX).Append("x").Append((int)sizeY).Append(" bodu, prima kopie obrazovky / zobrazeni)|*.png");
                // Filter 2 .. zmensene na 800 
                scale = 800.0 / sizeX;
                // Each reduced size keeps the aspect ratio: for a 1600x900 element, scale 0.5
                // lists 800x450, then 640x360 and 320x180.
                filters.Append("|Format 'Png' (velikost: ").Append(800).Append("x").Append((int)(sizeY * scale)).Append(" bodu)|*.png");
                // Filter 3 .. zmensene na 640 
                scale = 640.0 / sizeX;
                filters.Append("|Format 'Png' (velikost: ").Append(640).Append("x").Append((int)(sizeY * scale)).Append(" bodu)|*.png");
                // Filter 4 .. zmensene na 320 
                scale = 320.0 / sizeX;
                filters.Append("|Format 'Png' (velikost: ").Append(320).Append("x").Append((int)(sizeY * scale)).Append(" bodu)|*.png");

                saveFileDialog.Filter = filters.ToString();
                saveFileDialog.AddExtension = true;
                saveFileDialog.InitialDirectory = LastDir;
                saveFileDialog.FilterIndex = 0;
                var dialogResult = saveFileDialog.ShowDialog();
                // Cancelling returns before the element is touched, so nothing is rendered or
                // changed.
                if (dialogResult == false) return;
                LastDir = System.IO.Path.GetDirectoryName(saveFileDialog.FileName);

                scale = 1;
                // FilterIndex is 1-based, and index 1 or any other value keeps scale 1, the
                // element's own size. When ToFile is not set, the scale argument is used as
                // passed.
                switch (saveFileDialog.FilterIndex)
                {
                    case 2:
                        scale = 800.0 / sizeX;
                        break;
                    case 3:
                        scale = 640.0 / sizeX;
                        break;
                    case 4:
                        scale = 320.0 / sizeX;
                        break;
                }
            }
            
            var oldTransform = element.LayoutTransform;
            var oldHAlign = element.HorizontalAlignment;
            var oldVAlign = element.VerticalAlignment;

            // The scaled layout transform makes the element lay out at the new size. Top-left
            // alignment and UpdateLayout place it at the origin before it is rendered into a
            // bitmap of the scaled size at 96 DPI.
            element.LayoutTransform = new ScaleTransform(scale, scale);
            element.HorizontalAlignment = HorizontalAlignment.Left;
            element.VerticalAlignment = VerticalAlignment.Top;
            element.UpdateLayout();
            var image1 = new RenderTargetBitmap((int)(sizeX * scale), (int)(sizeY * scale), 96.0d, 96.0d, PixelFormats.Default);
            image1.Render(element);

            // The image goes on the clipboard only when ToClipboard is the only target and AsImage
            // is set. With ToFile also set, the saved file's path is passed to the clipboard
            // further below instead.
            if ((param & EnumTarget.ToMask) == EnumTarget.ToClipboard && (param & EnumTarget.AsImage) == EnumTarget.AsImage)
            {
                // vlozi jen tot form obrazek, nelze ulozit --> tak bud snapshot/print nebo clibboard!
                Clipboard.SetImage(image1);
            }

            if ((param & EnumTarget.ToFile) == EnumTarget.ToFile)
            {
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image1));
                using (var filestream = File.Open(saveFileDialog.FileName, FileMode.Create))
                {
                    encoder.Save(filestream);
                }

                if ((param & EnumTarget.ToClipboard) == EnumTarget.ToClipboard)
                {
                    // vlozi soubor, ale obrazovky do Clipboard, ale vlozi primo jako file --> Adobe Acrobat Read DC, Word atp.
                    EvtaDor.Others.Clipboard.StoreFile(saveFileDialog.FileName);
                }
            }

            // Restores the saved transform and alignments and lays the element out again.
            element.LayoutTransform = oldTransform;
            element.HorizontalAlignment = oldHAlign;
            element.VerticalAlignment = oldVAlign;
            element.UpdateLayout();
        }
    }
}
