// Stand-in for the device's GDI pixel copying around the killer sum labels: no device screen is
// read or written here; the label is simply drawn over the board. Not the real device code.
using System;
using System.Drawing;

namespace Close.Classes
{
    public static class Transparency
    {
        public static void GetPixelColorArea(IntPtr hdc, int x, int y, int width, int height)
        {
        }

        /// <summary>
        /// Ends the pixel work by giving the device context back to the Graphics it came from.
        /// </summary>
        public static void SetRefreshColors(Graphics g, IntPtr hdc, int x, int y, int width, int height)
        {
            g.ReleaseHdc(hdc);
        }
    }
}
