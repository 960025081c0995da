/*
 * Builds the cell array for the data report in one of two layouts, chosen by
 * RegIsHeaderAsTransDate. Transaction dates come from the first variable with the most
 * transactions. Every other variable is matched to those dates by MeasDate, so a measurement on a
 * date that first variable lacks is not output. Each variable contributes either its raw values or
 * their deviation from Nominal, plus the selected statistics. Values out of tolerance are recorded
 * in _cellFormats for highlighting, and the options for transaction data and description decide
 * which rows and columns exist.
 */
using System;
using System.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    class DataReportToExcel:BaseReportToExcel
    {
        /// <summary>
        /// Returns null when there are no variables, which makes Save return false.
        /// </summary>
        protected override object[,] FillBody()
        {
            if(_param.VariableList == null || _param.VariableList.Count == 0)
                return null;

            bool showCause = false;

            var statistics = _param.TextReportOpt.DataReportOptions.RegStatistics.ValueList;
            var traces = _param.TextReportOpt.DataReportOptions.RegTraces.ValueList;

            //Initial the value array
            int maxCount = _param.VariableList.Max(p => p.TransDataList.Count);
            // With transaction data hidden, maxCount is 0, so no date rows or columns are sized;
            // maxVar may then be null, which is harmless because it is read only inside the
            // RegShowTransactionData branches.
            if (!this._param.TextReportOpt.DataReportOptions.RegShowTransactionData.Value)
                maxCount = 0;
            VariableData maxVar = _param.VariableList.Where(p => p.TransDataList.Count == maxCount).FirstOrDefault();

            // Counts the label slot plus one slot per variable and one per trace; in the
            // transposed layout below, this sizes the first (row) index rather than the columns.
            int columnTotal = _param.VariableList.Count + traces.Count + 1 + (showCause ? 1 : 0);
            object[,] outputValue1;
            if (this._param.TextReportOpt.DataReportOptions.RegIsHeaderAsTransDate.Value)
            {
                int rowTotal1 = maxCount + statistics.Count + 1 + (this._param.TextReportOpt.DataReportOptions.RegShowDescription.Value ? 1 : 0);
                // Transposed layout: the rows are HeaderLines plus the trace and variable lines,
                // and the columns are labels, an optional description, one per date and one per
                // statistic. Example: 2 variables, 1 trace, 3 dates, 2 statistics and a
                // description give an 8 by 7 array, with row 4 the header, row 5 the trace and
                // rows 6 and 7 the variables; column 1 holds descriptions, columns 2 to 4 dates
                // and columns 5 and 6 statistics.
                outputValue1 = new object[BaseReportToExcel.HeaderLines + columnTotal, rowTotal1];
                // Labels start one row below the header row, which holds the dates and the
                // statistic captions.
                int row = BaseReportToExcel.HeaderLines + 1;
                int column = 0;
                if (_param.TextReportOpt.DataReportOptions.RegShowTransactionData.Value)
                {                    
                    foreach (string value in traces)
                    {
                        outputValue1[row++, column] = value;
                    }
                }
                if (showCause)
                {
                    outputValue1[row++, column] = "Cause";
                }                
                foreach (VariableData variable in _param.VariableList)
                {
                    outputValue1[row++, column] = variable.Dim_Feature_Variable_Name;
                }
                if (_param.TextReportOpt.DataReportOptions.RegShowDescription.Value)
                {
                    // The description column skips the same trace rows as the labels, so each
                    // description lands beside its variable.
                    row = BaseReportToExcel.HeaderLines;
                    column++;
                    outputValue1[row++, column] = "Description";
                    if (_param.TextReportOpt.DataReportOptions.RegShowTransactionData.Value)
                    {
                        row += traces.Count;
                    }
                    if (showCause)
                    {
                        row++;
                    }                    
                    if (_param.VariableList != null)
                    {
                        foreach (VariableData variable in _param.VariableList)
                        {
                            outputValue1[row++, column] = variable.Description;
                        }
                    }
                }
                // Column now points to the first date column: 1 without a description column, 2
                // with one.
                column++;
                if (_param.TextReportOpt.DataReportOptions.RegShowTransactionData.Value)
                {
                    foreach (TransData td in maxVar.TransDataList)
                    {
                        row = BaseReportToExcel.HeaderLines;
                        // The custom format puts a line break between date and time; "/" is the
                        // culture's date separator, which Save has fixed to en-US.
                        outputValue1[row++, column] = td.MeasDate.ToString("yyyy/MM/dd\r\nHH:mm:ss");                            
                        foreach (string key in traces)
                        {
                            try
                            {
                                // The row++ in the index is evaluated before the dictionary
                                // lookup, so a missing trace still advances the row and leaves its
                                // cell empty.
                                outputValue1[row++, column] = td.TraceData[key];
                            }
                            catch (Exception)
                            {
                            }
                        }
                        if (showCause)
                        {
                            outputValue1[row++, column] = "No cause";
                        }
                        foreach (VariableData variable in _param.VariableList)
                        {
                            // Matches on exact MeasDate; a variable with no measurement at this
                            // date gets an empty cell.
                            TransData transData = variable.TransDataList.Where((TransData p) => p.MeasDate == td.MeasDate).FirstOrDefault<TransData>();
                            if (transData == null)
                            {
                                row++;
                            }
                            else
                            {
                                double value = double.NaN;
                                if (!_param.TextReportOpt.DataReportOptions.RegIsOutputDev.Value)
                                {
                                    value = transData.DataValue;
                                }
                                else
                                {
                                    value = transData.DataValue - variable.Nominal;
                                }
                                outputValue1[row++, column] = value;
                                // Tolerance is checked on the raw value even when deviations are
                                // output. Row has already been incremented and column gets one
                                // added, so the recorded position is one greater than the array
                                // indices of the value cell, with colour index 3.
                                if (variable.IsOutOfTolerance(transData.DataValue))
                                {
                                    this._cellFormats.Add(new CellFormatInfo
                                    {
                                        ColorIndex = 3,
                                        SheetIndex = 1,
                                        RowIndex = row,
                                        ColumnIndex = column + 1
                                    });
                                }
                            }
                        }
                        column++;
                    }
                }
                // Statistic columns follow the date columns; each skips the trace rows only when
                // those were written, which keeps the values aligned with the variable rows.
                foreach (string text in statistics)
                {
                    row = BaseReportToExcel.HeaderLines;
                    outputValue1[row++, column] = DPExpressionEnum.GetStatisticCaption(text);
                    if (_param.TextReportOpt.DataReportOptions.RegShowTransactionData.Value)
                    {
                        row += traces.Count;
                    }
                    if (showCause)
                    {
                        row++;
                    }                    
                    foreach (VariableData variable in _param.VariableList)
                    {
                        outputValue1[row++, column] = variable.GetStatisticValue(text);
                    }
                    column++;
                }
            }
            else
            {
                // Normal layout: the rows are the header, an optional description, one per date,
                // one blank separator and one per statistic; the columns are labels, traces and
                // variables. Example: 3 dates, 2 statistics and a description give the header at
                // row 4, the description at row 5, dates at rows 6 to 8, a blank row 9 and
                // statistics at rows 10 and 11.
                int rowTotal1 = maxCount + 2 + statistics.Count + (this._param.TextReportOpt.DataReportOptions.RegShowDescription.Value ? 1 : 0);
                outputValue1 = new object[BaseReportToExcel.HeaderLines + rowTotal1, columnTotal];
                int row = BaseReportToExcel.HeaderLines + 1;
                int column = 0;
                if (_param.TextReportOpt.DataReportOptions.RegShowDescription.Value)
                {
                    outputValue1[row++, column] = "Description";
                }
                if (_param.TextReportOpt.DataReportOptions.RegShowTransactionData.Value)
                {
                    foreach (TransData td in maxVar.TransDataList)
                    {
                        outputValue1[row++, column] = td.MeasDate.ToString("yyyy/MM/dd\r HH:mm:ss");
                    }
                }
                // Leaves the separator row empty between the dates and the statistic captions; the
                // variable columns further down skip it the same way.
                row++;
                foreach (string key2 in statistics)
                {
                    outputValue1[row++, column] = DPExpressionEnum.GetStatisticCaption(key2);
                }
                // Trace columns start at 1, right after the label column.
                column = 1;
                if (_param.TextReportOpt.DataReportOptions.RegShowTransactionData.Value)
                {
                    foreach (string key3 in traces)
                    {                        
                        row = BaseReportToExcel.HeaderLines;
                        outputValue1[row++, column] = key3;
                        // Skips the description row so that trace values line up with the date
                        // rows in column 0.
                        if (_param.TextReportOpt.DataReportOptions.RegShowDescription.Value)
                        {
                            row++;
                        }
                        if (_param.TextReportOpt.DataReportOptions.RegShowTransactionData.Value)
                        {
                            foreach (TransData td in maxVar.TransDataList)
                            {
                                try
                                {
                                    // As in the other layout, a missing trace key still advances
                                    // the row and leaves an empty cell.
                                    outputValue1[row++, column] = td.TraceData[key3];
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        column++;
                    }
                    row += statistics.Count;
                }
                if (showCause)
                {
                    row = BaseReportToExcel.HeaderLines;
                    outputValue1[row++, column] = "Cause";
                    if (_param.TextReportOpt.DataReportOptions.RegShowDescription.Value)
                    {
                        row++;
                    }
                    if (_param.TextReportOpt.DataReportOptions.RegShowTransactionData.Value)
                    {
                        foreach (TransData td in maxVar.TransDataList)
                        {
                            outputValue1[row++, column] = "No cause";
                        }
                    }
                    row += statistics.Count;
                    column++;
                }
                
                foreach (VariableData variable in _param.VariableList)
                {
                    row = BaseReportToExcel.HeaderLines;
                    outputValue1[row++, column] = variable.Dim_Feature_Variable_Name;
                    if (_param.TextReportOpt.DataReportOptions.RegShowDescription.Value)
                    {
                        outputValue1[row++, column] = variable.Description;
                    }
                    if (_param.TextReportOpt.DataReportOptions.RegShowTransactionData.Value)
                    {
                        foreach (TransData td in maxVar.TransDataList)
                        {
                            double value = double.NaN;
                            // Unlike the transposed layout, a date with no matching measurement
                            // writes double.NaN rather than leaving the cell empty.
                            TransData transData = variable.TransDataList.Where((TransData p) => p.MeasDate == td.MeasDate).FirstOrDefault<TransData>();
                            if (transData != null)
                            {
                                if (!_param.TextReportOpt.DataReportOptions.RegIsOutputDev.Value)
                                {
                                    value = transData.DataValue;
                                }
                                else
                                {
                                    value = transData.DataValue - variable.Nominal;
                                }
                            }
                            outputValue1[row++, column] = value;
                            // Uses the same position rule as the other layout: the row after the
                            // increment and column + 1.
                            if (transData != null && variable.IsOutOfTolerance(transData.DataValue))
                            {
                                this._cellFormats.Add(new CellFormatInfo
                                {
                                    ColorIndex = 3,
                                    SheetIndex = 1,
                                    RowIndex = row,
                                    ColumnIndex = column + 1
                                });
                            }
                        }
                    }
                    // Skips the separator row so that statistics line up with their captions in
                    // column 0.
                    row++;
                    foreach (string key4 in statistics)
                    {
                        outputValue1[row++, column] = variable.GetStatisticValue(key4);
                    }
                    column++;
                }
            }
            return outputValue1;
        }
    }
}
