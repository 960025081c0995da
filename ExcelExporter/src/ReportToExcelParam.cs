/*
 * Carries the settings an Excel exporter reads: the variables with their measurements, the report
 * options and type, output naming, and values used only by certain report kinds. Most members are
 * plain get/set pairs over private fields. FilePathName builds the output path from these settings
 * each time it is read. OperatorsName collects the operator names found across all measurements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using Net.DalbeTor.SOLLETIX.Datapage.ReportControls;
using DBHandler;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    public class ReportToExcelParam
    {
        #region Param
        /// <summary>
        /// Has no default and stays null until assigned; OperatorsName enumerates it without a null
        /// check.
        /// </summary>
        public List<VariableData> VariableList
        {
            get { return _variableList; }
            set { _variableList = value; }
        }
        private List<VariableData> _variableList;
        /// <summary>
        /// Holds the StatisticsReportOptions that StiTextReportToExcel reads for its statistic list
        /// and layout.
        /// </summary>
        public TextReportOptions TextReportOpt
        {
            get { return _textReportOpt; }
            set { _textReportOpt = value; }
        }
        private TextReportOptions _textReportOpt;
        /// <summary>
        /// Supplies the file name prefix and the CustomTxt check in FilePathName.
        /// </summary>
        public TextReportTypes Type
        {
            get { return _type; }
            set { _type = value; }
        }
        private TextReportTypes _type;
        /// <summary>
        /// In FilePathName, CSVFile gives a .csv extension and every other value gives .xls.
        /// </summary>
        public ExcelSaveAsTypes ExcelSaveAsType
        {
            get { return _excelSaveAsType; }
            set { _excelSaveAsType = value; }
        }
        private ExcelSaveAsTypes _excelSaveAsType;
        /// <summary>
        /// Write-only; a non-empty value takes precedence over FileDirectory in FilePathName.
        /// </summary>
        public string FileName
        {
            set { _fileName = value; }
        }
        public string TemplateFilename
        {
            get { return templateFilename; }
            set { templateFilename = value; }
        }
        /// <summary>
        /// Returned unchanged by FilePathName for CustomTxt reports.
        /// </summary>
        public string OutputFullFileName
        {
            get { return outputFullFileName; }
            set { outputFullFileName = value; }
        }

        public string ConfigFilName
        {
            get { return configFilName; }
            set { configFilName = value; }
        }

        /// <summary>
        /// AIAGReportToExcel writes this value into the sheet header, together with
        /// PartSerialNumber.
        /// </summary>
        public string PartName
        {
            get { return _partName; }
            set { _partName = value; }
        }

        public List<string> TraceNames
        {
            get { return _traceNames; }
            set { _traceNames = value; }
        }
        //Just For Datagauge
        public int DecimalNum
        {
            get { return _decimalNum; }
            set { _decimalNum = value; }
        }
        //Just For Datagauge
        public bool IsCreateSheet
        {
            get { return isCreateSheet; }
            set { isCreateSheet = value; }
        }
        //Just For Datagauge
        public bool IsAddNewSheet
        {
            get { return isAddNewSheet; }
            set { isAddNewSheet = value; }
        }
        //Just For Datagauge
        public int VarNumPerSheet
        {
            get { return varNumPerSheet; }
            set { varNumPerSheet = value; }
        }
        //just for ISR
        public DateTime SelectedMonth
        {
            get { return _selectedMonth; }
            set { _selectedMonth = value; }
        }
        //just for ISR
        public bool EnableShift
        {
            get { return _enableShift; }
            set { _enableShift = value; }
        }
        //just for ISR
        public DateTime DayShiftStart
        {
            get { return _dayShiftStart; }
            set { _dayShiftStart = value; }
        }
        //just for ISR
        public DateTime DayShiftEnd
        {
            get { return _dayShiftEnd; }
            set { _dayShiftEnd = value; }
        }
        //just for ISR
        public int SubSize
        {
            get { return _subSize; }
            set { _subSize = value; }
        }
        //just for ISR
        public int MaskSub
        {
            get { return _maskSub; }
            set { _maskSub = value; }
        }
        //just for ISR
        public SUBChartType SubChartType
        {
            get { return _subChartType; }
            set { _subChartType = value; }
        }
        //just for ISR
        public int T0
        {
            get { return _t0; }
            set { _t0 = value; }
        }
        //just for ISR
        public int T1
        {
            get { return _t1; }
            set { _t1 = value; }
        }
        //just for ISR
        public int Of1
        {
            get { return _of1; }
            set { _of1 = value; }
        }
        //just for ISR
        public int T2
        {
            get { return _t2; }
            set { _t2 = value; }
        }
        //just for ISR
        public int Of2
        {
            get { return _of2; }
            set { _of2 = value; }
        }
        //just for ISR
        public int T3
        {
            get { return _t3; }
            set { _t3 = value; }
        }
        //just for ISR
        public int T4
        {
            get { return _t4; }
            set { _t4 = value; }
        }
        //just for ISR
        public int T5
        {
            get { return _t5; }
            set { _t5 = value; }
        }
        //just for ISR
        public int T6
        {
            get { return _t6; }
            set { _t6 = value; }
        }
        //just for ISR
        public double T7
        {
            get { return _t7; }
            set { _t7 = value; }
        }
        //just for ISR
        public double T8
        {
            get { return _t8; }
            set { _t8 = value; }
        }
        //just for ISR
        public double CpkThreshold
        {
            get { return _cpkThreshold; }
            set { _cpkThreshold = value; }
        }

        public string FileDirectory
        {
            get { return _fileDirectory; }
            set { _fileDirectory = value; }
        }
        public string PartRevision
        {
            get { return _partRevision; }
            set { _partRevision = value; }
        }
        public string PartSerialNumber
        {
            get { return _partSerialNumber; }
            set { _partSerialNumber = value; }
        }
        public string Verifier
        {
            get { return _verifier; }
            set { _verifier = value; }
        }
        #endregion

        #region private fields
        private string templateFilename = string.Empty;

        private string outputFullFileName = string.Empty;

        private string configFilName = string.Empty;

        /// <summary>
        /// Public field behind PartName, so it can be set directly as well as through the property.
        /// </summary>
        public string _partName;

        /// <summary>
        /// Starts as an empty list, so TraceNames is non-null unless it is assigned null.
        /// </summary>
        public List<string> _traceNames = new List<string>();

        /// <summary>
        /// Can be set only through the write-only FileName property.
        /// </summary>
        private string _fileName;

        /// <summary>
        /// Defaults to 3 decimals; AIAGReportToExcel also uses it to open the workbook and format
        /// the limits.
        /// </summary>
        private int _decimalNum = 3;

        bool isCreateSheet;

        bool isAddNewSheet;

        /// <summary>
        /// Defaults to 15 variables per sheet.
        /// </summary>
        int varNumPerSheet = 15;


        private DateTime _selectedMonth;

        private bool _enableShift;
        private DateTime _dayShiftStart;
        private DateTime _dayShiftEnd;
        /// <summary>
        /// Defaults to a subgroup size of 3.
        /// </summary>
        private int _subSize = 3;
        private int _maskSub;
        private SUBChartType _subChartType;
        private int _t0;
        private int _t1;
        private int _of1;
        private int _t2;
        private int _of2;
        private int _t3;
        private int _t4;
        private int _t5;
        private int _t6;
        private double _t7;
        private double _t8;
        private double _cpkThreshold;

        private string _fileDirectory;
        private string _partRevision;
        private string _partSerialNumber;
        private string _verifier;
        #endregion

        /// <summary>
        /// Recomputed on every read. An explicit FileName wins; otherwise the name is FileDirectory
        /// plus the report type and a timestamp in yyyy-MM-dd--HH-mm-ss form, so reads in different
        /// seconds give different names.
        /// </summary>
        public string FilePathName
        {
            get
            {
                string retVal = null;
                if (!string.IsNullOrEmpty(_fileName))
                {
                    retVal = _fileName;
                }
                else if (!string.IsNullOrEmpty(_fileDirectory))
                {
                    // A backslash is added only when the directory does not already end with one,
                    // so with type Data both out and out\ lead to out\Data_ followed by the
                    // timestamp.
                    if (_fileDirectory.ToCharArray()[_fileDirectory.Length - 1] != '\\')
                    {
                        retVal = _fileDirectory + @"\" + _type.ToString() + "_" + DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss");
                    }
                    else
                    {
                        retVal = _fileDirectory + _type.ToString() + "_" + DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss");
                    }
                }

                // This check comes after retVal is built, so for CustomTxt the computed name is
                // discarded and OutputFullFileName is returned.
                if (Type == TextReportTypes.CustomTxt)
                {
                    return OutputFullFileName;
                }
                else
                {
                    // With neither FileName nor FileDirectory set, null is returned with no
                    // extension.
                    if (!string.IsNullOrEmpty(retVal))
                    {
                        // The extension is appended in both cases, including to an explicit
                        // FileName.
                        switch (_excelSaveAsType)
                        {
                            case ExcelSaveAsTypes.CSVFile:
                                {
                                    retVal += ".csv";
                                    break;
                                }
                            default:
                                {
                                    retVal += ".xls";
                                    break;
                                }
                        }

                        // ForceCreateDirectoryEx is called with the full file path whenever no
                        // directory of exactly that name exists.
                        if (!Directory.Exists(retVal))
                        {
                            DPApplication.ForceCreateDirectoryEx(retVal);
                        }
                    }

                    return retVal;
                }
            }
        }
       
        /// <summary>
        /// Returns the distinct GaugeOperatorName values over all measurements of all variables in
        /// first-seen order, joined with commas. For example, op1, op2, op1 gives op1,op2, and no
        /// measurements give an empty string.
        /// </summary>
        public string OperatorsName
        {
            get
            {
                IList<string> opNameList = new List<string>();
                foreach (VariableData vd in VariableList)
                {
                    foreach (TransData item in vd.TransDataList)
                    {
                        // The Contains check keeps one entry per name. It is a linear search, so
                        // the cost grows with the number of distinct names times the number of
                        // measurements.
                        if (!opNameList.Contains(item.GaugeOperatorName))
                        {
                            opNameList.Add(item.GaugeOperatorName);
                        }
                    }
                }

                return String.Join(",", opNameList);
            }
        }
    }
}
