using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace Net.DalbeTor.SOLLETIX.Datapage.ReportControls
{
    /// <summary>
    /// Settings of the text reports, kept under the registry key "TextReportOptions".
    /// </summary>
    public class TextReportOptions : DPRegister
    {
        public TextReportOptions()
            : base(null, "TextReportOptions")
        {
            // Each option group is created with this instance as its owner and added to
            // SubRegisters. The properties keep the same instances.
            base.SubRegisters.Add(DataReportOptions = new DataReportOptions(this));
            base.SubRegisters.Add(ExceptionReportOptions = new ExceptionReportOptions(this));
            base.SubRegisters.Add(StatisticsReportOptions = new StatisticsReportOptions(this));
        }

        /// <summary>
        /// The groups are set only in the constructor, since the setters are private.
        /// </summary>
        public DataReportOptions DataReportOptions { get; private set; }
        public ExceptionReportOptions ExceptionReportOptions { get; private set; }
        public StatisticsReportOptions StatisticsReportOptions { get; private set; }
    }

    public class DataReportOptions : DPRegister
    {
        public DataReportOptions(DPRegister owner)
            : base(owner, "DataReportOptions")
        {
            base.Values.Add(RegStatistics = new RegistryValueList<string>(this, "Statistics", string.Empty));
            base.Values.Add(RegTraces = new RegistryValueList<string>(this, "Traces", string.Empty));
            base.Values.Add(RegIsHeaderAsTransDate = new RegistryValue<bool>(this, "IsHeaderAsTransDate", false));
            base.Values.Add(RegIsOutputDev = new RegistryValue<bool>(this, "IsOutputDev", false));
            // ShowTransactionData is the only flag here passed true. The others are passed false.
            base.Values.Add(RegShowTransactionData = new RegistryValue<bool>(this, "ShowTransactionData", true));
            base.Values.Add(RegShowDescription = new RegistryValue<bool>(this, "ShowDescription", false));
        }

        public RegistryValueList<string> RegStatistics { get; private set; }
        public RegistryValueList<string> RegTraces { get; private set; }
        public RegistryValue<bool> RegIsHeaderAsTransDate { get; private set; }
        public RegistryValue<bool> RegIsOutputDev { get; private set; }
        public RegistryValue<bool> RegShowTransactionData { get; private set; }
        public RegistryValue<bool> RegShowDescription { get; private set; }
    }

    public class ExceptionReportOptions : DPRegister
    {
        public ExceptionReportOptions(DPRegister owner)
            : base(owner, "ExceptionReportOptions")
        {
            // ExceptionOutType is passed Tolerances, the mode in which the exception report checks
            // only LSL and USL.
            base.Values.Add(RegExceptionOutType = new RegistryValue<ExceptionTypes>(this, "ExceptionOutType", ExceptionTypes.Tolerances));
            // ExceptTraceName is both the header of the exception report's last column and the key
            // looked up in each reading's TraceData.
            base.Values.Add(RegExceptTraceName = new RegistryValue<string>(this, "ExceptTraceName", string.Empty));
        }

        public RegistryValue<ExceptionTypes> RegExceptionOutType { get; private set; }
        public RegistryValue<string> RegExceptTraceName { get; private set; }
    }

    public class StatisticsReportOptions : DPRegister
    {
        public StatisticsReportOptions(DPRegister owner)
            : base(owner, "StatisticsReportOptions")
        {
            base.Values.Add(RegSelectedStatistics = new RegistryValueList<string>(this, "SelectedStatistics", string.Empty));
            base.Values.Add(RegIsHeaderAsStatistics = new RegistryValue<bool>(this, "IsHeaderAsStatistics", false));
        }

        public RegistryValueList<string> RegSelectedStatistics { get; private set; }
        public RegistryValue<bool> RegIsHeaderAsStatistics { get; private set; }
    }
}
