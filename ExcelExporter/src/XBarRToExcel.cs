/*
 * Exports X-bar/R control-chart reports to Excel workbooks. It writes one workbook per CNC value
 * found in the trace data, or a single workbook when the CNC trace is not selected. FillBody
 * decides the files, and CreateFile copies a template sheet for each variable and fills it through
 * CreateSheet. CreateSheet groups the rows, computes subgroup statistics and control limits in
 * CalculateCapability and, in template mode, runs the run-rule tests in Test before writing cells.
 * CalculateCapability stores limits, sigma estimate, Cp and Cpk on the VariableData, and
 * TestExcution reads those limits back, so the statistics must be computed before testing.
 * Template mode is on whenever the template folder exists under the application directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Net.DalbeTor.SOLLETIX.Datapage.DataModule;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using DBHandler;
using System.IO;
using File = System.IO.File;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    internal partial class XBarRToExcel : BaseReportToExcel
    {
        #region public static method
        /// <summary>
        /// [For XbarR Ext]
        /// </summary>
        public static bool IsXBarRForJalriLin
        {
            get
            {
                // Checked on every access rather than cached, so the mode follows the folder's
                // presence at the moment of the call. FillBody, CreateSheet and Initial each read
                // it separately.
                return Directory.Exists(DPApplication.CurrentDirectory + @"\ExcelTemplatesForJalriLin");
            }
        }
        #endregion

        #region protected method
        /// <summary>
        /// Builds the workbooks as a side effect and returns null on every path, so the base class
        /// gets no body array. Subgroup sizes outside 3 to 6 produce no file at all, which also
        /// keeps every lookup into the constant tables and the per-size template names within
        /// range.
        /// </summary>
        protected override object[,] FillBody()
        {
            if( _param.SubSize > 6 || _param.SubSize< 3)
            {
                return null;
            }

            // The folder is named after the local time to the second, in
            // year-month-day--hour-minute-second form. It is created only in template mode,
            // because only there does GetFileName put files into it.
            string directory = _param.FileDirectory + "\\" + DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss");
            if( IsXBarRForJalriLin )
            {
                Directory.CreateDirectory(directory);
            }

            // When the CNC trace is not selected, one workbook holds all rows. The empty CNC value
            // passed to CreateFile turns off its row filter and leaves the CNC header cell empty.
            if( ! _param.TraceNames.Contains( TraceDefinitions.Current.RegTraceNameOfCNC.Value))
            {
                string filename = GetFileName(directory, "XBarR");
                CreateFile(filename, "");
            }
            else 
            {
                List<string> cncValues = new List<string>();
                
                foreach( VariableData variable in _param.VariableList )
                {
                    cncValues.AddRange( variable.TransDataList.Select( p => p.TraceData[TraceDefinitions.Current.RegTraceNameOfCNC.Value]).Distinct());
                }

                // Values are made distinct per variable and then again across variables, so each
                // CNC value yields exactly one workbook even when it appears under several
                // variables.
                cncValues = cncValues.Distinct().ToList();
                
                for( int i = 0; i < cncValues.Count; i++ )
                {
                    // The suffix flag is true only with two or more CNC values, so outside
                    // template mode a single CNC keeps the configured file name unchanged.
                    string filename = GetFileName(directory, cncValues[i], cncValues.Count > 1);

                    CreateFile(filename, cncValues[i]);
                }
            }
            return null;
        }
        #endregion

        #region private method
        /// <summary>
        /// Opens a workbook from a fresh template copy and adds one sheet per variable that has
        /// rows for this CNC value. It then removes the last sheet, activates sheet 1 and saves.
        /// Variables without matching rows get no sheet at all.
        /// </summary>
        private void CreateFile(string fileName, string cncValue)
        {
            ExcelHelper excel = Initial(fileName);

            for( int i = 0; i < _param.VariableList.Count; i++ )
            {
                // Set before the empty check, so it tracks the loop index even for variables that
                // end up skipped for this CNC.
                VariableCurrentIndex = i;

                IEnumerable<TransData> sourceDatas = _param.VariableList[i].TransDataList;

                if (!string.IsNullOrEmpty(cncValue))
                {
                    // The filter is lazy: Count() below and every enumeration inside CreateSheet
                    // run the Where again over the full list.
                    sourceDatas = sourceDatas.Where(p => p.TraceData[TraceDefinitions.Current.RegTraceNameOfCNC.Value] == cncValue);
                }

                if (sourceDatas.Count() == 0)
                {
                    continue;
                }
                
                CreateSheet(excel, _param.VariableList[i], sourceDatas, cncValue);
            }

            // This runs after all CopySheet calls, even when every variable was skipped and no
            // sheet was copied.
            excel.RemoveLastSheet();
            excel.SetActiveSheet(1);
            excel.SaveExcelFile(null);
        }

        /// <summary>
        /// Fills one copied sheet with the header cells, the spec limits and the subgroup data grid
        /// with day labels. It also writes the verifier row and the control limits, plus the
        /// enabled test texts and failing subgroup numbers in template mode. CreateFile already
        /// skips empty sets, so the early return mainly guards other callers.
        /// </summary>
        private void CreateSheet(ExcelHelper excel, VariableData variable, IEnumerable<TransData> sourceDatas, string cncName)
        {
            if (variable == null || sourceDatas == null || sourceDatas.Count() == 0)
            {
                return;
            }

            string variableName = variable.Dim_Feature_Variable_Name;
            // CopySheet returns the index of the new sheet, and every later write in this method
            // targets that index.
            int activeSheetIndex = excel.CopySheet(variableName);
            // headLine is the first coordinate for header cells but the second coordinate for the
            // data grid. dataLine anchors the grid, whose day-label row sits one above it, and the
            // rows for Cpk, verifier and limits are placed relative to dataLine plus SubSize.
            int headLine = 4;
            int dataLine = 33;

            // The grouped list may contain empty subgroups. They are skipped by the statistics but
            // keep their own column in the grid and their position in SubData.Index.
            List<List<TransData>> datas = GroupData( sourceDatas);
            
            // Must run before Test and before the limit cells are written, because it stores XUcl,
            // Xcl, XLcl, RUcl, Rcl, RLcl, SigmaEst, Cp and Cpk on the variable.
            List<SubData> subStatistics = CalculateCapability(variable, datas);
            
            if( IsXBarRForJalriLin )
            {
                // The tests run only in template mode, so variable.Results and each
                // SubData.TestResult are only filled there. The failure texts further down are
                // built from them and are also written only in template mode.
                Test(subStatistics, variable);
            }

            excel.WriteCell(activeSheetIndex, headLine, 18, _param.SelectedMonth.ToString("yyyy.MM"));
            excel.WriteCell(activeSheetIndex, headLine, 11, variableName);
            excel.WriteCell(activeSheetIndex, 6, 4, _param.PartName);
            excel.WriteCell(activeSheetIndex, headLine, 4, cncName);

            if (datas != null)
            {
                // The drawing value is read from the first row of the first non-empty subgroup. It
                // is written only if that row's trace keys include the drawing trace name.
                List<TransData> tmpDatas = datas.Where(p => p.Count > 0).FirstOrDefault();
                
                if (tmpDatas != null && tmpDatas[0].TraceData.Keys.ToList().Contains(TraceDefinitions.Current.RegTraceNameOfPartDrawing.Value))
                {
                    excel.WriteCell(activeSheetIndex, 5, 4, tmpDatas[0].TraceData[TraceDefinitions.Current.RegTraceNameOfPartDrawing.Value]);
                }
            }

            if (IsXBarRForJalriLin)
            {
                if( string.IsNullOrEmpty( variable.Description))
                {
                    ExceptionHandler.ThrowException(DPApplication.GetAppResource("strWarningDescriptionNotSet"), true);
                }
                else
                {
                    // Example: a description "10.5/9.5" or "10.5\\9.5" splits into "10.5" and
                    // "9.5". Empty pieces are dropped, so "10.5//9.5" also gives two parts, while
                    // "10.5" alone or three parts is reported as incorrect.
                    List<string> desSplits = variable.Description.Split(new char[]{'/','\\' }).ToList().Where( p=>!string.IsNullOrEmpty( p)).ToList();
                    if (desSplits.Count != 2)
                    {
                        ExceptionHandler.ThrowException(DPApplication.GetAppResource("strWarningDescriptionIncorrectSetting"), true);
                    }
                    else
                    {
                        double? db, ds;
                        db = DPApplication.ToDouble(desSplits[0]);
                        ds = DPApplication.ToDouble(desSplits[1]);

                        if (!db.HasValue || !ds.HasValue)
                        {
                            ExceptionHandler.ThrowException(DPApplication.GetAppResource("strWarningDescriptionIncorrectSetting"), true);
                        }
                        else
                        {
                            // The larger value goes to the upper limit cell and the smaller to the
                            // lower one, whatever order they were typed in. For a one-sided spec
                            // only the upper cell is written.
                            excel.WriteCell(activeSheetIndex, 5, 11, Math.Max(db.Value, ds.Value));
                            if (!variable.IsOneSideSpecLimits())
                            {
                                excel.WriteCell(activeSheetIndex, 6, 11, Math.Min(db.Value, ds.Value));
                            }
                        }
                    }
                }

                string testStr = null;
                // Builds one line per enabled test. Lines are numbered 1 to 9 on the sheet, while
                // the enum names and Results use 0 to 8, so Results[9], which Test also fills from
                // the mask, is never listed. With no enabled test, testStr stays null.
                for (int i = 0; i < 9; i++)
                {
                    if (variable.Results[i] != ATTResults.Blank)
                    {
                        testStr += "●[" + (i + 1).ToString() + "] ";
                        testStr += GetTestContent("Test" + i.ToString())+"\n";
                    }
                }
                if (testStr != null)
                {
                    testStr = testStr.TrimEnd('\n');
                }

                // Shift templates place the text 31 columns further right (66 instead of 35)
                // because every day has two data columns. The same 31-column offset appears in the
                // Cpk and limit cells below.
                if (_param.EnableShift)
                {
                    excel.WriteCell(activeSheetIndex, 3, 66, testStr);
                }
                else
                {
                    excel.WriteCell(activeSheetIndex, 3, 35, testStr);
                }

                string meanFailedString = null;
                string rangeFailedString = null;

                // A subgroup is listed only if its pass flag was cleared. TestExcution clears the
                // flag together with adding the detail for most tests, but for Test0 the detail is
                // added on every out-of-limit point while the flag is cleared only once T0 such
                // points have been counted.
                List<SubData> meanErrors = subStatistics.Where(p=>!p.TestResult.IsMeanTestPassed).ToList();
                List<SubData> rangeErrors = subStatistics.Where(p=>!p.TestResult.IsRangeTestPassed).ToList();
                List<int> errorIndex = null;

                for (int i = 0; i < 9; i++)
                {
                    if (variable.Results[i] != ATTResults.Blank)
                    {
                        // Parses the same "Test" plus index names used by GetTestContent.
                        // TestItems must therefore contain Test0 to Test8.
                        TestItems testID = (TestItems)Enum.Parse(typeof(TestItems), "Test" + i.ToString());
                        
                        errorIndex = meanErrors.Where(p=>p.TestResult.MeanTestDetails.Contains(testID)).Select( p=>p.Index).ToList();
                       
                        if (errorIndex.Count > 0)
                        {
                            // Example: for test index 3, subgroups with Index 2 and 5 produce
                            // "Test4 failed: 3, 6, " and a newline. Numbers are one-based, and
                            // because Index counts empty subgroups too, they match the grid
                            // columns.
                            meanFailedString += "Test" + (i + 1).ToString() + " failed: ";
                            foreach (int j in errorIndex)
                            {
                                meanFailedString += (j + 1).ToString() + ", ";
                            }
                            meanFailedString += "\n";
                        }

                        errorIndex = rangeErrors.Where(p => p.TestResult.RangeTestDetails.Contains(testID)).Select(p => p.Index).ToList();
                        if (errorIndex.Count > 0)
                        {
                            rangeFailedString += "Test" + (i + 1).ToString() + " failed: ";
                            foreach (int j in errorIndex)
                            {
                                rangeFailedString += (j + 1).ToString() + ", ";
                            }
                            rangeFailedString += "\n";
                        }
                    }
                }

                // Only the range text loses its trailing newline here, so the cell below ends with
                // the last failure line rather than an empty one.
                if (rangeFailedString != null)
                {
                    rangeFailedString = rangeFailedString.TrimEnd('\n');
                }

                if (_param.EnableShift)
                {
                    // A null meanFailedString or rangeFailedString is treated as empty by C#
                    // string concatenation, so the cell always shows both chart headings even when
                    // nothing failed.
                    excel.WriteCell(activeSheetIndex, 8, 66, "[Xbar-Chart]\n" + meanFailedString + "\n[R-Chart]\n" + rangeFailedString);
                }
                else
                {
                    excel.WriteCell(activeSheetIndex, 8, 35, "[Xbar-Chart]\n" + meanFailedString + "\n[R-Chart]\n" + rangeFailedString);
                }

                if (_param.EnableShift)
                {
                    // The threshold is formatted with two decimals, so 1.333 becomes "Cpk >=
                    // 1.33". Its row moves down with SubSize because the data grid above it is
                    // SubSize rows tall.
                    excel.WriteCell(activeSheetIndex, dataLine + _param.SubSize + 1, 69, "Cpk >= " + string.Format("{0:N2}",_param.CpkThreshold));
                }
                else
                {
                    excel.WriteCell(activeSheetIndex, dataLine + _param.SubSize + 1, 38, "Cpk >= " + string.Format("{0:N2}", _param.CpkThreshold));
                }
            
            }
            else
            {
                // Outside template mode the spec limits come straight from USL and LSL rather than
                // from the description.
                excel.WriteCell(activeSheetIndex, 5, 11, variable.USL);
                excel.WriteCell(activeSheetIndex, 6, 11, variable.LSL);
            }
            
            // Row 0 holds the day labels and rows 1 to SubSize hold the values. There are 62
            // columns with shifts (a day and a night column for up to 31 days) or 31 without, so
            // GroupData must not return more subgroups than that.
            object[,] datasObjArr = new object[_param.SubSize + 1, _param.EnableShift ? 62 : 31];
            object[,] verifierObjArr = new object[1, _param.EnableShift ? 62 : 31];
            
            // Labels start on the first day of the selected month and advance one day per column,
            // or per column pair with shifts.
            DateTime daystart = new DateTime( _param.SelectedMonth.Year, _param.SelectedMonth.Month,1);
            
            for (int col = 0; col < datas.Count; col++)
            {
                if (_param.EnableShift)
                {
                    // With shifts, column 0 gets the first day with "D" and column 1 the same day
                    // with "N", and the date advances only after the night column. The leading
                    // apostrophe makes Excel keep the label as text instead of converting it to a
                    // date.
                    if (col % 2 == 0)
                    {
                        datasObjArr[0, col] = "'" + daystart.ToString("MM/dd") + "D";
                    }
                    else
                    {
                        datasObjArr[0, col] = "'" + daystart.ToString("MM/dd") + "N";
                        daystart = daystart.Add(new TimeSpan(1, 0, 0, 0));
                    }
                }
                else
                {
                    datasObjArr[0, col] = "'" + daystart.ToString("MM/dd");
                    daystart = daystart.Add(new TimeSpan(1, 0, 0, 0));
                }
                
                // Empty subgroups still consume a day label, so later columns stay aligned with
                // their dates. They get an empty verifier and no values.
                if( datas[col].Count == 0)
                {
                    verifierObjArr[0, col] = "";
                    continue;
                }

                verifierObjArr[0, col] = _param.Verifier;

                for (int row = 0; row < datas[col].Count; row++)
                {   
                    // Offset by one row because row 0 holds the day label.
                    datasObjArr[row + 1, col] = datas[col][row].DataValue;
                }
            }

            excel.WriteCells(activeSheetIndex, dataLine - 1, headLine, datasObjArr);
            // In template mode the verifier row follows the actual subgroup size, because each
            // template is built for that size. The non-template layout always uses a 6-row offset.
            excel.WriteCells(activeSheetIndex, dataLine + 2 + (IsXBarRForJalriLin ? _param.SubSize : 6), headLine, verifierObjArr);

            if (IsXBarRForJalriLin)
            {
                // These are the same 31-column shift offsets as above: 68 with shifts, 37 without.
                int shiftidDiff = _param.EnableShift ? 68 : 37;
                
                // NaN means the user has not set a limit. Only the set ones are written here,
                // although CalculateCapability has already copied them into the working limits.
                if (!double.IsNaN(variable.SXUCL))
                {
                    excel.WriteCell(activeSheetIndex, dataLine + _param.SubSize + 13, shiftidDiff, variable.SXUCL, _param.DecimalNum);
                }
                if (!double.IsNaN(variable.SXCL))
                {
                    excel.WriteCell(activeSheetIndex, dataLine + _param.SubSize + 14, shiftidDiff, variable.SXCL, _param.DecimalNum);
                }
                if (!double.IsNaN(variable.SXLCL))
                {
                    excel.WriteCell(activeSheetIndex, dataLine + _param.SubSize + 15, shiftidDiff, variable.SXLCL, _param.DecimalNum);
                }
                if (!double.IsNaN(variable.SRUCL))
                {
                    excel.WriteCell(activeSheetIndex, dataLine + _param.SubSize + 16, shiftidDiff, variable.SRUCL, _param.DecimalNum);
                }
                if (!double.IsNaN(variable.SRCL))
                {
                    excel.WriteCell(activeSheetIndex, dataLine + _param.SubSize + 17, shiftidDiff, variable.SRCL, _param.DecimalNum);
                }
                if (!double.IsNaN(variable.SRLCL))
                {
                    excel.WriteCell(activeSheetIndex, dataLine + _param.SubSize + 18, shiftidDiff, variable.SRLCL, _param.DecimalNum);
                }
            }
            else
            {
                // The non-template sheet takes the computed limits at fixed positions, in the
                // order X upper, centre, lower and then R upper, centre, lower.
                excel.WriteCell(activeSheetIndex, 43, 4, variable.XUcl);
                excel.WriteCell(activeSheetIndex, 44, 4, variable.Xcl, _param.DecimalNum);
                excel.WriteCell(activeSheetIndex, 45, 4, variable.XLcl, _param.DecimalNum);
                excel.WriteCell(activeSheetIndex, 46, 4, variable.RUcl, _param.DecimalNum);
                excel.WriteCell(activeSheetIndex, 47, 4, variable.Rcl, _param.DecimalNum);
                excel.WriteCell(activeSheetIndex, 48, 4, variable.RLcl, _param.DecimalNum);
            }
        }
        
        /// <summary>
        /// In template mode each CNC gets "&lt;cnc&gt;.xls" in the timestamped folder, and the
        /// single workbook gets "XBarR.xls". Otherwise the configured path is used, with
        /// "_&lt;cnc&gt;" added before the extension when the CNC trace splits the data over
        /// several workbooks.
        /// </summary>
        private string GetFileName(string directory, string cncValue, bool isOneOfSeveral = false)
        {
            // The configured path is the default and is returned unchanged when neither template
            // mode nor a CNC split applies.
            string fileName = _param.FilePathName;

            if (IsXBarRForJalriLin)
            {
                // In template mode an empty CNC value gives a file named only ".xls", since the
                // single-workbook case passes "XBarR" as the value.
                fileName = directory + "\\" + cncValue + ".xls";
            }
            else if (isOneOfSeveral)
            {
                string extension = Path.GetExtension(fileName);
                // Example: "out\r.xls" with CNC "M1" becomes "out\r_M1.xls"; a path without an
                // extension simply gets "_M1" appended.
                fileName = fileName.Substring(0, fileName.Length - extension.Length) + "_" + cncValue + extension;
            }

            return fileName;
        }
        
        private ExcelHelper Initial(string filepath)
        {
            // Every workbook uses the same temporary file, which is replaced before each
            // ExcelHelper is opened. Workbooks are therefore built strictly one after another.
            string tmpFilePath = System.Environment.GetEnvironmentVariable("TEMP") + "\\Template.xls";

            if (IsXBarRForJalriLin)
            {   
                // Delete errors are swallowed here. If the file is still locked, the File.Copy
                // below, which does not overwrite, throws because the target already exists.
                if (File.Exists(tmpFilePath))
                {
                    try
                    {
                        File.Delete(tmpFilePath);
                    }
                    catch (Exception)
                    {
                    }
                }

                string tmpSrc = DPApplication.CurrentDirectory + @"\ExcelTemplatesForJalriLin\XBarR_";

                // Example: SubSize 5 with shifts enabled picks "XBarR_5_Shift.xls", and without
                // shifts "XBarR_5.xls". There is one template per subgroup size and shift layout.
                tmpSrc += _param.EnableShift ? _param.SubSize.ToString() + "_Shift.xls" : _param.SubSize.ToString() + ".xls";
                
                File.Copy(tmpSrc, tmpFilePath);
            }
            else
            {
                // FileMode.Create truncates any previous temp file, so no delete is needed in this
                // branch. The embedded XBarR.xls stream is pumped into it.
                using (FileStream outputFile = new FileStream(tmpFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    Stream tmpStream = DPApplication.GetDictionaryEntryStream("ExcelTemplates/XBarR/XBarR.xls", System.Reflection.Assembly.GetExecutingAssembly());
                    
                    DPApplication.Pump(tmpStream, outputFile);
                    
                    outputFile.Close();
                }
            }

            ExcelHelper excel = new ExcelHelper();
            excel.Initial( tmpFilePath, filepath, _param.DecimalNum,false);
            return excel;
        }
        
        /// <summary>
        /// Get the description of a test
        /// </summary>
        /// <param name="sID"></param>
        /// <returns></returns>
        private string GetTestContent(string sID)
        {
            // Enum.Parse throws ArgumentException for a name that is not a TestItems member.
            // Callers here only pass "Test0" to "Test8".
            return GetTestContent((TestItems)Enum.Parse(typeof(TestItems),sID));
        }
        
        /// <summary>
        /// Returns the localized text of one test with its thresholds filled in from the
        /// parameters. Test1 and Test2 take both the count and the window size (for example "2 of
        /// 3").
        /// </summary>
        private string GetTestContent( TestItems eID)
        {
            string testStr = null;

            switch (eID)
            {
                case TestItems.Test0:
                    testStr = string.Format(DPApplication.GetAppResource("strCtrlTest_OutOf3Sigma"), _param.T0);
                    break;
                case TestItems.Test1:
                    testStr = string.Format(DPApplication.GetAppResource("strCtrlTest_AOfBBeyond2Sigma"), _param.T1, _param.Of1);
                    break;
                case TestItems.Test2:
                    testStr = string.Format(DPApplication.GetAppResource("strCtrlTest_AOfBBeyond1Sigma"), _param.T2, _param.Of2);
                    break;
                case TestItems.Test3:
                    testStr = string.Format(DPApplication.GetAppResource("strCtrlTest_OneSideOfCenter"), _param.T3);
                    break;
                case TestItems.Test4:
                    testStr = string.Format(DPApplication.GetAppResource("strCtrlTest_Within1Sigma"), _param.T4);
                    break;
                case TestItems.Test5:
                    testStr = string.Format(DPApplication.GetAppResource("strCtrlTest_Beyond1Sigma"), _param.T5);
                    break;
                case TestItems.Test6:
                    testStr = string.Format(DPApplication.GetAppResource("strCtrlTest_IncresOrDecres"), _param.T6);
                    break;
                case TestItems.Test7:
                    // Test7 and Test8 share one resource text, and the prefixes show the
                    // direction. Test7 fails when the share of subgroups within one sigma is at
                    // most T7 percent, and Test8 when it exceeds T8.
                    testStr = "<= "+string.Format(DPApplication.GetAppResource("strCtrlTest_InMiddle1Third"), _param.T7);
                    break;
                case TestItems.Test8:
                    testStr = "> "+string.Format(DPApplication.GetAppResource("strCtrlTest_InMiddle1Third"), _param.T8);
                    break;
                default:
                    // Only reached for TestItems members beyond Test8.
                    testStr = "Unknown Test!";
                    break;
            }
            return testStr;
        }
        
        /// <summary>
        /// AddData
        /// </summary>
        /// <param name="datasList"></param>
        /// <param name="datas"></param>
        private void AddData(ref List<List<TransData>> datasList, List<TransData> datas)
        {
            // Trims the passed list in place before adding it. With SubSize 5, a group of 7 rows
            // loses its last 2 rows, so the caller's list object is changed.
            if (datas.Count > _param.SubSize)
            {
                datas.RemoveRange(_param.SubSize, datas.Count - _param.SubSize);
            }
            datasList.Add(datas);
        }
        
        /// <summary>
        /// Calculate the Capability
        /// </summary>
        /// <param name="variable"></param>
        /// <param name="datasList"></param>
        private List<SubData> CalculateCapability(VariableData variable, List<List<TransData>> datasList)
        {
            // Computes range, mean, median and sample sigma for each non-empty subgroup, and the
            // grand averages over them. From those it derives and stores the X-bar and range or
            // sigma control limits, the sigma estimate, Cp and Cpk on the variable. The returned
            // SubData list is what Test and the failure texts use.
            List<SubData> subStatistics = new List<SubData>();
            
            double sumOfMeans = 0;
            double sumOfMedians = 0;
            double sumOfRanges = 0;
            double sumOfSigma = 0;
            int subgroupNum = 0;
            
            for (int i = 0; i < datasList.Count; i++)
            {
                // Empty subgroups are skipped without being counted, but Index keeps the position
                // i, so later subgroups keep their column numbers.
                if (datasList[i].Count == 0)
                {
                    continue;
                }

                subgroupNum++;
                // The sorted copy makes First and Last the minimum and maximum for the range, and
                // puts the middle values in place for the median.
                List<TransData> currentList = datasList[i].OrderBy(p => p.DataValue).ToList();
                SubData currentData = new SubData();
                currentData.HasDataOutTol = false;
                
                double sum = 0;
                double sumOfsquare = 0;

                foreach (TransData transData in currentList)
                {
                    sum += transData.DataValue;
                    sumOfsquare += transData.DataValue * transData.DataValue;

                    // A single value outside USL or LSL marks the whole subgroup as out of
                    // tolerance.
                    if (transData.DataValue > variable.USL || transData.DataValue < variable.LSL)
                    {
                        currentData.HasDataOutTol = true;
                    }
                }

                currentData.Index = i;
                currentData.Range = currentList.Last().DataValue - currentList.First().DataValue;
                // The sample standard deviation below uses the one-pass form sqrt((Σx² −
                // (Σx)²/n)/(n−1)). For 1, 2, 3: (14 − 36/3)/2 = 1, so Sigma = 1. A one-value
                // subgroup gives 0/0 and therefore NaN.
                currentData.Mean = sum / currentList.Count;
                // Calculate the SIGMA
                currentData.Sigma = Math.Sqrt((sumOfsquare - sum * sum / currentList.Count) / (currentList.Count - 1));
                
                // An odd count takes the middle element: for 1, 2, 3, index 1 gives 2. An even
                // count averages the two middle ones: for 1, 2, 3, 5 the median is (2 + 3)/2 =
                // 2.5.
                if (Convert.ToBoolean(currentList.Count % 2))
                {
                    currentData.Median = currentList[currentList.Count / 2].DataValue;
                }
                else
                {
                    currentData.Median = (currentList[currentList.Count / 2 - 1].DataValue + currentList[currentList.Count / 2].DataValue) / 2;
                }

                subStatistics.Add(currentData);

                sumOfMeans += currentData.Mean;
                sumOfMedians += currentData.Median;
                sumOfRanges += currentData.Range;
                sumOfSigma += currentData.Sigma;
            }

            // With no non-empty subgroup, each sum is 0/0, so every grand average, and the limits
            // derived from them, becomes NaN.
            sumOfMeans /= subgroupNum;
            sumOfMedians /= subgroupNum;
            sumOfRanges /= subgroupNum;
            sumOfSigma /= subgroupNum;

            variable.Xcl = sumOfMeans;
            variable.Rcl = sumOfRanges;

            // A2 scales R-bar into the half-width of the X-bar limits. For n 5 and R-bar 2: 0.577
            // × 2 = 1.154, so with X-bar 10 the limits become 8.846 and 11.154.
            double A2 = table_A2[_param.SubSize] * variable.Rcl;
            // (D4 − 1)·R-bar is the distance from R-bar to the range upper limit. For n 5 and
            // R-bar 2: 1.115 × 2 = 2.23.
            double D3A = (table_D4[_param.SubSize] - 1) * variable.Rcl;
            // On a sigma sub chart the run rules of template mode test subgroup sigmas (GetValue),
            // so its centre is the mean sigma S-bar and its limits S-bar ± 3·S-bar·√(1−c4²)/c4,
            // that is B4·S-bar and B3·S-bar.
            bool isSigmaTested = IsXBarRForJalriLin && _param.SubChartType == SUBChartType.SIGMA;
            if (isSigmaTested)
            {
                variable.Rcl = sumOfSigma;
                // Example for n 5: c4 is 0.94, and √(1 − 0.8836) ≈ 0.341, so the half-width is
                // about 1.089 × S-bar. With S-bar 1 the limits are 0 (clamped) and about 2.089.
                // The X-bar limits above still use R-bar.
                D3A = 3 * sumOfSigma * Math.Sqrt(1 - table_c4[_param.SubSize] * table_c4[_param.SubSize]) / table_c4[_param.SubSize];
            }

            variable.XLcl = variable.Xcl - A2;
            variable.XUcl = variable.Xcl + A2;

            //R_lcl = r-bar - d3AR.
            //R_ucl = r-bar + d3AR.

            variable.RLcl = variable.Rcl - D3A > 0 ? variable.Rcl - D3A : 0;
            // The lower limit set above is clamped at zero. With R-bar 2 and half-width 2.23, the
            // raw value 2 − 2.23 becomes 0, while the upper limit is 4.23.
            variable.RUcl = variable.Rcl + D3A;

            // [For XbarR Ext]
            if( !double.IsNaN(variable.SXUCL))
            {
                // User-set limits, where NaN means unset, replace the computed ones one by one.
                // This happens before SigmaEst, so a set SRCL also changes the sigma estimate, Cp
                // and Cpk, and Test uses the replaced limits.
                variable.XUcl = variable.SXUCL;
            }
            if( !double.IsNaN(variable.SXCL))
            {
                variable.Xcl = variable.SXCL;
            }
            if( !double.IsNaN(variable.SXLCL))
            {
                variable.XLcl = variable.SXLCL;
            }
            if( !double.IsNaN(variable.SRUCL))
            {
                variable.RUcl = variable.SRUCL;
            }
            if( !double.IsNaN(variable.SRCL))
            {
                variable.Rcl = variable.SRCL;
            }
            if( !double.IsNaN(variable.SRLCL))
            {
                variable.RLcl = variable.SRLCL;
            }

            //Compute sigma with R-bar, or with S-bar on a sigma sub chart
            variable.SigmaEst = _param.SubSize > 2 ? variable.Rcl / (isSigmaTested ? table_c4 : table_d2)[_param.SubSize] :0;

            // SigmaEst is R-bar/d2, or S-bar/c4 on a sigma sub chart in template mode. With R-bar
            // 2 and n 5 it is 2/2.326 ≈ 0.860, and with USL 12 and LSL 8 Cp = 4/(6 × 0.860) ≈
            // 0.775.
            variable.Cp = ComputeCP(variable, variable.SigmaEst);
            // Cpk uses the computed grand mean rather than Xcl, so a set SXCL does not move Cpk.
            // With mean 10 in the example above, both sides give 2/(3 × 0.860) ≈ 0.775.
            variable.Cpk = ComputeCPK(variable, variable.SigmaEst, sumOfMeans);

            return subStatistics;
        }
        
        /// <summary>
        /// Returns NaN when the spec width is not positive or IsNotZero reports the sigma as zero,
        /// so a single-sided or missing spec yields NaN rather than a negative or infinite value.
        /// </summary>
        private double ComputeCP(VariableData variable, double std_dev)
        {
            double USL = variable.USL;
            double LSL = variable.LSL;
            bool numSanity = USL > LSL && DPApplication.IsNotZero(std_dev);

            if (!numSanity)
            {
                return double.NaN;
            }

            return (USL - LSL) / (6 * std_dev);
        }
        
        /// <summary>
        /// Takes the smaller of the lower and upper one-sided indices. It returns NaN under the
        /// same conditions as ComputeCP.
        /// </summary>
        private double ComputeCPK(VariableData variable, double std_dev, double mean)
        {
            double USL = variable.USL;
            double LSL = variable.LSL;
            double nominal = variable.Nominal;

            bool numSanity = USL > LSL && DPApplication.IsNotZero(std_dev);

            if (!numSanity)
            {
                return double.NaN;
            }

            double CPL = (mean - LSL) / (3 * std_dev);
            double CPU = (USL - mean) / (3 * std_dev);
            // When both LSL and nominal are 0, only the upper index counts. Example: USL 0.1, mean
            // 0.04 and sigma 0.01 give CPU = 0.06/0.03 = 2, whatever the lower side would give.
            if (LSL - nominal == 0 && nominal == 0)
            {
                return CPU;
            }
            return Math.Min(CPL, CPU);
        }

        /// <summary>
        /// Resets Results from the MaskSub bits and then runs the tests on the mean chart and the
        /// sub chart. It does nothing for an empty subgroup list, leaving Results untouched.
        /// </summary>
        private void Test(List<SubData> subList, VariableData variable)
        {
            if (subList == null || subList.Count == 0)
            {
                return;
            }

            int i = 0;
            int code = 1;
            // Bit k of MaskSub enables Results[k] for k from 0 to 9. Example: MaskSub 5 (binary
            // 101) sets Results[0] and Results[2] to Pass and all others to Blank.
            while (i < 10)
            {
                variable.Results[i] = Convert.ToBoolean(_param.MaskSub & code) ? ATTResults.Pass : ATTResults.Blank;
                
                i++;
                code = code << 1;
            }
                        
            // Both calls share variable.Results, so a test that fails on both charts flips to Fail
            // and raises Failures only once.
            TestExcution(subList,variable,true);
            TestExcution(subList,variable,false);
        }

        /// <summary>
        /// Applies run rules to either the X-bar (or median) values or the range (or sigma) values.
        /// Each failure marks the subgroups involved through TestResult and changes the variable's
        /// result for that test from Pass to Fail. Windows start at every subgroup N in turn, so
        /// they overlap.
        /// </summary>
        private void TestExcution(List<SubData> subList,VariableData variable, bool bMeanTest)
        {
            //UCLXBAR, CLXBAR, LCLXBAR, UCLR, CLR, LCLR
            //ucl, center line and lcl
            double ucl;
            double lcl;
            double cl;

            if (bMeanTest)
            {
                ucl = variable.XUcl;
                lcl = variable.XLcl;
                cl = variable.Xcl;
            }
            else
            {
                ucl = variable.RUcl;
                lcl = variable.RLcl;
                cl = variable.Rcl;
            }

            // Sigma is derived separately above and below the centre, so asymmetric limits give
            // different zone widths. Example: centre 10 and upper limit 11.154 give 0.385 per
            // sigma and an upper two-sigma line of about 10.769.
            double USig = (ucl - cl) / 3;
            double LSig = (cl - lcl) / 3;
            double UpTwoSigmaLine = cl + 2 * USig;
            double LowTwoSigmaLine = cl - 2 * LSig;
            double UpOneSigmaLine = cl + USig;
            double LowOneSigmaLine = cl - LSig;
            double errorLine = 0;
            double errorLine1 = 0;
            int i, j, kLimit;

            for (int N = 0; N < subList.Count; N++)
            {   
                //Test 0
                if (variable.Results[0] != ATTResults.Blank)
                {   
                    // errorLine is not reset between subgroups. With T0 = 2, the first
                    // out-of-limit subgroup only gets the detail entry, and the second and every
                    // later one also get their pass flag cleared.
                    if (GetValue(subList[N], bMeanTest) < lcl || GetValue(subList[N], bMeanTest) > ucl)
                    {
                        errorLine++;
                        
                        if (bMeanTest)
                        {
                            subList[N].TestResult.MeanTestDetails.Add(TestItems.Test0);
                        }
                        else
                        {
                            subList[N].TestResult.RangeTestDetails.Add(TestItems.Test0);
                        }
                        
                        if (errorLine >= _param.T0)
                        {
                            if (bMeanTest)
                            {
                                subList[N].TestResult.IsMeanTestPassed = false;
                            }
                            else
                            {
                                subList[N].TestResult.IsRangeTestPassed = false;
                            }
                            
                            if (variable.Results[0] == ATTResults.Pass)
                            {
                                variable.Results[0] = ATTResults.Fail;
                                variable.Failures += 1;
                            }
                        }
                    }
                }
                
                //Test 1
                if (variable.Results[1] != ATTResults.Blank )
                {   
                    // The window must fit inside the list, so the last Of1 − 1 starting positions
                    // are not tested.
                    if (N + _param.Of1 <= subList.Count)
                    {
                        i = 0; j = 0;
                        for (kLimit = 0; kLimit < _param.Of1; kLimit++)
                        {
                            if (GetValue(subList[N + kLimit], bMeanTest) < LowTwoSigmaLine)
                            {
                                i++;
                            }
                            else if (GetValue(subList[N + kLimit], bMeanTest) > UpTwoSigmaLine)
                            {
                                j++;
                            }
                        }

                        // Counts below the lower two-sigma line and above the upper one are kept
                        // apart, so T1 points must all be on the same side. Example: T1 2, Of1 3,
                        // with two of three values below the lower line, fails.
                        if (i >= _param.T1 || j >= _param.T1)
                        {
                            if (variable.Results[1] == ATTResults.Pass)
                            {
                                variable.Results[1] = ATTResults.Fail;
                                variable.Failures += 1;
                            }

                            // Only the points beyond the line on the failing side are marked.
                            // Because windows overlap, the same subgroup can collect Test1 in its
                            // detail list more than once.
                            if (i >= _param.T1)
                            {
                                for (kLimit = 0; kLimit < _param.Of1; kLimit++)
                                {
                                    if (GetValue(subList[N + kLimit], bMeanTest) < LowTwoSigmaLine)
                                    {
                                        if (bMeanTest)
                                        {
                                            subList[N + kLimit].TestResult.IsMeanTestPassed = false;
                                            subList[N + kLimit].TestResult.MeanTestDetails.Add(TestItems.Test1);
                                        }
                                        else
                                        {
                                            subList[N + kLimit].TestResult.IsRangeTestPassed = false;
                                            subList[N + kLimit].TestResult.RangeTestDetails.Add(TestItems.Test1);
                                        }
                                    }
                                }
                            }

                            if (j >= _param.T1)
                            {
                                for (kLimit = 0; kLimit < _param.Of1; kLimit++)
                                {
                                    if (GetValue(subList[N + kLimit], bMeanTest) > UpTwoSigmaLine)
                                    {
                                        if (bMeanTest)
                                        {
                                            subList[N + kLimit].TestResult.IsMeanTestPassed = false;
                                            subList[N + kLimit].TestResult.MeanTestDetails.Add(TestItems.Test1);
                                        }
                                        else
                                        {
                                            subList[N + kLimit].TestResult.IsRangeTestPassed = false;
                                            subList[N + kLimit].TestResult.RangeTestDetails.Add(TestItems.Test1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                
                //Test 2
                if (variable.Results[2] != ATTResults.Blank )
                {
                    // Same scheme as Test1 but with the one-sigma lines and the T2 and Of2 counts.
                    if (N + _param.Of2 <= subList.Count)
                    {
                        i = 0; j = 0;

                        for (kLimit = 0; kLimit < _param.Of2; kLimit++)
                        {
                            if (GetValue(subList[N + kLimit], bMeanTest) < LowOneSigmaLine)
                            {
                                i++;
                            }
                            else if (GetValue(subList[N + kLimit], bMeanTest) > UpOneSigmaLine)
                            {
                                j++;
                            }
                        }

                        if (i >= _param.T2 || j >= _param.T2)
                        {
                            if (variable.Results[2] == ATTResults.Pass)
                            {
                                variable.Results[2] = ATTResults.Fail;
                                variable.Failures += 1;
                            }

                            if (i >= _param.T2)
                            {
                                for (kLimit = 0; kLimit < _param.Of2; kLimit++)
                                {
                                    if (GetValue(subList[N + kLimit], bMeanTest) < LowOneSigmaLine)
                                    {
                                        if (bMeanTest)
                                        {
                                            subList[N + kLimit].TestResult.IsMeanTestPassed = false;
                                            subList[N + kLimit].TestResult.MeanTestDetails.Add(TestItems.Test2);
                                        }
                                        else
                                        {
                                            subList[N + kLimit].TestResult.IsRangeTestPassed = false;
                                            subList[N + kLimit].TestResult.RangeTestDetails.Add(TestItems.Test2);
                                        }
                                    }
                                }
                            }

                            if (j >= _param.T2)
                            {
                                for (kLimit = 0; kLimit < _param.Of2; kLimit++)
                                {
                                    if (GetValue(subList[N + kLimit], bMeanTest) > UpOneSigmaLine)
                                    {
                                        if (bMeanTest)
                                        {
                                            subList[N + kLimit].TestResult.IsMeanTestPassed = false;
                                            subList[N + kLimit].TestResult.MeanTestDetails.Add(TestItems.Test2);
                                        }
                                        else
                                        {
                                            subList[N + kLimit].TestResult.IsRangeTestPassed = false;
                                            subList[N + kLimit].TestResult.RangeTestDetails.Add(TestItems.Test2);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                
                //Test 3
                if (variable.Results[3] != ATTResults.Blank )
                {
                    // Tests for T3 consecutive subgroups strictly on one side of the centre.
                    if (N + _param.T3 <= subList.Count)
                    {
                        i = 0; j = 0;
                        for (kLimit = 0; kLimit < _param.T3; kLimit++)
                        {
                            if (GetValue(subList[N + kLimit], bMeanTest) < cl)
                            {
                                i++;
                            }
                            else if (GetValue(subList[N + kLimit], bMeanTest) > cl)
                            {
                                j++;
                            }

                            // Stops as soon as both sides have been seen, since the run can no
                            // longer be one-sided.
                            if (i > 0 && j > 0)
                            {
                                break;
                            }
                        }

                        // A value exactly on the centre counts for neither side, so it prevents
                        // the count from reaching T3 and breaks the run.
                        if (i == _param.T3 || j == _param.T3)
                        {
                            if (variable.Results[3] == ATTResults.Pass)
                            {
                                variable.Results[3] = ATTResults.Fail;
                                variable.Failures += 1;
                            }

                            if (bMeanTest)
                            {
                                // Only the last subgroup of the run is marked, so a longer run
                                // marks each further subgroup in turn as later windows also
                                // qualify.
                                subList[N + _param.T3 - 1].TestResult.IsMeanTestPassed = false;
                                subList[N + _param.T3 - 1].TestResult.MeanTestDetails.Add(TestItems.Test3);
                            }
                            else
                            {
                                subList[N + _param.T3 - 1].TestResult.IsRangeTestPassed = false;
                                subList[N + _param.T3 - 1].TestResult.RangeTestDetails.Add(TestItems.Test3);
                            }
                        }
                    }
                }
                
                //Test 4
                if (variable.Results[4] != ATTResults.Blank )
                {
                    // Tests for T4 consecutive subgroups inside the one-sigma band, boundaries
                    // included. All T4 subgroups of the window are marked.
                    if (N + _param.T4 <= subList.Count)
                    {
                        i = 0;
                        for (kLimit = 0; kLimit < _param.T4; kLimit++)
                        {
                            if (GetValue(subList[N + kLimit], bMeanTest) >= LowOneSigmaLine && GetValue(subList[N + kLimit], bMeanTest) <= UpOneSigmaLine)
                            {
                                i++;
                            }
                            else
                            {
                                break;
                            }
                        }

                        if (i == _param.T4)
                        {
                            if (variable.Results[4] == ATTResults.Pass)
                            {
                                variable.Results[4] = ATTResults.Fail;
                                variable.Failures += 1;
                            }

                            for (j = 0; j < _param.T4; j++)
                            {
                                if (bMeanTest)
                                {
                                    subList[N + j].TestResult.IsMeanTestPassed = false;
                                    subList[N + j].TestResult.MeanTestDetails.Add(TestItems.Test4);
                                }
                                else
                                {
                                    subList[N + j].TestResult.IsRangeTestPassed = false;
                                    subList[N + j].TestResult.RangeTestDetails.Add(TestItems.Test4);
                                }
                            }
                        }
                    }
                }
                
                //Test 5
                if (variable.Results[5] != ATTResults.Blank )
                {
                    // Tests for T5 consecutive subgroups outside the one-sigma band on either
                    // side, mixed sides allowed. All T5 subgroups of the window are marked.
                    if (N + _param.T5 <= subList.Count)
                    {
                        i = 0;

                        for (kLimit = 0; kLimit < _param.T5; kLimit++)
                        {
                            if ((GetValue(subList[N + kLimit], bMeanTest) < LowOneSigmaLine) || (GetValue(subList[N + kLimit], bMeanTest) > UpOneSigmaLine))
                            {
                                i++;
                            }
                            else
                            {
                                break;
                            }
                        }

                        if (i == _param.T5)
                        {
                            if (variable.Results[5] == ATTResults.Pass)
                            {
                                variable.Results[5] = ATTResults.Fail;
                                variable.Failures += 1;
                            }

                            for (j = 0; j < _param.T5; j++)
                            {
                                if (bMeanTest)
                                {
                                    subList[N + j].TestResult.IsMeanTestPassed = false;
                                    subList[N + j].TestResult.MeanTestDetails.Add(TestItems.Test5);
                                }
                                else
                                {
                                    subList[N + j].TestResult.IsRangeTestPassed = false;
                                    subList[N + j].TestResult.RangeTestDetails.Add(TestItems.Test5);
                                }
                            }
                        }
                    }
                }
                
                //Test 6
                if (variable.Results[6] != ATTResults.Blank )
                {
                    if (N + _param.T6 <= subList.Count)
                    {
                        // The direction is taken from the first step. The window check also keeps
                        // the read of N + 1 in range as long as T6 is at least 2. i starts at 2
                        // because the first step already covers two points.
                        int sign = DPApplication.Sign(GetValue(subList[N + 1], bMeanTest) - GetValue(subList[N], bMeanTest));
                        i = 2;

                        for (j = 2; j < _param.T6; j++)
                        {
                            int ndiff = DPApplication.Sign(GetValue(subList[N + j], bMeanTest) - GetValue(subList[N + j - 1], bMeanTest));

                            // Flat steps neither break nor reverse the trend. Example, T6 6:
                            // values 1, 2, 2, 3, 4, 5 count as a rising run and mark the sixth
                            // subgroup. If the first step is flat, any later rise or fall breaks
                            // the run.
                            if (ndiff != 0 && ndiff != sign)
                            {
                                break;
                            }
                            i++;
                        }

                        if (i == _param.T6)
                        {
                            if (variable.Results[6] == ATTResults.Pass)
                            {
                                variable.Results[6] = ATTResults.Fail;
                                variable.Failures += 1;
                            }

                            if (bMeanTest)
                            {
                                subList[N + _param.T6 - 1].TestResult.IsMeanTestPassed = false;
                                subList[N + _param.T6 - 1].TestResult.MeanTestDetails.Add(TestItems.Test6);
                            }
                            else
                            {
                                subList[N + _param.T6 - 1].TestResult.IsRangeTestPassed = false;
                                subList[N + _param.T6 - 1].TestResult.RangeTestDetails.Add(TestItems.Test6);
                            }

                        }
                    }
                }
                
                //Test 7
                if (GetValue(subList[N], bMeanTest) <= (UpOneSigmaLine) && GetValue(subList[N], bMeanTest) >= (LowOneSigmaLine))
                {
                    // Counted for every subgroup whether or not Test7 or Test8 is enabled. The
                    // count restarts on each call, so the mean and sub charts are judged
                    // separately.
                    errorLine1++;
                }
            }

            //Test 7 & 8
            double percentageOfMiddle1 = errorLine1 * 100 / subList.Count;
            // errorLine1 is a double, so the share is not truncated. Example: 13 of 20 subgroups
            // inside the band give 65 percent, which fails Test7 when T7 is 70 or more.
            if (variable.Results[7] != ATTResults.Blank && variable.Results[7] == ATTResults.Pass && percentageOfMiddle1 <= _param.T7)
            {
                variable.Results[7] = ATTResults.Fail;
                variable.Failures += 1;
            }
            // Fails when too many subgroups sit in the middle band. With 65 percent this fails
            // whenever T8 is below 65.
            if (variable.Results[8] != ATTResults.Blank && variable.Results[8] == ATTResults.Pass && percentageOfMiddle1 > _param.T8)
            {
                variable.Results[8] = ATTResults.Fail;
                variable.Failures += 1;
            }
        }

        /// <summary>
        /// according  selectedIndex of ComboBox to choose value
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bMeanTest"></param>
        /// <returns></returns>
        private double GetValue(SubData data, bool bMeanTest)
        {
            // Chooses the plotted statistic from the sub chart type. The mean chart uses the
            // median when the type is Median and the mean otherwise, and the sub chart uses sigma
            // when the type is SIGMA and the range otherwise.
            if (bMeanTest)
            {
                if (_param.SubChartType == SUBChartType.Median)
                {
                    return data.Median;
                }
                return data.Mean;
            }
            else
            {
                //R Chart
                if (_param.SubChartType == SUBChartType.SIGMA)
                {
                    return data.Sigma;
                }
                return data.Range;
            }
        }
        #endregion

        #region private data
        /// <summary>
        /// The constants are indexed by subgroup size. Entries 0 and 1 are unused placeholders, so
        /// n=5 reads A2 0.577, D4 2.115, d2 2.326 and c4 0.9400.
        /// </summary>
        double[] table_A2 = new double[]{
            0,0,1.88,1.023,0.729,0.577,0.483,0.419,0.373,0.337,
            0.308,0.285,0.266,0.249,0.235,0.223,0.212,0.203,0.194,0.187,
            0.180,0.173,0.167,0.162,0.157,0.153 
        };
        /// <summary>
        /// Gives the range upper limit as D4 × R-bar, used here as (D4 − 1) × R-bar added to R-bar.
        /// For n 3, 2.574 gives a half-width of 1.574 × R-bar.
        /// </summary>
        double[] table_D4 = new double[]{
            0,0,3.267,2.574,2.282,2.115,2.004,1.924,1.864,1.816,
            1.777,1.744,1.716,1.692,1.671,1.652,1.636,1.621,1.608,1.586,
            1.575,1.566,1.557,1.548,1.541
        };
        /// <summary>
        /// Converts R-bar into a process sigma estimate: for n 4, R-bar 1.03 gives 1.03/2.059 ≈
        /// 0.5.
        /// </summary>
        double[] table_d2 = new double[]{
            0,0,1.128,1.693,2.059,2.326,2.534,2.704,2.847,2.970,
            3.078,3.173,3.258,3.336,3.407,3.472,3.532,3.588,3.640,3.689,
            3.735,3.778,3.819,3.858,3.895,3.931
        };
        /// <summary>
        /// Converts S-bar into a sigma estimate and sets the sigma-chart limit width. For n 6,
        /// S-bar 0.95 gives 0.95/0.9515 ≈ 1.0.
        /// </summary>
        double[] table_c4 = new double[]{
            0,0,0.7979,0.8862,0.9213,0.9400,0.9515,0.9594,0.9650,0.9693,
            0.9727,0.9754,0.9776,0.9794,0.9810,0.9823,0.9835,0.9845,0.9854,0.9862,
            0.9869,0.9876,0.9882,0.9887,0.9892,0.9896
        };
        #endregion
    }
}
