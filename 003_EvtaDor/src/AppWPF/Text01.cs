using System.Windows.Forms;
using System.Drawing;

namespace EvtaDor.AppWPF
{
    public class Text01
    {
            // najde velikost fontu tak, aby se vešel do daného prostoru
        internal static Font FindFont (string text, int width, int height)
        {
            // Grows Arial from size 1 in steps of one until the text reaches the width or height,
            // then steps back one. If size 13 is the first to reach the box, size 12 is returned.
            // Size 1 is the least returned, also for an empty text, which measures as no size.
            int size = 0;
            Font rfont = null;
            do {
                rfont = new Font ("Arial", ++size);
                Size res = TextRenderer.MeasureText (text, rfont, new Size(width, height));
                rfont.Dispose ();
                if (res.IsEmpty || res.Width >= width || res.Height >= height)
                    break;
            } while (true);

            rfont = new Font ("Arial", size > 1 ? --size : size);
            return rfont;
        }

            // zjistit rozměry fontu
        internal static Size FindSizeOfFont (string text, Font font)
        {
            return TextRenderer.MeasureText (text, font);
        }
    }
}
