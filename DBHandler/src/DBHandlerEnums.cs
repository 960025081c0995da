/*
 * Declares the int-backed enumerations used across the DBHandler namespace. These are a large,
 * sparsely numbered table of object type codes, plus small sets for query ranges, report file
 * kinds, distribution kinds, time units, transaction captions and states, user levels, password
 * options, user statuses, value sources, and variable value kinds. Nothing here holds state or
 * runs code. Casting a member to int and back returns the same member, and a field of any of these
 * types can also hold an int that no member names. Only UserPasswordOptions is marked as flags;
 * every other enum is meant to hold one named value at a time.
 */
using Microsoft.Win32;
using System;
using System.Data.Linq;
using System.Linq.Expressions;
using System.Runtime.Remoting;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;

namespace DBHandler
{
    #region enums
    /// <summary>
    /// Members are numbered explicitly and with gaps: 6 is followed by 9, and nothing uses 7, 8 or
    /// 23. The numbers are therefore not a dense index. Casting an unnamed int such as 7 gives a
    /// value that Enum.IsDefined reports as false and that ToString prints as the bare number "7".
    /// </summary>
    public enum PcdMisObjectTypes
    {
        /// <summary>
        /// None is 0, so a field or array slot of this type that was never assigned reads as None.
        /// </summary>
        None = 0,
        START_ALIGN = 1,
        LEVEL_ALIGN = 2,
        ROTATE_ALIGN = 3,
        TRANS_ALIGN = 4,
        TRANSOFF_ALIGN = 5,
        ROTATEOFF_ALIGN = 6,
        SAVE_ALIGN = 9,
        RECALL_ALIGN = 10,
        EQUATE_ALIGN = 11,
        ITER_ALIGN = 12,
        BF2D_ALIGN = 13,
        ROTATE_CIRCLE_ALIGN = 14,
        BF3D_ALIGN = 15,
        POINTCLOUD_ALIGN = 16,
        BFUSER_ALIGN = 17,
        END_ALIGN = 19,
        SET_WORKPLANE = 21,
        ATTACH_PROGRAM = 22,
        CURVE_FEATURE = 38,
        SURFACE_FEATURE = 39,
        MOVE_SPEED = 45,
        TOUCH_SPEED = 46,
        SCAN_SPEED = 47,
        VIEWSET = 50,
        RECALL_VIEWSET = 51,
        SET_ACTIVE_TIP = 60,
        GET_PROBE_DATA = 61,
        TEMP_COMP = 62,
        LOOP_START = 70,
        LOOP_END = 71,
        LABEL_CMD = 72,
        GOTO_COMMAND = 73,
        IF_GOTO_COMMAND = 74,
        START_SUBROUTINE = 75,
        CALL_SUBROUTINE = 76,
        END_SUBROUTINE = 77,
        ONERROR = 78,
        WHILE_COMMAND = 79,
        ENDWHILE_COMMAND = 80,
        DO_COMMAND = 81,
        END_IF_COMMAND = 82,
        END_ELSE_IF_COMMAND = 83,
        END_ELSE_COMMAND = 84,
        END_CASE_COMMAND = 85,
        END_SELECT_COMMAND = 86,
        END_DEFAULT_CASE_COMMAND = 87,
        UNTIL_COMMAND = 88,
        IF_BLOCK_COMMAND = 89,
        ELSE_IF_COMMAND = 90,
        ELSE_COMMAND = 91,
        CASE_COMMAND = 92,
        SELECT_COMMAND = 93,
        DEFAULT_CASE_COMMAND = 94,
        ARRAY_INDEX = 95,
        FILE_IO_OBJECT = 96,
        CLAMP = 99,
        PREHIT_DISTANCE = 100,
        RETRACT_DISTANCE = 101,
        CHECK_DISTANCE = 102,
        MAN_DCC_MODE = 103,
        BASIC_HIT = 104,
        VECTOR_HIT = 105,
        CORNER_HIT = 106,
        ANGLE_HIT = 107,
        SURFACE_HIT = 108,
        EDGE_HIT = 109,
        RMEAS_MODE = 110,
        OPTIONPROBE = 111,
        OPTIONMOTION = 112,
        POLARVECTORCOMP = 113,
        DISPLAYPRECISION = 114,
        LEAPFROG = 115,
        AUTOTRIGGERCOMMAND = 116,
        MANRETRACT = 117,
        VIDEOSETUP = 118,
        IGNOREMOTIONERRORS = 119,
        IOCHANNELCOMMAND = 120,
        BUNDLE_ALIGN = 123,
        CLEARANCE_PLANE = 130,
        PROBE_COMPENSATION = 140,
        CALIB_SPHERE = 141,
        CALIB_ASSEMBLY = 142,
        AUTOCALIB_PROBE_COMMAND = 143,
        AUTOCALIB_MASTERSLAVE_COMMAND = 144,
        MOVE_POINT = 150,
        MOVE_CLEARP = 151,
        MOVE_ROTAB = 153,
        MOVE_INCREMENT = 154,
        MOVE_CIRCULAR = 155,
        MOVE_PH9_OFFSET = 156,
        MOVE_SYNC = 157,
        START_MOVE_SWEEP = 158,
        END_MOVE_SWEEP = 159,
        MOVE_SWEEP_POINT = 160,
        MOVE_EXCLUSIVE = 161,
        MOVE_ALL = 162,
        FLY_MODE = 168,
        END_PROGRAM = 169,
        SET_COMMENT = 170,
        LOAD_MACHINE = 171,
        LOAD_FIXTURE = 172,
        LOAD_COLUMN = 173,
        EXTERNAL_COMMAND = 175,
        ANALYSIS_VIEW = 176,
        TABLE_FORMAT = 179,
        DIMENSION_FORMAT = 180,
        COLUMN132_DISPLAY = 181,
        DIMENSION_INFORMATION = 182,
        POINT_INFO = 183,
        FEATURE_CONTROL_FRAME = 184,
        STATISTICS = 190,
        TRACEFIELD = 191,
        READ_POINT = 192,
        GAP_ONLY = 193,
        RETROLINEAR_ONLY = 194,
        ASSIGNMENT = 195,
        POSITIVE_REPORTING = 196,
        MEASURED_POINT = 201,
        MEASURED_CIRCLE = 202,
        MEASURED_SPHERE = 203,
        MEASURED_LINE = 204,
        MEASURED_CONE = 205,
        MEASURED_CYLINDER = 206,
        MEASURED_PLANE = 207,
        MEASURED_ROUND_SLOT = 208,
        MEASURED_SQUARE_SLOT = 209,
        MEASURED_SET = 210,
        DCCSCAN_OBJECT = 211,
        MANSCAN_OBJECT = 212,
        END_MEASURED_FEATURE = 213,
        BASIC_SCAN_OBJECT = 214,
        ANYORDER_EXECUTETOL = 215,
        TRIGGER_TOLERANCE = 231,
        TRIGGER_PLANE_COMMAND = 232,
        TRACKER_LEVEL_TO_GRAVITY = 233,
        VISION_SURFACE_POINT_FEATURE = 241,
        VISION_EDGE_POINT_FEATURE = 242,
        VISION_LINE_FEATURE = 243,
        VISION_ELLIPSE_FEATURE = 244,
        VISION_CIRCLE_FEATURE = 245,
        VISION_SLOT_ROUND_FEATURE = 246,
        VISION_PROFILE_2D_FEATURE = 247,
        VISION_SLOT_SQUARE_FEATURE = 248,
        VISION_ANGLE_POINT_FEATURE = 249,
        VISION_SLOT_NOTCH_FEATURE = 250,
        VISION_POLYGON_FEATURE = 251,
        GET_PROBECHANGER_DATA = 262,
        LASER_CIRCLE_FEATURE = 270,
        LASER_SURFACE_POINT_FEATURE = 271,
        LASER_PLANE_FEATURE = 272,
        LASER_SLOT_FEATURE = 273,
        LASER_FLUSH_AND_GAP_FEATURE = 274,
        LASER_SPHERE_FEATURE = 275,
        LASER_EDGE_POINT_FEATURE = 276,
        LASER_LINE_FEATURE = 277,
        LASER_SLOT_SQUARE_FEATURE = 278,
        LASER_CYLINDER_FEATURE = 279,
        LASER_POLYGON_FEATURE = 280,
        CONST_ROUND_SLOT = 505,
        CONST_BF_SLOT = 506,
        CONST_BFRE_SLOT = 507,
        CONST_ORIG_POINT = 510,
        CONST_OFF_POINT = 511,
        CONST_PROJ_POINT = 512,
        CONST_MID_POINT = 513,
        CONST_DROP_POINT = 514,
        CONST_PIERCE_POINT = 515,
        CONST_INT_POINT = 516,
        CONST_CAST_POINT = 517,
        CONST_CORNER_POINT = 518,
        CONST_VECT_DIST_POINT = 519,
        CONST_BFRE_CIRCLE = 520,
        CONST_BF_CIRCLE = 521,
        CONST_PROJ_CIRCLE = 522,
        CONST_REV_CIRCLE = 523,
        CONST_CONE_CIRCLE = 524,
        CONST_CAST_CIRCLE = 525,
        CONST_INT_CIRCLE = 526,
        CONST_SCAN_SEG_ARC = 527,
        CONST_MIN_CIRCLE_SCAN = 528,
        CONST_TANLINES_CIRCLE = 529,
        CONST_BFRE_SPHERE = 530,
        CONST_BF_SPHERE = 531,
        CONST_PROJ_SPHERE = 532,
        CONST_REV_SPHERE = 533,
        CONST_CAST_SPHERE = 534,
        CONST_TANCIRCLES_CIRCLE = 536,
        CONST_SCAN_SEG_LINE = 539,
        CONST_BFRE_LINE = 540,
        CONST_BF_LINE = 541,
        CONST_PROJ_LINE = 542,
        CONST_REV_LINE = 543,
        CONST_MID_LINE = 544,
        CONST_CAST_LINE = 545,
        CONST_INT_LINE = 546,
        CONST_OFF_LINE = 547,
        CONST_ALN_LINE = 548,
        CONST_PRTO_LINE = 549,
        CONST_PLTO_LINE = 550,
        CONST_BFRE_CONE = 551,
        CONST_BF_CONE = 552,
        CONST_PROJ_CONE = 553,
        CONST_REV_CONE = 554,
        CONST_CAST_CONE = 555,
        CONST_BFRE_CYLINDER = 560,
        CONST_BF_CYLINDER = 561,
        CONST_PROJ_CYLINDER = 562,
        CONST_REV_CYLINDER = 563,
        CONST_CAST_CYLINDER = 564,
        CONST_BFRE_PLANE = 570,
        CONST_BF_PLANE = 571,
        CONST_REV_PLANE = 572,
        CONST_MID_PLANE = 573,
        CONST_CAST_PLANE = 574,
        CONST_OFF_PLANE = 575,
        CONST_ALN_PLANE = 576,
        CONST_PRTO_PLANE = 577,
        CONST_PLTO_PLANE = 578,
        CONST_HIPNT_PLANE = 579,
        CONST_BFRE_ELLIPSE = 580,
        CONST_BF_ELLIPSE = 581,
        CONST_PROJ_ELLIPSE = 582,
        CONST_REV_ELLIPSE = 583,
        CONST_CAST_ELLIPSE = 584,
        CONST_INT_ELLIPSE = 585,
        ADJUST_FILTER = 595,
        CONST_SET = 596,
        GENERIC_CONSTRUCTION = 597,
        FILTER_SET = 598,
        AUTO_VECTOR_FEATURE = 602,
        AUTO_SURFACE_FEATURE = 603,
        AUTO_EDGE_FEATURE = 604,
        AUTO_ANGLE_FEATURE = 605,
        AUTO_CORNER_FEATURE = 606,
        AUTO_HIGH_POINT_FEATURE = 607,
        AUTO_CIRCLE = 612,
        AUTO_SPHERE = 613,
        AUTO_LINE = 614,
        AUTO_CONE = 615,
        AUTO_CYLINDER = 616,
        AUTO_PLANE = 617,
        AUTO_ROUND_SLOT = 618,
        AUTO_SQUARE_SLOT = 619,
        AUTO_ELLIPSE = 621,
        AUTO_NOTCH = 622,
        AUTO_PROFILE_2D = 623,
        AUTO_SLOT = 624,
        AUTO_FLUSH_GAP = 625,
        AUTO_BLOB = 626,
        AUTO_POLYGON = 627,
        CONTACT_VECTOR_POINT_FEATURE = 640,
        CONTACT_SURFACE_POINT_FEATURE = 641,
        CONTACT_EDGE_POINT_FEATURE = 642,
        CONTACT_ANGLE_POINT_FEATURE = 643,
        CONTACT_CORNER_POINT_FEATURE = 644,
        CONTACT_HIGH_POINT_FEATURE = 645,
        CONTACT_LINE_FEATURE = 646,
        CONTACT_PLANE_FEATURE = 647,
        CONTACT_CIRCLE_FEATURE = 648,
        CONTACT_ELLIPSE_FEATURE = 649,
        CONTACT_SLOT_ROUND_FEATURE = 650,
        CONTACT_SLOT_SQUARE_FEATURE = 651,
        CONTACT_SLOT_NOTCH_FEATURE = 652,
        CONTACT_SLOT_FEATURE = 653,
        CONTACT_POLYGON_FEATURE = 654,
        CONTACT_CONE_FEATURE = 655,
        CONTACT_CYLINDER_FEATURE = 656,
        CONTACT_SPHERE_FEATURE = 657,
        DISPLAY_METAFILE = 702,
        PRINT_FORM_FEED = 750,
        PRINT_REPORT = 751,
        EW_GROUP_START = 752,
        EW_GROUP_END = 753,
        SPC_QUERY = 780,
        CNC_UPDATE_WORKOFSET = 800,
        CNC_USE_WORKOFSET = 801,
        CNC_SET_PROTECTION_COMMAND = 803,
        CNC_UPDATE_TOOLOFSET = 804,
        CNC_WRITE_VARIABLE = 805,
        CNC_READ_VARIABLE = 806,
        CNC_PASS_THRU_COMMAND = 807,
        CNC_SELECT_TABLE_COMMAND = 808,
        IGNOREROTAB_COMMAND = 900,
        CALIBRATEROTAB_COMMAND = 901,
        DIMENSION_START_LOCATION = 1000,
        DIMENSION_END_LOCATION = 1001,
        DIMENSION_X_LOCATION = 1002,
        DIMENSION_Y_LOCATION = 1003,
        DIMENSION_Z_LOCATION = 1004,
        DIMENSION_D_LOCATION = 1005,
        DIMENSION_R_LOCATION = 1006,
        DIMENSION_A_LOCATION = 1007,
        DIMENSION_T_LOCATION = 1008,
        DIMENSION_PR_LOCATION = 1009,
        DIMENSION_PA_LOCATION = 1010,
        DIMENSION_V_LOCATION = 1011,
        DIMENSION_L_LOCATION = 1012,
        DIMENSION_PD_LOCATION = 1013,
        DIMENSION_RT_LOCATION = 1014,
        DIMENSION_S_LOCATION = 1015,
        DIMENSION_RS_LOCATION = 1016,
        DIMENSION_H_LOCATION = 1017,
        DIMENSION_FLATNESS_LOCATION = 1018,
        DIMENSION_ROUNDNESS_LOCATION = 1019,
        DIMENSION_STRAIGHTNESS_LOCATION = 1020,
        DIMENSION_STRAIGHTNESS = 1100,
        DIMENSION_ROUNDNESS = 1101,
        /// <summary>
        /// DIMENSION_CIRCULARITY shares 1101 with DIMENSION_ROUNDNESS, so the two are one value.
        /// Comparing them gives true, and a switch cannot list both as case labels. ToString or
        /// Enum.GetName on 1101 returns only one of the two names, and the language does not fix
        /// which.
        /// </summary>
        DIMENSION_CIRCULARITY = 1101,
        DIMENSION_FLATNESS = 1102,
        DIMENSION_PERPENDICULARITY = 1103,
        DIMENSION_PARALLELISM = 1104,
        DIMENSION_PROFILE = 1105,
        /// <summary>
        /// DIMENSION_PROFILE_SURFACE and DIMENSION_PROFILE are both 1105, so they compare equal and
        /// print under a single shared name.
        /// </summary>
        DIMENSION_PROFILE_SURFACE = 1105,
        DIMENSION_3D_DISTANCE = 1106,
        DIMENSION_2D_DISTANCE = 1107,
        DIMENSION_3D_ANGLE = 1108,
        DIMENSION_2D_ANGLE = 1109,
        DIMENSION_RUNOUT = 1110,
        /// <summary>
        /// DIMENSION_TOTAL_RUNOUT and DIMENSION_RUNOUT are both 1110, with the same consequences as
        /// the other shared values above.
        /// </summary>
        DIMENSION_TOTAL_RUNOUT = 1110,
        DIMENSION_CONCENTRICITY = 1111,
        DIMENSION_ANGULARITY = 1112,
        DIMENSION_KEYIN = 1113,
        DIMENSION_COAXIALITY = 1114,
        DIMENSION_SYMMETRY = 1115,
        DIMENSION_CYLINDRICITY = 1116,
        /// <summary>
        /// DIMENSION_CIRCULAR_RUNOUT has its own value, 1117, so it does not equal DIMENSION_RUNOUT
        /// or DIMENSION_TOTAL_RUNOUT, which are both 1110.
        /// </summary>
        DIMENSION_CIRCULAR_RUNOUT = 1117,
        DIMENSION_PROFILE_LINE = 1118,
        DIMENSION_TRUE_START_POSITION = 1200,
        DIMENSION_TRUE_END_POSITION = 1201,
        DIMENSION_TRUE_X_LOCATION = 1202,
        DIMENSION_TRUE_Y_LOCATION = 1203,
        DIMENSION_TRUE_Z_LOCATION = 1204,
        DIMENSION_TRUE_DD_LOCATION = 1205,
        DIMENSION_TRUE_DF_LOCATION = 1206,
        DIMENSION_TRUE_PR_LOCATION = 1207,
        DIMENSION_TRUE_PA_LOCATION = 1208,
        DIMENSION_TRUE_DIAM_LOCATION = 1209,
        DIMENSION_TRUE_LD_LOCATION = 1210,
        DIMENSION_TRUE_WD_LOCATION = 1211,
        DIMENSION_TRUE_LF_LOCATION = 1212,
        DIMENSION_TRUE_WF_LOCATION = 1213,
        DIMENSION_TRUE_D1_LOCATION = 1214,
        DIMENSION_TRUE_D2_LOCATION = 1215,
        DIMENSION_TRUE_D3_LOCATION = 1216,
        DIMENSION_TRUE_FLATNESS_LOCATION = 1217,
        DIMENSION_TRUE_ROUNDNESS_LOCATION = 1218,
        DIMENSION_TRUE_STRAIGHTNESS_LOCATION = 1219,
        DATDEF_COMMAND = 1299,
        SIMULTANEOUS_EVALUATION = 1300,
        INBETWEEN_TOL = 1301,
        POINTCLOUD = 2001,
        POINTCLOUD_OPER = 2002,
        /// <summary>
        /// The last block jumps from 2002 to 12346. Within it, 12354 has no name while 12353 and
        /// 12355 do, so no range check on this enum can assume consecutive numbers, even near its
        /// top.
        /// </summary>
        BASIC_SCRIPT = 12346,
        END_SCRIPT = 12347,
        HYPER_LEGACY = 12348,
        END_HYPER_REPORT = 12349,
        HYPER_FORM = 12350,
        END_HYPER_FORM = 12351,
        HYPER_CUSTOM = 12352,
        HYPER_TEMPLATE = 12353,
        HYPER_REPORT = 12355
    }

