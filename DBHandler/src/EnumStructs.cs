using System;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    #region Database Structs
    #region Public Enumerator

    /// <summary>
    /// Define the Data Part Selection Modes.
    /// </summary>
    public enum PartSelectionModes
    {
        /// <summary>
        /// Select Single Part in Plan Window.
        /// </summary>
        Single = 0,
        /// <summary>
        /// Multi Parts are Selected in Plan Window.
        /// </summary>
        Multi = 1,
        /// <summary>
        /// Parts Are Selected by Categories.
        /// </summary>
        Category = 2,
        /// <summary>
        /// Load Parts Are Selected by Exist Query.
        /// </summary>
        Query = 3,
    }

    /// <summary>
    /// Define which Caption Should Show in Datagrid Widnow.
    /// </summary>
    [Flags]
    public enum DataCellTypes
    {
        /// <summary>
        /// No Cell is Shown.
        /// </summary>
        None = 0,
        /// <summary>
        /// Dimension Name is Shown.
        /// </summary>
        Name = 0x1,
        /// <summary>
        /// Dimension Nominal is Shown.
        /// </summary>
        Nominal = 0x2,
        /// <summary>
        /// Dimension Tolerance is Shown.
        /// </summary>
        Tolerance = 0x4,
        /// <summary>
        /// Dimension Control Limit is Shown.
        /// </summary>
        ControlLimit = 0x8,
        /// <summary>
        /// Measurement Datas are Shown.
        /// </summary>
        Transaction = 0x10
    }
    #endregion
    #region Enumeration Tables

    /// <summary>
    /// Define the Arrangement of First and Second Cell in Dimension Datagrid.
    /// </summary>
    public enum DataGridStyles
    {
        /// <summary>
        /// Dimension Headers are Listed Before Measurement Datas.
        /// </summary>
        VariableTransaction = 0,
        /// <summary>
        /// Measurement Datas are Listed Before Dimension Headers.
        /// </summary>
        TransactionVariable = 1
    }

    /// <summary>
    /// Define the Values of Measurement When Measure is Failed.
    /// </summary>
    public enum MeasureDataFailedTypes
    {
        /// <summary>
        /// Cancel Current Measurement, Check Dimension Status to Pending, and Remeasure Again.
        /// </summary>
        Cancel = 0,
        /// <summary>
        /// Save Current Measurement Data, Check Dimension Status to Fail.
        /// </summary>
        Accepted = 1,
        /// <summary>
        /// Cancel Current Measurement, Check Dimension Status to Pending.
        /// </summary>
        ReMeasure = 2,
        /// <summary>
        /// Abandon Current Transaction, Remove Transaction.
        /// </summary>
        AbandonTransaction = 3
    }
    #endregion
    #region  Project Machine Defines

    /// <summary>
    /// Define the CaliChecker Sync Event Status
    /// </summary>
    public enum ImpEventStates
    {
        /// <summary>
        /// Import Event Is Running.
        /// </summary>
        Running = 0,
        /// <summary>
        /// Import Event Is Finished.
        /// </summary>
        Finished = 1,
        /// <summary>
        /// Import Event Is Canceled.
        /// </summary>
        Canceled = 2,
        /// <summary>
        /// Import Event Had Error.
        /// </summary>
        Error = 3,
    }

    /// <summary>
    /// Define the PCD-MIS DIMENSION types
    /// </summary>
    public enum PcdMisDimensionTypes
    {
        NONE = 0,
        LOCATION = 1000,
        STRAIGHTNESS = 1100,
        ROUNDNESS = 1101,
        FLATNESS = 1102,
        PERPENDICULARITY = 1103,
        PARALLELISM = 1104,
        PROFILE = 1105,
        DISTANCE3D = 1106,
        DISTANCE2D = 1107,
        ANGLE3D = 1108,
        ANGLE2D = 1109,
        RUNOUT = 1110,
        CONCENTRICITY = 1111,
        ANGULARITY = 1112,
        KEYIN = 1113,
        COAXIALITY = 1114,
        TRUE_POSITION = 1200,
    }

    /// <summary>
    /// Define the PCD-MIS features types
    /// </summary>
    public enum PcdMisFeatureTypes
    {
        NONE = 0,   // 默认None

        POINT = 1,
        CIRCLE = 2,
        SPHERE = 3,
        LINE = 4,
        CONE = 5,
        CYLINDER = 6,
        PLANE = 7,
        CURVE = 8,
        SLOT = 9,
        SET = 10,
        ELLIPSE = 11,
        SURFACE = 12
    }
    #endregion

    #endregion
}
