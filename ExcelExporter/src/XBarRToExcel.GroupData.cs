using System;
using System.Collections.Generic;
using System.Linq;

namespace Net.DalbeTor.SOLLETIX.Datapage.DataModule
{
}

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    internal partial class XBarRToExcel
    {
        /// <summary>
        /// One subgroup per day of the selected month or, with shifts, a day and a night subgroup
        /// per day (the night runs from DayShiftEnd to the next DayShiftStart). Each subgroup holds
        /// its readings in time order, cut to SubSize.
        /// </summary>
        private List<List<TransData>> GroupData(IEnumerable<TransData> sourceDatas)
        {
            DateTime monthStart = new DateTime(_param.SelectedMonth.Year, _param.SelectedMonth.Month, 1);
            int count = DateTime.DaysInMonth(monthStart.Year, monthStart.Month) * (_param.EnableShift ? 2 : 1);
            List<List<TransData>> groups = Enumerable.Range(0, count).Select(p => new List<TransData>()).ToList();
            foreach (TransData data in sourceDatas.OrderBy(p => p.MeasDate))
            {
                int index = (data.MeasDate.Date - monthStart).Days;
                if (_param.EnableShift)
                {
                    TimeSpan time = data.MeasDate.TimeOfDay;
                    if (time >= _param.DayShiftStart.TimeOfDay && time < _param.DayShiftEnd.TimeOfDay)
                    {
                        index = index * 2;
                    }
                    else
                    {
                        index = (time < _param.DayShiftStart.TimeOfDay ? index - 1 : index) * 2 + 1;
                    }
                }
                if (index >= 0 && index < count)
                {
                    groups[index].Add(data);
                }
            }

            List<List<TransData>> datasList = new List<List<TransData>>();
            foreach (List<TransData> group in groups)
            {
                AddData(ref datasList, group);
            }
            return datasList;
        }
    }
}
