namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    public static class ExcelConverter
    {
        /// <summary>
        /// Column letters to the 1-based column number: "A" gives 1, "Z" 26, "AA" 27.
        /// </summary>
        public static int ExcelColumnInt(string columnName)
        {
            int result = 0;
            foreach (char c in columnName.Trim().ToUpper())
            {
                result = result * 26 + (c - 'A' + 1);
            }
            return result;
        }
    }
}
