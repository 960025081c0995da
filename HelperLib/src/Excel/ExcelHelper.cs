using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Fills and saves .xls (BIFF8) workbooks through NPOI. Sheet, row and column numbers are
    /// 1-based; colour numbers are Excel ColorIndex values (3 = red).
    /// </summary>
    public class ExcelHelper
    {
        private HSSFWorkbook _workbook;
        private string _templateFile;
        private string _outputFile;
        private int _decimalNum;
        private Dictionary<string, ICellStyle> _styles = new Dictionary<string, ICellStyle>();

        /// <summary>
        /// Opens the template, or a new workbook with one sheet when templateFile is null. With
        /// isAddNewSheet an existing output file is opened instead and, without a template, gets
        /// a new active sheet put first, as Excel's Worksheets.Add puts it before the active one.
        /// </summary>
        public void Initial(string templateFile, string outputFile, int decimalNum, bool isAddNewSheet = false)
        {
            _templateFile = templateFile;
            _outputFile = outputFile;
            _decimalNum = decimalNum;
            string file = isAddNewSheet && File.Exists(outputFile) ? outputFile : templateFile;
            if (file == null)
            {
                _workbook = new HSSFWorkbook();
                _workbook.CreateSheet("Sheet" + (_workbook.NumberOfSheets + 1));
                return;
            }
            _workbook = Open(file);
            if (isAddNewSheet && templateFile == null)
            {
                _workbook.SetSheetOrder(_workbook.CreateSheet("Sheet" + (_workbook.NumberOfSheets + 1)).SheetName, 0);
                SetActiveSheet(1);
            }
        }

        public int GetWorksheetCount()
        {
            return _workbook.NumberOfSheets;
        }

        public void SetActiveSheet(int sheetNo)
        {
            _workbook.SetActiveSheet(sheetNo - 1);
        }

        public void AddSheet(string name)
        {
            _workbook.CreateSheet(name);
            SetActiveSheet(_workbook.NumberOfSheets);
        }

        /// <summary>
        /// Renames the sheet called oldName, or the active sheet when oldName is null.
        /// </summary>
        public void SetSheetName(string oldName, string newName)
        {
            int index = oldName == null ? _workbook.ActiveSheetIndex : _workbook.GetSheetIndex(oldName);
            _workbook.SetSheetName(index, newName);
        }

        /// <summary>
        /// Copies the last sheet, puts the copy before it and returns the copy's sheet number.
        /// </summary>
        public int CopySheet(string newName)
        {
            int last = _workbook.NumberOfSheets - 1;
            _workbook.CloneSheet(last);
            _workbook.SetSheetName(last + 1, newName);
            _workbook.SetSheetOrder(newName, last);
            return last + 1;
        }

        public void RemoveLastSheet()
        {
            _workbook.RemoveSheetAt(_workbook.NumberOfSheets - 1);
        }

        /// <summary>
        /// Replaces the cells of the given sheets by those of the same sheets of the template.
        /// </summary>
        public void OverwriteSheets(IEnumerable<int> sheetNos)
        {
            HSSFWorkbook template = Open(_templateFile);
            foreach (int sheetNo in sheetNos)
            {
                ISheet sheet = _workbook.GetSheetAt(sheetNo - 1);
                for (int r = sheet.LastRowNum; r >= 0; r--)
                {
                    if (sheet.GetRow(r) != null)
                        sheet.RemoveRow(sheet.GetRow(r));
                }
                foreach (IRow row in template.GetSheetAt(sheetNo - 1))
                {
                    foreach (ICell cell in row)
                    {
                        ICell target = GetCell(sheetNo, row.RowNum + 1, cell.ColumnIndex + 1);
                        target.CellStyle = GetStyle(target.CellStyle, "copy" + cell.CellStyle.Index, s => s.CloneStyleFrom(cell.CellStyle));
                        if (cell.CellType == CellType.Numeric)
                            target.SetCellValue(cell.NumericCellValue);
                        else if (cell.CellType == CellType.Formula)
                            target.SetCellFormula(cell.CellFormula);
                        else if (cell.CellType != CellType.Blank)
                            target.SetCellValue(cell.ToString());
                    }
                }
            }
        }

        public void WriteCell(int sheetNo, int row, int col, object value)
        {
            SetValue(GetCell(sheetNo, row, col), value, _decimalNum);
        }

        public void WriteCell(int sheetNo, int row, int col, double value, int decimalNum)
        {
            SetValue(GetCell(sheetNo, row, col), value, decimalNum);
        }

        /// <summary>
        /// Writes the block with its first item at (row, col); null items leave their cells as
        /// they are.
        /// </summary>
        public void WriteCells(int sheetNo, int row, int col, object[,] values)
        {
            for (int i = 0; i < values.GetLength(0); i++)
            {
                for (int j = 0; j < values.GetLength(1); j++)
                {
                    if (values[i, j] != null)
                        WriteCell(sheetNo, row + i, col + j, values[i, j]);
                }
            }
        }

        public void WriteCells(object[,] values)
        {
            WriteCells(_workbook.ActiveSheetIndex + 1, 1, 1, values);
        }

        public void SetCellColor(int sheetNo, int row, int col, int colorIndex)
        {
            ICell cell = GetCell(sheetNo, row, col);
            cell.CellStyle = GetStyle(cell.CellStyle, "color" + colorIndex, s =>
            {
                // The HSSF palette holds Excel's ColorIndex 1..56 at 8..63.
                s.FillForegroundColor = (short)(colorIndex + 7);
                s.FillPattern = FillPattern.SolidForeground;
            });
        }

        public void FormatCells(List<CellFormatInfo> cellFormats)
        {
            foreach (CellFormatInfo info in cellFormats)
            {
                SetCellColor(info.SheetIndex, info.RowIndex, info.ColumnIndex, info.ColorIndex);
            }
        }

        public void MergeCells(int sheetNo, int startRow, int startCol, int endRow, int endCol, object value, XlHAlign align)
        {
            ICell cell = GetCell(sheetNo, startRow, startCol);
            SetValue(cell, value, _decimalNum);
            cell.CellStyle = GetStyle(cell.CellStyle, "align" + align, s => s.Alignment = align == XlHAlign.xlHAlignCenter ? HorizontalAlignment.Center : HorizontalAlignment.General);
            if (startRow != endRow || startCol != endCol)
                _workbook.GetSheetAt(sheetNo - 1).AddMergedRegion(new CellRangeAddress(startRow - 1, endRow - 1, startCol - 1, endCol - 1));
        }

        /// <summary>
        /// Adds a "not between formula1 and formula2" conditional format whose font is set bold,
        /// italic and coloured.
        /// </summary>
        public void SetMyFormatConditions(string sheetName, string fromCell, string toCell, string formula1, string formula2, bool isBold, bool isItalic, int colorIndex)
        {
            ISheetConditionalFormatting formatting = _workbook.GetSheet(sheetName).SheetConditionalFormatting;
            IConditionalFormattingRule rule = formatting.CreateConditionalFormattingRule(ComparisonOperator.NotBetween, formula1.TrimStart('='), formula2.TrimStart('='));
            IFontFormatting font = rule.CreateFontFormatting();
            font.SetFontStyle(isItalic, isBold);
            font.FontColorIndex = (short)(colorIndex + 7);
            formatting.AddConditionalFormatting(new[] { CellRangeAddress.ValueOf(fromCell + ":" + toCell) }, rule);
        }

        /// <summary>
        /// Writes the values (if any) from A1 of the active sheet, saves and closes.
        /// </summary>
        public void SaveExcelFile(object[,] values = null)
        {
            if (values != null)
                WriteCells(values);
            SaveSheets();
            CloseExcel();
        }

        public void SaveSheets()
        {
            using (FileStream fs = new FileStream(_outputFile, FileMode.Create, FileAccess.Write))
            {
                _workbook.Write(fs);
            }
        }

        public void CloseExcel()
        {
            if (_workbook != null)
                _workbook.Close();
            _workbook = null;
        }

        private static HSSFWorkbook Open(string file)
        {
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return new HSSFWorkbook(fs);
            }
        }

        private ICell GetCell(int sheetNo, int row, int col)
        {
            ISheet sheet = _workbook.GetSheetAt(sheetNo - 1);
            IRow r = sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1);
            return r.GetCell(col - 1) ?? r.CreateCell(col - 1);
        }

        /// <summary>
        /// Numbers other than NaN and infinity are written as numbers shown with decimalNum
        /// decimals (when 0..30); everything else as its text, where a leading apostrophe only
        /// marks text, as in Excel.
        /// </summary>
        private void SetValue(ICell cell, object value, int decimalNum)
        {
            if (value is double || value is float || value is int || value is long || value is decimal)
            {
                double d = Convert.ToDouble(value);
                if (!double.IsNaN(d) && !double.IsInfinity(d))
                {
                    cell.SetCellValue(d);
                    if (decimalNum >= 0 && decimalNum <= 30)
                    {
                        string format = decimalNum == 0 ? "0" : "0." + new string('0', decimalNum);
                        cell.CellStyle = GetStyle(cell.CellStyle, format, s => s.DataFormat = _workbook.CreateDataFormat().GetFormat(format));
                    }
                    return;
                }
            }
            string text = value == null ? null : value.ToString();
            cell.SetCellValue(text != null && text.StartsWith("'") ? text.Substring(1) : text);
        }

        /// <summary>
        /// Returns a copy of the style with one change, made once per style and change.
        /// </summary>
        private ICellStyle GetStyle(ICellStyle from, string change, Action<ICellStyle> apply)
        {
            string key = from.Index + "|" + change;
            ICellStyle style;
            if (!_styles.TryGetValue(key, out style))
            {
                style = _workbook.CreateCellStyle();
                style.CloneStyleFrom(from);
                apply(style);
                _styles[key] = style;
            }
            return style;
        }
    }
}
