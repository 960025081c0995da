/*
 * Runs one Excel export driven by an argument file. ToExcel calls CreateParams, which reads
 * ExcelArgsFile.xml from the TEMP directory into a ReportToExcelParam, then gets a report object
 * for the chosen type from FactorReportToExcel.Create and calls its Save. The parsed parameters
 * and the report object sit in static fields that the progress properties read. Those properties
 * only work after ToExcel has assigned the fields, and a second export overwrites the first one's
 * state. Integer options read through GetIntElement may be absent; every other element must be
 * present and parse, or the export fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using Net.DalbeTor.SOLLETIX.Datapage.ReportControls; 

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    public class TextReportExporter
    {

        /// <summary>
        /// Shared by all callers: ToExcel sets these, and the progress properties below read them.
        /// </summary>
        private static BaseReportToExcel ExcelReport; 
        private static ReportToExcelParam ExcelParameter;

        /// <summary>
        /// Set by ToExcel once the arguments are parsed; default(DateTime) until then.
        /// </summary>
        private static DateTime _timeStart;

        public static string VariableCurrentName
        {
            get
            {
                // VariableCurrentIndex is already one-based, so 1 is taken back off: a report at
                // index 0 yields 1, and this reads VariableList[0].
                return ExcelParameter.VariableList[VariableCurrentIndex - 1].Dim_Feature_Variable_Name;
            }
        }

        public static string PartCurrentName
        {
            get
            {
                return ExcelParameter.PartName;
            }
        }

        public static int VariableTotalCount
        {
            get
            {
                // Reads the live report object, so the value follows whatever the running report
                // sets.
                return ExcelReport.VariableTotalCount;
            }
        }

        public static int VariableCurrentIndex
        {
            get
            {
                // The report counts from 0 (EditorToExcel sets it to its loop index i); adding 1
                // makes the first variable read as 1.
                return ExcelReport.VariableCurrentIndex + 1;
            }
        }

        public static DateTime TimeStart
        {
            get
            {
                return _timeStart;
            }
        }


        public static bool ToExcel()
        {
            // A new options object for each call; CreateParams stores it in the result and writes
            // the exception, statistics and data report settings into it.
            TextReportOptions TextReportOption = new TextReportOptions(); 

            try
            {
                ExcelParameter = CreateParams(TextReportOption);

                // Taken after parsing, so TimeStart covers report creation and saving only.
                _timeStart = DateTime.Now;
                ExcelReport = FactorReportToExcel.Create(ExcelParameter.Type);
                // A false Save ends the export without passing the file path on.
                if (!ExcelReport.Save(ExcelParameter))
                    return false;

                {
                    // Reached only after a successful Save; the output path is handed to the
                    // exception handler.
                    ExceptionHandler.SetExtraInfomation(ExcelParameter.FilePathName);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing or saving, such as a missing element or an unparsable
                // value, goes to the handler, and false is returned if that call comes back.
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }

        static ReportToExcelParam CreateParams(TextReportOptions TextReportOption)
        {
            // If TEMP is unset, GetEnvironmentVariable returns null and the path becomes a bare
            // \ExcelArgsFile.xml.
            String fileName = System.Environment.GetEnvironmentVariable("TEMP") + "\\ExcelArgsFile.xml";

            System.Xml.Linq.XElement root;
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            // A DOCTYPE in the file makes reading throw, and with no resolver nothing outside the
            // file is loaded.
            settings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(fileName, settings))
                root = System.Xml.Linq.XElement.Load(reader);

            // Only direct children of the root named TextReportExcelOutputArgs count, and only the
            // first one is used.
            var paramArg = from p in root.Elements("TextReportExcelOutputArgs")
                           select p;

            var paramArgs = paramArg.FirstOrDefault(); 

            ReportToExcelParam result = new ReportToExcelParam();

            // Without that element none of the assignments below run, and the result is returned
            // as constructed.
            if (paramArgs != null)
            {
                // Element returns null for a missing name, so .Value throws here, and that
                // exception reaches the catch in ToExcel.
                string XmlFilename = paramArgs.Element("XmlFilename").Value.ToString();
                string SavingFileNameWithoutExtension = paramArgs.Element("SavingFileNameWithoutExtension").Value.ToString();
                string SavingDirectory = paramArgs.Element("SavingDirectory").Value.ToString();
                string TemplateFileName = paramArgs.Element("TemplateFileName").Value.ToString();
                string SavingFullFileName = paramArgs.Element("SavingFullFileName").Value.ToString();
                string ConfigFileName = paramArgs.Element("ConfigFileName").Value.ToString();
                // Enum.Parse accepts a member name or a numeric string, is case-sensitive and
                // throws on anything else.
                TextReportTypes TextReportType = (TextReportTypes)Enum.Parse(typeof(TextReportTypes), paramArgs.Element("TextReportType").Value.ToString());
                ExcelSaveAsTypes ExcelSaveAsType= (ExcelSaveAsTypes)Enum.Parse(typeof(ExcelSaveAsTypes), paramArgs.Element("ExcelSaveAsType").Value.ToString());
                int DecimalNum = GetIntElement(paramArgs, "DecimalNum");
                bool IsCreateNewSheet = bool.Parse(paramArgs.Element("IsCreateNewSheet").Value.ToString());
                bool IsAddNewSheet = bool.Parse(paramArgs.Element("IsAddNewSheet").Value.ToString());
                int RowNumPerSheet = int.Parse(paramArgs.Element("RowNumPerSheet").Value.ToString());
                // DateTime.Parse reads the text with current-culture rules; bool.Parse takes True
                // or False in any letter case.
                DateTime SelectedMonth = DateTime.Parse(paramArgs.Element("SelectedMonth").Value.ToString());
                bool EnableShift = bool.Parse(paramArgs.Element("EnableShift").Value.ToString());
                DateTime DayShiftStart = DateTime.Parse(paramArgs.Element("DayShiftStart").Value.ToString());
                DateTime DayShiftEnd = DateTime.Parse(paramArgs.Element("DayShiftEnd").Value.ToString());
                int SubSize = int.Parse(paramArgs.Element("SubSize").Value.ToString());
                int MaskSub = int.Parse(paramArgs.Element("MaskSub").Value.ToString());
                SUBChartType SubChartType = (SUBChartType)Enum.Parse(typeof(SUBChartType), paramArgs.Element("SubChartType").Value.ToString());
                int T0 = GetIntElement(paramArgs, "T0");
                int T1 = GetIntElement(paramArgs, "T1");
                int Of1 = GetIntElement(paramArgs, "Of1");
                int T2 = GetIntElement(paramArgs, "T2");
                int Of2 = GetIntElement(paramArgs, "Of2");
                int T3 = GetIntElement(paramArgs, "T3");
                int T4 = GetIntElement(paramArgs, "T4");
                int T5 = GetIntElement(paramArgs, "T5");
                int T6 = GetIntElement(paramArgs, "T6");
                double T7 = (double)DPApplication.ToDouble(paramArgs.Element("T7").Value.ToString()); 
                double T8 = (double)DPApplication.ToDouble(paramArgs.Element("T8").Value.ToString());
                double CpkThreshold = (double)DPApplication.ToDouble(paramArgs.Element("CpkThreshold").Value.ToString());
                string Verifier = paramArgs.Element("Verifier").Value.ToString();

                // Read as an integer and cast to ExceptionTypes further down; the cast does not
                // check that the number is a defined member.
                int ExceptionType = int.Parse(paramArgs.Element("ExceptionType").Value.ToString());
                string ExceptTraceName = paramArgs.Element("ExceptTraceName").Value.ToString();
                Boolean IsHeaderAsTransDate = Boolean.Parse(paramArgs.Element("IsHeaderAsTransDate").Value.ToString());
                Boolean IsHeaderAsStatistics = Boolean.Parse(paramArgs.Element("IsHeaderAsStatistics").Value.ToString());
                Boolean IsOutputDev = Boolean.Parse(paramArgs.Element("IsOutputDev").Value.ToString());
                Boolean IsShowTransactionData = Boolean.Parse(paramArgs.Element("IsShowTransactionData").Value.ToString());
                Boolean IsShowDescription = Boolean.Parse(paramArgs.Element("IsShowDescription").Value.ToString());
                string   SelectedStatistics = paramArgs.Element("SelectedStatistics").Value.ToString();
                string   DataReport_Statistics = paramArgs.Element("DataReport_Statistics").Value.ToString();
                string   DataReport_Traces = paramArgs.Element("DataReport_Traces").Value.ToString();
                string PartName, PartRevision, PartSerialNumber; 
               
                // Part name, revision and serial number come from the data file named in the
                // arguments, not from the argument file.
                XMLParser.GetPartInfo(XmlFilename, out PartName, out PartRevision, out PartSerialNumber); 
                result.FileDirectory = SavingDirectory;
                result.TemplateFilename = TemplateFileName;
                result.OutputFullFileName = SavingFullFileName;
                result.ConfigFilName = ConfigFileName; 

                List<VariableData> variableList = null; 
                // Cleared before the call, so the list holds only what GetVariables adds for this
                // data file.
                result.TraceNames.Clear();
                variableList = XMLParser.GetVariables(XmlFilename, result.TraceNames);
                result.VariableList = variableList;
                result.TextReportOpt = TextReportOption;
                result.Type = TextReportType;
                result.ExcelSaveAsType = ExcelSaveAsType;
                result.FileName = SavingFileNameWithoutExtension;
                result.PartName = PartName;
                result.PartRevision = PartRevision;
                result.PartSerialNumber = PartSerialNumber;
                result.DecimalNum = DecimalNum;
                result.IsCreateSheet = IsCreateNewSheet;
                result.IsAddNewSheet = IsAddNewSheet;
                // The RowNumPerSheet element is stored as VarNumPerSheet.
                result.VarNumPerSheet = RowNumPerSheet;
                result.SelectedMonth = SelectedMonth;
                result.EnableShift = EnableShift;
                result.DayShiftStart = DayShiftStart;
                result.DayShiftEnd = DayShiftEnd;
                result.SubSize = SubSize;
                result.MaskSub = MaskSub;
                result.SubChartType = SubChartType;
                result.T0 = T0;
                result.T1 = T1;
                result.Of1 = Of1;
                result.T2 = T2;
                result.Of2 = Of2;
                result.T3 = T3;
                result.T4 = T4;
                result.T5 = T5;
                result.T6 = T6;
                result.T7 = T7;
                result.T8 = T8;
                result.CpkThreshold = CpkThreshold;
                result.Verifier = Verifier;

                // TextReportOpt is the object ToExcel created, so these writes also change the
                // caller's TextReportOption; the exception report reads RegExceptionOutType to
                // choose its test.
                result.TextReportOpt.ExceptionReportOptions.RegExceptionOutType.Value = (ExceptionTypes)ExceptionType;
                result.TextReportOpt.ExceptionReportOptions.RegExceptTraceName.Value = ExceptTraceName;
                result.TextReportOpt.StatisticsReportOptions.RegSelectedStatistics.Value = SelectedStatistics; 
                result.TextReportOpt.DataReportOptions.RegStatistics.Value = DataReport_Statistics; 
                result.TextReportOpt.DataReportOptions.RegTraces.Value = DataReport_Traces; 

                result.TextReportOpt.DataReportOptions.RegIsHeaderAsTransDate.Value = IsHeaderAsTransDate;
                result.TextReportOpt.StatisticsReportOptions.RegIsHeaderAsStatistics.Value = IsHeaderAsStatistics;
                result.TextReportOpt.DataReportOptions.RegIsOutputDev.Value = IsOutputDev;
                result.TextReportOpt.DataReportOptions.RegShowTransactionData.Value = IsShowTransactionData;
                result.TextReportOpt.DataReportOptions.RegShowDescription.Value = IsShowDescription;

            }
            return result; 
        }

        static int GetIntElement(System.Xml.Linq.XElement paramArg, string str)
        {
            // A missing element returns int.MaxValue; a present element with non-numeric text
            // throws FormatException.
            if (paramArg.Element(str) != null)
                return int.Parse(paramArg.Element(str).Value.ToString());
            else
                return int.MaxValue;
        }
       
    }
}
