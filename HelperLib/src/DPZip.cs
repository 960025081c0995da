using System.IO;
using System.IO.Compression;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public class DPZip
    {
        private static readonly DPZip _obj = new DPZip();

        public static DPZip Obj
        {
            get { return _obj; }
        }

        /// <summary>
        /// Writes the files of the folder, and of its subfolders when recurse is set, into a new
        /// zip file with paths relative to the folder; an existing zip file is replaced.
        /// </summary>
        public void Zip(string zipFile, string sourceFolder, bool recurse)
        {
            if (File.Exists(zipFile))
            {
                File.Delete(zipFile);
            }
            string root = Path.GetFullPath(sourceFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (ZipArchive archive = ZipFile.Open(zipFile, ZipArchiveMode.Create))
            {
                foreach (string file in Directory.GetFiles(root, "*", recurse ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                {
                    archive.CreateEntryFromFile(file, file.Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/'));
                }
            }
        }
    }
}
