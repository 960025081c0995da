/*
 * Builds a cell array for an exception report: a header row at index HeaderLines, then one row for
 * each reading that falls outside tolerance limits, control limits or both, as chosen by
 * RegExceptionOutType. FillBody reads the variables and options from _param, sets
 * VariableCurrentIndex while walking each variable's readings, and returns the array, or null when
 * there are no variables. Columns are variable name, reading time, one or two Y/N flag columns,
 * deviation from nominal, and the value of the configured trace.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    internal class ExceptVarTxtReportToExcel : BaseReportToExcel
    {
        protected override object[,] FillBody()
        {
            // Returns before any header is built, so an empty variable list yields no array at
            // all.
            if (_param.VariableList == null || _param.VariableList.Count == 0) return null;
            List<string> tmpStrs = new List<string>();

            tmpStrs.Add("Variable");
            tmpStrs.Add("DateTime");
            // The first flag column is OUT/TOL for Tolerances and Both, and OUT/CTL for
            // ControlLimits; Both appends a second OUT/CTL column, giving six columns instead of
            // five.
            string outLimitType = "OUT/TOL";
            if (_param.TextReportOpt.ExceptionReportOptions.RegExceptionOutType.Value == ExceptionTypes.ControlLimits)
                outLimitType = "OUT/CTL";
            tmpStrs.Add(outLimitType);
            if (_param.TextReportOpt.ExceptionReportOptions.RegExceptionOutType.Value == ExceptionTypes.Both)
                tmpStrs.Add("OUT/CTL");

            tmpStrs.Add("DEV/NOM");
            tmpStrs.Add(_param.TextReportOpt.ExceptionReportOptions.RegExceptTraceName.Value);

            // Rows are sized from the total reading count of all variables, so the array covers
            // every reading. Only out-of-limit readings get a row; unused rows stay null.
            object[,] values = new object[HeaderLines + 1 + _param.VariableList.Sum(v => v.TransDataList.Count), tmpStrs.Count];
            for (int i = 0; i < tmpStrs.Count; i++)
                values[HeaderLines, i] = tmpStrs[i];
            tmpStrs.Clear();
            // k counts the rows written across all variables, so data rows are packed from
            // HeaderLines + 1 with no gaps between variables.
            int k = 0;
            for (int i = 0; i < _param.VariableList.Count; i++)
            {
                VariableCurrentIndex = i;
                for (int j = 0; j < _param.VariableList[i].TransDataList.Count; j++)
                {

                    double valueData = _param.VariableList[i].TransDataList[j].DataValue;
                    double lsl = _param.VariableList[i].LSL;
                    double usl = _param.VariableList[i].USL;
                    bool isTolOut = false;
                    bool isCtlOut = false;

                    // Tolerances tests only LSL/USL; the else branch serves ControlLimits and
                    // Both, always runs the control test and adds the tolerance test only for
                    // Both. The comparisons are strict, so a value equal to a limit is inside.
                    if (_param.TextReportOpt.ExceptionReportOptions.RegExceptionOutType.Value == ExceptionTypes.Tolerances)
                    {
                        isTolOut = (valueData < lsl || valueData > usl);
                    }
                    else
                    {
                        var opt = _param.TextReportOpt;
                        // IX limits are used unless they are NaN, then the SX limits; Equals is
                        // needed because it treats NaN as equal to NaN, where == would always be
                        // false.
                        double ixucl = _param.VariableList[i].IXUCL.Equals(double.NaN) ? _param.VariableList[i].SXUCL : _param.VariableList[i].IXUCL;
                        double ixlcl = _param.VariableList[i].IXLCL.Equals(double.NaN) ? _param.VariableList[i].SXLCL : _param.VariableList[i].IXLCL;
                        isCtlOut = (valueData < ixlcl || valueData > ixucl);
                        if (opt.ExceptionReportOptions.RegExceptionOutType.Value == ExceptionTypes.Both)
                            isTolOut = (valueData < lsl || valueData > usl);
                    }

                    if (isTolOut || isCtlOut)
                    {
                        tmpStrs.Add(_param.VariableList[i].Dim_Feature_Variable_Name);
                        tmpStrs.Add(_param.VariableList[i].TransDataList[j].MeasDate.ToString());
                        // The first flag shows the tolerance result unless the mode is
                        // ControlLimits; in Both, a value above USL but within control limits
                        // gives Y then N.
                        outLimitType = isTolOut ? "Y" : "N";
                        if (_param.TextReportOpt.ExceptionReportOptions.RegExceptionOutType.Value == ExceptionTypes.ControlLimits)
                            outLimitType = isCtlOut ? "Y" : "N";
                        tmpStrs.Add(outLimitType);
                        if (_param.TextReportOpt.ExceptionReportOptions.RegExceptionOutType.Value == ExceptionTypes.Both)
                        {
                            //加入CTL列
                            outLimitType = isCtlOut ? "Y" : "N";
                            tmpStrs.Add(outLimitType);
                        }

                        // Signed deviation from nominal, stored as text: a reading of 10.3 with
                        // nominal 10.0 gives about 0.3, subject to floating-point rounding.
                        outLimitType = (_param.VariableList[i].TransDataList[j].DataValue - _param.VariableList[i].Nominal).ToString();

                        tmpStrs.Add(outLimitType);
                        try
                        {
                            tmpStrs.Add(_param.VariableList[i].TransDataList[j].TraceData[_param.TextReportOpt.ExceptionReportOptions.RegExceptTraceName.Value]);
                        }
                        catch (Exception)
                        {
                            // A reading without the trace keeps its row, with the trace cell empty.
                            tmpStrs.Add(String.Empty);
                        }
                        // Copies the collected row into values at HeaderLines + 1 + k, then clears
                        // the list for the next reading and advances k.
                        if (tmpStrs.Count != 0)
                        {
                            for (int jj = 0; jj < tmpStrs.Count; jj++)    
                                values[HeaderLines + 1 + k, jj] = tmpStrs[jj];
                            tmpStrs.Clear();
                            k++;
                        }
                    }
                }
            }
            return values;
        }
    }
}
