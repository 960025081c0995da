/*
 * Wraps the icon handle that a bitmap yields in a SafeHandle, so that WPF can build a Cursor from
 * it and the handle is released through DestroyIcon when the wrapper is disposed or finalized.
 */
using System;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public class CursorFromBitmap : System.Runtime.InteropServices.SafeHandle
    {
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "DestroyIcon")]
        private static extern bool DestroyIcon(IntPtr hIcon);
        /// <summary>
        /// Only CreateCursor can build one. The base gets -1 as its invalid value and ownsHandle
        /// true, so ReleaseHandle runs on release.
        /// </summary>
        protected CursorFromBitmap(System.Drawing.Bitmap cursorBitmap)
            : base(new IntPtr(-1), true)
        {
            // GetHicon makes a new icon handle on every call, and this wrapper owns it.
            this.handle = cursorBitmap.GetHicon();
        }

        protected override bool ReleaseHandle()
        {
            // Invoke the DestroyIcon procedure in the User32 DLL.
            bool success = DestroyIcon(this.handle);
            // Set the handle to an invalid state.
            this.handle = new IntPtr(-1);
            return success;
        }

        public static System.Windows.Input.Cursor CreateCursor(System.Drawing.Bitmap cursorBitmap)
        {
            CursorFromBitmap handle = new CursorFromBitmap(cursorBitmap);
            // The SafeHandle goes to the Cursor, and nothing here disposes it.
            return System.Windows.Interop.CursorInteropHelper.Create(handle);
        }

        public override bool IsInvalid
        {
            get
            {
                // -1 is the sentinel set by the constructor and ReleaseHandle, so a zero handle
                // still counts as valid.
                return this.handle == new IntPtr(-1);
            }
        }
    }
}
