/*
 * Writes a measurement report as a CSV file or an Excel workbook. Save checks the parameters and
 * deletes any existing file unless a new sheet is to be added. It then asks the subclass's
 * FillBody for a two-dimensional array indexed by row and column, and AddHeader writes the title,
 * part and drawing rows into the top of it. The finished array goes to the CSV helper or the Excel
 * helper. While filling, subclasses collect cell highlights in _cellFormats, which SaveToExcel
 * applies before writing. The thread culture is set to en-US for the whole run and restored
 * afterwards, so dates and numbers format the same whatever the machine settings.
 */
using System;
using System.IO;
using File = System.IO.File;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using DBHandler;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    public abstract class BaseReportToExcel
    {        
        #region Functions

        /// <summary>
        /// Returns true only when a CSV or Excel file was written; a null parameter, an empty path,
        /// a null body, a save type other than CSV or Excel, or a caught exception all end in
        /// false.
        /// </summary>
        public bool Save(ReportToExcelParam param)
        {
            _param = param;
            if (_param == null || string.IsNullOrEmpty(_param.FilePathName))
                return false;

            // Without IsAddNewSheet the old file is removed so the export starts fresh; with it
            // the file is kept and the same flag is passed on to ExcelHelper.Initial.
            if (File.Exists(_param.FilePathName) && !_param.IsAddNewSheet)
                File.Delete(_param.FilePathName);
            CultureInfo oldCI = null;
            try
            {
                // The previous culture is captured first so the finally block can restore it;
                // en-US fixes the date separator and decimal point used by the ToString calls in
                // FillBody and AddHeader.
                oldCI = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                this.VariableTotalCount = _param.VariableList.Count;

                var outputValues = FillBody();
                if (outputValues == null)                
                    return false;

                // AddHeader must run after FillBody because it writes into the array that FillBody
                // allocated; its rows lie above HeaderLines, where the body starts.
                AddHeader(outputValues);
                if (_param.ExcelSaveAsType == ExcelSaveAsTypes.CSV)
                {
                    return SaveToCSV(_param.FilePathName, outputValues);
                }
                else if (_param.ExcelSaveAsType == ExcelSaveAsTypes.Excel)
                {
                    return SaveToExcel(_param.FilePathName, outputValues);
                }
                
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = oldCI;
            }

            return false;
        }

        /// <summary>
        /// Fills rows 1 to 3 in columns 0 and 1 and leaves row 0 empty. The drawing value comes
        /// from the first transaction of the first variable, and a missing trace key leaves that
        /// cell blank instead of failing the export.
        /// </summary>
        public virtual void AddHeader(object[,] outputValues)
        {
            outputValues[1, 0] = SystemOptions.Current.SystemGeneralParams.RegCompanyName.Value
                + " " + _param.Type + ": " + DateTime.Now.ToString();
            outputValues[2, 0] = "Part:";
            outputValues[3, 0] = "Part Drawing:";
            outputValues[2, 1] = _param.PartName;
            if(_param.VariableList.Count > 0 && _param.VariableList[0].TransDataList.Count > 0)
            {
                if (!string.IsNullOrEmpty(TraceDefinitions.Current.RegTraceNameOfPartDrawing.Value))
                {
                    try
                    {                        
                        outputValues[3, 1] = _param.VariableList[0].TransDataList[0].TraceData[TraceDefinitions.Current.RegTraceNameOfPartDrawing.Value];
                    }
                    catch (Exception)
                    {
                        //This trace data is no longer exits in DB                        
                    }
                }
            }
        }

        private bool SaveToCSV(string fileName, object[,] outputValues)
        {            
            try
            {
                ExcelCSVHelper.SaveCSVFile(fileName, outputValues);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);                
            }
            return false;
        }

        /// <summary>
        /// Order matters: FormatCells applies the highlights collected during FillBody before
        /// SaveExcelFile writes the values.
        /// </summary>
        public virtual bool SaveToExcel(string fileName, object[,] outputValues)
        {            
            try
            {
                ExcelHelper eh = new ExcelHelper();
                eh.Initial(null, fileName, _param.DecimalNum, _param.IsAddNewSheet);
                eh.FormatCells(_cellFormats);
                eh.SaveExcelFile(outputValues);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            return false;
        }

        /// <summary>
        /// Save sets VariableTotalCount to the number of variables, and PPAPReportToExcel updates
        /// VariableCurrentIndex as it writes each variable row.
        /// </summary>
        public int VariableTotalCount { get; set; }
        public int VariableCurrentIndex { get; set; }
        protected abstract object[,] FillBody();        

        #region Protected Functions
        /// <summary>
        /// Highlight requests added by FillBody and applied only by SaveToExcel; the CSV path
        /// ignores them.
        /// </summary>
        protected List<CellFormatInfo> _cellFormats = new List<CellFormatInfo>();

        /// <summary>
        /// Collects the distinct trace names across every transaction of every variable, in the
        /// order they are first seen.
        /// </summary>
        protected List<string> GetAllTraces()
        {
            List<string> list = new List<string>();
            for (int i = 0; i < _param.VariableList.Count; i++)
            {
                for (int j = 0; j < _param.VariableList[i].TransDataList.Count; j++)
                {
                    for (int k = 0; k < _param.VariableList[i].TransDataList[j].TraceData.Keys.Count; k++)
                    {
                        string name = _param.VariableList[i].TransDataList[j].TraceData.Keys.ToList<string>()[k].ToString();
                        if (!list.Contains(name))
                        {
                            list.Add(name);
                        }
                    }
                }
            }
            return list;
        }
        #endregion
        #endregion

        #region Properties
        protected ReportToExcelParam _param;
        /// <summary>
        /// Number of array rows reserved above the body; subclasses start their body at this row
        /// index, and AddHeader uses the rows below it.
        /// </summary>
        public static int HeaderLines = 4;        
        #endregion



    }
}
