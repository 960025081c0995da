using System.Diagnostics;

namespace Net.DalbeTor.SOLLETIX.Datapage.DPUserControls
{
    /// <summary>
    /// The system's on-screen keyboard (osk.exe).
    /// </summary>
    public static class TouchScreenKeyboard
    {
        /// <summary>
        /// True while the on-screen keyboard is running.
        /// </summary>
        public static bool IsShow
        {
            get { return Process.GetProcessesByName("osk").Length > 0; }
        }
    }
}
