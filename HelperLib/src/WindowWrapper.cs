/*
 * Wraps a window handle as an IWin32Window, the owner type that Windows Forms dialogs take.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Lets a WPF window own a Windows Forms dialog.
    /// </summary>
    public class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        public WindowWrapper(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }

        public static System.Windows.Forms.IWin32Window FromWindow(Window window)
        {
            // The handle is IntPtr.Zero when the window has not been shown yet, so call this on a
            // shown window.
            return new WindowWrapper(new WindowInteropHelper(window).Handle);
        }
    }
}
