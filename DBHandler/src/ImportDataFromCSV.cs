/*
 * Sets up the column-file importer for comma-separated files and accepts a file by its extension.
 */
using System.IO;

namespace DBHandler
{
    /// <summary>
    /// Comma-separated column files; the column mapping is that of ImportDataFromColumnFile.
    /// </summary>
    public class ImportDataFromCSV : ImportDataFromColumnFile
    {
        public ImportDataFromCSV()
        {
            KeyName = "CSV";
            Title = "CSV";
            FileFilter = "CSV Files(*.csv)|*.csv";
            Separators = new char[] { ',' };
        }

        public override bool IsThisKindofFile(string szFile)
        {
            // The case-insensitive compare lets ".CSV" match as well; the file's content is not
            // looked at.
            if (string.Compare(Path.GetExtension(szFile), ".csv", true) != 0)
            {
                return false;
            }
            return true;
        }
    }
}
