/*
 * Saves and restores a WPF window's rectangle together with the index of the monitor it was on.
 * GetValues records the rectangle and finds the monitor in the Windows Forms screen list.
 * SetValues can run TestToScreen first, which replaces a rectangle that does not fit that
 * monitor's working area with a centered default. Monitor indexes follow the order of
 * Screen.AllScreens.
 */
namespace EvtaDor.Setup
{
    using System;
    using System.Threading;
    using System.Windows;
    using System.Xml.Serialization;
    using System.Windows.Interop;
    using System.Windows.Forms;

    using EvtaDor.Xml;
    using System.Drawing;


    /// <summary>
    /// 2014-10-25
    /// </summary>
	[XmlRoot("DlgPosition")]
	public class SetupDialogPosition
	{
        [XmlAttribute("PosX")]
        public int posX = 0;

        [XmlAttribute("PosY")]
        public int posY = 0;

        [XmlAttribute("SizeX")]
        public int sizeX = 0;

        [XmlAttribute("SizeY")]
        public int sizeY = 0;

        [XmlAttribute("Monitor")]
        public int monitor = 0;

        /// <summary>
        /// Sets the fraction of the working area that each side of the default rectangle takes.
        /// </summary>
        public enum EnumDefSize {ScreenOneHalf, ScreenTwoThrids, ScreenTreeFourths };

        public void SetValues(Window window, bool fitToScreen = true, EnumDefSize defSize = EnumDefSize.ScreenOneHalf)
        {
            if (window == null) return;

            if (fitToScreen)
            {
                TestToScreen(defSize);
            }

            // Without fitToScreen the stored values are applied as they are, zeros included.
            window.Left = posX;
            window.Top = posY;
            window.Width = sizeX;
            window.Height = sizeY;
        }

        public void GetValues(Window window)
        {
            if (window == null) return;

            posX = (int)window.Left;
            posY = (int)window.Top;
            sizeX = (int)window.ActualWidth;
            sizeY = (int)window.ActualHeight;

            // zisti monitor
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle((new System.Windows.Interop.WindowInteropHelper(window)).Handle);
            System.Windows.Forms.Screen[] allScreens = System.Windows.Forms.Screen.AllScreens;

            // Stays 0 when none of the listed screens matches the window's screen.
            monitor = 0;
            for (int i = 0; i < allScreens.Length; i++)
            {
                if (allScreens[i].Equals(screen))
                {
                    monitor = i;
                    return;
                }
            }
        }

        public void TestToScreen(EnumDefSize defSize = EnumDefSize.ScreenOneHalf)
        {
            System.Windows.Forms.Screen[] allScreens = System.Windows.Forms.Screen.AllScreens;
            // A stored index past the last screen, such as 2 with two screens, falls back to the
            // first screen.
            if ( monitor > allScreens.Length-1)
            {
                monitor = 0;
            }
            System.Drawing.Rectangle screen = allScreens[monitor].WorkingArea;

            // The rectangle is kept only if it lies entirely inside the working area and both
            // sides are at least 50. IsValid, by contrast, needs more than 50.
            if (posX >= screen.Left && posX + sizeX <= screen.Right && 
                posY >= screen.Top && posY + sizeY <= screen.Bottom &&
                sizeX >= 50 && sizeY >= 50)
            { }
            else
            {
                switch (defSize)
                {
                    case EnumDefSize.ScreenOneHalf:
                        // Centered half size: a 1920x1040 working area at 0,0 gives position
                        // 480,260 and size 960x520.
                        posX = (int)(screen.Left + 0.25f * screen.Width);
                        posY = (int)(screen.Top + 0.25f * screen.Height);
                        sizeX = (int)(0.5f * screen.Width);
                        sizeY = (int)(0.5f * screen.Height);
                        break;
                    case EnumDefSize.ScreenTwoThrids:
                        // Leaves a sixth on each side: a width of 1920 gives posX 320 and width
                        // 1280.
                        posX = (int)(screen.Left + 1.0f/6.0f * screen.Width);
                        posY = (int)(screen.Top + 1.0f/6.0f * screen.Height);
                        sizeX = (int)(2.0f/3.0f * screen.Width);
                        sizeY = (int)(2.0f/3.0f * screen.Height);
                        break;
                    case EnumDefSize.ScreenTreeFourths:
                        // Leaves an eighth on each side: a width of 1920 gives posX 240 and width
                        // 1440.
                        posX = (int)(screen.Left + 0.25f / 2.0f * screen.Width);
                        posY = (int)(screen.Top + 0.25f / 2.0f * screen.Height);
                        sizeX = (int)(0.75f * screen.Width);
                        sizeY = (int)(0.75f * screen.Height);
                        break;
                }
            }
        }

        public bool IsTheSame(Window window)
        {
            return 
                 posX == window.Left && posY == window.Top &&
                 sizeX == window.ActualWidth && sizeY == window.ActualHeight;
        }

        public bool IsValid
        {
            get
            {
                return sizeX > 50 && sizeY > 50;
            }
        }

        public void Reset()
        {
            // The monitor index is kept.
            posX = posY = sizeX = sizeY = 0;
        }
	}
}
