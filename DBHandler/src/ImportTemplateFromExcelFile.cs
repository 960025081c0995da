/*
 * Reads a four-sheet Excel workbook through late-bound COM calls and turns its rows into pending
 * inserts on one shared data context: parts, dimension and feature groups, variables with
 * nominals, variable sets and trace names. ImportTemplate opens the workbook and hands sheets 1 to
 * 4, in that order, to the per-sheet importers. It then submits everything at once and quits Excel
 * in a finally block. Each importer starts at row 2 of the sheet's used range, reads cells through
 * GetCellString, and calls ImportPart to find or create the row's part by name, so a part staged
 * by an earlier sheet is reused rather than created twice.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class ImportTemplateFromExcelFile
    {
        /// <summary>
        /// Cached context. Every importer and ImportPart go through DB, so all inserts land in one
        /// change set, which the single submit in ImportTemplate writes.
        /// </summary>
        private DataPageDataContext _dB;
        public DataPageDataContext DB
        {
            // Takes DataPageDataContext.Current on the first read and keeps it; if Current is
            // null, the getter tries again on the next read.
            get
            {
                if (_dB == null)
                    _dB = DataPageDataContext.Current;

                return _dB;
            }
        }

        /// <summary>
        /// Optional dispatcher set by the caller; when it is left null, Invoke falls back to the
        /// dispatcher of the calling thread.
        /// </summary>
        private Dispatcher _mainDispatcher = null;
        public Dispatcher MainDispatcher
        {
            get 
            {
                return _mainDispatcher;
            }
            set 
            {
                _mainDispatcher = value;
            }
        }

        /// <summary>
        /// Runs method synchronously through Dispatcher.Invoke and returns its result, so any state
        /// the delegate assigns is already set when this returns. ImportPart relies on that for the
        /// Part it constructs.
        /// </summary>
        public object Invoke(Delegate method, params object[] args)
        {
            if (MainDispatcher != null)
                return MainDispatcher.Invoke(method, args);
            else
                return Dispatcher.CurrentDispatcher.Invoke(method, args);
        }

        /// <summary>
        /// Import Template file as Part
        /// </summary>
        /// <param name="fileName">excel file name</param>
        /// <returns></returns>
        public bool ImportTemplate(string fileName)
        {
            // check excel exist or not
            Type oType = Type.GetTypeFromProgID("Excel.Application");
            // Null when no Excel COM class is registered; the import then stops before any
            // workbook is opened.
            if (oType == null)
            {
                ExceptionHandler.ThrowException("Office excel has not been installed!", true);
                return false;
            }

            // create processers
            object excelApp = Activator.CreateInstance(oType);
            try
            {
                // create workbook
                object oObjects = excelApp.GetType().InvokeMember("Workbooks", BindingFlags.GetProperty, null, excelApp, null);
                // Workbooks.Open takes the file name as given; a missing or unreadable file throws
                // into the catch below before any row is staged.
                object oWorkbook = oObjects.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, oObjects, new object[] { fileName });
                object oSheets = oWorkbook.GetType().InvokeMember("Worksheets", BindingFlags.GetProperty, null, oWorkbook, null);
                // get work sheet count
                int iSheetCount = (int)oSheets.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, oSheets, null);
                // get work sheet one
                object oPartSheet = iSheetCount >= 1 ? oSheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, oSheets, new object[] { 1 }) : null;
                // get work sheet two
                object oVariableSheet = iSheetCount >= 2 ? oSheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, oSheets, new object[] { 2 }) : null;
                // get work sheet three
                object oVariableSetSheet = iSheetCount >= 3 ? oSheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, oSheets, new object[] { 3 }) : null;
                // get work sheet four
                object oTracesSheet = iSheetCount >= 4 ? oSheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, oSheets, new object[] { 4 }) : null;
                // import part
                if (oPartSheet != null)
                {
                    // Sheet 1 runs first so that its parts are staged with their revision, serial
                    // and sample size. If a later sheet named a part first, ImportPart would have
                    // created it with those fields empty, and that part is the one kept.
                    ImportPartSheet(oPartSheet);
                }
                // import variable
                if (oVariableSheet != null)
                {
                    ImportVariablesSheet(oVariableSheet);
                }
                // import variableset
                if (oVariableSetSheet != null)
                {
                    ImportVariableSetsSheet(oVariableSetSheet);
                }
                // import traces
                if (oTracesSheet != null)
                {
                    ImportTracesSheet(oTracesSheet);
                }
                // submit changed
                DB.SubmitChangesAndAddLog("Import Part Template");
                // close file
                oWorkbook.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, oWorkbook, new Object[] { 0 });
                // The Close call above passes 0 for SaveChanges, so the workbook file is left as
                // it was. Dropping these references lets the forced collection in finally reclaim
                // their COM wrappers.
                oSheets = null;
                oWorkbook = null;
                oObjects = null;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from opening, reading or staging rows lands here before the
                // submit, so this call writes none of the staged rows.
                ExceptionHandler.ThrowException(ex);
                return false;
            }
            finally
            {
                // close excel
                excelApp.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, excelApp, null);
                // Quit runs on success and on failure alike. Dropping the reference and forcing a
                // collection lets the runtime release the COM wrapper for the Excel application.
                excelApp = null;
                System.GC.Collect();
            }
        }

        /// <summary>
        /// import part sheet 
        /// </summary>
        /// <param name="sheet">sheet to import</param>
        private void ImportPartSheet(object sheet)
        {
            // Row 1 of the used range is treated as a header, and data rows run from 2 through the
            // used range's row count, so a sheet holding only a header yields no parts.
            int iSheetCount = GetSheetRowCount(sheet);
            for (int i = 2; i <= iSheetCount; i++)
            {
                string part_name = GetCellString(sheet, i, 1);
                string revision_number = GetCellString(sheet, i, 2);
                string serial_number = GetCellString(sheet, i, 3);
                string session_size = GetCellString(sheet, i, 4);
                // Rows with an empty part name are skipped. For a part that already exists, the
                // other columns are ignored, because ImportPart does not update it.
                if (!String.IsNullOrEmpty(part_name))
                {
                    ImportPart(part_name, revision_number, serial_number, session_size);
                }
            }
        }

        /// <summary>
        /// import variable sheet 
        /// </summary>
        /// <param name="sheet">sheet to import</param>
        private void ImportVariablesSheet(object sheet)
        {
            int iSheetCount = GetSheetRowCount(sheet);
            for (int i = 2; i <= iSheetCount; i++)
            {
                // Columns are read in fixed order A to K by incrementing iIndex: part, feature,
                // dimension, variable, value type, source type, a skipped column G, gauge, low
                // tolerance, nominal and upper tolerance.
                int iIndex = 1;
                string sPartName = GetCellString(sheet, i, iIndex++);
                string sFeatureName = GetCellString(sheet, i, iIndex++);
                string sDimensionName = GetCellString(sheet, i, iIndex++);
                string sVariableName = GetCellString(sheet, i, iIndex++);
                string sValueType = GetCellString(sheet, i, iIndex++);
                string sSourceType = GetCellString(sheet, i, iIndex++);
                // unused column
                GetCellString(sheet, i, iIndex++);
                string sGauge = GetCellString(sheet, i, iIndex++);
                string sLowTolerance = GetCellString(sheet, i, iIndex++);
                string sNominal = GetCellString(sheet, i, iIndex++);
                string sUpTolerance = GetCellString(sheet, i, iIndex++);

                // Like the other sheets, a row with an empty part name is skipped here.
                if (String.IsNullOrEmpty(sPartName))
                    continue;
                // ImportPart is passed empty revision, serial and size, so a part not yet known by
                // name is created here with revision and serial empty and no sample size.
                Part part = ImportPart(sPartName, String.Empty, String.Empty, String.Empty);
                // find variable dim
                Part_Dim_Feat p = !String.IsNullOrEmpty(sFeatureName) && !String.IsNullOrEmpty(sDimensionName) ? part.Part_Dim_Feats.Where(p1 => p1.Feature_Name == sFeatureName && p1.Dimension_Name == sDimensionName).FirstOrDefault() :
                                    (!String.IsNullOrEmpty(sFeatureName) ? part.Part_Dim_Feats.Where(p1 => p1.Feature_Name == sFeatureName).FirstOrDefault() :
                                    part.Part_Dim_Feats.Where(p1 => p1.Dimension_Name == sDimensionName).FirstOrDefault());
                // add dimension
                if (p == null)
                {
                    // The lookup above matches on feature and dimension when both are given, on
                    // the feature alone when only it is given, and otherwise on the dimension
                    // alone. For example, feature "F1" with an empty dimension matches the first
                    // F1 group whatever its dimension. When nothing matches, a group is created
                    // with both names as read.
                    p = new Part_Dim_Feat();
                    p.Part = part;
                    p.Feature_Name = sFeatureName;
                    p.Dimension_Name = sDimensionName;
                    DB.Part_Dim_Feats.InsertOnSubmit(p);
                }
                // find variable
                Variable v = p.Variables.Where(p1 => p1.Variable_Name == sVariableName).FirstOrDefault();
                // add variable
                if (v == null)
                {
                    // A variable is looked up by name within its group only; when it already
                    // exists, none of the row's type, gauge or tolerance columns change it.
                    v = new Variable();
                    v.Part_Dim_Feat = p;
                    v.Variable_Name = sVariableName;
                    v.Description = null;
                    // The gauge text is always stored. It also becomes the measurement group id
                    // when it parses as an integer: "12" gives 12, while "G12" leaves the id
                    // unset.
                    v.GaugeID = sGauge;
                    int gageMeasureGroupID = 0;
                    if (Int32.TryParse(sGauge, out gageMeasureGroupID))
                        v.GaugeMeasurementGroupID = gageMeasureGroupID;
                    // These locals only serve as out slots. ValueTypeEx and ValueSourceTypeEx are
                    // assigned only when the text parses as an enum name or number (case ignored),
                    // so blank or unknown text leaves the Variable's own defaults.
                    VariableValueTypes valueType = VariableValueTypes.Numeric;
                    ValueSourceTypes sourceType = ValueSourceTypes.Gauge;
                    if (!String.IsNullOrEmpty(sValueType))
                        if (Enum.TryParse<VariableValueTypes>(sValueType, true, out valueType))
                            v.ValueTypeEx = valueType;
                    if (!String.IsNullOrEmpty(sSourceType))
                        if (Enum.TryParse<ValueSourceTypes>(sSourceType, true, out sourceType))
                            v.ValueSourceTypeEx = sourceType;

                    DB.Variables.InsertOnSubmit(v);
                }
                // variable nominal
                Variable_Nominal vn = v.Variable_Nominals.Where(p1 => p1.Name == null).FirstOrDefault();
                if (vn == null)
                {
                    vn = new Variable_Nominal();
                    vn.Variable = v;
                    // Limits are read only for numeric variables; any other variable gets a
                    // nominal with no values set here.
                    if (v.ValueTypeEx == VariableValueTypes.Numeric)
                    {
                        double nominal = 0, uptol = 0, lowtol = 0;
                        // Each value is parsed with the current culture; text that fails to parse
                        // leaves that field at the new nominal's default.
                        if (double.TryParse(sNominal, out nominal))
                            vn.Nominal = nominal;
                        if (double.TryParse(sUpTolerance, out uptol))
                            vn.Upper_Tolerance = uptol;
                        if (double.TryParse(sLowTolerance, out lowtol))
                            vn.Lower_Tolerance = lowtol;

                        // A positive lower tolerance is stored negated, so 0.05 and -0.05 in the
                        // sheet both end up as -0.05; zero stays zero.
                        if (vn.Lower_Tolerance > 0 && vn.Lower_Tolerance != null)
                            vn.Lower_Tolerance = vn.Lower_Tolerance * -1;
                    }
                    DB.Variable_Nominals.InsertOnSubmit(vn);
                }
            }
        }

        /// <summary>
        /// import variable set sheet 
        /// </summary>
        /// <param name="sheet">sheet to import</param>
        private void ImportVariableSetsSheet(object sheet)
        {
            int iSheetCount = GetSheetRowCount(sheet);
            for (int i = 2; i <= iSheetCount; i++)
            {
                // Columns A to E hold the part, set name, feature, dimension and variable.
                int index = 1;
                string strPartName = GetCellString(sheet, i, index++);
                string strVariableSetName = GetCellString(sheet, i, index++);
                string strFeatureName = GetCellString(sheet, i, index++);
                string strDimensionName = GetCellString(sheet, i, index++);
                string strVariableName = GetCellString(sheet, i, index++);
                if (!String.IsNullOrEmpty(strPartName))
                {
                    Part part = ImportPart(strPartName, String.Empty, String.Empty, String.Empty);
                    // find variable set
                    VariableSet varset = part.VariableSets.Where(p => p.VariableSet_Name == strVariableSetName).FirstOrDefault();
                    // add varset
                    if (varset == null)
                    {
                        // Sets are matched by exact name within the part, and a new one is staged
                        // only when none matches.
                        varset = new VariableSet();
                        varset.VariableSet_Name = strVariableSetName;
                        varset.Part = part;
                        DB.VariableSets.InsertOnSubmit(varset);
                    }
                    // find variable
                    VariableSet_Variable variable = varset.VariableSet_Variables.Where(p => p.Variable_Name == strVariableName && (p.Feature_Name == strFeatureName || p.Feature_Name == strDimensionName)).FirstOrDefault();
                    // add variable
                    if (variable == null)
                    {
                        // An existing entry matches when its stored Feature_Name equals either the
                        // feature or the dimension column. This mirrors how a new entry stores the
                        // feature, or the dimension when the feature is empty. For example, an
                        // empty feature with dimension "D2" stores "D2" and later matches on "D2".
                        variable = new VariableSet_Variable();
                        variable.VariableSet = varset;
                        variable.Variable_Name = strVariableName;
                        variable.Feature_Name = !String.IsNullOrEmpty(strFeatureName) ? strFeatureName : strDimensionName;
                        DB.VariableSet_Variables.InsertOnSubmit(variable);
                    }
                }
            }
        }

        /// <summary>
        /// import part trace sheet 
        /// </summary>
        /// <param name="sheet">sheet to import</param>
        private void ImportTracesSheet(object sheet)
        {
            int SheetCount = GetSheetRowCount(sheet);
            for (int i = 2; i <= SheetCount; i++)
            {
                // Columns A to C hold the part, trace name and required flag; a row with a part
                // but no trace name still creates the part.
                string part_name = GetCellString(sheet, i, 1);
                string trace_name = GetCellString(sheet, i, 2);
                string is_required = GetCellString(sheet, i, 3);
                if (!String.IsNullOrEmpty(part_name))
                {
                    Part part = ImportPart(part_name, String.Empty, String.Empty, String.Empty);
                    if (!String.IsNullOrEmpty(trace_name))
                    {
                        // Trace names are matched exactly within the part, and an existing trace
                        // keeps its Is_Required value.
                        Part_Trace_Name trace_n = part.Part_Trace_Names.Where(p => p.Trace_Name == trace_name).FirstOrDefault();
                        if (trace_n == null)
                        {
                            trace_n = new Part_Trace_Name();
                            trace_n.Part = part;
                            trace_n.Trace_Name = trace_name;
                            // Boolean.Parse accepts only true or false text, case ignored. A
                            // Boolean cell reads back as "True" or "False", while empty or other
                            // text throws through to the catch in ImportTemplate.
                            trace_n.Is_Required = Boolean.Parse(is_required);
                            DB.Part_Trace_Names.InsertOnSubmit(trace_n);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one cell of the sheet's used range as text, returning an empty string for an empty
        /// cell. Row and column are relative to the used range's top-left cell, so if data starts
        /// at B3, (1,1) is B3. Numeric cells arrive as doubles, so 5 reads as "5" and 0.5 as "0.5"
        /// in the current culture.
        /// </summary>
        private string GetCellString(object sheet, int rowIndex, int columnIndex)
        {
            try
            {
                object oUsedRange = sheet.GetType().InvokeMember("UsedRange", BindingFlags.GetProperty, null, sheet, null);
                object oUsedCell = oUsedRange.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, oUsedRange, new object[] { rowIndex, columnIndex });
                object oValue = oUsedCell.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, oUsedCell, null);
                return oValue == null ? String.Empty : oValue.ToString();
            }
            catch (Exception ex)
            {
                // A COM failure is passed to ExceptionHandler, and the cell reads as empty if that
                // call returns.
                ExceptionHandler.ThrowException(ex);
                return String.Empty;
            }
        }

        /// <summary>
        /// Counts the rows of the used range, header row included; the importers loop up to this
        /// value inclusive.
        /// </summary>
        private int GetSheetRowCount(object sheet)
        {
            object oUsedRange = sheet.GetType().InvokeMember("UsedRange", BindingFlags.GetProperty, null, sheet, null);
            object oRows = oUsedRange.GetType().InvokeMember("Rows", BindingFlags.GetProperty, null, oUsedRange, null);
            int iRowCount = (int)oRows.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, oRows, null);
            return iRowCount;
        }

        /// <summary>
        /// Works like GetSheetRowCount but counts the used range's columns.
        /// </summary>
        private int GetSheetColumnCount(object sheet)
        {
            object oUsedRange = sheet.GetType().InvokeMember("UsedRange", BindingFlags.GetProperty, null, sheet, null);
            object oRows = oUsedRange.GetType().InvokeMember("Columns", BindingFlags.GetProperty, null, oUsedRange, null);
            int iColumnCount = (int)oRows.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, oRows, null);
            return iColumnCount;
        }

        /// <summary>
        /// Import a Part in DB, if exist, There are no updates ,if not new one
        /// </summary>
        /// <param name="sPartName"></param>
        /// <param name="sRevisionNumber"></param>
        /// <param name="sSerialNumber"></param>
        /// <param name="sSessionSize"></param>
        /// <returns></returns>
        private Part ImportPart(string sPartName, string sRevisionNumber, string sSerialNumber, string sSessionSize)
        {
            try
            {
                // Matches only non-deleted parts, by exact name, in the database or among the parts
                // this import has added and not yet submitted.
                Part _part = DB.Parts.Where(p => p.Part_Deleted == false && p.Part_Name == sPartName).FirstOrDefault()
                    ?? DB.GetChangeSet().Inserts.OfType<Part>().FirstOrDefault(p => p.Part_Name == sPartName);
                // add part
                if (_part == null)
                {
                    // Only the Part constructor goes through Invoke, so it runs on
                    // MainDispatcher's thread when one is set. Invoke blocks until it has run, so
                    // _part is set before the fields below are assigned.
                    Invoke(
                        new Action(
                            delegate()
                            {
                                _part = new Part();
                            }
                        )
                    );

                    // Session size must be whole-number text when given. "5" sets a sample size of
                    // 5, while "5.5" or other text makes int.Parse throw into the catch below
                    // before the part is staged.
                    _part.Part_Name = sPartName;
                    _part.RevisionNumber = sRevisionNumber;
                    _part.SerialNumber = sSerialNumber;
                    if (!String.IsNullOrEmpty(sSessionSize))
                        _part.GaugeMeasurementSampleSize = int.Parse(sSessionSize);
                    _part.Description = null;
                    // Not submitted here: the one submit at the end of ImportTemplate writes all
                    // rows or none.
                    DB.Parts.InsertOnSubmit(_part);
                }
                return _part;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return null;
            }
        }
    }
}
