/*
 * Runs the text report exporter end to end on generated inputs. Each test writes a data XML, a
 * template workbook with one empty sheet, a layout text file and an argument XML into a fresh
 * temporary folder, then calls TextReportExporter.ToExcel. It reads the result back with NPOI to
 * check single cells, fill colours, sheet order or CSV text. The constructor points TEMP at that
 * folder and installs a TraceDefinitions instance through reflection. Dispose restores TEMP,
 * clears that instance and deletes the folder. TEMP and the static options are process-wide, so
 * each test depends on the constructor having just set them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using TraceDefinitions = DBHandler.TraceDefinitions;
using Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Tests.Excel
{
    public class TextReportExporterTests : IDisposable
    {
        /// <summary>
        /// Variable gives its i-th reading the date Dates[i], so a variable built with it can hold
        /// at most three readings before the index runs past this array.
        /// </summary>
        private static readonly string[] Dates = { "2024-03-04T08:30:00", "2024-03-04T09:30:00", "2024-03-05T09:00:00" };
        /// <summary>
        /// A new folder per test instance, so the fixed names data.xml, tpl.xls, out.xls and
        /// ExcelArgsFile.xml never collide between tests.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "xl-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved before the constructor overwrites TEMP so Dispose can restore it; if TEMP was
        /// unset this is null, and setting null removes the variable again.
        /// </summary>
        private readonly string _oldTemp = Environment.GetEnvironmentVariable("TEMP");

        public TextReportExporterTests()
        {
            Directory.CreateDirectory(_dir);
            // Export writes ExcelArgsFile.xml into this folder, so redirecting TEMP here makes
            // that the argument file the export uses.
            Environment.SetEnvironmentVariable("TEMP", _dir);
            // Settings the reports read: the trace names come from the database and an unset
            // value from the registry, so both are given here (only the CNC trace is named).
            SystemOptions.Current.SystemGeneralParams.RegCompanyName.Value = "ACME";
            // Three decimals, matching DecimalNum=3 in the export arguments.
            SystemOptions.Current.SystemGeneralParams.RegDecimals.Value = 3;
            // An uninitialized instance skips the constructor, so none of its fields are filled
            // until the loop below sets every non-public RegistryValue<string> field.
            TraceDefinitions traces = (TraceDefinitions)FormatterServices.GetUninitializedObject(typeof(TraceDefinitions));
            foreach (FieldInfo field in typeof(TraceDefinitions).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(p => p.FieldType == typeof(RegistryValue<string>)))
            {
                // The resulting CNC name matches ExceptTraceName and DataReport_Traces in the
                // arguments and the trace name on every reading.
                field.SetValue(traces, new RegistryValue<string>(null, field.Name, string.Empty) { Value = field.Name.EndsWith("CNC") ? "CNC" : string.Empty });
            }
            // Installs the instance as the static current one; Dispose sets it back to null.
            typeof(TraceDefinitions).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, traces);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TEMP", _oldTemp);
            // Clears the injected instance so later tests outside this class do not see it.
            typeof(TraceDefinitions).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The recursive delete also removes out.xls, out.csv and any M1.xls written into
            // subfolders.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Writes the data XML (D1 with its last reading above USL, D2 within tolerance) unless
        /// dataFile is given, a custom template and layout, %TEMP%\ExcelArgsFile.xml, and runs
        /// the export.
        /// </summary>
        private bool Export(string type, string saveAs = "Excel", string dataFile = null, bool addNewSheet = false, string charts = "MaskSub=0;SubChartType=XBAR_R")
        {
            if (dataFile == null)
            {
                dataFile = Path.Combine(_dir, "data.xml");
                // D1 reads 10, 10.05 and 10.3 against limits 9.9 to 10.1, so only its third
                // reading is out of spec; D2 reads 5, 5.01 and 4.99, all inside 4.9 to 5.1.
                new XElement("Root",
                    new XElement("PartInfo", new XElement("PartName", "P1"), new XElement("PartRevision", "A"), new XElement("SerialNumber", "S1")),
                    new XElement("Features", Variable("D1", 10, "first", 10.0, 10.05, 10.3), Variable("D2", 5, "", 5.0, 5.01, 4.99))).Save(dataFile);
            }
            // Rewritten on every call, so a second export in one test starts from the same single
            // sheet named Custom.
            using (FileStream fs = File.Create(Path.Combine(_dir, "tpl.xls")))
            {
                HSSFWorkbook template = new HSSFWorkbook();
                template.CreateSheet("Custom");
                template.Write(fs);
            }
            // Read through ConfigFileName; lines are CRLF-separated, and the CustomTxt case checks
            // cell C4 of the output against it.
            File.WriteAllText(Path.Combine(_dir, "layout.txt"), "Layout\r\n1\r\nX:3-4;Y:B;Name\r\nX:3-4;Y:C;MeasData1\r\nX:6;Y:B;CNC\r\n");
            // Settings are name=value pairs joined by semicolons, and charts may add several pairs
            // at once. A path containing ';' would split a pair apart. IsAddNewSheet is
            // concatenated from a bool and so reads True or False.
            string settings = "XmlFilename=" + dataFile + ";SavingFileNameWithoutExtension=" + Path.Combine(_dir, "out")
                + ";SavingDirectory=" + _dir + ";TemplateFileName=" + Path.Combine(_dir, "tpl.xls") + ";SavingFullFileName=" + Path.Combine(_dir, "out.xls")
                + ";ConfigFileName=" + Path.Combine(_dir, "layout.txt") + ";TextReportType=" + type + ";ExcelSaveAsType=" + saveAs
                + ";DecimalNum=3;IsCreateNewSheet=false;IsAddNewSheet=" + addNewSheet + ";RowNumPerSheet=15;SelectedMonth=2024-03-01;EnableShift=false"
                + ";DayShiftStart=08:00;DayShiftEnd=20:00;SubSize=3;" + charts + ";T7=0;T8=0;CpkThreshold=1.33;Verifier=QA"
                + ";ExceptionType=3;ExceptTraceName=CNC;IsHeaderAsTransDate=false;IsHeaderAsStatistics=true;IsOutputDev=false"
                + ";IsShowTransactionData=true;IsShowDescription=false;SelectedStatistics=Mean,Cpk;DataReport_Statistics=Mean;DataReport_Traces=CNC";
            // Each pair becomes a child element named by the text before its first '=', with the
            // rest as value, so values may contain '='. A part without '=' makes Substring throw.
            new XElement("ExcelArgs", new XElement("TextReportExcelOutputArgs",
                settings.Split(';').Select(p => new XElement(p.Substring(0, p.IndexOf('=')), p.Substring(p.IndexOf('=') + 1))))).Save(Path.Combine(_dir, "ExcelArgsFile.xml"));
            // The boolean result is checked only by ToExcel_WritesCsv (true) and ToExcel_Fails
            // (false).
            return TextReportExporter.ToExcel();
        }

        private static XElement Variable(string name, double nominal, string description, params double[] values)
        {
            // Limits are nominal ±0.1 and control limits ±0.2; for nominal 10 that gives LSL 9.9,
            // USL 10.1, IXLCL 9.8 and IXUCL 10.2. Mean is the nominal and Cpk a fixed 1.5, which
            // the Statistic case reads back. Each value becomes a Trans named T1, T2 and so on,
            // carrying one CNC trace valued M1.
            return new XElement("Variable", new XAttribute("DimensionFeatureVariableName", name), new XAttribute("ValueTypeEx", 0),
                new XAttribute("Nominal", nominal), new XAttribute("LSL", nominal - 0.1), new XAttribute("USL", nominal + 0.1),
                new XAttribute("LowerTolerance", -0.1), new XAttribute("UpperTolerance", 0.1), new XAttribute("Description", description),
                new XAttribute("Mean", nominal), new XAttribute("Cpk", 1.5), new XAttribute("PartName", "P1"), new XAttribute("IXUCL", nominal + 0.2), new XAttribute("IXLCL", nominal - 0.2),
                new XElement("Run", values.Select((v, i) => new XElement("Trans", new XAttribute("Date", Dates[i]), new XAttribute("Value", v),
                    new XAttribute("Name", "T" + (i + 1)), new XAttribute("Display", v), new XAttribute("Operator", "Op"),
                    new XElement("Traces", new XElement("Trace", new XAttribute("Name", "CNC"), new XAttribute("Value", "M1")))))));
        }

        private static ICell Cell(ISheet sheet, int row, int col)
        {
            // Row and column are 1-based, as in the InlineData, and converted to NPOI's 0-based
            // indices. A missing row or cell yields null instead of throwing.
            IRow r = sheet.GetRow(row - 1);
            return r == null ? null : r.GetCell(col - 1);
        }

        private static string Text(ICell cell)
        {
            // Numbers are printed with the invariant culture, so 10.3 reads "10.3" on any machine.
            // Other cell types are read as strings, and a null cell gives null so the assertion
            // reports a plain mismatch.
            return cell == null ? null : cell.CellType == CellType.Numeric ? cell.NumericCellValue.ToString(CultureInfo.InvariantCulture) : cell.StringCellValue;
        }

        /// <summary>
        /// One row per report type: a filled cell (1-based) of the first sheet and, where the
        /// report marks the reading out of tolerance, the cell it colours red.
        /// </summary>
        [Theory]
        [InlineData("Data", 8, 3, "10.3", 8, 3)]
        [InlineData("SPC_ISIR", 12, 10, "10.3", 0, 0)]
        [InlineData("SpreadSheet", 8, 6, "10.3", 0, 0)]
        [InlineData("CustomTxt", 4, 3, "4.99", 0, 0)]
        [InlineData("X_Bar_R", 34, 7, "10.05", 0, 0)]
        [InlineData("PPAP", 9, 9, "10.3", 9, 10)]
        [InlineData("Measurement", 6, 7, "----#----", 0, 0)]
        [InlineData("OutOfSpec", 6, 2, "3/5/2024 9:00:00 AM", 0, 0)]
        [InlineData("ExceptVar", 6, 2, "3/5/2024 9:00:00 AM", 0, 0)]
        [InlineData("Trace", 8, 2, "M1", 0, 0)]
        [InlineData("Statistic", 6, 3, "1.5", 0, 0)]
        [InlineData("Editor", 3, 6, "4.99", 2, 6)]
        [InlineData("DataGauge", 12, 3, "10.3", 0, 0)]
        [InlineData("AIAG", 9, 12, "√", 9, 7)]
        [InlineData("Description", 7, 2, "first", 0, 0)]
        public void ToExcel_WritesReport(string type, int row, int col, string expected, int redRow, int redCol)
        {
            // The result is not checked here; if no workbook was written, opening out.xls throws
            // and the case fails.
            Export(type);
            ISheet sheet;
            using (FileStream fs = File.OpenRead(Path.Combine(_dir, "out.xls")))
            {
                // HSSFWorkbook reads the whole stream when constructed, so the sheet stays usable
                // after the stream is closed.
                sheet = new HSSFWorkbook(fs).GetSheetAt(0);
            }
            Assert.Equal(expected, Text(Cell(sheet, row, col)));
            // Zero means the report type marks no cell, so the colour check is skipped.
            if (redRow > 0)
            {
                // Compares the fill's indexed colour, so the expected value is NPOI's palette red,
                // not an RGB value.
                Assert.Equal(IndexedColors.Red.Index, Cell(sheet, redRow, redCol).CellStyle.FillForegroundColor);
            }
        }

        [Fact]
        public void ToExcel_AddNewSheet_MarksTheNewSheet()
        {
            Export("Data");
            // The second export, with IsAddNewSheet=True, is expected to add to the out.xls from
            // the first run rather than replace it.
            Export("Data", addNewSheet: true);
            using (FileStream fs = File.OpenRead(Path.Combine(_dir, "out.xls")))
            {
                HSSFWorkbook book = new HSSFWorkbook(fs);
                // The newer sheet is expected at index 0 and active, with the earlier sheet moved
                // behind it.
                Assert.Equal(new[] { "Sheet2", "Sheet1" }, new[] { book.GetSheetName(0), book.GetSheetName(1) });
                Assert.Equal(0, book.ActiveSheetIndex);
                foreach (ISheet sheet in book)
                {
                    Assert.Equal("10.3", Text(Cell(sheet, 8, 3)));
                    Assert.Equal(IndexedColors.Red.Index, Cell(sheet, 8, 3).CellStyle.FillForegroundColor);
                }
            }
        }

        /// <summary>
        /// Every out-of-limit reading gets its own row, also when a later variable has more
        /// readings than the first, and when a reading lacks the exception trace.
        /// </summary>
        [Theory]
        [InlineData("OutOfSpec")]
        [InlineData("ExceptVar")]
        public void ToExcel_ExceptionReportListsEveryReading(string type)
        {
            string dataFile = Path.Combine(_dir, "data.xml");
            // D1 has one reading, 10.3 above 10.1. D2 has three: 5.5 and 5.6 above 5.1, and 4.5
            // below 4.9. That makes four out-of-limit readings, with D2 holding more readings than
            // D1.
            XElement data = new XElement("Root", new XElement("PartInfo", new XElement("PartName", "P1"), new XElement("PartRevision", "A"), new XElement("SerialNumber", "S1")),
                new XElement("Features", Variable("D1", 10, "", 10.3), Variable("D2", 5, "", 5.5, 5.6, 4.5)));
            // Removes the trace list of the first reading in document order, which is D1's only
            // reading.
            data.Descendants("Traces").First().Remove();
            data.Save(dataFile);
            Export(type, dataFile: dataFile);
            using (FileStream fs = File.OpenRead(Path.Combine(_dir, "out.xls")))
            {
                // Of the four out-of-limit readings, only D2's third carries the date Dates[2], so
                // the fourth row, row 9, is expected to be that reading.
                Assert.Equal("3/5/2024 9:00:00 AM", Text(Cell(new HSSFWorkbook(fs).GetSheetAt(0), 9, 2)));
            }
        }

        /// <summary>
        /// In template mode the run rules of a sigma sub chart test the subgroup sigmas against
        /// sigma limits: day 6 (sigma 0.04) is above B4·S-bar (0.0385), though within the range
        /// limits.
        /// </summary>
        [Fact]
        public void ToExcel_XBarRTemplate_TestsSigmasAgainstSigmaLimits()
        {
            // A template workbook is expected in this folder under the application base directory.
            // It is created here and removed in finally so no later test finds it.
            string templates = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExcelTemplatesForJalriLin");
            Directory.CreateDirectory(templates);
            try
            {
                using (FileStream fs = File.Create(Path.Combine(templates, "XBarR_3.xls")))
                {
                    HSSFWorkbook template = new HSSFWorkbook();
                    template.CreateSheet("XBarR");
                    template.Write(fs);
                }
                // Built with one reading only to obtain a Trans element to clone; that reading is
                // then removed.
                XElement variable = Variable("D1", 10, "10.2/9.8", 10);
                XElement reading = variable.Element("Run").Element("Trans");
                reading.Remove();
                // Six days of three readings each. Days 1 to 5 read 10, 10.01 and 10.02, giving
                // sigma 0.01. Day 6 reads 10, 10.04 and 10.08, giving sigma 0.04. S-bar is (5·0.01
                // + 0.04)/6 = 0.015, and B4 for n = 3 is 2.568, so the limit is 0.0385.
                for (int day = 1; day <= 6; day++)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        XElement trans = new XElement(reading);
                        // Times run from 08:00 to 10:00 on each day, written in the sortable
                        // format.
                        trans.SetAttributeValue("Date", new DateTime(2024, 3, day, 8 + i, 0, 0).ToString("s"));
                        trans.SetAttributeValue("Value", 10 + i * (day == 6 ? 0.04 : 0.01));
                        variable.Element("Run").Add(trans);
                    }
                }
                string dataFile = Path.Combine(_dir, "data.xml");
                new XElement("Root", new XElement("PartInfo", new XElement("PartName", "P1"), new XElement("PartRevision", "A"), new XElement("SerialNumber", "S1")),
                    new XElement("Features", variable)).Save(dataFile);
                // Replaces the default chart arguments XBAR_R and MaskSub=0 with a sigma sub
                // chart.
                Export("X_Bar_R", dataFile: dataFile, charts: "MaskSub=1;SubChartType=SIGMA;T0=1");
                // Exactly one M1.xls is expected anywhere below the folder; Single throws if there
                // is none or more than one.
                using (FileStream fs = File.OpenRead(Directory.GetFiles(_dir, "M1.xls", SearchOption.AllDirectories).Single()))
                {
                    // The note cell is expected to end by naming day 6 as the only failed point,
                    // after a bare newline.
                    Assert.EndsWith("[R-Chart]\nTest1 failed: 6, ", Text(Cell(new HSSFWorkbook(fs).GetSheetAt(0), 8, 35)));
                }
            }
            finally
            {
                // Runs even when the export or an assertion throws, so the template folder never
                // outlives the test.
                Directory.Delete(templates, true);
            }
        }

        [Fact]
        public void ToExcel_WritesCsv()
        {
            Assert.True(Export("Variables", "CSV"));
            // Index 5 is the sixth line of out.csv, expected to carry D1 with its LSL 9.9, USL
            // 10.1 and nominal 10, followed by a trailing comma.
            Assert.Equal("D1,9.9,10.1,10,", File.ReadAllLines(Path.Combine(_dir, "out.csv"))[5]);
        }

        /// <summary>
        /// A missing data file, an unknown type name and a type without exporter.
        /// </summary>
        [Theory]
        [InlineData("Data", "none.xml")]
        [InlineData("NoSuchType", null)]
        [InlineData("SQL_ISIR", null)]
        public void ToExcel_Fails(string type, string dataFile)
        {
            // A null name keeps Export's generated data; a given name is joined to the folder,
            // where none.xml is never created.
            Assert.False(Export(type, dataFile: dataFile == null ? null : Path.Combine(_dir, dataFile)));
        }
    }
}
