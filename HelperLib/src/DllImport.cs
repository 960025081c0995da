/*
 * Declares Windows entry points for copying screen pixels: the desktop window, its device context,
 * and a block transfer between contexts. A context from GetWindowDC is to be given back with
 * ReleaseDC.
 */
using System;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Windows API calls used for screen copies.
    /// </summary>
    public static class DllImport
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rop);
    }
}
