/*
 * Exports every measurement as one row of a flat table: timestamp, variable name, nominal, upper
 * and lower tolerance, measured value, and one column per trace name.
 */
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Windows;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    class SpreadSheetReportToExcel : BaseReportToExcel
    {
        #region Report

        protected override object[,] FillBody()
        {
            // With no variables there is no table, and null is returned.
            if (_param.VariableList == null || _param.VariableList.Count == 0)
            {
                return null;
            }

            //Count of Trace columns
            List<string> traceNames = GetAllTraces();

            // The rows are the HeaderLines rows left free, one column-header row, then one row per
            // measurement. For example, two variables with 3 and 2 measurements and one trace give
            // HeaderLines + 6 rows by 7 columns.
            object[,] valList = new object[HeaderLines + 1 + _param.VariableList.Sum(p => p.TransDataList.Count), 6 + traceNames.Count];

            //set header
            valList[HeaderLines, 0] = "DateTime";
            valList[HeaderLines, 1] = "VARIABLE";
            valList[HeaderLines, 2] = "NOMINAL";
            valList[HeaderLines, 3] = "UPPER";
            valList[HeaderLines, 4] = "LOWER";
            valList[HeaderLines, 5] = "ACTUAL";
            for (int i = 0; i < traceNames.Count; i++)
            {
                valList[HeaderLines, 6 + i] = traceNames[i];
            }

            //set body
            int emptyGap = 1;
            // The index starts on the header row and moves forward before each write, so the first
            // measurement lands on row HeaderLines + 1 and no blank rows separate variables.
            int index = HeaderLines;
            for (int vi = 0; vi < _param.VariableList.Count; vi++)
            {
                // Kept in step with vi while that variable's rows are written.
                VariableCurrentIndex = vi;
                for (int di = 0; di < _param.VariableList[vi].TransDataList.Count; di++)
                {
                    index += emptyGap;
                    valList[index, 0] = _param.VariableList[vi].TransDataList[di].MeasDate.ToString();
                    valList[index, 1] = _param.VariableList[vi].Dim_Feature_Variable_Name;
                    valList[index, 2] = _param.VariableList[vi].Nominal;
                    valList[index, 3] = _param.VariableList[vi].UpperTolerance;
                    valList[index, 4] = _param.VariableList[vi].LowerTolerance;
                    valList[index, 5] = _param.VariableList[vi].TransDataList[di].DataValue;
                    for (int ti = 0; ti < traceNames.Count; ti++)
                    {
                        // Each trace cell is looked up by name in that measurement's TraceData.
                        valList[index, ti + 6] = _param.VariableList[vi].TransDataList[di].TraceData[traceNames[ti]];
                    }
                }
            }

            return valList;
        }

        #endregion
    }
}
