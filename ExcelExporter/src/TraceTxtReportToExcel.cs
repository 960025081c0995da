/*
 * Lists the trace values for the first variable's measurements only, and other variables are
 * ignored. A title row of "DateTime" and the trace names sits at row HeaderLines, then one row per
 * measurement holds its date and each trace's value. Progress is reported as one variable at index
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    class TraceTxtReportToExcel : BaseReportToExcel
    {
        protected override object[,] FillBody()
        {
            if (_param.VariableList == null || _param.VariableList.Count == 0)
                return null; 
            List<string> traces = GetAllTraces();
           
            object[,] filledList = new object[HeaderLines + 1 + _param.VariableList[0].TransDataList.Count, traces.Count + 1];

            filledList[HeaderLines, 0] = "DateTime";

            for (int i = 0; i < traces.Count; i++)
            {
                filledList[HeaderLines, i + 1] = traces[i];
            }

            VariableTotalCount = 1;
            VariableCurrentIndex = 0;

            for (int i = 0; i < _param.VariableList[0].TransDataList.Count; i++)
            {
                filledList[HeaderLines + 1 + i, 0] = _param.VariableList[0].TransDataList[i].MeasDate.ToString();

                List<string> listLine = new List<string>(); 
                for (int j = 0; j < traces.Count; j++)
                {
                    try
                    {
                        // A trace this measurement lacks throws in the indexer, and the empty
                        // catch leaves that cell null.
                        filledList[HeaderLines + 1 + i, j + 1] = _param.VariableList[0].TransDataList[i].TraceData[traces[j]];
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return filledList;
        }
    }
}
