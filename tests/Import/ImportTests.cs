/*
 * Loads small sample files through each importer and checks parsed line objects, column mappings
 * and derived values. Every test works in its own temporary folder, created in the constructor and
 * deleted in Dispose. Write gives each file a unique name. Load hooks OnEndImporting before
 * LoadFrom so the final state can be asserted. Csv builds a shared ten-column sample that the
 * column-operation tests extend, and Row reads rows after the header is removed. The last test
 * goes the other way, exporting hand-built part data into an existing XML file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DBHandler;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using Xunit;

namespace Tests.Import
{
    // Each importer reads a small file written here; no database is touched (Import() needs one).
    public class ImportTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own folder and no files are
        /// shared.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "imp-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The static constructor runs once before the first instance, so the failing first load is
        /// absorbed before any importer is created.
        /// </summary>
        static ImportTests()
        {
            // Mono has no WPF: the first load of the dialog type that the importers' ValidateData and
            // InitializeData take fails once; afterwards their classes load.
            try { typeof(ImportDataBasic).Assembly.GetType("DBHandler.ImportDataDlg"); } catch (System.IO.FileNotFoundException) { }
        }

        public ImportTests() { Directory.CreateDirectory(_dir); }
        /// <summary>
        /// The recursive delete also removes files a test wrote itself, such as the CTO sample.
        /// </summary>
        public void Dispose() { Directory.Delete(_dir, true); }

        string Write(string ext, params string[] lines)
        {
            // The extension is kept so the file matches its importer's kind; the random name keeps
            // repeated writes in one test apart.
            string file = Path.Combine(_dir, Guid.NewGuid().ToString("N") + ext);
            System.IO.File.WriteAllLines(file, lines);
            return file;
        }

        // Loads the file and checks that the load reported Finished.
        T Load<T>(T imp, string ext, params string[] lines) where T : ImportDataBasic
        {
            // Starts at Error so a load that never raises OnEndImporting fails the assert instead
            // of passing.
            ImpEventStates state = ImpEventStates.Error;
            imp.OnEndImporting += (s, e) => state = e.State;
            imp.LoadFrom(Write(ext, lines));
            Assert.Equal(ImpEventStates.Finished, state);
            return imp;
        }

        ImportDataFromCSV Csv()
        {
            // Nine known header names plus a trailing Operator column; MEASURED appears twice.
            // Indices used below: 1 FEATURENAME, 2 AXIS, 6 and 7 MEASURED, 8 DATETIME.
            return Load(new ImportDataFromCSV(), ".csv",
                "PART,FEATURENAME,AXIS,NOMINAL,UPPER,LOWER,MEASURED,MEASURED,DATETIME,Operator",
                "P1,HOLE1,X,10,0.1,-0.1,10.02,10.03,2021-03-14 10:22:00,Bob",
                "P2,HOLE2,Y,20,0.2,-0.2,19.9,19.95,2021-03-15 11:00:00,Ann");
        }

        static LineObjectColumnFile Row(ImportDataFromColumnFile imp, int i)
        {
            // The header row is already out of this list, so index 0 is the first data row.
            return (LineObjectColumnFile)imp.LineObjectsRemoveHeaderAndColumnName[i];
        }

        [Fact]
        public void LegacyDump()
        {
            // Each record starts with a two-digit type number. Later records inherit the part
            // named by the preceding 01 record.
            var imp = Load(new ImportDataFromLegacyDP(), ".dmp",
                "01 PART1", "02 'First part'", "11 VS1", "12 BORE1.DIA", "21 BORE1.DIA", "23 10.5 0.1 0.05",
                "25 10.52 07-03-15-14-30-00", "31 07-03-15-14-30-00", "34 Operator Bob",
                "01 PART2", "21 HOLE", "31 08-01-02-03-04-05");
            var lines = imp.LineObjects.Cast<LineObjectLegacyDP>().ToList();
            // Only types 1, 11, 21 and 31 appear as loaded line objects. The other record types
            // are checked below by building line objects directly.
            Assert.Equal(new[] { 1, 11, 21, 31, 1, 21, 31 }, lines.Select(p => p.TypeID));
            Assert.Equal("VS1", lines[1].VariableSet_Name);
            // BORE1.DIA splits at the dot into feature and variable name, and the part name comes
            // from the preceding 01 record.
            Assert.Equal(new[] { "BORE1", "DIA", "PART1" }, new[] { lines[2].FeatureOrDimension_Name, lines[2].Variable_Name, lines[2].Part_Name });
            // Dates read as two-digit year, month, day, hour, minute and second, separated by
            // dashes.
            Assert.Equal(new DateTime(2007, 3, 15, 14, 30, 0), lines[3].Transaction_Date);
            // A feature with no dot gets * as its variable name.
            Assert.Equal(new[] { "HOLE", "*", "PART2" }, new[] { lines[5].FeatureOrDimension_Name, lines[5].Variable_Name, lines[5].Part_Name });
            Assert.Equal(new DateTime(2008, 1, 2, 3, 4, 5), lines[6].Transaction_Date);
            // Import reads every record through the same line object.
            var nominal = new LineObjectLegacyDP(imp, "23 10.5 0.1 0.05");
            // Type 23 carries nominal, upper tolerance and lower tolerance, in that order.
            Assert.Equal(new[] { 10.5, 0.1, 0.05 }, new[] { nominal.Variable_Nominal, nominal.Variable_Upper_Tolerance, nominal.Variable_Lower_Tolerance });
            var data = new LineObjectLegacyDP(imp, "25 10.52 07-03-15-14-30-00");
            // Type 25 holds the measured value followed by a date in the same format as type 31.
            Assert.Equal(10.52, data.Variable_Data_Value);
            Assert.Equal(lines[3].Transaction_Date, data.Transaction_Date);
            var trace = new LineObjectLegacyDP(imp, "34 Operator Bob");
            Assert.Equal(new[] { "Operator", "Bob" }, new[] { trace.Trace_Name, trace.Trace_Value });
        }

        [Fact]
        public void Csv_MapsHeaderColumns()
        {
            var imp = Csv();
            // The first line object doubles as the header.
            Assert.Same(imp.LineObjects[0], imp.Header);
            Assert.Equal(2, imp.LineObjectsRemoveHeaderAndColumnName.Count);
            // The nine recognised names map as Fixed. The unknown trailing column maps as Free and
            // keeps its header text as its field name.
            Assert.Equal(Enumerable.Repeat(MapStyles.Fixed, 9).Concat(new[] { MapStyles.Free }), imp.OriginColumns.Select(p => p.Type));
            var r = Row(imp, 1);
            Assert.Equal("P2", imp.GetPartName(r));
            Assert.Equal(new DateTime(2021, 3, 15, 11, 0, 0), imp.GetDateTime(r));
            Assert.Equal(new[] { "HOLE2", "Y", "20", "0.2", "-0.2" }, new[] { imp.FeatureNameColumn, imp.AXISColumn, imp.NOMINALColumn, imp.UPPERColumn, imp.LOWERColumn }.Select(p => p.GetData(r)));
            // Both MEASURED columns go into the measured list in file order.
            Assert.Equal(new[] { "19.9", "19.95" }, imp.MEASUREDColumnList.Select(p => p.GetData(r)));
            var trace = imp.Columns.Single(p => p.Type == MapStyles.Free);
            Assert.Equal(new[] { "Operator", "Ann" }, new[] { trace.MappedFieldName, trace.GetData(r) });
        }

        [Fact]
        public void ColumnFile_MapsByPositionWithoutHeader()
        {
            // HeadRowCount 1 skips the title line; the data lines are split into fields at spaces.
            var imp = Load(new ImportDataFromColumnFile() { HeadRowCount = 1 }, ".txt", "Report of 2021",
                "P1 F1 D1 X 10 0.1 -0.1 10.05 2021-03-14T10:22:00",
                "P2 F2 D2 Z 30 0.3 -0.3 29.7 2021-03-16T09:00:00");
            // With FirstIsHeader off, the first data line becomes a row and the columns take
            // default fixed names by position. Nine fields per line use the first nine names.
            imp.FirstIsHeader = false;
            Assert.Equal(ImportDataFromColumnFile.DefaultFixedColumns.Take(9), imp.Columns.Select(p => p.MappedFieldName));
            var r = Row(imp, 1);
            Assert.Equal(new[] { "P2", "F2", "D2", "Z", "29.7" }, new[] { imp.GetPartName(r), imp.FeatureNameColumn.GetData(r), imp.DimensionNameColumn.GetData(r), imp.AXISColumn.GetData(r), imp.MEASUREDColumnList[0].GetData(r) });
            Assert.Equal(new DateTime(2021, 3, 16, 9, 0, 0), imp.GetDateTime(r));
        }

        [Fact]
        public void ColumnOp_Const()
        {
            var imp = Csv();
            imp.AddColumnOP(new CFColumnConst(imp) { DataValue = "K1" });
            // Each added operation appends one column after the original ten, so the first new
            // value sits at index OriginColumns.Count, 10 here.
            Assert.Equal("K1", Row(imp, 0).Datas[imp.OriginColumns.Count]);
        }

        [Fact]
        public void ColumnOp_Merge()
        {
            var imp = Csv();
            // Joins index 1 with index 2: HOLE1, the linker _ and X give HOLE1_X.
            imp.AddColumnOP(new CFColumnMerge(imp) { Index = 1, IndexMerged = 2, Linker = "_" });
            Assert.Equal("HOLE1_X", Row(imp, 0).Datas[imp.OriginColumns.Count]);
        }

        [Fact]
        public void ColumnOp_SplitBySeparator()
        {
            var imp = Csv();
            // Both split DATETIME at index 8. The first keeps the text left of the first space,
            // the date. The second splits at the last colon and keeps the rest, so 10:22:00 loses
            // :00. Results land at 10 and 11 in the order added.
            imp.AddColumnOP(new CFColumnSplitBySeparator(imp) { Index = 8, Separator = " " });
            imp.AddColumnOP(new CFColumnSplitBySeparator(imp) { Index = 8, Separator = ":", Orientation = SplittedOrientation.SplittFromRight, ValidPart = SplittedParts.Rest });
            var datas = Row(imp, 0).Datas;
            Assert.Equal(new[] { "2021-03-14", "2021-03-14 10:22" }, new[] { datas[10], datas[11] });
        }

        [Fact]
        public void ColumnOp_SplitByCharCount()
        {
            var imp = Csv();
            // Index 6 holds 10.02. Three characters from the left give 10.; three from the right
            // are .02, and the kept rest is 10.
            imp.AddColumnOP(new CFColumnSplitByCharCount(imp) { Index = 6, CharCount = 3 });
            imp.AddColumnOP(new CFColumnSplitByCharCount(imp) { Index = 6, CharCount = 3, Orientation = SplittedOrientation.SplittFromRight, ValidPart = SplittedParts.Rest });
            var datas = Row(imp, 0).Datas;
            Assert.Equal(new[] { "10.", "10" }, new[] { datas[10], datas[11] });
        }

        [Fact]
        public void Blade_MapsAliases()
        {
            // Aliases map onto the default fixed names: SECTION reads as feature, CALCULATION as
            // axis, PLUSTOL and MINUSTOL as upper and lower.
            var imp = Load(new ImportDataFromBlade(), ".bsf",
                "PART,SECTION,DIMENSIONNAME,CALCULATION,NOMINAL,PLUSTOL,MINUSTOL,MEASURED,DATETIME",
                "B1,S1,D1,X,5,0.1,-0.1,5.05,2021-03-14 10:22:00",
                "B1,S2,D2,Y,6,0.1,-0.1,5.98,2021-03-14 10:22:00");
            Assert.Equal(ImportDataFromColumnFile.DefaultFixedColumns.Take(9), imp.Columns.Select(p => p.MappedFieldName));
            var r = Row(imp, 1);
            Assert.Equal(new[] { "B1", "S2", "Y", "6", "0.1", "-0.1", "5.98" }, new[] { imp.GetPartName(r), imp.FeatureNameColumn.GetData(r), imp.AXISColumn.GetData(r), imp.NOMINALColumn.GetData(r), imp.UPPERColumn.GetData(r), imp.LOWERColumn.GetData(r), imp.MEASUREDColumnList[0].GetData(r) });
        }

        [Fact]
        public void Dmo_PairsFeaturesAndTolerances()
        {
            // Name = value lines become paired trace statements. OUTPUT lines tie a feature to a
            // tolerance; the FA and TA records carry actual values.
            var imp = Load(new ImportDataFromDMO(), ".dmo",
                "PARTNAME = 'BRACKET'",
                "DATE = 2021-03-14",
                "F(P1)=FEAT/POINT,CART,10,20,30,0,0,1",
                "F(C1)=FEAT/CIRCLE,INNER,CART,0,0,0,0,0,1,$",
                "5",
                "OUTPUT/F(P1),T(P1_X)",
                "T(P1_X)=TOL/CORTOL,XAXIS,-0.1,0.1",
                "OUTPUT/F(C1),T(C1_D)",
                "T(C1_D)=TOL/DIAM,-0.05,0.05",
                "OUTPUT/FA(P1),TA(P1_X)",
                "FA(P1)=FEAT/POINT,CART,10.02,20,30,0,0,1",
                "TA(P1_X)=TOL/CORTOL,XAXIS,0.02,INTOL");
            Assert.Equal(new[] { "PARTNAME", "DATE" }, imp.PairedStatements.Select(p => p.DMOTraceName));
            Assert.Equal(new[] { "BRACKET", "2021-03-14" }, imp.PairedStatements.Select(p => p.DMOTraceValue));
            // Only the FA record counts as a measured feature. Its NominalLineObject is F(P1), so
            // X compares 10.02 with 10.0.
            var fa = imp.Feats.Single();
            Assert.Equal(new object[] { "P1", 10.02 }, new[] { fa.ValuePairs["Feature_Name"], fa.ValuePairs["XAXIS"] });
            Assert.Equal(10.0, fa.NominalLineObject.ValuePairs["XAXIS"]);
            // Index 7 is T(C1_D) only if the $ continuation and its following line count as one
            // line object. Its nominal 5 matches the value on that continuation line.
            var diam = (LineObjectDMO)imp.LineObjects[7];
            Assert.Equal(new object[] { "C1", "D", 5.0, -0.05 }, new[] { "Dimension_Name", "Variable_Name", "Nominal", "Lower_Tolerance" }.Select(p => diam.ValuePairs[p]));
            var ta = imp.Tols.Single();
            // TA reports actual 10.02 and deviation 0.02 and reaches its nominal through T(P1_X):
            // 10 with tolerances -0.1 and 0.1.
            Assert.Equal(new object[] { "P1", "X", 10.02, 0.02 }, new[] { ta.ValuePairs["Dimension_Name"], ta.ValuePairs["Variable_Name"], ta.ValuePairs["Actual"], ta.ValuePairs["Deviation"] });
            Assert.Equal(new object[] { 10.0, -0.1, 0.1 }, new[] { "Nominal", "Lower_Tolerance", "Upper_Tolerance" }.Select(p => ta.NominalLineObject.ValuePairs[p]));
        }

        [Fact]
        public void Cto_ConvertsAndReadsVertices()
        {
            string cto = Path.Combine(_dir, "part.cto");
            System.IO.File.WriteAllBytes(cto, Tests.Coreview.CtHF.Tgm());
            // TEMP is pointed at the test folder and restored in finally even when an assert
            // fails. The last assert checks that no part.xml is left there.
            string temp = Environment.GetEnvironmentVariable("TEMP");
            Environment.SetEnvironmentVariable("TEMP", _dir);
            try
            {
                var imp = new ImportDataFromCTO();
                Assert.True(imp.IsThisKindofFile(cto));
                imp.LoadFrom(cto);
                Assert.Equal(4, imp.MaxRows);
                Assert.Equal(new[] { "3", "6", "9", "0", "0", "1", "3", "6", "9.5", "0.3" }, imp.LineObjects[3].Datas.Datas);
                Assert.False(System.IO.File.Exists(Path.Combine(_dir, "part.xml")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TEMP", temp);
            }
        }

        [Fact]
        public void Rtf_TableRows()
        {
            // Each table row's cells become fields and the first row gives the column names. A
            // formatting group such as {\b R2} is read down to its text.
            var imp = Load(new ImportDataFromRTF(), ".rtf",
                @"{\rtf1\ansi",
                @"\trowd\cellx1000\cellx2000\cellx3000\cellx4000\cellx5000 \intbl PART\cell FEATURENAME\cell AXIS\cell MEASURED\cell DATETIME\cell\row",
                @"\trowd\cellx1000\cellx2000\cellx3000\cellx4000\cellx5000 \intbl R1\cell HOLE1\cell X\cell 10.02\cell 2021-03-14\cell\row",
                @"\trowd\cellx1000\cellx2000\cellx3000\cellx4000\cellx5000 \intbl {\b R2}\cell HOLE2\cell Y\cell 19.9\cell 2021-03-15\cell\row",
                "}");
            Assert.Equal(new[] { "PART", "FEATURENAME", "AXIS", "MEASURED", "DATETIME" }, imp.Columns.Select(p => p.MappedFieldName));
            var r = Row(imp, 1);
            Assert.Equal(new[] { "R2", "HOLE2", "Y", "19.9" }, new[] { imp.GetPartName(r), imp.FeatureNameColumn.GetData(r), imp.AXISColumn.GetData(r), imp.MEASUREDColumnList[0].GetData(r) });
            // A date-only cell reads as midnight.
            Assert.Equal(new DateTime(2021, 3, 15), imp.GetDateTime(r));
        }

        /// <summary>
        /// Pads each field to the width at the same index to build a fixed-width line. There must
        /// be no more fields than widths.
        /// </summary>
        static string Fixed(int[] widths, params string[] fields)
        {
            return string.Concat(fields.Select((p, i) => p.PadRight(widths[i])));
        }

        [Fact]
        public void MitutoyoText_ProductMaps()
        {
            var imp = new ImportDataFromMitutoyoTextFile();
            // The product and its variable map exist before loading. Keywords A1 to A3 name the
            // rows whose values the map collects.
            var product = new MitutoyoProduct() { MitutoyoTextFileImp = imp };
            imp.MitutoyoProducts.Add(product);
            var map = new MitutoyoVariableMap() { Owner = product, FeatureName = "HOLE1", Axis = "X", Nominal = 10 };
            product.AddVariableMap(map);
            for (int i = 0; i < 3; i++)
            {
                map.Keywords[i].Keyword = "A" + (i + 1);
            }
            // Widths come from the importer so the lines split where it expects.
            int[] w = imp.ColumnFixedCounts;
            Load(imp, ".txt", "MITUTOYO CMM REPORT TYPE M7S2", "PART NAME : BRACKET", "OPERATOR BOB", "DATE 2021-03-14 10:22:00", "----",
                Fixed(w, "1", "A1", "X", "", "10.000", "0.100", "10.01"),
                Fixed(w, "2", "A2", "X", "", "10.000", "0.100", "10.02"),
                Fixed(w, "3", "A3", "X", "", "10.000", "0.100", "9.99"));
            Assert.Same(product, imp.CurrentProduct);
            Assert.Equal(new[] { "BRACKET", "2021-03-14", "10:22:00" }, new[] { product.PartNameMap.Value, product.DateMap.Value, product.TimeMap.Value });
            // Values follow keyword order and come from the last field of each row.
            Assert.Equal(new double?[] { 10.01, 10.02, 9.99 }, map.Keywords.Select(p => p.Value));
        }

        [Fact]
        public void QuindosText_HeaderAndValueLines()
        {
            var imp = new ImportDataFromQuindosTextFile() { ColumnNameRow = 3 };
            // Part number and date come from the given line and column of the first two lines.
            // Column 1 yields the text after the label, as the first assert shows.
            imp.CurrentProduct.PartNoMap.Line = 0;
            imp.CurrentProduct.PartNoMap.Column = 1;
            imp.CurrentProduct.DateMap.Line = 1;
            imp.CurrentProduct.DateMap.Column = 1;
            int[] w = imp.ColumnFixedCounts;
            Load(imp, ".txt", "|PART NO.:4711|", "|TEST DATE:2021-03-14 10:22|",
                Fixed(w, "NAME", "ACTUAL", "NOMINAL", "UPPER", "LOWER"),
                "CIRCLE : C1",
                Fixed(w, "X", "10.020", "10.000", "0.100", "-0.100"),
                Fixed(w, "Y", "19.990", "20.000", "0.100", "-0.100"),
                "CIRCLE : C1",
                Fixed(w, "X", "10.030"));
            Assert.Equal(new[] { "4711", "2021-03-14 10:22" }, new[] { imp.CurrentProduct.PartNoMap.Value, imp.CurrentProduct.DateMap.Value });
            Assert.Equal(new[] { "Y", "19.990", "20.000", "0.100", "-0.100" }, imp.LineObjects[5].Datas.Datas);
            Assert.Equal(new[] { "X", "10.030" }, imp.LineObjects[7].Datas.Datas);
        }

        [Fact]
        public void TmpFile_PartsAndTransactions()
        {
            // FILE lines start a part and run: name words, a month/day/year date and a time. DIM
            // lines hold variables and TRACE lines name-value pairs.
            var imp = Load(new ImportDataFromTmpFile(), ".tmp",
                "FILE: BRACKET LH 03/14/21 10:22 A1",
                "DIM: D1 HOLE1 X 10 0.1 0.1 10.02",
                "TRACE: Operator = Bob",
                "FILE: PLATE 03/15/21 11:00 A2",
                "DIM: D2 HOLE2 Y 20 0.2 -0.2 19.95");
            // A multi-word part name is kept whole.
            Assert.Equal(new[] { "BRACKET LH", "PLATE" }, imp.Parts.Select(p => p.RefObject));
            // New items come up selected, so every run of the selected parts can be imported.
            imp.Parts.ForEach(p => p.IsSelected = true);
            Assert.Equal(2, imp.Transactions.Count(t => t.IsSelected));
            // A run the user clears stays cleared until the part selection changes.
            imp.Transactions[0].IsSelected = false;
            Assert.False(imp.Transactions[0].IsSelected);
            // Deselecting the first part drops its run. The remaining RefObject is the part name
            // plus the run date in the configured display format.
            imp.Parts[0].IsSelected = false;
            string format = SystemOptions.Current.SystemGeneralParams.DateTimeDisplayFormat;
            Assert.Equal("PLATE " + new DateTime(2021, 3, 15, 11, 0, 0).ToString(format), imp.Transactions.Single().RefObject);
            Assert.True(imp.IsVariableInfo(imp.LineObjects[4]) && imp.IsTraceInfo(imp.LineObjects[2]));
            // The DIM label stays as the first field.
            Assert.Equal(new[] { "DIM:", "D2", "HOLE2", "Y", "20", "0.2", "-0.2", "19.95" }, imp.LineObjects[4].Datas.Datas);
        }

        [Fact]
        public void DravatiaHtml_LoadsAsXml()
        {
            const string html = "<html><body><p><h3>TUBE1</h3><table><tr><th>P</th><th>Q</th><th>X</th></tr><tr><td>1</td><td></td><td>10.5</td></tr></table></p></body></html>";
            Load(new ImportDataFromDravatiaMeasurementReport(), ".html", html);
            // ConvertHtmlToXml must give XML that XDocument parses. The empty td is kept, so the
            // third cell holds 10.5.
            var p = XDocument.Parse(ImportDataFromDravatiaMeasurementReport.ConvertHtmlToXml(html)).Root.Element("body").Element("p");
            Assert.Equal(new[] { "TUBE1", "10.5" }, new[] { p.Element("h3").Value.Trim(), p.Descendants("td").ElementAt(2).Value.Trim() });
        }

        [Fact]
        public void IsThisKindofFile_RefusesOtherKinds()
        {
            ImportDataBasic[] imps = { new ImportDataFromLegacyDP(), new ImportDataFromCSV(), new ImportDataFromBlade(), new ImportDataFromDMO(),
                new ImportDataFromXML(), new ImportDataFromCTO(), new ImportDataFromRTF(), new ImportDataFromTmpFile(), new ImportDataFromDravatiaMeasurementReport() };
            // own[i] is the sample name for imps[i]. Each importer must accept its own name and
            // refuse the next one's; the last wraps around to a.DMP.
            string[] own = { "a.DMP", "a.csv", "a.bsf", "a.dmo", "a.xml", "a.cto", "a.rtf", "a.tmp", "a.html" };
            for (int i = 0; i < imps.Length; i++)
            {
                Assert.True(imps[i].IsThisKindofFile(own[i]));
                Assert.False(imps[i].IsThisKindofFile(own[(i + 1) % own.Length]));
            }
        }

        [Fact]
        public void ExportToIdefMdi_MergesIntoExistingFile()
        {
            // Builds a part with two variables and two transactions in memory.
            var part = new Part() { Part_Name = "P1" };
            var pdf = new Part_Dim_Feat() { Part = part, Feature_Name = "HOLE1", Dimension_Name = "HOLE1" };
            var vx = new Variable() { SID = 1, Part_Dim_Feat = pdf, Variable_Name = "X" };
            var vy = new Variable() { SID = 2, Part_Dim_Feat = pdf, Variable_Name = "Y" };
            var t1 = new Transaction() { Part = part, Transaction_Date = new DateTime(2021, 3, 14, 10, 0, 0) };
            var t2 = new Transaction() { Part = part, Transaction_Date = new DateTime(2021, 3, 15, 10, 0, 0) };
            // These Transaction_Data objects are not kept in locals, so the export can reach them
            // only through links made when they are built.
            new Transaction_Data() { Transaction = t1, Variable = vx, Data_Value = 1.5 };
            new Transaction_Data() { Transaction = t1, Variable = vy, Data_Value = 2.5 };
            new Transaction_Data() { Transaction = t2, Variable = vy, Data_Value = 3.5 };
            // The existing file has an Old element; after export, Old is gone and the root Type is
            // MDI.
            string file = Write(".xml", "<IDEF Version=\"0\"><Old /></IDEF>");

            Assert.True(new ExportToIdefMdi().Export(part, new List<Variable> { vx, vy }, new List<Transaction> { t1, t2 }, DateTime.Now, file));
            var root = XDocument.Load(file).Root;
            Assert.Equal(new[] { "MDI", null }, new[] { (string)root.Attribute("Type"), (string)root.Element("Old") });
            var header = root.Element("Header");
            // Size counts the two characteristics. Group and process get the fixed values Null
            // Category and Default.
            Assert.Equal(new[] { "2", "Null Category", "P1", "Default" }, new[] { header.Element("Size").Value, header.Element("Part").Element("Group").Value, header.Element("Part").Element("Item").Value, header.Element("Process").Element("Item").Value });
            Assert.Equal(new[] { "HOLE1/X", "HOLE1/Y" }, header.Descendants("Characteristic").Select(p => p.Element("TestGroup").Value + "/" + p.Element("Test").Value));
            var rows = root.Elements("RowData").Select(r => r.Descendants("Measurement").Select(m => (string)m.Attribute("CharacteristicIndex") + "=" + (double)m.Element("Value"))).ToList();
            // Each transaction becomes one RowData, with X as index 1 and Y as 2. t2 only measured
            // Y, so its row is 2=3.5.
            Assert.Equal(new[] { "1=1.5", "2=2.5" }, rows[0]);
            Assert.Equal(new[] { "2=3.5" }, rows[1]);
        }
    }
}
