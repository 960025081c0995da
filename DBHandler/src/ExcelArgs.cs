/*
 * Holds one process-wide set of options for exporting text reports to Excel or CSV, reached
 * through the lazily created Current instance. On first access Current builds the object with its
 * field defaults and then has Initial overwrite part of them from an XML file in the TEMP
 * directory. Most editable settings raise PropertyChanged only when their value actually changes,
 * so they can be bound from a UI. The file-name setter strips a known extension, and
 * SavingFileName adds one back from ExcelSaveAsType. A group of read-only properties passes
 * through live values from SPCCalculationParameters.Current and SystemOptions.Current on every
 * read.
 */
using System;
using System.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.IO;
using System.ComponentModel;

namespace DBHandler
{
    public class ExcelArgs : INotifyPropertyChanged
    {
        private static ExcelArgs _current;
        public static ExcelArgs Current
        {
            get
            {
                if (_current == null)
                {
                    // The instance is stored before Initial runs, so if Initial throws, the partly
                    // loaded object stays cached and later reads of Current neither retry loading
                    // nor reach the catch again.
                    _current = new ExcelArgs();
                    try
                    {
                        _current.Initial();
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.ThrowException(ex);
                    }
                }
                return _current;
            }
        }
        #region function
        public void Initial()
        {
            // The path is built by plain string concatenation with the TEMP environment variable;
            // if TEMP is unset the null concatenates as empty and the result is just
            // "\ExcelArgsFile.xml".
            string strFilename = System.Environment.GetEnvironmentVariable("TEMP") + "\\ExcelArgsFile.xml";
            // A missing file is not an error: every property keeps its field default.
            if (System.IO.File.Exists(strFilename))
            {
                // Only the first TextReportExcelOutputArgs element directly under the root is
                // used, and if there is none nothing changes; XElement.Load throws on malformed
                // XML, which through Current ends up in its catch.
                XElement args = (from p in XElement.Load(strFilename).Elements("TextReportExcelOutputArgs") select p).FirstOrDefault();


                if (args != null)
                {
                    // Every child element is required: if one is missing, Element returns null and
                    // reading Value throws, leaving the properties assigned above it updated and
                    // the rest at their defaults. Assigning through the setters means extension
                    // stripping applies to the file name and PropertyChanged fires for values that
                    // differ.
                    SavingFileNameWithoutExtension = args.Element("SavingFileNameWithoutExtension").Value.ToString();
                    SavingDirectory = args.Element("SavingDirectory").Value.ToString();
                    // The property's current value (the field default on a first load) is passed
                    // to ParseEnum together with the element text.
                    TextReportType = (TextReportTypes)DPApplication.ParseEnum(typeof(TextReportTypes), args.Element("TextReportType").Value.ToString(), TextReportType, true);
                    ExcelSaveAsType = (ExcelSaveAsTypes)DPApplication.ParseEnum(typeof(ExcelSaveAsTypes), args.Element("ExcelSaveAsType").Value.ToString(), ExcelSaveAsType, true);

                    // DateTime.Parse reads the text with the current culture; it, bool.Parse and
                    // int.Parse throw FormatException on unreadable text, for example "yes" for
                    // EnableShift or "3.5" for SubSize.
                    SelectedMonth = DateTime.Parse(args.Element("SelectedMonth").Value.ToString());
                    EnableShift = bool.Parse(args.Element("EnableShift").Value.ToString());
                    // Shift times are copied as raw strings with no format check.
                    DayShiftStart = args.Element("DayShiftStart").Value.ToString();
                    DayShiftEnd = args.Element("DayShiftEnd").Value.ToString();

                    SubSize = int.Parse(args.Element("SubSize").Value.ToString());
                    Verifier = args.Element("Verifier").Value.ToString();
                    CNC = args.Element("CNC").Value.ToString();

                }
            }

        }



        /// <summary>
        /// The answer depends on the report type alone: true for every TextReportType other than
        /// the five listed, so the default StatisticsReport gives false. ExcelSaveAsType plays no
        /// part here.
        /// </summary>
        public bool IsOutputCSV()
        {
            if (TextReportType != TextReportTypes.StatisticsReport &&
                 TextReportType != TextReportTypes.DataReport &&
                 TextReportType != TextReportTypes.StatisticReportSummaryOnly &&
                 TextReportType != TextReportTypes.ControlChartsOnly &&
                 TextReportType != TextReportTypes.ExceptionReport
                )
                 return true;
            else
             return false;
            }
        #endregion
        #region member
        #region service function
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; setters call it after storing
        /// the new value, so handlers read the updated property.
        /// </summary>
        void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Holds the directory exactly as set; the getter never returns it directly.
        /// </summary>
        string _savingDirectory = string.Empty;

