using System;

namespace OS
{
    /// <summary>
    /// The bitness of the running Windows, which picks the registry view SQL Server writes to.
    /// </summary>
    public static class Windows
    {
        public enum Platform
        {
            X86,
            X64
        }

        public static Platform GetPlatform()
        {
            return Environment.Is64BitOperatingSystem ? Platform.X64 : Platform.X86;
        }
    }
}
