using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    public static class ExcelConverter
    {
        /// <summary>
        /// Column letters to the 1-based column number: "A" gives 1, "Z" 26, "AA" 27.
        /// </summary>
        public static int ExcelColumnInt(string columnName)
        {
            return DPApplication.ConvertColumnNameToInt(columnName.Trim()) + 1;
        }
    }
}