    /// <summary>
    /// Normal is the only member that is zero; the other four run from -1 down to -4. A test such
    /// as value &lt; 0 therefore picks out exactly the named ranges, while a positive int cast to
    /// this type names no member.
    /// </summary>
    public enum QueryTypes
    {
        Normal = 0,
        All = -1,
        Today = -2,
        ThisWeek = -3,
        ThisMonth = -4
    }

    /// <summary>
    /// None is 0, so an unassigned value of this type reads as None rather than as either file
    /// kind.
    /// </summary>
    public enum RTFFileTypes
    {
        None = 0,
        TabelType = 1,
        DimLineType = 2
    }

    /// <summary>
    /// Weibull is 0, so an unassigned value reads as Weibull, not Unknown. Code that needs an
    /// explicit "not yet known" state must set Unknown, which is 6, itself.
    /// </summary>
    public enum SPCDistType
    {
        Weibull = 0,
        Lognormal = 1,
        Rayleigh = 2,
        Halfnormal = 3,
        Normal = 4,
        Exponential = 5,
        Unknown = 6
    }

    /// <summary>
    /// No values are written here, so the compiler numbers the members in order: Seconds 0, Minutes
    /// 1, Hours 2, Days 3. Reordering or inserting a member changes these numbers, and any int
    /// previously produced from this enum would then map to a different member.
    /// </summary>
    public enum TimeInterval
    {
        Seconds,
        Minutes,
        Hours,
        Days
    }