        public string SavingDirectory
        {
            get
            {
                // Each read passes the stored value through DPApplication.GetFullDirectory and
                // then DPApplication.ForceCreateDirectory and returns the latter's result, so
                // every read runs both helpers again, including for the empty default.
                return DPApplication.ForceCreateDirectory(DPApplication.GetFullDirectory(_savingDirectory));
            }
            set
            {
                // The comparison uses the raw stored value, not the resolved path the getter
                // returns.
                if (_savingDirectory != value)
                {
                    _savingDirectory = value;
                    SendPropertyChanged("SavingDirectory");
                }
            }
        }


        string _savingFullFileName;
        /// <summary>
        /// Plain storage with no change notification and no link to SavingDirectory or
        /// SavingFileName; it holds only what a caller last assigned.
        /// </summary>
        public string SavingFullFileName
        {
            get
            {
                return _savingFullFileName;
            }
            set
            {
                _savingFullFileName = value;
            }
        }

        /// <summary>
        /// The default is a path under c:\ named from the creation time in the form
        /// yyyy-MM-dd--HH-mm-ss, with no extension.
        /// </summary>
        string _savingFileNameWithoutExtension = @"c:\" + DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss");

        public string SavingFileNameWithoutExtension
        {
            get
            {
                return _savingFileNameWithoutExtension;
            }
            set
            {
                if (_savingFileNameWithoutExtension != value)
                {
                    // Null is replaced by a fresh timestamped default rather than stored.
                    if (value == null)
                        _savingFileNameWithoutExtension = @"c:\" + DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss");
                    else
                    {
                        // Only a final .xls, .xlsx or .csv in any letter case is removed, cutting
                        // at the last dot. Examples: "report.XLSX" becomes "report", "a.b.csv"
                        // becomes "a.b", "report.txt" stays as is, and "c:\v1.2\report" stays as
                        // is because the text after its last dot is "2\report".
                        if (value.LastIndexOf('.') != -1)
                        {
                            if (value.Split('.').Last().ToUpper() == "XLS" ||
                                value.Split('.').Last().ToUpper() == "XLSX"||
                                value.Split('.').Last().ToUpper() == "CSV")
                                _savingFileNameWithoutExtension = value.Substring(0, value.LastIndexOf('.'));
                            else
                                _savingFileNameWithoutExtension = value;
                        }
                        else
                            _savingFileNameWithoutExtension = value;
                    }
                    // Fires even when stripping makes the stored value unchanged, e.g. assigning
                    // "report.csv" while "report" is held.
                    SendPropertyChanged("SavingFileNameWithoutExtension");
                }
            }
        }

        /// <summary>
        /// TemplateFileName and ConfigFileName default to fixed paths under c:\ and their setters
        /// store any value without checks.
        /// </summary>
        string _templateFileName = @"c:\" + @"test" + @".xls";
        public string TemplateFileName
        {
            get
            {
                return _templateFileName;
            }
            set
            {
                if (_templateFileName != value)
                {
                    _templateFileName = value;
                    SendPropertyChanged("TemplateFileName");
                }
            }
        }

        string _configFileName = @"c:\" + @"test" + @".txt";
        public string ConfigFileName
        {
            get
            {
                return _configFileName;
            }
            set
            {
                if (_configFileName != value)
                {
                    _configFileName = value;
                    SendPropertyChanged("ConfigFileName");
                }
            }
        }

        /// <summary>
        /// With this default IsOutputCSV returns false until another report type is set.
        /// </summary>
        TextReportTypes _textRptType = TextReportTypes.StatisticsReport;
        public TextReportTypes TextReportType
        {
            get
            {
                return _textRptType;
            }
            set
            {
                if (_textRptType != value)
                {
                    _textRptType = value;
                    SendPropertyChanged("TextReportType");
                }
            }
        }

        /// <summary>
        /// With no initializer the default is the ExcelSaveAsTypes value 0, which SavingFileName
        /// treats like any non-CSV type unless it is CSV.
        /// </summary>
        ExcelSaveAsTypes _excelSaveAsType;
        public ExcelSaveAsTypes ExcelSaveAsType
        {
            get
            {
                return _excelSaveAsType;
            }
            set
            {
                if (_excelSaveAsType != value)
                {
                    _excelSaveAsType = value;
                    SendPropertyChanged("ExcelSaveAsType");
                }
            }
        }

        bool _isCreateNewSheet;
        public bool IsCreateNewSheet
        {
            get
            {
                return _isCreateNewSheet;
            }
            set
            {
                if (_isCreateNewSheet != value)
                {
                    _isCreateNewSheet = value;
                    SendPropertyChanged("IsCreateNewSheet");
                }
            }
        }

        bool _isAddNewSheet;
        public bool IsAddNewSheet
        {
            get
            {
                return _isAddNewSheet;
            }
            set
            {
                if (_isAddNewSheet != value)
                {
                    _isAddNewSheet = value;
                    SendPropertyChanged("IsAddNewSheet");
                }
            }
        }

        string _xmlFilename = string.Empty;
        public string XmlFilename
        {
            get
            {
                return _xmlFilename;
            }
            set
            {
                if (_xmlFilename != value)
                {
                    _xmlFilename = value;
                    SendPropertyChanged("XmlFilename");
                }
            }
        }

        /// <summary>
        /// Defaults to 10; the setter accepts zero or negative values without complaint.
        /// </summary>
        int _rowNumPerSheet = 10;
        public int RowNumPerSheet
        {
            get
            {
                return _rowNumPerSheet;
            }
            set
            {
                if (_rowNumPerSheet != value)
                {
                    _rowNumPerSheet = value;
                    SendPropertyChanged("RowNumPerSheet");
                }
            }
        }

        /// <summary>
        /// Defaults to the full date and time at creation, not the start of a month; Initial
        /// replaces it with whatever the file holds.
        /// </summary>
        DateTime _selectedMonth = DateTime.Now;
        public DateTime SelectedMonth
        {
            get
            {
                return _selectedMonth;
            }
            set
            {
                if (_selectedMonth != value)
                {
                    _selectedMonth = value;
                    SendPropertyChanged("SelectedMonth");
                }
            }
        }

        /// <summary>
        /// Defaults to 3; no range check is made here.
        /// </summary>
        int _subSize = 3;
        public int SubSize
        {
            get
            {
                return _subSize;
            }
            set
            {
                if (_subSize != value)
                {
                    _subSize = value;
                    SendPropertyChanged("SubSize");
                }
            }
        }

        bool _enableShift = true;
        public bool EnableShift
        {
            get
            {
                return _enableShift;
            }
            set
            {
                if (_enableShift != value)
                {
                    _enableShift = value;
                    SendPropertyChanged("EnableShift");
                }
            }
        }

        /// <summary>
        /// Shift boundaries are held as text such as "07:30"; nothing here parses them or checks
        /// that start comes before end.
        /// </summary>
        string _dayShiftStart = "07:30";
        public string DayShiftStart
        {
            get
            {
                return _dayShiftStart;
            }
            set
            {
                if (_dayShiftStart != value)
                {
                    _dayShiftStart = value;
                    SendPropertyChanged("DayShiftStart");
                }
            }
        }

        string _dayShiftEnd = "19:30";
        public string DayShiftEnd
        {
            get
            {
                return _dayShiftEnd;
            }
            set
            {
                if (_dayShiftEnd != value)
                {
                    _dayShiftEnd = value;
                    SendPropertyChanged("DayShiftEnd");
                }
            }
        }

        /// <summary>
        /// This and the following read-only properties fetch their value from
        /// SPCCalculationParameters.Current or SystemOptions.Current on each read, so they are
        /// never cached, never loaded from the XML file, and raise no PropertyChanged when those
        /// settings change.
        /// </summary>
        public string SubChartType
        {
            get
            {
                return SPCCalculationParameters.Current.ControlChartsParams.RegSubChartType.Value.ToString();
            }
        }
        public string MaskSub
        {
            get
            {
                return SPCCalculationParameters.Current.ControlTestParams.RegMaskSub.Value.ToString();
            }
        }
        public string T0
        {
            get
            {
                return SPCCalculationParameters.Current.ControlTestParams.RegT0.Value.ToString();
            }
        }
        public string T1
        {
            get
            {
                return SPCCalculationParameters.Current.ControlTestParams.RegT1.Value.ToString();
            }
        }
        public string Of1
        {
            get
            {
                return SPCCalculationParameters.Current.ControlTestParams.RegOf1.Value.ToString();
            }
        }
        public string T2
        {
            get
            {
                return SPCCalculationParameters.Current.ControlTestParams.RegT2.Value.ToString();
            }
        }
        public string Of2
        {
            get
            {
                return SPCCalculationParameters.Current.ControlTestParams.RegOf2.Value.ToString();
            }
        }
        public string T3
        {
            get
            {
                return SPCCalculationParameters.Current.ControlTestParams.RegT3.Value.ToString();
            }
        }
        public string T4
        {
            get
            {
                return SPCCalculationParameters.Current.ControlTestParams.RegT4.Value.ToString();
            }
        }
        public string T5
        {
            get
            {
                return SPCCalculationParameters.Current.ControlTestParams.RegT5.Value.ToString();
            }
        }
        public string T6
        {
            get
            {
                return SPCCalculationParameters.Current.ControlTestParams.RegT6.Value.ToString();
            }
        }
        /// <summary>
        /// Unlike T0 to T6, which are turned into strings, T7 and T8 return the stored double as
        /// is.
        /// </summary>
        public double T7
        {
            get
            {
                return SPCCalculationParameters.Current.ControlTestParams.RegT7.Value;
            }
        }
        public double T8
        {
            get
            {
                return SPCCalculationParameters.Current.ControlTestParams.RegT8.Value;
            }
        }

        public double CpkThreshold
        {
            get
            { 
                return SPCCalculationParameters.Current.CapabilityThresholdParams.RegCpkCapability.Value;
            }
        }

        /// <summary>
        /// This is the same decimal-places setting NullableDoubleToStringConverter uses for
        /// rounding.
        /// </summary>
        public int DecimalNum
        {
            get
            {
                return SystemOptions.Current.SystemGeneralParams.RegDecimals.Value;
            }
        }

        public string SavingFileName
        {
            get
            {
                // Built from the stripped name only, so the result gets ".csv" when
                // ExcelSaveAsType is CSV and ".xls" for every other value; e.g. "report.xlsx" set
                // with a non-CSV type gives "report.xls".
                string ret = _savingFileNameWithoutExtension;
                if (ExcelSaveAsType == ExcelSaveAsTypes.CSV)
                   ret += @".csv";
                else
                   ret += @".xls";
                
                return ret;
            }
        }
        /// <summary>
        /// Verifier and CNC start as null; their backing fields are declared further down and
        /// Initial fills them from the file.
        /// </summary>
        public string Verifier
        {
            get
            {
                return _verifier;
            }
            set
            {
                if (_verifier != value)
                {
                    _verifier = value;
                    SendPropertyChanged("Verifier");
                }
            }
        }
        public string CNC
        {
            get
            {
                return _cnc;
            }
            set
            {
                if (_cnc != value)
                {
                    _cnc = value;
                    SendPropertyChanged("CNC");
                }
            }
        }
        /// <summary>
        /// This property, ExceptionType and the report-selection and layout flags below store
        /// values without raising PropertyChanged and are not read by Initial.
        /// </summary>
        public string ExceptTraceName { get; set; }
        string _verifier;
        string _cnc;
        ExceptionTypes _exceptionType;
        public ExceptionTypes ExceptionType
        {
            get
            {
                return _exceptionType; 
            }
            set
            {
                _exceptionType = value;
            }
        }
        /// <summary>
        /// These selections are kept as single strings whose format nothing here interprets.
        /// </summary>
        public string StatisticsReport_SelectedStatistics { get; set; }
        public string DataReport_Statistics { get; set; }
        public string DataReport_Traces { get; set; }

        public bool IsHeaderAsTransDate { get; set; }
        public bool IsHeaderAsStatistics { get; set; }
        public bool IsOutputDev { get; set; }
        public bool IsShowTransactionData { get; set; }
        public bool IsShowDescription { get; set; }
        #endregion
    }



}
