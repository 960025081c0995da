/*
 * Captures the screen into GDI+ bitmaps. GetWndScreen copies a region of the desktop that starts
 * at its top-left corner, and GetWholeScreen copies the virtual screen across all monitors. The
 * caller owns the returned bitmap and must dispose it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// 实现桌面屏幕复制类
    /// </summary>
    public static class ScreenCopy
    {        		
        /// <summary>
        /// 得到屏幕窗口桌面的截图,全屏截图
        /// </summary>
        /// <returns>返回得到的屏幕窗口图片bitmap</returns>
        public static Bitmap GetWndScreen(double width, double height)
        {
            // Convert.ToInt32 rounds to the nearest integer with halves to even, so 900.5 becomes
            // 900. A size of zero or less makes the Bitmap constructor throw.
            int Width = Convert.ToInt32(width);
            int Height = Convert.ToInt32(height);
            Bitmap bitmap = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bitmap);
            IntPtr dc1 = g.GetHdc();//DC全屏截图
            IntPtr desktopWnd = DllImport.GetDesktopWindow();
            IntPtr dc2 = DllImport.GetWindowDC(desktopWnd);
            // Copies from the desktop window's device context, starting at its origin (0, 0), into
            // the bitmap's device context.
            DllImport.BitBlt(dc1, 0, 0, Width, Height, dc2, 0, 0, (int)CopyPixelOperation.SourceCopy);
            // Both device contexts are released before the Graphics is disposed, because GDI+
            // cannot use the bitmap while its HDC is held.
            g.ReleaseHdc(dc1);
            DllImport.ReleaseDC(desktopWnd, dc2);
            g.Dispose();
            return bitmap;
        }
        
        /// <summary>
        /// VirtualDesktop等桌面截图
        /// </summary>
        /// <returns></returns>
        public static Bitmap GetWholeScreen()
        {
            Bitmap image = null;
            try
            {
                // X and Y can be negative when a monitor lies left of or above the primary one.
                // They are used as the source origin, and the image starts at (0, 0).
                Rectangle desktopBounds = System.Windows.Forms.SystemInformation.VirtualScreen;
                image = new Bitmap(desktopBounds.Width, desktopBounds.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                Graphics g = Graphics.FromImage(image);
                g.CopyFromScreen(desktopBounds.X, desktopBounds.Y, 0, 0, desktopBounds.Size, CopyPixelOperation.SourceCopy);
                g.Dispose();
            }
            catch { }
            return image;
        }
    }
}
