/*
 * Builds a cell array with one row per variable, giving its nominal value and tolerances, followed
 * by an Actual and Dev. column pair for each transaction. The CMM, operator and date rows come
 * from the first variable with the most transactions. Each variable's values are placed by their
 * position in its own transaction list, not matched by date. Out-of-tolerance measurements are
 * recorded in _cellFormats for SaveToExcel to highlight.
 */
using System;
using System.Linq;
using DBHandler;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    class PPAPReportToExcel:BaseReportToExcel
    {
        protected override object[,] FillBody()
        {
            // Returns null when there are no variables, so Save returns false.
            if (_param.VariableList == null || _param.VariableList.Count == 0)
                return null;

            //Initial the value array
            int maxCount = _param.VariableList.Max(p => p.TransDataList.Count);
            // Rows: HeaderLines, then the CMM, operator, date and column-title rows, then one per
            // variable. Columns: four fixed ones plus two per transaction of the longest list.
            // Example: 3 variables with at most 5 transactions give an 11 by 14 array.
            object[,] outputValues = new object[HeaderLines + 4 + _param.VariableList.Count, maxCount * 2 + 4];

            //CMM
            outputValues[HeaderLines, 0] = "CMM:";
            outputValues[HeaderLines + 1, 0] = "Operator:";
            outputValues[HeaderLines + 3, 0] = "VARIABLE";
            outputValues[HeaderLines + 3, 1] = "NOMINAL";
            outputValues[HeaderLines + 3, 2] = "UPPER";
            outputValues[HeaderLines + 3, 3] = "LOWER";

            //Trans date
            VariableData var = _param.VariableList.Where(p => p.TransDataList.Count == maxCount).FirstOrDefault();
            // Transaction i uses columns 2i+4 (Actual) and 2i+5 (Dev.); for example, i = 1 uses
            // columns 6 and 7.
            for (int i = 0; i < var.TransDataList.Count; i++)
            {
                var index = i * 2;
                // Trace rows are filled only when a trace name is configured.
                if (!string.IsNullOrEmpty(TraceDefinitions.Current.RegTraceNameOfCMM.Value))
                {
                    try
                    {
                        outputValues[HeaderLines, index + 4] = var.TransDataList[i].TraceData[TraceDefinitions.Current.RegTraceNameOfCMM.Value];
                    }
                    catch (Exception)
                    {
                        //This trace data is no longer exits in DB                        
                    }
                }
                if (!string.IsNullOrEmpty(TraceDefinitions.Current.RegTraceNameOfOperator.Value))
                {
                    try
                    {
                        outputValues[HeaderLines + 1, index + 4] = var.TransDataList[i].TraceData[TraceDefinitions.Current.RegTraceNameOfOperator.Value];
                    }
                    catch (Exception)
                    {
                        //This trace data is no longer exits in DB                        
                    }
                }
                // Formatted with the current culture, which Save has set to en-US.
                outputValues[HeaderLines + 2, index + 4] = var.TransDataList[i].MeasDate.ToString();
                outputValues[HeaderLines + 3, index + 4] = "Actual";
                outputValues[HeaderLines + 3, index + 5] = "Dev.";
            }

            //fill data
            int r, c;
            // r starts at the column-title row and is incremented before each write, so the first
            // variable lands on row HeaderLines + 4.
            r = HeaderLines +3;
            for (int variableIndex = 0; variableIndex < _param.VariableList.Count; variableIndex++)
            {
                VariableCurrentIndex = variableIndex;
                r++;
                VariableData variable = _param.VariableList[VariableCurrentIndex];
                outputValues[r, 0] = variable.Dim_Feature_Variable_Name;
                outputValues[r, 1] = variable.Nominal;
                outputValues[r, 2] = variable.UpperTolerance;
                outputValues[r, 3] = variable.LowerTolerance;

                for (int i = 0; i < variable.TransDataList.Count; i++)
                {
                    c = i * 2;
                    outputValues[r, c + 4] = variable.TransDataList[i].DataValue;
                    // Dev. is the measured value minus the nominal value.
                    outputValues[r, c + 5] = variable.TransDataList[i].DataValue - _param.VariableList[variableIndex].Nominal;

                    if (variable.IsOutOfTolerance(variable.TransDataList[i].DataValue))
                    {
                        // RowIndex equals r + 1, and ColumnIndex equals the Dev. column c + 5 plus
                        // one, the same one-greater offset the data report uses; for the first
                        // variable and first transaction these are 9 and 6.
                        _cellFormats.Add(new CellFormatInfo() { SheetIndex = 1, RowIndex = HeaderLines + 5 + variableIndex, ColumnIndex = c + 6, ColorIndex = 3 });
                    }
                }
            }

            return outputValues;
        }      
    }
}