    /// <summary>
    /// Implicit numbering gives DateTime 0 and SampleIndex 1. An unassigned value therefore reads
    /// as DateTime, and reordering the two swaps what a stored 0 or 1 means.
    /// </summary>
    public enum TransactionCaptionStyles
    {
        DateTime,
        SampleIndex
    }

    /// <summary>
    /// InProcess is 0, so an unassigned state reads as InProcess. Finished and Abandoned must be
    /// set explicitly.
    /// </summary>
    public enum TransactionStates
    {
        InProcess = 0,
        Finished = 1,
        Abandoned = 2
    }

    /// <summary>
    /// Administrator is 0, so an unassigned level reads as Administrator. Numerically the levels
    /// run from 0 to 4, and WaitingforApproval sits far off at 999. Any comparison by number, such
    /// as level &gt; Offline, is true only for WaitingforApproval or for unnamed ints.
    /// </summary>
    public enum UserLevels
    {
        Administrator = 0,
        FullAccess = 1,
        DataCollector = 2,
        ReportViewer = 3,
        Offline = 4,
        WaitingforApproval = 999
    }

    /// <summary>
    /// Because of the Flags attribute, the options combine bitwise. ChangePasswordNextLogon |
    /// ChangePasswordPeriodicly gives 3, which ToString prints as both names joined by a comma.
    /// Test single options with &amp; or HasFlag. HasFlag(None) is always true, because every value
    /// contains the empty bit set, so checking for None needs value == None.
    /// </summary>
    [Flags]
    public enum UserPasswordOptions
    {
        None = 0,
        ChangePasswordNextLogon = 1,
        ChangePasswordPeriodicly = 2
    }

