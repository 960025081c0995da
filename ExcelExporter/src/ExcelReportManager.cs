/*
 * Turns a list of measured variables, each with summary statistics and a list of measurement
 * records carrying dated trace values, into Excel output. Each class derives from
 * BaseReportToExcel and overrides FillBody. The description, data gauge and variable reports
 * return an object grid whose body starts HeaderLines rows down, or null when there are no
 * variables. The custom report instead reads a .txt or XML config that maps cell ranges to
 * statistic names or trace keys, writes straight into a workbook through ExcelHelper, and returns
 * null. The data gauge report also writes its own header and saves by copying an embedded template
 * to the temp folder and writing the grid cell by cell.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Linq;
using System.Linq;
using DBHandler;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.IO;
using File = System.IO.File;
using System.Reflection;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    /// <summary>
    /// Writes values into an existing workbook as directed by a config file; nothing is returned as
    /// a grid, so all output goes through ExcelHelper.
    /// </summary>
    class CustomTxtReportToExcel : BaseReportToExcel
    {
        /// <summary>
        /// Starts as sheet 1; after an XML config is loaded it holds the sheet numbers read from
        /// it, which are the sheets overwritten when appending.
        /// </summary>
        ObservableCollection<int> sheetNOs = new ObservableCollection<int>() { 1 };
        /// <summary>
        /// Filled by ExcelXMLConfigFile.Load; FillSheet writes the items of each sheet.
        /// </summary>
        List<ExcelSheet> sheets = new List<ExcelSheet>();
        public ObservableCollection<int> SheetNOs
        {
            get { return sheetNOs; }
            set { sheetNOs = value; }
        }
        public List<ExcelSheet> Sheets
        {
            get { return sheets; }
            set { sheets = value; }
        }

        /// <summary>
        /// The order is copy the template, open the workbook, fill it from the config, then save;
        /// the finally closes the workbook even when filling throws, but in that case the save is
        /// skipped.
        /// </summary>
        protected override object[,] FillBody()
        {
            ExcelHelper excel;
            excel = new ExcelHelper();
            try
            {
                // The template is copied over the target when the target does not exist yet or
                // when sheets are not being appended; when appending to an existing file, the file
                // is kept so its earlier sheets remain.
                if (!File.Exists(_param.FilePathName) || !_param.IsAddNewSheet) //if not add new sheet, must overwrite the file
                {
                    File.Copy(_param.TemplateFilename, _param.FilePathName, true);
                }

                excel.Initial(_param.TemplateFilename, _param.FilePathName, _param.DecimalNum, _param.IsAddNewSheet);

                // DirectoryInfo is used only to read the extension of the config path; exactly
                // ".txt" selects the line-based format, and any other extension, including ".TXT",
                // is read as XML.
                DirectoryInfo info = new DirectoryInfo(_param.ConfigFilName);
                if (info.Extension == ".txt")
                {
                    FillSheetsWithTextConfigFile(excel);
                }
                else
                {
                    // Load receives a plain list copy, and that list is copied back through Clear
                    // and Add, so the same ObservableCollection instance is kept for anything that
                    // holds a reference to SheetNOs.
                    List<int> sheetNosTemp = SheetNOs.ToList();
                    ExcelXMLConfigFile.Load(_param.ConfigFilName, sheetNosTemp, Sheets);
                    SheetNOs.Clear(); // update SheetNOs
                    sheetNosTemp.ForEach(p => { SheetNOs.Add(p); });

                    // Config sheets are overwritten only when appending to an output file that
                    // already exists and the template file exists.
                    if (_param.IsAddNewSheet)
                    {
                        if (File.Exists(_param.FilePathName))   // not first time
                        {
                            if (File.Exists(_param.TemplateFilename))   // not empty template, overwrite sheets
                            {
                                excel.OverwriteSheets(SheetNOs);
                            }
                        }
                    }

                    // have read the config file
                    FillSheetsWithXMLConfigFile(excel);
                }

                excel.SaveSheets();
            }
            finally
            {
                excel.CloseExcel();
            }
            return null;
        }

        private void FillSheetsWithXMLConfigFile(ExcelHelper excel)
        {
            foreach (ExcelSheet sheet in Sheets)
            {
                FillSheet(excel, sheet);
            }
        }

        /// <summary>
        /// Const items write one statistic across a rectangle with one variable per row; any other
        /// item type writes one trace value per cell, taking variables in order across the columns
        /// and then down the rows.
        /// </summary>
        private void FillSheet(ExcelHelper excel, ExcelSheet sheet)
        {
            int varIndex;
            int row;
            int col;
            VariableData var;
            TransData trans;
            string strReplaceContat;
            foreach (ExcelItem item in sheet.Items)
            {
                if (item.Type == ExcelOutType.Const)
                {
                    // Content must be an exact OutputSimpleParamTypes member name; otherwise
                    // Enum.Parse throws and the exception leaves FillSheet.
                    WriteCellsWithParam(excel, _param, item.RowStart, item.RowEnd, ExcelConverter.ExcelColumnInt(item.ColumnStart), ExcelConverter.ExcelColumnInt(item.ColumnEnd),
                                (OutputSimpleParamTypes)Enum.Parse(typeof(OutputSimpleParamTypes), item.Content), sheet.NO);
                }
                else   // trace
                {
                    // Resetting here means every trace item starts again from the first variable.
                    varIndex = 0; //clear variable index
                    for (row = item.RowStart; row <= item.RowEnd; row++)
                    {
                        // Cells are visited row by row, left to right; for example, rows 2-3 and
                        // columns B-C with three variables fill B2, C2 and B3, and C3 is skipped
                        // because the variables are used up.
                        for (col = ExcelConverter.ExcelColumnInt(item.ColumnStart); col <= ExcelConverter.ExcelColumnInt(item.ColumnEnd); col++)
                        {
                            if (varIndex != _param.VariableList.Count)
                            {
                                var = _param.VariableList[varIndex];

                                // Content has the form "traceKey&date"; the date part is parsed
                                // and must equal a record's MeasDate exactly, and spaces are
                                // removed from the key before it is matched.
                                string[] list = item.Content.Split('&');
                                trans = var.TransDataList.Where(p => (p.MeasDate.CompareTo(DateTime.Parse(list[1])) == 0)).FirstOrDefault();
                                // A variable with no record at that date leaves its cell untouched
                                // but still uses up its cell, because varIndex advances either
                                // way.
                                if (trans != null)
                                {
                                    strReplaceContat = trans.TraceData.Where(p => (p.Key == list[0].Replace(" ", ""))).FirstOrDefault().Value;
                                    WriteColumnCell(excel, strReplaceContat, row, col, sheet.NO);
                                }
                                varIndex++;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// In the line-based config, the first line is skipped and the second holds the sheet
        /// number as an integer; GetExpressions reopens the file to read everything after those two
        /// lines.
        /// </summary>
        private void FillSheetsWithTextConfigFile(ExcelHelper excel)
        {
            StreamReader sr = File.OpenText(_param.ConfigFilName);
            sr.ReadLine();
            int sheetNo = int.Parse(sr.ReadLine());
            FillSheets(excel, sheetNo, _param);
        }

        /// <summary>
        /// Each expression has semicolon-separated fields: the first is "prefix:rowStart-rowEnd",
        /// the second is "prefix:column letters" and the last is the type. If the type names an
        /// OutputSimpleParamTypes member, the range is filled with that statistic; any exception in
        /// that branch sends the expression to WriteCellsWithTrace, which treats the last field as
        /// a trace key.
        /// </summary>
        private void FillSheets(ExcelHelper excel, int sheetNo, ReportToExcelParam param)
        {
            string[] array = GetExpressions(param);
            foreach (string item in array)
            {
                // Because the file is split on '\r', a blank line in a CRLF file leaves a piece
                // that is only "\n".
                if (string.IsNullOrEmpty(item) || item == "\n")
                    continue;
                string[] strs = item.Split(';');
                string type = strs.ToList()[strs.ToList().Count - 1];
                try // const
                {
                    OutputSimpleParamTypes captionType = (OutputSimpleParamTypes)Enum.Parse(typeof(OutputSimpleParamTypes), type);
                    strs.ToList().Remove(type);
                    // Example: "R:3-7;C:B;Mean" fills column 2, rows 3 to 7, with each variable's
                    // Mean, one variable per row; the text before each ':' is not used.
                    int startRow = 0;
                    int endRow = 1;
                    int col = 1;
                    for (int i = 0; i < 2; i++)
                    {
                        string str = strs[i];
                        string[] localstrs = str.Split(':');
                        if (i == 0)
                        {
                            string[] rows = localstrs[1].Split('-');
                            startRow = int.Parse(rows[0]);
                            endRow = int.Parse(rows[1]);
                        }
                        else
                        {
                            col = ExcelConverter.ExcelColumnInt(localstrs[1]);
                        }
                    }
                    WriteCellsWithParam(excel, param, startRow, endRow, col, col, captionType, sheetNo);
                }
                catch (Exception)
                {
                    // Here the first field must be a single row, as in "R:4;C:D;Operator", which
                    // writes the value under the trace key "Operator" into D4; exceptions thrown
                    // inside this call are not caught by FillSheets.
                    WriteCellsWithTrace(param, type, strs, excel, sheetNo);
                }
            }
        }

        private void WriteCellsWithTrace(ReportToExcelParam param, string type, string[] strs, ExcelHelper excel, int sheetNo)
        {
            {
                // Only the first record of the first variable is consulted, so trace cells show
                // one value for the whole report; a null or empty value writes nothing.
                string str = param.VariableList[0].TransDataList[0].TraceData.Where(item => item.Key == type).FirstOrDefault().Value;
                if (!string.IsNullOrEmpty(str))
                {
                    int startRow = 0;
                    int col = 1;
                    for (int i = 0; i < 2; i++)
                    {
                        string s = strs[i];
                        string[] localstrs = s.Split(':');
                        if (i == 0)
                        {
                            startRow = int.Parse(localstrs[1]);
                        }
                        else
                        {
                            col = ExcelConverter.ExcelColumnInt(localstrs[1]);
                        }
                    }
                    WriteColumnCell(excel, str, startRow, col, sheetNo);
                }
            }
        }

        /// <summary>
        /// write string to specified location
        /// </summary>
        /// <param name="excel">for excel handling</param>
        /// <param name="str">the string to write</param>
        /// <param name="rowHeader">row start number</param>
        /// <param name="colHeader">column start number</param>
        /// <param name="sheetNo">sheet number</param>
        private void WriteColumnCell(ExcelHelper excel, string str, int rowHeader, int colHeader, int sheetNo)
        {
            excel.WriteCell(sheetNo, rowHeader, colHeader, str);
        }

        /// <summary>
        /// write cells with parameters in rows
        /// </summary>
        /// <param name="excel">for excel handling</param>
        /// <param name="param">parameters</param>
        /// <param name="startRow">start row</param>
        /// <param name="endRow">end row</param>
        /// <param name="startCol">start col</param>
        /// <param name="endCol">end col</param>
        /// <param name="type">fill type</param>
        /// <param name="sheetNo">sheet to write</param>
        private void WriteCellsWithParam(ExcelHelper excel, ReportToExcelParam param,
            int startRow, int endRow, int startCol,
            int endCol, OutputSimpleParamTypes type, int sheetNo)
        {
            // Each row gets the next variable and every column in that row repeats it; the loop
            // returns when the rows or the variables run out. Example: rows 3-7 with two variables
            // write rows 3 and 4, then return.
            int varIndex = 0;
            for (int row = startRow; row <= endRow; row++)
            {
                // This check also returns at once for an empty VariableList, before
                // VariableList[0] would be read.
                if (row - startRow >= param.VariableList.Count)
                {
                    return;
                }
                for (int col = startCol; col <= endCol; col++)
                {
                    VariableData currVar = param.VariableList[varIndex];
                    FillCellWithParam(ref currVar, type, excel, sheetNo, row, col, param.DecimalNum);
                }
                varIndex++;
                if (varIndex == param.VariableList.Count)
                {
                    return;
                }
            }
        }


        /// <summary>
        /// fill cell with param
        /// </summary>
        private void FillCellWithParam(ref VariableData currVar, OutputSimpleParamTypes type, ExcelHelper excel,
            int sheetNo, int Row, int col, int decimalNum)
        {
            // Either a number or a string is picked for the cell; a non-empty string is written in
            // preference, otherwise the number is written, which stays 0 when the type matched no
            // case.
            double tmp = 0;
            string tmpStr = string.Empty;
            int transListCount = currVar.TransDataList.Count;
            switch (type)  //variables
            {
                case OutputSimpleParamTypes.Pr:
                    tmp = currVar.Pr;
                    break;
                case OutputSimpleParamTypes.pcPercent:
                    tmp = currVar.PcPercent;
                    break;
                case OutputSimpleParamTypes.CR:
                    tmp = currVar.Cr;
                    break;
                case OutputSimpleParamTypes.MeanDev:
                    tmp = currVar.MeanDev;
                    break;
                case OutputSimpleParamTypes.SigmaEst:
                    tmp = currVar.SigmaEst;
                    break;
                case OutputSimpleParamTypes.Sigma:
                    tmp = currVar.Sigma;
                    break;
                case OutputSimpleParamTypes.Sigma3:
                    tmp = currVar.Sigma3;
                    break;
                case OutputSimpleParamTypes.Sigma6:
                    tmp = currVar.Sigma6;
                    break;
                case OutputSimpleParamTypes.ActualLow:
                    tmp = currVar.ActualLow;
                    break;
                case OutputSimpleParamTypes.ActualHigh:
                    tmp = currVar.ActualHigh;
                    break;
                case OutputSimpleParamTypes.EstLow:
                    tmp = currVar.EstLow;
                    break;
                case OutputSimpleParamTypes.EstHigh:
                    tmp = currVar.EstHigh;
                    break;
                case OutputSimpleParamTypes.OutPercent:
                    tmp = currVar.OutPercent;
                    break;
                case OutputSimpleParamTypes.EstOutSpec:
                    tmp = currVar.EstOutSpec;
                    break;
                case OutputSimpleParamTypes.Samples:
                    tmp = currVar.Samples;
                    break;
                case OutputSimpleParamTypes.Quart25:
                    tmp = currVar.Quart25;
                    break;
                case OutputSimpleParamTypes.Median:
                    tmp = currVar.Median;
                    break;
                case OutputSimpleParamTypes.Quart75:
                    tmp = currVar.Quart75;
                    break;
                case OutputSimpleParamTypes.Range:
                    tmp = currVar.Range;
                    break;
                case OutputSimpleParamTypes.Skewness:
                    tmp = currVar.Skewness;
                    break;
                case OutputSimpleParamTypes.Kurtosis:
                    tmp = currVar.Kurtosis;
                    break;
                case OutputSimpleParamTypes.HighDev:
                    tmp = currVar.HighDev;
                    break;
                case OutputSimpleParamTypes.CG:
                    tmp = currVar.Cg;
                    break;
                case OutputSimpleParamTypes.PartName:
                    tmpStr = currVar.PartName;
                    break;
                case OutputSimpleParamTypes.Nominal:
                    tmp = currVar.Nominal;
                    break;
                case OutputSimpleParamTypes.UpperTolerance:
                    tmp = currVar.UpperTolerance;
                    break;
                case OutputSimpleParamTypes.LowerTolerance:
                    tmp = currVar.LowerTolerance;
                    break;
                case OutputSimpleParamTypes.Pp:
                    tmp = currVar.Pp;
                    break;
                case OutputSimpleParamTypes.Ppk:
                    tmp = currVar.Ppk;
                    break;
                case OutputSimpleParamTypes.Cp:
                    tmp = currVar.Cp;
                    break;
                case OutputSimpleParamTypes.Cpk:
                    tmp = currVar.Cpk;
                    break;
                case OutputSimpleParamTypes.LSL:
                    tmp = currVar.LSL;
                    break;
                case OutputSimpleParamTypes.USL:
                    tmp = currVar.USL;
                    break;
                case OutputSimpleParamTypes.Mean:
                    tmp = currVar.Mean;
                    break;
                case OutputSimpleParamTypes.IXLCL:
                    tmp = currVar.IXLCL;
                    break;
                case OutputSimpleParamTypes.IXUCL:
                    tmp = currVar.IXUCL;
                    break;
                case OutputSimpleParamTypes.Name:
                    tmpStr = currVar.Dim_Feature_Variable_Name;
                    break;
                case OutputSimpleParamTypes.I:
                    // this do nothing
                    break;
            }

            #region 判断数据类型
            // Types containing MeasData, Deviation or TransDate end in a count N and select the
            // Nth record from the end: with 5 records, MeasData1 takes index 4 (the last) and
            // MeasData5 takes index 0. When N is larger than the record count, the value stays 0
            // or empty.
            if (type.ToString().Contains("MeasData"))
            {
                int count = int.Parse(type.ToString().Replace("MeasData", ""));
                if (transListCount - count >= 0)
                {
                    tmp = currVar.TransDataList[transListCount - count].DataValue;
                }
            }

            if (type.ToString().Contains("Deviation"))
            {
                int count = int.Parse(type.ToString().Replace("Deviation", ""));
                if (transListCount - count >= 0)
                {
                    // The deviation is the selected record's value minus the variable's Nominal;
                    // for example, 10.03 minus 10.00 gives about 0.03.
                    tmp = currVar.TransDataList[transListCount - count].DataValue - currVar.Nominal;
                }
            }

            if (type.ToString().Contains("TransDate"))
            {
                int count = int.Parse(type.ToString().Replace("TransDate", ""));
                if (transListCount - count >= 0)
                {
                    // The date is written as text in the current culture's default DateTime
                    // format.
                    tmpStr = currVar.TransDataList[transListCount - count].MeasDate.ToString();
                }
            }
            #endregion
            // A null or empty PartName or Name therefore ends up as the number 0 in the cell.
            if (!string.IsNullOrEmpty(tmpStr))
            {
                excel.WriteCell(sheetNo, Row, col, tmpStr);
            }
            else
            {
                excel.WriteCell(sheetNo, Row, col, tmp);
            }
        }

        /// <summary>
        /// read the expression lines from the config file
        /// </summary>
        /// <param name="param">parameters holding the config file name</param>
        /// <returns>the expression lines</returns>
        private string[] GetExpressions(ReportToExcelParam param)
        {
            // Skips the two header lines, of which the second is the sheet number read separately,
            // and splits the rest on '\r'; in CRLF files every piece after the first begins with
            // '\n'.
            StreamReader sr;
            sr = File.OpenText(param.ConfigFilName);
            sr.ReadLine();
            sr.ReadLine();
            string all = sr.ReadToEnd();
            string[] array = all.Split('\r');
            return array;
        }

    }

    class DescriptionReportToExcel : BaseReportToExcel
    {
        /// <summary>
        /// Builds a two-column grid. The header rows are left to the base class, row HeaderLines
        /// stays empty, row HeaderLines+1 holds the labels, and after that there is one row per
        /// variable with a non-empty Description, in list order. Example: with HeaderLines 4 and
        /// variables A (described), B (none) and C (described), the grid is 8 by 2, A goes in row 6
        /// and C in row 7.
        /// </summary>
        protected override object[,] FillBody()
        {
            if (_param.VariableList == null || _param.VariableList.Count == 0)
            {
                return null;
            }

            List<VariableData> varListTemp = _param.VariableList.Where(p => (!string.IsNullOrEmpty(p.Description))).ToList();

            object[,] values = new object[HeaderLines + 2 + varListTemp.Count, 2];
            values[HeaderLines + 1, 0] = "Variable";
            values[HeaderLines + 1, 1] = "Description";

            int varDescIndex = 0;
            for (int i = 0; i < _param.VariableList.Count; i++)
            {
                // VariableCurrentIndex is set for every variable, including those without a
                // description.
                VariableCurrentIndex = i;
                // varListTemp holds exactly the described variables in the same order, so
                // varDescIndex follows this loop's matches one for one; the bound check keeps the
                // index inside the grid.
                if (!string.IsNullOrEmpty(_param.VariableList[i].Description) && varDescIndex < varListTemp.Count)
                {
                    values[HeaderLines + 2 + varDescIndex, 0] = varListTemp[varDescIndex].Dim_Feature_Variable_Name;
                    values[HeaderLines + 2 + varDescIndex, 1] = varListTemp[varDescIndex].Description;
                    varDescIndex++;
                }
            }
            return values;
        }
    }

    class DataGaugeReportToExcel : BaseReportToExcel
    {
        /// <summary>
        /// Labels go in column 1 and column 0 stays empty; variable j is written to column j+2.
        /// </summary>
        int columnsStart = 1;

        /// <summary>
        /// Rows 0-2 hold the part, lot and date labels with their values beside them; row 3 gets
        /// the first record's trace value under the configured drawing key, and any exception while
        /// reading it is swallowed, leaving the cell empty.
        /// </summary>
        public override void AddHeader(object[,] outputValues)
        {
            outputValues[0, columnsStart] = "Part Number";
            outputValues[1, columnsStart] = "Lot Number";
            outputValues[2, columnsStart] = "Date";
            outputValues[0, 1 + columnsStart] = _param.PartName;
            outputValues[1, 1 + columnsStart] = _param.PartSerialNumber;
            // This is today's local date, not a measurement date.
            outputValues[2,1 + columnsStart] = DateTime.Now.ToString("MM-dd-yyyy");

            //as the part drawing revision defined by user, to be loaded
            if (_param.VariableList.Count > 0 &&
                _param.VariableList[0].TransDataList.Count > 0 &&
                !string.IsNullOrEmpty(TraceDefinitions.Current.RegTraceNameOfPartDrawing.Value))
            {
                try
                {
                    outputValues[3,1 + columnsStart] = _param.VariableList[0].TransDataList[0].TraceData[TraceDefinitions.Current.RegTraceNameOfPartDrawing.Value];
                }

                catch (Exception){}
            }
        }

        /// <summary>
        /// Row HeaderLines-1 holds each variable's set name, which SaveToExcel merges. Then come
        /// five label rows (ID, instrument, lower tol, nominal, upper tol), one row per record, and
        /// an operator line. With HeaderLines 5, three variables and at most 10 records, the grid
        /// is 5+10+6 = 21 rows by 3+3+1 = 7 columns.
        /// </summary>
        protected override object[,] FillBody()
        {
            try
            {
                if (_param.VariableList == null || _param.VariableList.Count == 0)
                {
                    return null;
                }
                object[,] values = null;

                int maxCount = _param.VariableList.Max(p => p.TransDataList.Count);
                VariableData var = _param.VariableList.Where(p => (p.TransDataList.Count == maxCount)).FirstOrDefault();

                values = new object[HeaderLines + maxCount + 6, _param.VariableList.Count + 3 + columnsStart];
                values[HeaderLines, columnsStart] = "Characteristic ID";
                values[HeaderLines + 1, columnsStart] = "Instrument ID";
                values[HeaderLines + 2, columnsStart] = "Lower Tol";
                values[HeaderLines + 3, columnsStart] = "Nominal";
                values[HeaderLines + 4, columnsStart] = "Upper Tol";
                // Record row labels are taken from the first variable only; the other variables'
                // values are placed in the same rows by index.
                for (int i = 0; i < _param.VariableList[0].TransDataList.Count; i++)
                {
                    values[HeaderLines + 5 + i, columnsStart] = _param.VariableList[0].TransDataList[i].TransDataName;
                }
                for (int j = 0; j < _param.VariableList.Count; j++)
                {
                    VariableCurrentIndex = j;
                    // A non-null, non-negative VariableSetID is looked up by SID in
                    // DataPageDataContext to get the set name; otherwise the cell is an empty
                    // string.
                    if (_param.VariableList[j].VariableSetID != null && _param.VariableList[j].VariableSetID >= 0) // variable been set
                    {
                        values[HeaderLines - 1, 1 + j + columnsStart] = DataPageDataContext.Current.VariableSets.Where(p => (p.SID == _param.VariableList[j].VariableSetID)).FirstOrDefault().VariableSet_Name;
                    }
                    else //variable not been set
                    {
                        values[HeaderLines - 1, 1 + j + columnsStart] = "";
                    }
                    values[HeaderLines, 1 + j + columnsStart] = _param.VariableList[j].Dim_Feature_Variable_Name;
                    values[HeaderLines + 1, 1 + j + columnsStart] = _param.VariableList[j].GaugeID;
                    // ValueType 0 marks a variable with tolerances; any other value puts
                    // "Pass/Fail" in the Nominal row and leaves the tolerance rows empty.
                    if (_param.VariableList[j].ValueType == 0) //variable
                    {
                        values[HeaderLines + 2, 1 + j + columnsStart] = _param.VariableList[j].LowerTolerance;
                        values[HeaderLines + 3, 1 + j + columnsStart] = _param.VariableList[j].Nominal;
                        values[HeaderLines + 4, 1 + j + columnsStart] = _param.VariableList[j].UpperTolerance;
                    }
                    else
                    {
                        values[HeaderLines + 3, 1 + j + columnsStart] = "Pass/Fail";
                    }

                    for (int i = 0; i < _param.VariableList[j].TransDataList.Count; i++)
                    {
                        values[HeaderLines + 5 + i, 1 + j + columnsStart] = _param.VariableList[j].TransDataList[i].DataValue;
                    }
                }
                // The operator line goes directly below the longest record list.
                values[HeaderLines + 5 + maxCount, columnsStart] = "Operator:" + _param.OperatorsName;
                return values;
            }
            catch (Exception ex)
            {
                // The exception is handed to ExceptionHandler.ThrowException; the null return is
                // reached only if that call returns.
                ExceptionHandler.ThrowException(ex);
                return null;
            }
            
        }

        public override bool SaveToExcel(string fileName, object[,] outputValues)
        {
            try
            {
                // The embedded DataGauge.xls resource is pumped into Template.xls under the TEMP
                // folder, overwriting any earlier copy, and is then used as the template for the
                // output file.
                string tempFileName = Environment.GetEnvironmentVariable("TEMP") + "\\Template.xls";
                using (FileStream fs = new FileStream(tempFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    System.IO.Stream stream = DPApplication.GetDictionaryEntryStream("ExcelTemplates/DataGauge.xls", Assembly.GetExecutingAssembly());
                    DPApplication.Pump(stream, fs);
                    fs.Close();
                }
                ExcelHelper excel = new ExcelHelper();
                excel.Initial(tempFileName, fileName, _param.DecimalNum, false);
                for (int i = 0; i < outputValues.GetLength(0); i++)
                {
                    // The set-name row is written as merged ranges instead of single cells. Cells
                    // are compared by reference, because they are typed object, and a run of equal
                    // neighbours is counted until the value changes. Example: with equal values at
                    // grid columns 2, 3 and 4, the count reaches 2 at column 4, then Excel columns
                    // 3 to 5 are merged (4-2+1 to 4+1). The loop stops before the last column.
                    if (i == HeaderLines - 1) //merge gage id
                    {
                        int startCol = 0;
                        int count = 0;
                        for (; startCol < outputValues.GetLength(1) - 1; startCol++)
                        {
                            if (outputValues[i, startCol] != null)
                            {
                                if (outputValues[i, startCol] == outputValues[i, startCol + 1])
                                {
                                    count++;
                                    continue;
                                }
                                else   // merge
                                {   // sheetNo,startRow,startCol,endRow,endCol,value,align
                                    excel.MergeCells(1, i + 1, startCol - count + 1, i + 1, startCol + 1, outputValues[i, startCol], XlHAlign.xlHAlignCenter);
                                    count = 0;
                                    continue;
                                }
                            }
                        }
                    }
                    else
                    {
                        // All other rows write each non-null cell with 1-based offsets on sheet 1,
                        // so grid [0,0] lands in A1.
                        for (int j = 0; j < outputValues.GetLength(1); j++)
                        {
                            if (outputValues[i, j] != null)
                            {
                                excel.WriteCell(1, 1 + i, 1 + j, outputValues[i, j]);
                            }
                        }
                    }
                }
                excel.SaveExcelFile(null);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }
    }

    class VarReportToExcel : BaseReportToExcel
    {
        /// <summary>
        /// Builds a five-column grid with labels in row HeaderLines and then one row per variable,
        /// holding its name, LSL, USL and Nominal; the label cell in column 0 stays empty.
        /// </summary>
        protected override object[,] FillBody()
        {
            if (_param.VariableList == null || _param.VariableList.Count == 0)
            {
                return null;
            }

            object[,] values = new object[HeaderLines + 1 + _param.VariableList.Count, 5];
            values[HeaderLines, 1] = "Lower Spec";
            values[HeaderLines, 2] = "Upper Spec";
            values[HeaderLines, 3] = "Nominal";
            values[HeaderLines, 4] = "Alias";

            for (int i = 0; i < _param.VariableList.Count; i++)
            {
                VariableCurrentIndex = i;
                values[HeaderLines + 1 + i, 0] = _param.VariableList[i].Dim_Feature_Variable_Name;
                values[HeaderLines + 1 + i, 1] = _param.VariableList[i].LSL;
                values[HeaderLines + 1 + i, 2] = _param.VariableList[i].USL;
                values[HeaderLines + 1 + i, 3] = _param.VariableList[i].Nominal;
            }
            return values;
        }
    }
}
