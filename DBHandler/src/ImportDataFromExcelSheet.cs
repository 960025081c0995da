/*
 * Loads an .xls workbook through late-bound Excel automation and turns each worksheet into an
 * EFWorksheet that holds its parsed lines and column count. One sheet is exposed as the current
 * sheet, and its lines feed the inherited LineObjects, MaxColumns and Header. LoadFrom builds the
 * whole Worksheets list, then picks the current sheet by the remembered SheetName, else by
 * SheetIndex, else the first sheet. Choosing a sheet later through CurrentWorksheet copies its
 * data into the base state and records its name and index. SaveProperties and LoadProperties
 * persist that name and index under a "Sheet" element, so the same sheet is chosen on the next
 * load.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DBHandler
{
    public class ImportDataFromExcelSheet : ImportDataFromColumnFile
    {
	    private int _sheetIndex;
	    private string _sheetName;
        /// <summary>
        /// The selected sheet; LoadFrom writes this field directly, so the setter's side effects
        /// run only for selections made afterwards.
        /// </summary>
        private EFWorksheet _currentWorksheet;
        /// <summary>
        /// Rebuilt on each LoadFrom; a worksheet's Index is its zero-based position in this list.
        /// </summary>
        private List<EFWorksheet> _worksheets = new List<EFWorksheet>();

        public ImportDataFromExcelSheet()
        {
            KeyName = "Excel";
            Title = "Excel";
            FileFilter = "Excel Files(*.xls)|*.xls";
        }

        public List<EFWorksheet> Worksheets
        {
            get { return _worksheets; }
        }

        public EFWorksheet CurrentWorksheet
        {
            get { return _currentWorksheet; }
            set
            {
                // Reference comparison: assigning the sheet that is already selected raises no
                // notifications and re-reads nothing.
                if (!object.ReferenceEquals(_currentWorksheet, value))
                {
                    _currentWorksheet = value;
                    SendPropertyChanged("CurrentWorksheet");
                    // Assigning null only clears the selection; the previous sheet's lines, column
                    // count and header stay in the base state.
                    if (_currentWorksheet != null)
                    {
                        SheetIndex = _currentWorksheet.Index;
                        SheetName = _currentWorksheet.Name;
                        LineObjects = _currentWorksheet.LineObjects;
                        MaxColumns = _currentWorksheet.MaxColumns;
                        // The first line becomes the header only when FirstIsHeader is set and the
                        // sheet has at least one line; otherwise any earlier header is cleared.
                        if (FirstIsHeader && LineObjects.Count() > 0)
                        {
                            Header = LineObjects[0];
                        }
                        else
                        {
                            Header = null;
                        }
                        SendPropertyChanged("LineObjects");
                        SendPropertyChanged("MaxColumns");
                        SendPropertyChanged("MaxRows");
                    }
                }
            }
        }

        public int SheetIndex
        {
            get { return _sheetIndex; }
            set
            {
                if (_sheetIndex != value)
                {
                    _sheetIndex = value;
                    SendPropertyChanged("SheetIndex");
                }
            }
        }
        public string SheetName
        {
            get { return _sheetName; }
            set
            {
                if (_sheetName != value)
                {
                    _sheetName = value;
                    SendPropertyChanged("SheetName");
                }
            }
        }

        public override bool IsThisKindofFile(string szFile)
        {
            // Case-insensitive extension match, so "DATA.XLS" is accepted while ".xlsx" or a name
            // without an extension is rejected.
            if (string.Compare(System.IO.Path.GetExtension(szFile), ".xls", true) != 0)
            {
                return false;
            }

            return true;
        }

        public override void LoadFrom(object szFile)
        {
            CurrentFileNameImporting = szFile.ToString();
            // Clears results from any earlier load before the workbook is opened, so sheets from a
            // previous file never mix with this one.
            Worksheets.Clear();
            LineObjects.Clear();
            MaxColumns = 0;

            // Every automation call below is late-bound through reflection on the object created
            // from this ProgID; a null type means no such COM server is registered, and the
            // exception is raised before any Excel instance is created.
            Type EApp = Type.GetTypeFromProgID("Excel.Application");
            if (EApp == null)
            {
                throw (new Exception("Office excel has not been installed!"));
            }

            object oXL = Activator.CreateInstance(EApp);
            try
            {
                // This one progress argument, with Max 2, is shared by every sheet's LoadFrom and
                // by the final end event.
                ImpEventArgs arg = new ImpEventArgs()
                {
                    Description = "Load file...",
                    Max = 2,
                    Current = 0,
                };
                FireBeginImportingEvent(arg);

                object oWBS = oXL.GetType().InvokeMember("Workbooks",
                    System.Reflection.BindingFlags.GetProperty, null, oXL, null);
                object oWB = oWBS.GetType().InvokeMember("Open",
                    System.Reflection.BindingFlags.InvokeMethod, null, oWBS,
                    new object[] { szFile.ToString() });

                object oShts = oWB.GetType().InvokeMember("Worksheets",
                    System.Reflection.BindingFlags.GetProperty, null,
                    oWB, null);
                int nCount = (int)oShts.GetType().InvokeMember("Count",
                    System.Reflection.BindingFlags.GetProperty, null,
                    oShts, null);
                // The Worksheets collection is 1-based, so n runs from 1 to Count while
                // EFWorksheet.Index stores n - 1; for three sheets the indices are 0, 1 and 2,
                // matching their positions in Worksheets.
                for (int n = 1; n <= nCount; n++)
                {
                    object oSht = oShts.GetType().InvokeMember("Item",
                        System.Reflection.BindingFlags.GetProperty, null,
                        oShts, new object[] { n });
                    EFWorksheet ws = new EFWorksheet()
                    {
                        Owner = this,
                        Index = n - 1,
                    };
                    ws.LoadFrom(oSht, arg);
                    Worksheets.Add(ws);
                }
                // Passing 0 as the first argument closes the workbook without saving changes.
                oWB.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod,
                    null, oWB, new object[] { 0 });
                oShts = null;
                oWB = null;
                oWBS = null;
                _currentWorksheet = null;

                // A saved name that matches wins first; for example, if SheetName is "Data" and no
                // sheet has that name, and SheetIndex is 5 on a three-sheet book, both tests fail
                // and the first sheet is used. An empty workbook leaves no current sheet.
                if (! string.IsNullOrEmpty(SheetName))
                {
                    _currentWorksheet = Worksheets.FirstOrDefault(p => p.Name == SheetName);
                }
                if (_currentWorksheet == null &&
                    SheetIndex >= 0 &&
                    SheetIndex < Worksheets.Count)
                {
                    _currentWorksheet = Worksheets[SheetIndex];
                }
                if (_currentWorksheet == null)
                {
                    _currentWorksheet = Worksheets.FirstOrDefault();
                }
                // Because the field was set directly, the current sheet's data is copied here and
                // the change notifications below are raised by hand; SheetName, SheetIndex and
                // Header are not updated on this path.
                if (_currentWorksheet != null)
                {
                    LineObjects = _currentWorksheet.LineObjects;
                    MaxColumns = _currentWorksheet.MaxColumns;
                }
                EndLoadFrom();
                FireEndImportingEvent(arg, false);
                SendPropertyChanged("Worksheets");
                SendPropertyChanged("CurrentWorksheet");
                SendPropertyChanged("LineObjects");
                SendPropertyChanged("MaxColumns");
                SendPropertyChanged("MaxRows");
            }
            catch (Exception ex)
            {
                // On a failure the exception goes to the shared handler, and an end event with the
                // Error state is raised using a fresh argument.
                Net.DalbeTor.SOLLETIX.Datapage.HelperLib.ExceptionHandler.ThrowException(ex);
                ImpEventArgs arg = new ImpEventArgs()
                {
                    Description = "Load file...",
                    Max = 1,
                    Current = 0,
                    State = ImpEventStates.Error
                };
                FireEndImportingEvent(arg, false);
            }
            finally
            {
                // The finally block tells the Excel instance to quit whether loading succeeded or
                // failed; dropping the reference and forcing a collection lets the COM wrapper be
                // released.
                oXL.GetType().InvokeMember("Quit",
                    System.Reflection.BindingFlags.InvokeMethod, null, oXL, null);
                oXL = null;
                System.GC.Collect();
            }
        }

        public override void LoadProperties(System.Xml.Linq.XElement ele)
        {
            // Current values act as defaults when the "Sheet" element or attribute is absent; the
            // base properties are read afterwards.
            SheetName = Net.DalbeTor.SOLLETIX.Datapage.HelperLib.XMLFile.ReadAttributeValue(ele, "Sheet", "Name", SheetName);
            SheetIndex = Net.DalbeTor.SOLLETIX.Datapage.HelperLib.XMLFile.ReadAttributeValueAsInt(ele, "Sheet", "Index", SheetIndex);
            base.LoadProperties(ele);
        }
        public override void SaveProperties(System.Xml.Linq.XElement ele)
        {
            // Stores the chosen sheet's name and index as attributes of the "Sheet" child, which
            // LoadFrom later uses to reselect it.
            Net.DalbeTor.SOLLETIX.Datapage.HelperLib.XMLFile.WriteAttributeValue(Net.DalbeTor.SOLLETIX.Datapage.HelperLib.XMLFile.RetrieveElement(ele, "Sheet"), "Name", SheetName);
            Net.DalbeTor.SOLLETIX.Datapage.HelperLib.XMLFile.WriteAttributeValue(Net.DalbeTor.SOLLETIX.Datapage.HelperLib.XMLFile.RetrieveElement(ele, "Sheet"), "Index", SheetIndex);
            base.SaveProperties(ele);
        }
    }
}
