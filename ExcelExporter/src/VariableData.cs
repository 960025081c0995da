/*
 * Holds one measured variable: its names, its TransData measurements, specification and control
 * limits, and computed statistics. The report classes read LSL and USL for spec tests and the IX
 * or SX limits for control tests. Statistics can also be stored by key through AddStatisticValue
 * and read back with GetStatisticValue.
 */
using System;
using System.Collections.Generic;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib; 

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    public class VariableData
    {
        private string _featureName;
        private string _variableName;
        private string _dim_feature_Variable_Name;
        private string _gaugeID;

        public List<TransData> TransDataList
        {
            get
            {
                return _transDataList;
            }
            set
            {
                // Copies the items into the existing list instead of keeping the given one, so the
                // list object never changes. Assigning a variable's own list to itself empties it,
                // because Clear runs before the loop reads it; a null value throws at the foreach.
                _transDataList.Clear();
                foreach(TransData t in value)
                    _transDataList.Add(t);
            }
        }

        public String FeatureName
        {
            get
            {
                return _featureName;
            }
            set
            {
                _featureName = value;
            }
        }

        public String VariableName
        {
            get
            {
                return _variableName;
            }
            set
            {
                _variableName = value; 
            }
        }

        public String Dim_Feature_Variable_Name
        {
            get
            {
                return _dim_feature_Variable_Name;
            }
            set
            {
                _dim_feature_Variable_Name = value;
            }
        }

        public String GaugeID
        {
            get
            {
                return _gaugeID;
            }
            set
            {
                _gaugeID = value;
            }
        }
        public Nullable<int> VariableSetID { get; set; }
        public Nullable<int> ValueType { get; set; }
        public Double sg { get; set; }
        public Double s { get; set; }
        public String PartName { get; set; }
        public String Description { get; set; }
        /// <summary>
        /// Created once per instance; the TransDataList setter only refills it.
        /// </summary>
        private List<TransData> _transDataList = new List<TransData>();
        private Dictionary<string, double> _statisticsDictionary = new Dictionary<string, double>(); 
       
        public void AddStatisticValue(string key, double value)
        {
            // Dictionary.Add throws ArgumentException when the key is already present, so each
            // statistic can be added only once.
            _statisticsDictionary.Add(key, value);   
        }

        /// <summary>
        /// Ten slots per instance, all null until assigned.
        /// </summary>
        public ATTResults[] Results = new ATTResults[10];

        public double UpperTolerance { get; set; }
        public double OriginalUpperTolerance { get; set; }
        public double LowerTolerance { get; set; }
        public double OriginalLowerTolerance { get; set; }
        public double Nominal { get; set; }
        /// <summary>
        /// These are the limits the reports and IsOutOfTolerance compare values against; none of
        /// those checks read the Original properties.
        /// </summary>
        public double LSL { get; set; }
        public double OriginalLSL { get; set; }
        public double USL { get; set; }
        public double OriginalUSL { get; set; }
        public double PpPercent { get; set; }
        public double avgX { get; set; }
        public double Bar_Whisker { get; set; }

        /// <summary>
        /// The exception report uses IXUCL and IXLCL, and falls back to SXUCL and SXLCL when the IX
        /// value is NaN.
        /// </summary>
        public double IXUCL { get; set; }
        public double IXCL { get; set; }
        public double IXLCL { get; set; }
        public double IRUCL { get; set; }
        public double IRCL { get; set; }
        public double IRLCL { get; set; }
        public double SXUCL { get; set; }
        public double SXCL { get; set; }
        public double SXLCL { get; set; }
        public double SRUCL { get; set; }
        public double SRCL { get; set; }
        public double SRLCL { get; set; }
        public double UCL { get; set; }
        public double LCL { get; set; }

        public double Cp { get; set; }
        public double Cpk { get; set; }
        public double Pp { get; set; }
        public double Ppk { get; set; }
        public double Pr { get; set; }
        public double PcPercent { get; set; }
        public double Cr { get; set; }
        public double MeanDev { get; set; }
        public double Mean { get; set; }
        public double SigmaEst { get; set; }
        public double Sigma { get; set; }
        public double Sigma3 { get; set; }
        public double Sigma6 { get; set; }
        public double ActualLow { get; set; }
        public double ActualHigh { get; set; }
        public double EstLow { get; set; }
        public double EstHigh { get; set; }
        public double OutPercent { get; set; }

        public double EstOutSpec { get; set; }
        public double Samples { get; set; }
        public double Quart25 { get; set; }
        public double Median { get; set; }
        public double Quart75 { get; set; }
        public double Range { get; set; }
        public double Skewness { get; set; }
        public double Kurtosis { get; set; }
        public double HighDev { get; set; }
        public double LowDev { get; set; }
        public double Cg { get; set; }
        public double Cgk { get; set; }
        
        public bool PpkCapable { get; set; }
        public bool CpkCapable { get; set; }
        public bool InControl { get; set; }

        public double Xcl { get; set; }
        public double XUcl { get; set; }
        public double XLcl { get; set; }
        public double Rcl { get; set; }
        public double RUcl { get; set; }
        public double RLcl { get; set; }

        public double Failures { get; set; }
        public object GetStatisticValue(string key)
        {
            // "Samples" is cast to int, which drops the fraction (12.9 gives 12); other keys come
            // back as a boxed double. A key that was never added throws KeyNotFoundException.
            if (key == "Samples")
                return (int)_statisticsDictionary[key];
            else
                return _statisticsDictionary[key];
        }

        public bool IsOneSideSpecLimits()
        {
            // True only when both the original lower tolerance and the nominal pass
            // DPApplication.IsZero.
            return DPApplication.IsZero(OriginalLowerTolerance) && DPApplication.IsZero(Nominal); 
        }
        public bool IsOutOfTolerance(Nullable<double> value)
        {
            if (!value.HasValue)
                return false; 
            // The comparisons are strict: with USL 10, a value of 10 is in tolerance and 10.1 is
            // out. NaN fails both tests and returns false, the same as a null value.
            return value.Value > USL || value.Value < LSL;
        }
    }
}