    /// <summary>
    /// This enum is not flags, so one value records a single status. Combining NoLoginOver180Days
    /// (1) with ThriceWrongPassword (2) gives 3, which no member names.
    /// </summary>
    public enum UserStatus
    {
        Normal = 0,
        NoLoginOver180Days = 1,
        ThriceWrongPassword = 2
    }

    /// <summary>
    /// Both is its own value, 2, not a bitwise combination. Gauge | Keyboard is 0 | 1, which equals
    /// 1, i.e. Keyboard, so callers must compare with Both directly rather than test bits.
    /// </summary>
    public enum ValueSourceTypes
    {
        Gauge = 0,
        Keyboard = 1,
        Both = 2
    }

    /// <summary>
    /// Pass is 0, so an unassigned result reads as Pass until it is set to Fail (1).
    /// </summary>
    public enum VariableValuePassFailType
    {
        Pass = 0,
        Fail = 1
    }

    /// <summary>
    /// Numeric is 0, so an unassigned value kind reads as Numeric rather than PassOrFail.
    /// </summary>
    public enum VariableValueTypes
    {
        Numeric = 0,
        PassOrFail = 1
    }

    /// <summary>
    /// The members run consecutively from 0 (Nominal) to 6 (SubFrozen) and are not flags, so one
    /// value names exactly one kind of change. A cast from 7 or higher names none of them.
    /// </summary>
    public enum VarChangs
    {
        Nominal = 0,
        UpperTol = 1,
        LowerTol = 2,
        Description = 3,
        DistributionType = 4,
        IndFrozen = 5,
        SubFrozen = 6
    }
    #endregion enums
}
