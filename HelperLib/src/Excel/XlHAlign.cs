namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Horizontal alignment, with Excel's numbers.
    /// </summary>
    public enum XlHAlign
    {
        xlHAlignCenter = -4108,
    }
}
