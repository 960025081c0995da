namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Text report kinds; stored in the database as numbers.
    /// </summary>
    public enum TextReportTypes
    {
        Undefined = 0,
        StatisticsReport,
        DataReport,
        StatisticReportSummaryOnly,
        ControlChartsOnly,
        ExceptionReport,
        Variables,
        Data,
        SPC_ISIR,
        SpreadSheet,
        SQL_ISIR,
        CustomTxt,
        X_Bar_R,
        PPAP,
        Measurement,
        OutOfSpec,
        ExceptVar,
        Trace,
        Statistic,
        Editor,
        DataGauge,
        AIAG,
        Description
    }

    /// <summary>
    /// Exception report limits; passed between programs as numbers.
    /// </summary>
    public enum ExceptionTypes
    {
        Tolerances = 0,
        ControlLimits = 1,
        Both = 2,
        OutofSpecs = 3,
        BothAndOut = 4
    }

    public enum ExcelSaveAsTypes
    {
        Excel,
        CSV,
        /// <summary>
        /// Same value as CSV: the file name and the writer test the two names.
        /// </summary>
        CSVFile = CSV
    }

    public enum ReportTypes
    {
        Undefined,
        Unknown,
        Text
    }

    public enum TransactionSelectionModes
    {
        Undefined,
        AllTransactions,
        SelectedTransactions,
        TransactionSelectLast
    }

    /// <summary>
    /// Stored as a number in Part_Macro; SPC is the default.
    /// </summary>
    public enum DatasourceTypes
    {
        SPC = 0,
        Features,
        Dimensions,
        FeatureVariables,
        DimensionVariables,
        Feature,
        Dimension,
        FeatVar,
        DimVar,
        FeatureWithParts,
        DimensionWithParts,
        PartFeature,
        PartDimension,
        FEATURENAME,
        DIMENSIONNAME,
        MERGE,
        DATAPAGE,
        STATISTICS,
        MBA,
        PCDMIS
    }

    public enum SPCChartType
    {
        Undefined
    }

    public enum INDChartType
    {
        Single,
        XMR_2,
        XMR_3,
        RX
    }

    public enum SUBChartType
    {
        XBAR_R,
        /// <summary>
        /// Same value as XBAR_R, the name the settings default uses.
        /// </summary>
        Xbar_R = XBAR_R,
        XBAR_S,
        XR,
        Median,
        SIGMA
    }

    /// <summary>
    /// Pass/fail readings are stored as numbers, 0 for pass.
    /// </summary>
    public enum PassFailState
    {
        Pass = 0
    }

    public enum ChartTypeArea
    {
        Both
    }

    public enum ChartDataSourceType
    {
        Both,
        Variable,
        FeatureOrDimension
    }

    public enum ChartHostMode
    {
        GDI
    }

    /// <summary>
    /// Describes a chart type: where it is shown, which data it takes and how it is hosted.
    /// </summary>
    public class ChartTypeMetadata
    {
        public SPCChartType ChartType { get; set; }
        public ChartTypeArea ChartTypeArea { get; set; }
        public ChartDataSourceType ChartDataSourceType { get; set; }
        public ChartHostMode ChartHostMode { get; set; }
    }
}
