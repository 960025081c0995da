/*
 * Lists the measurements that count as exceptions, one row each, below HeaderLines rows left for
 * the header. A title row holds "Variable", "DateTime" and the trace names, and AddStrs builds
 * every listed row in that column order. RegExceptionOutType picks the test: OutofSpecs keeps
 * values outside LSL..USL. Any other setting keeps values outside the control limits, and
 * BothAndOut also keeps in-control values outside spec. A row is reserved for every measurement,
 * so rows past the last exception stay null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    class ExceptOutOfSpecReportToExcel : BaseReportToExcel
    {
        protected override object[,] FillBody()
        {
            if (_param.VariableList == null || _param.VariableList.Count == 0)
                return null;

            List<string> traces = GetAllTraces();

            // Rows are sized from the total value count of all variables, plus the header lines
            // and one title row.
            object[,] filledList = new object[HeaderLines + 1 + _param.VariableList.Sum(v => v.TransDataList.Count), traces.Count + 2];

            filledList[HeaderLines, 0] = "Variable";
            filledList[HeaderLines, 1] = "DateTime";

            for (int j = 0; j < traces.Count; j++)
                filledList[HeaderLines, 2 + j] = traces[j];

            // row advances only when a measurement is written, so the listed exceptions follow one
            // another with no gaps.
            int row = HeaderLines + 1;
            for (int i = 0; i < _param.VariableList.Count; i++)
            {
                VariableCurrentIndex = i; // update progressbar
                for (int j = 0; j < _param.VariableList[i].TransDataList.Count; j++)
                {
                    List<string> listLine = AddStrs(_param.VariableList[i], _param.VariableList[i].TransDataList[j], traces);
                    
                    double value = _param.VariableList[i].TransDataList[j].DataValue;
                    double LSL = _param.VariableList[i].LSL;
                    double USL = _param.VariableList[i].USL;
                    //Out of Specs
                    if (_param.TextReportOpt.ExceptionReportOptions.RegExceptionOutType.Value == ExceptionTypes.OutofSpecs)
                    {
                        if (value < LSL || value > USL)
                        {
                            for (int k = 0; k < listLine.Count; k++)
                                filledList[row, k] = listLine[k];
                            row++;
                        }
                    }
                    else
                    {
                        // Any exception thrown in this block is swallowed, and the measurement is
                        // left out of the report.
                        try
                        {
                            // double.NaN.Equals(double.NaN) is true, unlike ==, so a NaN
                            // individual limit falls back to the SX limit. If both are NaN, no
                            // value fails the control test, and only the BothAndOut spec check can
                            // list it.
                            double upperControlLimit = _param.VariableList[i].IXUCL.Equals(double.NaN) ? _param.VariableList[i].SXUCL : _param.VariableList[i].IXUCL;
                            double lowerControlLimit = _param.VariableList[i].IXLCL.Equals(double.NaN) ? _param.VariableList[i].SXLCL : _param.VariableList[i].IXLCL;

                            if (value < lowerControlLimit || value > upperControlLimit)
                            {
                                for (int k = 0; k < listLine.Count; k++)
                                    filledList[row, k] = listLine[k];
                                row++;
                            }
                            else
                            {
                                if (_param.TextReportOpt.ExceptionReportOptions.RegExceptionOutType.Value == ExceptionTypes.BothAndOut)
                                {
                                    if (value < LSL || value > USL)
                                    {
                                        for (int k = 0; k < listLine.Count; k++)
                                            filledList[row, k] = listLine[k];
                                        row++;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                   
                }
            }
            return filledList;
        }

        /// <summary>
        /// Appends one row for variable i, measurement j, to filledList in the same layout the
        /// other overload returns.
        /// </summary>
        private void AddStrs(int i, int j, List<string> traces, ref List<List<string>> filledList)
        {
            List<string> listline = new List<string>();
            listline.Add(_param.VariableList[i].Dim_Feature_Variable_Name);
            listline.Add(_param.VariableList[i].TransDataList[j].MeasDate.ToString());

            for (int k = 0; k < traces.Count; k++)
            {
                try
                {
                    string tracValue = _param.VariableList[i].TransDataList[j].TraceData[traces[k]];
                    listline.Add(tracValue);
                }
                catch (Exception)
                {
                    listline.Add(String.Empty);
                }
            }
            filledList.Add(listline);
        }

        private List<string> AddStrs(VariableData variable, TransData transData, List<string> traces)
        {
            List<string> listline = new List<string>();
            listline.Add(variable.Dim_Feature_Variable_Name);
            // MeasDate.ToString() uses the current culture's default date and time format.
            listline.Add(transData.MeasDate.ToString());

            for (int k = 0; k < traces.Count; k++)
            {
                try
                {
                    // The dictionary indexer throws when this measurement lacks the trace; the
                    // catch puts an empty string there so later traces stay in their own columns.
                    string tracValue = transData.TraceData[traces[k]];
                    listline.Add(tracValue);
                }
                catch (Exception)
                {
                    listline.Add(String.Empty);
                }
            }
            return listline;
        }
    }
}
