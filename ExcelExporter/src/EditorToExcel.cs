/*
 * Builds a sheet grid from the variable list: row 0 holds "LSL", "USL" and the timestamps of the
 * variable with the most values. Each later row holds one variable's name, LSL, USL and its values
 * from column 3 on. FillBody writes this grid through ExcelHelper, colours out-of-limit values
 * cell by cell and saves the file itself. FillBody1 builds the same grid as strings and passes it
 * to CreateExcelFile, which adds one conditional format per data row and gets the range end from
 * IndexToColumnName.
 */
using System;
using System.Linq;
using System.Text;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    class EditorToExcel : BaseReportToExcel
    {
        protected override object[,] FillBody()
        {
            if (_param.VariableList == null || _param.VariableList.Count == 0)
                return null;

            ExcelHelper excelHelper = new ExcelHelper();
            excelHelper.Initial(null, _param.FilePathName, _param.DecimalNum, false); 

            // The list is known to be non-empty here, so Max has input; the widest variable sets
            // the column count, and shorter variables leave their trailing cells null.
            int maxCount = _param.VariableList.Max<VariableData>(p => p.TransDataList.Count); 

            // One header row plus one row per variable, and three fixed columns (name, LSL, USL)
            // plus maxCount value columns; cell [0, 0] stays null.
            object[,] filledList = new object[_param.VariableList.Count+1, maxCount + 3];

            filledList[0, 1] = "LSL";
            filledList[0, 2] = "USL";
            
            //Time
            VariableData variable =
                _param.VariableList.Where(p => p.TransDataList.Count == maxCount).FirstOrDefault();
            // A match always exists because maxCount came from this same list. The \r puts a line
            // break between date and time, and "/" and ":" become the culture's separators in a
            // .NET custom format.
            for (int index = 0; index < variable.TransDataList.Count; index++)
                filledList[0, index + 3] = variable.TransDataList[index].MeasDate.ToString("yyyy/MM/dd\r HH:mm:ss");

            //Data   
            for (int i = 0; i < _param.VariableList.Count; i++)
            {
                double USL = _param.VariableList[i].USL;
                double LSL = _param.VariableList[i].LSL;

                // Date row
                VariableCurrentIndex = i; // update progressbar
                filledList[i + 1, 0] = _param.VariableList[i].Dim_Feature_Variable_Name;
                filledList[i + 1, 1] = LSL;
                filledList[i + 1, 2] = USL;

                // Data
                for (int j = 0; j < _param.VariableList[i].TransDataList.Count; j++)
                {
                    double Valule = _param.VariableList[i].TransDataList[j].DataValue;
                    filledList[i + 1, j + 3] = Valule;
                    // A NaN value fails both comparisons and is never coloured; i + 2 and j + 4
                    // are the grid indexes i + 1 and j + 3 raised by one.
                    if (Valule < LSL || Valule > USL)
                    {
                        excelHelper.SetCellColor(1, i + 2, j + 4, 3);
                    }
                }
            }
            excelHelper.SaveExcelFile(filledList);
            // The grid was already saved above, so nothing is handed back to the caller.
            return null;
        }

        protected string[,] FillBody1()
        {
            if (_param.VariableList == null || _param.VariableList.Count == 0)
                return null;

            int maxCount = _param.VariableList.Max<VariableData>(p => p.TransDataList.Count);
           
            string[,] filledList = new string[_param.VariableList.Count + 1, maxCount + 3];

            filledList[0, 1] = "LSL";
            filledList[0, 2] = "USL";

            //Time
            VariableData variable =
                _param.VariableList.Where(p => p.TransDataList.Count == maxCount).FirstOrDefault();
            for (int index = 0; index < variable.TransDataList.Count; index++)
                filledList[0, index + 3] = variable.TransDataList[index].MeasDate.ToString("yyyy/MM/dd\r HH:mm:ss");

            //Data   
            for (int i = 0; i < _param.VariableList.Count; i++)
            {
                // Date row
                VariableCurrentIndex = i; // update progressbar
                filledList[i + 1, 0] = _param.VariableList[i].Dim_Feature_Variable_Name;
                filledList[i + 1, 1] = _param.VariableList[i].LSL.ToString();
                filledList[i + 1, 2] = _param.VariableList[i].USL.ToString();

                // Data
                for (int j = 0; j < _param.VariableList[i].TransDataList.Count; j++)
                {
                    filledList[i + 1, j + 3] = _param.VariableList[i].TransDataList[j].DataValue.ToString();
                }
            }
            CreateExcelFile(_param.FilePathName, filledList);
            return null;
        }

        private void CreateExcelFile(string filepath, object[,] outputValues)
        {
            ExcelHelper excelHelper = new ExcelHelper();
            excelHelper.Initial(null, filepath, _param.DecimalNum, false);
            excelHelper.WriteCells(1, 1, 1, outputValues);
            
            excelHelper.SetActiveSheet(1);
            for (int i = 0; i < _param.VariableList.Count; i++)
            {
                string index = (i + 2).ToString(); 
                // Excel rows are 1-based and row 1 is the header, so variable i sits on row i + 2;
                // the range runs from D, the first value column, to the last grid column, with
                // formulas pointing at that row's B (LSL) and C (USL). With maxCount 5 the grid
                // has 8 columns, index 7 gives "H", and variable 0 gets D2:H2.
                excelHelper.SetMyFormatConditions("DataViewer", "D" + index, IndexToColumnName(outputValues.GetLength(1) - 1) + index, "=$B$" + index, "=$C$" + index, false, false, 1);
            }

            excelHelper.SaveExcelFile(null);
        }

        private string IndexToColumnName(int columnIndex)
        {
            StringBuilder columnName = new StringBuilder();
            do
            {
                var currentLetterNumber = columnIndex % 26;
                columnIndex /= 26;
                // Every letter after the last one is taken one lower: 26 gives remainder 0 ("A")
                // and quotient 1, and the next pass writes 1 - 1 = 0 ("A"), giving "AA"; 52 gives
                // "A" and then 2 - 1 = 1 ("B"), giving "BA".
                columnName.Insert(0, IndexToChar(columnIndex > 0 || columnName.Length == 0 ? currentLetterNumber : currentLetterNumber - 1));
            } while (columnIndex > 0);
            return columnName.ToString();

        }

        private string IndexToChar(int index)
        {
            // 65 is the code of "A", so 0 maps to "A" and 25 to "Z".
            index += 65;
            return Char.ConvertFromUtf32(index);
        }
        
    }
}
