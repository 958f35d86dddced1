/*
 * Keeps a WPF window's position and size as XML attributes and copies them between these fields
 * and a Window. TestToScreen is meant to run before SetValues: it zeroes a rectangle that leaves
 * the screen, and SetValues then leaves the window as it is.
 */
namespace EvtaDor.Setup
{
    using System.Windows;
    using System.Xml.Serialization;
    using EvtaDor.Xml;


    /// <summary>
    /// Trieda pre indikaciu polohy a velkosti okna
    /// 2016-03-15
    /// </summary>
	[XmlRoot("DialogPosition")]
	public class DialogPositionWPF
	{
        [XmlAttribute("PosX")]
        public int posX = 0;

        [XmlAttribute("PosY")]
        public int posY = 0;

        [XmlAttribute("SizeX")]
        public int sizeX = 0;

        [XmlAttribute("SizeY")]
        public int sizeY = 0;

        public void SetValues(Window window)
        {
            if (window == null) return;

            // A size of 0 means nothing was saved; a window at the screen's left or top edge has
            // position 0 and is restored too.
            if (sizeX != 0 && sizeY != 0)
            {
                window.Left = posX;
                window.Top = posY;
                window.Width = sizeX;
                window.Height = sizeY;
            }
        }

        public void GetValues(Window window)
        {
            if (window == null) return;

            posX = (int) window.Left;
            posY = (int) window.Top;
            // Actual sizes are truncated to whole pixels, so 800.6 is stored as 800.
            sizeX = (int) window.ActualWidth;
            sizeY = (int) window.ActualHeight;
        }

        public void TestToScreen(int maxX, int maxY)
        {
            // Zeroes everything if any edge leaves 0..max. For example, posX 1800 with sizeX 300
            // ends at 2100, which is past maxX 1920, so all four fields become 0.
            if (posX < 0 || posX + sizeX > maxX ||
                posY < 0 || posY + sizeY > maxY)
            {
                posX = posY = sizeX = sizeY = 0;
            }
        }

        public bool IsTheSame(Window window)
        {
            // Compares the whole-number fields with the window's double values, so a fractional
            // Left such as 10.5 never matches.
            return posX == window.Left && posY == window.Top && 
                sizeX == window.ActualWidth && sizeY == window.ActualHeight;
        }

        public bool IsValid
        {
            get
            {
                // Both sides must be more than 50; a side of exactly 50 is invalid.
                return sizeX > 50 && sizeY > 50;
            }
        }
	}
}
