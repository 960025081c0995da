/*
 * Configures the CSV importer for blade files: it sets the key name, title and file filter,
 * supplies the fixed column aliases, and recognizes files by their extension.
 */
using System.Collections.Generic;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Windows;
using System.IO;
using System.Data.Linq;

namespace DBHandler
{
    public class ImportDataFromBlade : ImportDataFromCSV
    {
        List<string> _defaultFixedColumnAlias;
        public ImportDataFromBlade()
            : base()
        {
            KeyName = "Blade";
            Title = "Blade Files";
            FileFilter = "Blade Files(*.bsf)|*.bsf";
        }

        public override List<string> DefaultFixedColumnAlias
        {
            get
            {
                // The alias list is built on first read, and the same instance is returned
                // afterward.
                if (_defaultFixedColumnAlias == null)
                {
                    _defaultFixedColumnAlias = new List<string> { "PART", "SECTION", "DIMENSIONNAME", "CALCULATION", 
                        "NOMINAL","PLUSTOL","MINUSTOL","MEASURED", "DATETIME", "DATE", "TIME" };
                }
                return _defaultFixedColumnAlias;
            }
        }

        public override bool IsThisKindofFile(string szFile)
        {
            // Only the extension is checked, ignoring case, so "a.BSF" matches and a name without
            // an extension does not.
            if (string.Compare(Path.GetExtension(szFile), ".bsf", true) != 0)
            {
                return false;
            }
            return true;
        }
    }
}
