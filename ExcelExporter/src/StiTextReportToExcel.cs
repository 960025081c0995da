/*
 * Exports the selected statistics of each variable as a table whose orientation follows
 * RegIsHeaderAsStatistics. Either the statistics run across the top with one row per variable, or
 * the variable names run across the top with one row per statistic.
 */
using System.Windows;
using System.Collections.Generic;
using System;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    class StiTextReportToExcel : BaseReportToExcel
    {
        #region Report

        protected override object[,] FillBody()
        {
            if(_param.VariableList == null || _param.VariableList.Count == 0)
            {
                return null;
            }

            object[,] valList = null;

            // The selected statistic names set the table size and the order of its rows or
            // columns.
            List<string> sList = _param.TextReportOpt.StatisticsReportOptions.RegSelectedStatistics.ValueList;
            // In this layout, 3 variables and 4 statistics give HeaderLines + 4 rows by 5 columns,
            // and cell [HeaderLines, 0] is left empty.
            if(_param.TextReportOpt.StatisticsReportOptions.RegIsHeaderAsStatistics.Value)
            {
                valList = new object[HeaderLines + 1 + _param.VariableList.Count, sList.Count + 1];
                //set header
                for (int i = 0; i < sList.Count; i++)
                {
                    valList[HeaderLines, i + 1] = sList[i];
                }

                //set body
                for (int vi = 0; vi < _param.VariableList.Count; vi++)
                {
                    VariableCurrentIndex = vi;
                    valList[HeaderLines + 1 + vi, 0] = _param.VariableList[vi].Dim_Feature_Variable_Name;

                    for (int si = 0; si < sList.Count; si++)
                    {
                        try
                        {
                            // Raw values are stored here without formatting; a statistic whose
                            // lookup throws leaves its cell null.
                            valList[HeaderLines + 1 + vi, si + 1] = _param.VariableList[vi].GetStatisticValue(sList[si]);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
            else
            {
                // In the transposed layout, the same 3 variables and 4 statistics give HeaderLines
                // + 5 rows by 4 columns.
                valList = new object[HeaderLines + 1 + sList.Count, _param.VariableList.Count + 1];

                //set header
                for (int i = 0; i < sList.Count; i++)
                {
                    valList[HeaderLines + 1 + i, 0] = sList[i];
                }

                //set body
                for (int vi = 0; vi < _param.VariableList.Count; vi++)
                {
                    VariableCurrentIndex = vi;
                    valList[HeaderLines, vi + 1] = _param.VariableList[vi].Dim_Feature_Variable_Name;

                    for (int si = 0; si < sList.Count; si++)
                    {
                        try
                        {
                            // This layout casts each value to double and formats it as a string. A
                            // failed lookup or cast is swallowed and the cell stays null.
                            valList[HeaderLines + 1 + si, vi + 1] = DPApplication.GetValueString((double)_param.VariableList[vi].GetStatisticValue(sList[si]));
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }

            return valList;
        }

        #endregion
    }
}
