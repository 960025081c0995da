/*
 * Fills the ISIR Excel template rather than returning cell data: the embedded ISIR.xls is copied
 * to Template.xls in the TEMP folder, opened through ExcelHelper with _param.FilePathName as the
 * target, filled with up to 31 variables per sheet, saved, and the temporary copy is deleted.
 * FillBody always returns null.
 */
using System;
using System.Linq;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.IO;
using System.Windows;
using System.Reflection;
namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    internal class ISIRReportToExcel : BaseReportToExcel
    {
        protected override object[,] FillBody()
        {
            // FileMode.Create overwrites any Template.xls left from an earlier run.
            string templateFile = Environment.GetEnvironmentVariable("TEMP") + "\\Template.xls";
            using (FileStream streamFile = new FileStream(templateFile, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                System.IO.Stream file = DPApplication.GetDictionaryEntryStream("ExcelTemplates/ISIR.xls", Assembly.GetExecutingAssembly());
                DPApplication.Pump(file, streamFile);
                streamFile.Close();
            }
            ExcelHelper xlHelper = new ExcelHelper();
            xlHelper.Initial(templateFile, _param.FilePathName, _param.DecimalNum, false);
            {
                //特性个数小于31，占用sheet1
                //特性个数大于31，除1之外，N-1 个31，最后一页sheet 1 占用的个数；
                //反复赋值，31个，名称是从0-30.

                int sheetCount = _param.VariableList.Count / 31;
                // Rounds the sheet count up: 70 variables give 70 / 31 = 2 with a remainder of 8,
                // so 3 sheets, numbered from 1.
                if (_param.VariableList.Count % 31 != 0) sheetCount = sheetCount + 1;
                //循环赋值，每个sheet的特性始终从第i个循环开始。
                for (int i = 1; i <= sheetCount; i++)
                {
                    // Each sheet gets the current date and time at position (4, 21).
                    xlHelper.WriteCell(i, 4, 21, DateTime.Now.ToString());  //写DATE

                    //每个sheet赋值31个特性。变量为0-30.
                    //slide 1 占用特性0-30
                    //slide 2 占用特性31-61
                    for (int j = 0; j < 31; j++)
                    {
                        //如果超过，不赋值。
                        VariableCurrentIndex = j + (i - 1) * 31;
                        if (j + (i - 1) * 31 >= _param.VariableList.Count)
                            break;
                        // Variable index is j + (i - 1) * 31; on sheet 2, j = 0 maps to variable
                        // 31.
                        VariableData vData = _param.VariableList[j + (i - 1) * 31];
                        // Each variable uses position 12 + j, with name, nominal, upper and lower
                        // tolerance at 2, 5, 6 and 7.
                        xlHelper.WriteCell(i, 12 + j, 2, vData.Dim_Feature_Variable_Name);
                        xlHelper.WriteCell(i, 12 + j, 5, vData.Nominal);
                        xlHelper.WriteCell(i, 12 + j, 6, vData.UpperTolerance);
                        xlHelper.WriteCell(i, 12 + j, 7, vData.LowerTolerance);
                        // Writes at most the first five readings, at positions 8 to 12; a variable
                        // with fewer readings leaves the rest blank.
                        for (int k = 0; k < 5; k++)
                        {
                            if (k >= vData.TransDataList.Count)
                            {
                                break;
                            }
                            xlHelper.WriteCell(i, 12 + j, 8 + k, vData.TransDataList[k].DataValue);  //依次赋值测量值
                        }
                    }
                }
                xlHelper.SaveExcelFile(null);
                // A failed delete is ignored, leaving the temporary template on disk.
                if (File.Exists(templateFile))
                {
                    try
                    {
                        File.Delete(templateFile);
                    }
                    catch (Exception)
                    {
                    }
                }
                return null;
            }
        }
    }
}
