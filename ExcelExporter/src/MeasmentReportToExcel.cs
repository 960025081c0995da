/*
 * Writes a measurement report to an Excel workbook with one worksheet per measurement time.
 * FillBody takes the times from the first variable's transaction list, prepares a sheet for each
 * time and calls FillSheet. FillSheet builds a table of every variable's reading at that exact
 * time and passes it to excel.WriteCells. The workbook is created and saved inside FillBody, which
 * returns null instead of a body array.
 */
using System;
using System.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    class MeasmentReportToExcel : BaseReportToExcel
    {

        /// <summary>
        /// Only the first variable's timestamps decide which sheets are made.
        /// </summary>
        protected override object[,] FillBody()
        {
            //Column Heads: Feature, Actual, Nominal, Deviation, Lower, Upper, Status
            if (_param.VariableList == null || _param.VariableList.Count == 0)
                return null;

            var excel = new ExcelHelper();
            excel.Initial(null, _param.FilePathName, _param.DecimalNum);

            //fill data by time sheet 
            for (int k = 0; k < _param.VariableList[0].TransDataList.Count; k++)
            {
                var time = _param.VariableList[0].TransDataList[k].MeasDate;
                // Existing worksheets are renamed in order before new ones are added. The name
                // format avoids colons, which Excel sheet names cannot contain.
                if (k >= excel.GetWorksheetCount())
                    excel.AddSheet(time.ToString("yyyy-MM-dd--HH-mm-ss"));
                else
                    excel.SetSheetName(null, time.ToString("yyyy-MM-dd--HH-mm-ss"));
                this.FillSheet(excel, time);
            }
            excel.SetActiveSheet(1);
            excel.SaveExcelFile();

            return null;
        }

        protected bool FillSheet(ExcelHelper excel, DateTime measuredTime)
        {
            if (_param.VariableList == null || _param.VariableList.Count == 0)
                return false;

            //assemble data 
            var data = new object[HeaderLines + 1 + _param.VariableList.Count, 7];
            // Row HeaderLines holds the column titles, and the variable rows start one row below
            // it.
            data[HeaderLines, 1] = "Actual";
            data[HeaderLines, 2] = "Nominal";
            data[HeaderLines, 3] = "Deviation";
            data[HeaderLines, 4] = "Lower";
            data[HeaderLines, 5] = "Upper";
            data[HeaderLines, 6] = "Status";

            for (int i = 0; i < _param.VariableList.Count; i++)
            {
                var transList = _param.VariableList[i].TransDataList;
                // Readings match only on exact DateTime equality. With no match, the actual and
                // deviation cells get NaN and the status is empty.
                var actual = transList.Where(p => DateTime.Compare(p.MeasDate, measuredTime) == 0).FirstOrDefault();

                data[HeaderLines + 1 + i, 0] = _param.VariableList[i].Dim_Feature_Variable_Name;
                data[HeaderLines + 1 + i, 1] = (actual != null ? actual.DataValue : Double.NaN);
                data[HeaderLines + 1 + i, 2] = _param.VariableList[i].Nominal;
                data[HeaderLines + 1 + i, 3] = actual != null ? (actual.DataValue - _param.VariableList[i].Nominal) : Double.NaN;
                // Limits are shown as offsets from nominal: LSL 9, USL 11 and nominal 10 give -1
                // and 1.
                data[HeaderLines + 1 + i, 4] = _param.VariableList[i].LSL - _param.VariableList[i].Nominal;
                data[HeaderLines + 1 + i, 5] = _param.VariableList[i].USL - _param.VariableList[i].Nominal;
                // Past a limit, the status is the distance beyond it, positive above USL and
                // negative below LSL. Inside the limits, it is a nine-slot position bar.
                if (actual == null)
                {
                    data[HeaderLines + 1 + i, 6] = string.Empty;
                    continue;
                }
                else if (actual.DataValue > _param.VariableList[i].USL)
                    data[HeaderLines + 1 + i, 6] = DPApplication.GetValueString(actual.DataValue - _param.VariableList[i].USL);
                else if (actual.DataValue < _param.VariableList[i].LSL)
                    data[HeaderLines + 1 + i, 6] = DPApplication.GetValueString(actual.DataValue - _param.VariableList[i].LSL);
                else
                {
                    // rate places the reading in the tolerance band as a percentage, at about
                    // 11.11 points per slot. For example, LSL 9, USL 11 and actual 10.5 give 1.5 /
                    // 2 * 100 = 75, so the bar is "------#--". If LSL equals USL, rate is NaN, no
                    // comparison holds and the status stays null.
                    var rate = (actual.DataValue - _param.VariableList[i].LSL) / (_param.VariableList[i].USL - _param.VariableList[i].LSL) * 100;
                    if (rate < 11.11)
                        data[HeaderLines + 1 + i, 6] = @"#--------";
                    if (rate >= 11.11 && rate < 22.22)
                        data[HeaderLines + 1 + i, 6] = @"-#-------";
                    if (rate >= 22.22 && rate < 33.33)
                        data[HeaderLines + 1 + i, 6] = @"--#------";
                    if (rate >= 33.33 && rate < 44.44)
                        data[HeaderLines + 1 + i, 6] = @"---#-----";
                    if (rate >= 44.44 && rate < 55.55)
                        data[HeaderLines + 1 + i, 6] = @"----#----";
                    if (rate >= 55.55 && rate < 66.66)
                        data[HeaderLines + 1 + i, 6] = @"-----#---";
                    if (rate >= 66.66 && rate < 77.77)
                        data[HeaderLines + 1 + i, 6] = @"------#--";
                    if (rate >= 77.77 && rate < 88.88)
                        data[HeaderLines + 1 + i, 6] = @"-------#-";
                    if (rate >= 88.88)
                        data[HeaderLines + 1 + i, 6] = @"--------#";
                }
            }
            // AddHeader gets the same array before WriteCells, so anything it places above row
            // HeaderLines is written along with the table.
            AddHeader(data);
            excel.WriteCells(data);
            return true;
        }
    }
}
