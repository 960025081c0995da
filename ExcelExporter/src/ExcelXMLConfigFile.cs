using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    public enum ExcelOutType
    {
        Const,
        Trace,
    }

    /// <summary>
    /// One block of cells: rows RowStart..RowEnd, columns ColumnStart..ColumnEnd (letters).
    /// Content is an OutputSimpleParamTypes name (Const) or "traceKey&amp;measurementDate".
    /// </summary>
    public class ExcelItem
    {
        public ExcelOutType Type { get; set; }
        public int RowStart { get; set; }
        public int RowEnd { get; set; }
        public string ColumnStart { get; set; }
        public string ColumnEnd { get; set; }
        public string Content { get; set; }
    }

    public class ExcelSheet
    {
        public int NO { get; set; }
        public List<ExcelItem> Items { get; set; }
    }

    /// <summary>
    /// Reads the XML layout of a custom report:
    /// &lt;Sheets&gt;&lt;Sheet NO="1"&gt;&lt;Item Type="Const" RowStart="3" RowEnd="9"
    /// ColumnStart="B" ColumnEnd="B" Content="Name"/&gt;&lt;/Sheet&gt;&lt;/Sheets&gt;
    /// </summary>
    public static class ExcelXMLConfigFile
    {
        public static void Load(string fileName, List<int> sheetNos, List<ExcelSheet> sheets)
        {
            // Both lists are emptied first, so after a call they hold only this file's sheets,
            // with sheetNos[i] equal to sheets[i].NO.
            sheetNos.Clear();
            sheets.Clear();
            // Only direct Sheet children of the root element are read, and the root's own name is
            // not checked.
            foreach (XElement sheet in XElement.Load(fileName).Elements("Sheet"))
            {
                ExcelSheet excelSheet = new ExcelSheet();
                // The int casts throw when an attribute is missing, while the string casts leave a
                // missing attribute as null.
                excelSheet.NO = (int)sheet.Attribute("NO");
                excelSheet.Items = sheet.Elements("Item").Select(p => new ExcelItem
                {
                    Type = (ExcelOutType)System.Enum.Parse(typeof(ExcelOutType), (string)p.Attribute("Type")),
                    RowStart = (int)p.Attribute("RowStart"),
                    RowEnd = (int)p.Attribute("RowEnd"),
                    ColumnStart = (string)p.Attribute("ColumnStart"),
                    ColumnEnd = (string)p.Attribute("ColumnEnd"),
                    Content = (string)p.Attribute("Content"),
                }).ToList();
                sheets.Add(excelSheet);
                sheetNos.Add(excelSheet.NO);
            }
        }
    }
}
