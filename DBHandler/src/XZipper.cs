/*
 * Wraps System.IO.Compression to store one file as the only entry of a zip archive, and to extract
 * the first entry back out. Any exception is reported as false rather than thrown.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace CLRClassesLib
{
    /// <summary>
    /// Packs one file into a zip archive and unpacks it again.
    /// </summary>
    public class XZipper
    {
        public bool ZipFile(string sourceFile, string zipFile)
        {
            try
            {
                // FileMode.Create overwrites an existing archive at that path.
                using (ZipArchive zip = new ZipArchive(new FileStream(zipFile, FileMode.Create), ZipArchiveMode.Create))
                {
                    // The entry is named by the file name alone, without its folder.
                    zip.CreateEntryFromFile(sourceFile, Path.GetFileName(sourceFile));
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool UnzipFile(string zipFile, string destFile)
        {
            try
            {
                using (ZipArchive zip = System.IO.Compression.ZipFile.OpenRead(zipFile))
                {
                    // Only the first entry is extracted, and it overwrites destFile; an empty
                    // archive throws, so the method returns false.
                    zip.Entries[0].ExtractToFile(destFile, true);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
