namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// A cell (1-based sheet, row and column) to colour with an Excel ColorIndex.
    /// </summary>
    public class CellFormatInfo
    {
        public int SheetIndex { get; set; }
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public int ColorIndex { get; set; }
    }
}
