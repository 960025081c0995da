/*
 * Writes measured variables into an Excel workbook for the AIAG report type, and holds small
 * result types used elsewhere in the exporter. FactorReportToExcel.Create chooses the exporter
 * class for a TextReportTypes value. AIAGReportToExcel.FillBody copies an embedded AIAG workbook
 * to a temporary template and opens it with the output path. It then calls CreateSheet once per
 * page of 27 variables. CreateSheet fills one copied sheet and advances the inherited
 * VariableCurrentIndex, so each call continues through the variable list where the previous page
 * stopped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.IO;
using File = System.IO.File;
using Net.DalbeTor.SOLLETIX.Datapage.ReportControls;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Windows;
using System.Windows.Controls;
using DBHandler;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    #region Class内部类

    /// <summary>
    /// Holds pass flags for the mean and range tests, both true until set otherwise, plus lists of
    /// TestItems for each test. The lists are created with the object and have no setter, so they
    /// can only be filled, not replaced.
    /// </summary>
    class TestResult
    {
        public bool IsMeanTestPassed
        {
            get { return _isMeanTestPassed; }
            set { _isMeanTestPassed = value; }
        }
        private bool _isMeanTestPassed = true;

        public bool IsRangeTestPassed
        {
            get { return _isRangeTestPassed; }
            set { _isRangeTestPassed = value; }
        }
        private bool _isRangeTestPassed = true;

        public List<TestItems> MeanTestDetails
        {
            get { return _meanTestDetails; }
        }
        private List<TestItems> _meanTestDetails = new List<TestItems>();

        public List<TestItems> RangeTestDetails
        {
            get { return _rangeTestDetails; }
        }
        private List<TestItems> _rangeTestDetails = new List<TestItems>();
    }

    /// <summary>
    /// Holds the statistics of one subgroup, its position and a TestResult that is created with
    /// each instance.
    /// </summary>
    class SubData
    {
        public double Mean { get; set; }
        public double Median { get; set; }
        public double Range { get; set; }
        public double Sigma { get; set; }
        public int Index { get; set; }

        public bool HasDataOutTol { get; set; }

        public TestResult TestResult
        {
            get { return _testResult; }
            set { _testResult = value; }
        }
        private TestResult _testResult = new TestResult();
    }

    #endregion

    class FactorReportToExcel
    {
        /// <summary>
        /// Returns a new exporter on every call. SQL_ISIR and any type not listed return null, so
        /// callers must check the result before using it.
        /// </summary>
        internal static BaseReportToExcel Create(TextReportTypes type)
        {
            switch (type)
            {
                case TextReportTypes.Variables:
                    {
                        return new VarReportToExcel();
                    }
                case TextReportTypes.Data:
                    {
                        return new DataReportToExcel();
                    }
                case TextReportTypes.SPC_ISIR:
                    {
                        return new ISIRReportToExcel();
                    }
                case TextReportTypes.SpreadSheet:
                    {
                        return new SpreadSheetReportToExcel();
                    }
                case TextReportTypes.SQL_ISIR:
                    {
                        return null;
                    }
                case TextReportTypes.CustomTxt:
                    {
                        return new CustomTxtReportToExcel();
                    }
                case TextReportTypes.X_Bar_R:
                    {
                        return new XBarRToExcel();
                    }
                case TextReportTypes.PPAP:
                    {
                        return new PPAPReportToExcel();
                    }
                case TextReportTypes.Measurement:
                    {
                        return new MeasmentReportToExcel();
                    }
                case TextReportTypes.OutOfSpec:
                    {
                        return new ExceptOutOfSpecReportToExcel();
                    }
                case TextReportTypes.ExceptVar:
                    {
                        return new ExceptVarTxtReportToExcel();
                    }
                case TextReportTypes.Trace:
                    {
                        return new TraceTxtReportToExcel();
                    }
                case TextReportTypes.Statistic:
                    {
                        return new StiTextReportToExcel();
                    }
                case TextReportTypes.Editor:
                    {
                        return new EditorToExcel();
                    }
                case TextReportTypes.DataGauge:
                    {
                        return new DataGaugeReportToExcel();
                    }
                case TextReportTypes.AIAG:
                    {
                        return new AIAGReportToExcel();
                    }
                case TextReportTypes.Description:
                    return new DescriptionReportToExcel();
                default:
                    {
                        return null;
                    }
            }
        }
    }   

    class AIAGReportToExcel : BaseReportToExcel
    {
        #region Report

        protected override object[,] FillBody()
        {
            // The template goes to a fixed file name under the TEMP directory, so each export
            // overwrites the previous copy there.
            string RptTemplateFilename = System.Environment.GetEnvironmentVariable("TEMP") + @"\" + "Template.xls";
            using (FileStream Destination = new FileStream(RptTemplateFilename, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                // The AIAG workbook is read from the executing assembly's embedded resources and
                // pumped into the temporary file, which is closed before ExcelHelper opens it.
                Stream fin = DPApplication.GetDictionaryEntryStream("ExcelTemplates/AIAG.xls", System.Reflection.Assembly.GetExecutingAssembly());
                DPApplication.Pump(fin, Destination);
                Destination.Close();
            }

            //the target template
            ExcelHelper excel = new ExcelHelper();
            // ExcelHelper gets the template path, the output path built by FilePathName, and the
            // decimal count used for numbers.
            excel.Initial(RptTemplateFilename, _param.FilePathName, _param.DecimalNum, false);
            // Each sheet takes 27 variables, so 60 variables give Math.Ceiling(60 / 27.0) = 3
            // sheets, and an empty list gives 0 and fills no sheet.
            int totalSheets = (int)Math.Ceiling(_param.VariableList.Count / 27.0);
            for (int i = 0; i < totalSheets; i++)
            {
                CreateSheet(excel, totalSheets);
            }
            // Once the page copies are made, the last sheet of the workbook is removed, then sheet
            // 1 is made active and the file is saved.
            excel.RemoveLastSheet();
            excel.SetActiveSheet(1);
            excel.SaveExcelFile(null);

            //delete template file
            if (File.Exists(RptTemplateFilename))
            {
                // A failure to delete the temporary template is ignored because the report has
                // already been saved.
                try
                {
                    File.Delete(RptTemplateFilename);
                }
                catch (Exception)
                {
                }
            }

            // The sheets have already been written here, so no value array is returned.
            return null;
        }

        /// <summary>
        /// Copies the sheet named after the current worksheet count and uses the returned index
        /// both as the sheet to write and as the page number. A copy whose index exceeds
        /// totalSheets gets nothing written.
        /// </summary>
        private void CreateSheet(ExcelHelper excel, int totalSheets)
        {
            int cloneIndex = excel.CopySheet(excel.GetWorksheetCount().ToString());
            if (cloneIndex > totalSheets)
            {
                return;
            }

            // Page Header Area
            excel.WriteCell(cloneIndex, 2, 1, SystemOptions.Current.SystemGeneralParams.RegCompanyName.Value.ToString());
            // With cloneIndex 2 and 3 sheets this writes "Page 2 of 3".
            excel.WriteCell(cloneIndex, 2, 11, string.Format("Page {0} of {1}", cloneIndex, totalSheets));
            // Section A
            excel.WriteCell(cloneIndex, 5, 5, "  " + _param.PartSerialNumber);
            excel.WriteCell(cloneIndex, 7, 5, "  " + _param.PartName);
            // Supplier and inspection tool come from the trace data of the first measurement of
            // the variable at VariableCurrentIndex, as it stands before this page's rows advance
            // it. A missing key, an empty list or an out-of-range index only leaves the cell
            // unwritten.
            if (!string.IsNullOrEmpty(TraceDefinitions.Current.RegTraceNameOfSupplier.Value))
            {
                try
                {
                    excel.WriteCell(cloneIndex, 5, 1, "  " + _param.VariableList[VariableCurrentIndex].TransDataList[0].TraceData[TraceDefinitions.Current.RegTraceNameOfSupplier.Value]);
                }
                catch (Exception)
                {
                }
            }
            if (!string.IsNullOrEmpty(TraceDefinitions.Current.RegTraceNameOfInspectionTool.Value))
            {
                try
                {
                    excel.WriteCell(cloneIndex, 7, 1, "  " + _param.VariableList[VariableCurrentIndex].TransDataList[0].TraceData[TraceDefinitions.Current.RegTraceNameOfInspectionTool.Value]);
                }
                catch (Exception)
                {
                }
            }

            // Body Sections

            object[,] valList = new object[27, 12];
            // Array row i lands on worksheet row i + 9 and array column k on sheet column k + 1,
            // because the block is written at row 9, column 1.
            for (int i = 0; i < 27; i++)
            {
                // The index restarts at 0 only for the first row of sheet 1. Every other row,
                // including the first row of a later sheet, moves one past the last variable
                // written, so sheet 2 starts with variable 27.
                if (cloneIndex == 1 && i == 0)
                {
                    VariableCurrentIndex = 0; //VariableCurrentIndex must inilized as 0 when create sheet 1
                }
                else
                {
                    VariableCurrentIndex++;
                }

                // Once the variable list is used up, the remaining rows of this sheet stay empty.
                if (VariableCurrentIndex >= _param.VariableList.Count)
                {
                    break;
                }

                double LSL = _param.VariableList[VariableCurrentIndex].LSL;
                double USL = _param.VariableList[VariableCurrentIndex].USL;
                valList[i, 0] = _param.VariableList[VariableCurrentIndex].Dim_Feature_Variable_Name;
                // Shows the limits as LSL/USL, each formatted with DecimalNum decimals.
                valList[i, 1] = string.Format("{0}/{1}", DPApplication.GetValueString(LSL, _param.DecimalNum), DPApplication.GetValueString(USL, _param.DecimalNum));
                // The date columns come from the first variable that has the most measurements, so
                // every row shares the same dates.
                int maxCount = _param.VariableList.Max(p => p.TransDataList.Count);
                VariableData v = _param.VariableList.Where(p => p.TransDataList.Count == maxCount).FirstOrDefault();
                if (v != null)
                {
                    // Takes the last six dates, or fewer: 10 measurements give GetRange(4, 6),
                    // entries 4 to 9, and 3 measurements give GetRange(0, 3).
                    var datetimes = v.TransDataList.GetRange(maxCount - Math.Min(6, maxCount), Math.Min(6, maxCount)).Select(p => p.MeasDate).ToList();
                    for (int j = 0; j < datetimes.Count; j++)
                    {
                        // For each date, uses the current variable's last measurement with exactly
                        // that timestamp. A date it lacks leaves the cell empty.
                        TransData d = _param.VariableList[VariableCurrentIndex].TransDataList.Where(p => p.MeasDate == datetimes[j]).LastOrDefault();
                        if (d != null)
                        {
                            double val = d.DataValue;
                            // A value outside LSL..USL colours its sheet cell (row i + 9, column j
                            // + 5, the same cell as array column j + 4) with colour index 3 and
                            // sets a single check mark in array column 11.
                            if (val < LSL || val > USL)
                            {
                                excel.SetCellColor(cloneIndex, i + 9, j + 5, 3);
                                if (valList[i, 11] == null)
                                {
                                    valList[i, 11] = "√";
                                }
                            }

                            valList[i, j + 4] = val;
                        }
                    }

                    // The check mark in array column 10 is set only when no value was out of
                    // tolerance, so every row that reaches here is marked in exactly one of the
                    // two columns.
                    if (valList[i, 11] == null)
                    {
                        valList[i, 10] = "√";
                    }
                }
            }

            // The whole 27 x 12 block goes to the sheet in one call at row 9, column 1.
            excel.WriteCells(cloneIndex, 9, 1, valList);
        }
        #endregion
    }
}
