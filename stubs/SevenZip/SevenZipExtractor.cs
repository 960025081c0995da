// Stand-in for SevenZipSharp's SevenZipExtractor (outside library, not served here).
// Only the members the installer calls. The extraction itself is done by the 7-Zip
// command line program ("7z", Debian's p7zip), which also reads .chm help files.
using System;
using System.Diagnostics;
using System.IO;

namespace SevenZip
{
    public sealed class SevenZipExtractor : IDisposable
    {
        private readonly string archiveFullName;

        public SevenZipExtractor(string archiveFullName)
        {
            this.archiveFullName = archiveFullName;
        }

        /// <summary>
        /// The 7z program finds its own codecs, so the path of the Windows 7z.dll is not used.
        /// </summary>
        public static void SetLibraryPath(string libraryPath)
        {
        }

        public void ExtractArchive(string directory)
        {
            ProcessStartInfo info = new ProcessStartInfo("7z",
                "x -y -bso0 -bsp0 \"-o" + Path.GetFullPath(directory) + "\" \"" + Path.GetFullPath(archiveFullName) + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            using (Process process = Process.Start(info))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new IOException(archiveFullName + ": " + error.Trim());
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
