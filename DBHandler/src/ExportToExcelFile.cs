/*
 * Writes one Part and its related records into a new Excel workbook through late-bound COM calls,
 * then saves a copy under the given file name. ExportPartTemplate starts Excel and makes sure the
 * workbook has four sheets named Part, Variable, VariableSet and Trace, in that order. It hands
 * each sheet to one export method. Each export method writes a header row at row 1 and data from
 * row 2 down, always through SetCellValue. Excel is quit in a finally block, so every path that
 * gets past creating the application shuts it down again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
	public class ExportToExcelFile
	{
		public bool ExportPartTemplate(Part pt, DateTime dt, string fileName)
		{
			// Excel is reached only by ProgID and InvokeMember, so every Excel object below is a
			// plain object; a null type means the ProgID is not registered on this machine.
			Type objClassType;
			objClassType = Type.GetTypeFromProgID("Excel.Application");
			if (objClassType == null)
			{
				ExceptionHandler.ThrowException("Office excel has not been installed!", true);
				// Returns false before any Excel object is created.
				return false;	
			}
			// The instance is created outside the try, so a failure here skips the finally and no
			// Quit is attempted.
			object objExcelApp;
			//创建Excel对象
			objExcelApp = Activator.CreateInstance(objClassType);
			try
			{
				object objWorkBooks = objExcelApp.GetType().InvokeMember("Workbooks", BindingFlags.GetProperty, null, objExcelApp, null);
				//增加工作簿
				object objWorkBook = objWorkBooks.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, objWorkBooks, null);
				object objSheets = objWorkBook.GetType().InvokeMember("Worksheets", BindingFlags.GetProperty, null, objWorkBook, null);
				int iSheetCount = (int)objSheets.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, objSheets, null);
				// Sheets a new workbook already has are reused and renamed, and only the missing
				// ones are added.
				object objPartSheet = iSheetCount >= 1 ? objSheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, objSheets, new object[] { 1 }) : objSheets.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, objSheets, null);
				objPartSheet.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, objPartSheet, new object[] { "Part" });
				// Worksheets.Add takes After as its second argument, so each added sheet lands
				// behind the previous one. Example: with one default sheet, sheet 1 becomes Part,
				// and Variable, VariableSet and Trace are then added after it in turn.
				object objVariableSheet = iSheetCount >= 2 ? objSheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, objSheets, new object[] { 2 }) : objSheets.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, objSheets, new object[] { System.Type.Missing, objPartSheet, System.Type.Missing, System.Type.Missing });
				objVariableSheet.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, objVariableSheet, new object[] { "Variable" });
				object objVariableSetSheet = iSheetCount >= 3 ? objSheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, objSheets, new object[] { 3 }) : objSheets.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, objSheets, new object[] { System.Type.Missing, objVariableSheet, System.Type.Missing, System.Type.Missing });
				objVariableSetSheet.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, objVariableSetSheet, new object[] { "VariableSet" });
				object objTraceSheet = iSheetCount >= 4 ? objSheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, objSheets, new object[] { 4 }) : objSheets.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, objSheets, new object[] { System.Type.Missing, objVariableSetSheet, System.Type.Missing, System.Type.Missing });				
				objTraceSheet.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, objTraceSheet, new object[] { "Trace" });
				// All four sheets must exist and be named before any export runs; each export
				// writes only into the sheet it is given.
				this.ExportPart(pt, objPartSheet);
				this.ExportVariable(pt.Variables.ToList<Variable>(), objVariableSheet);
				this.ExportVariableSet(pt.VariableSets.ToList<VariableSet>(), objVariableSetSheet);
				this.ExportTraceField(pt.Part_Trace_Names.ToList<Part_Trace_Name>(), objTraceSheet);
				//保存
				objWorkBook.GetType().InvokeMember("SaveCopyAs", BindingFlags.InvokeMethod, null, objWorkBook, new object[] { fileName });
				//关闭
				objWorkBook.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, objWorkBook, new object[] { 0 });
				// SaveCopyAs writes the file without giving the workbook that path, and Close with
				// 0 discards the workbook without saving; these nulls only drop local references.
				objSheets = null;
				objWorkBook = null;
				objWorkBooks = null;
				return true;
			}
			catch (Exception excp)
			{
				// Any COM or data error while filling the sheets lands here; the finally block
				// still quits Excel after this returns false.
				ExceptionHandler.ThrowException(excp);
				return false;
			}
			finally
			{
				//关闭Excel进程
				objExcelApp.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, objExcelApp, null);
				// Dropping the last reference and forcing a collection lets the runtime release
				// the COM wrapper around the Excel application.
				objExcelApp = null;
				System.GC.Collect();
			}
		}

		/// <summary>
		/// Writes a two-row sheet: labels in row 1, columns 1 to 4, and this part's values under
		/// them in row 2.
		/// </summary>
		private void ExportPart(Part part, object sheet)
		{
			this.SetCellValue(sheet, 1, 1, "PartName");
			this.SetCellValue(sheet, 1, 2, "RevisionNumber");
			this.SetCellValue(sheet, 1, 3, "SerialNumber");
			this.SetCellValue(sheet, 1, 4, "SessionSize");
			this.SetCellValue(sheet, 2, 1, part.Part_Name);
			this.SetCellValue(sheet, 2, 2, part.RevisionNumber);
			this.SetCellValue(sheet, 2, 3, part.SerialNumber);
			this.SetCellValue(sheet, 2, 4, part.GaugeMeasurementSampleSize);
		}

		private void ExportVariable(List<Variable> varList, object sheet)
		{
			// The column counter restarts at 1 for the header and for every data row, so header
			// and values stay aligned only while both sequences keep the same order.
			int iColumIndex = 1;
			this.SetCellValue(sheet, 1, iColumIndex++, "Part_Name");
			this.SetCellValue(sheet, 1, iColumIndex++, "Feature_Name");
			this.SetCellValue(sheet, 1, iColumIndex++, "Dimemsion_Name");
			this.SetCellValue(sheet, 1, iColumIndex++, "Variable_Name");
			this.SetCellValue(sheet, 1, iColumIndex++, "ValueTypeEx");
			this.SetCellValue(sheet, 1, iColumIndex++, "ValueSourceTypeEx");
			this.SetCellValue(sheet, 1, iColumIndex++, "GaugeMeasurementGroupID");
			this.SetCellValue(sheet, 1, iColumIndex++, "GaugeID");
			this.SetCellValue(sheet, 1, iColumIndex++, "Lower_Tolerance");
			this.SetCellValue(sheet, 1, iColumIndex++, "Nominal");
			this.SetCellValue(sheet, 1, iColumIndex++, "Upper_Tolerance");
			// Row i + 2 holds varList[i] because row 1 is the header, so the first variable goes
			// to row 2; an empty list leaves only the header.
			for (int i = 0; i < varList.Count; i++)
            {
				iColumIndex = 1;
				// The part name is read through Part_Dim_Feat.Part, so a variable without a
				// Part_Dim_Feat link throws a NullReferenceException here.
				this.SetCellValue(sheet, i + 2, iColumIndex++, varList[i].Part_Dim_Feat.Part.Part_Name);
				this.SetCellValue(sheet, i + 2, iColumIndex++, varList[i].Feature_Name);
				this.SetCellValue(sheet, i + 2, iColumIndex++, varList[i].Dimemsion_Name);
				this.SetCellValue(sheet, i + 2, iColumIndex++, varList[i].Variable_Name);
				// Both value-type columns are written as their ToString text.
				this.SetCellValue(sheet, i + 2, iColumIndex++, varList[i].ValueTypeEx.ToString());
				this.SetCellValue(sheet, i + 2, iColumIndex++, varList[i].ValueSourceTypeEx.ToString());
				this.SetCellValue(sheet, i + 2, iColumIndex++, varList[i].GaugeMeasurementGroupID);
				this.SetCellValue(sheet, i + 2, iColumIndex++, varList[i].GaugeID);
				// The tolerance and nominal columns take each variable's Display_ values.
				this.SetCellValue(sheet, i + 2, iColumIndex++, varList[i].Display_LowerTolerance);
				this.SetCellValue(sheet, i + 2, iColumIndex++, varList[i].Display_Nominal);
				this.SetCellValue(sheet, i + 2, iColumIndex++, varList[i].Display_UpperTolerance);
            }
		}

		private void ExportVariableSet(List<VariableSet> varSetList, object sheet)
		{
			int iColumIndex = 1;
			this.SetCellValue(sheet, 1, iColumIndex++, "PartName");
			this.SetCellValue(sheet, 1, iColumIndex++, "VariableSet_Name");
			this.SetCellValue(sheet, 1, iColumIndex++, "Feature_Name");
			this.SetCellValue(sheet, 1, iColumIndex++, "Dimemsion_Name");
			this.SetCellValue(sheet, 1, iColumIndex++, "Variable_Name");
			// Rows are counted across all sets, one row per variable in a set. Example: set A with
			// two variables fills rows 2 and 3, and set B with one fills row 4; a set with no
			// variables writes no row.
			int iRowIndex = 2;
			for (int i = 0; i < varSetList.Count; i++)
			{
				for (int j = 0; j < varSetList[i].VariableSet_Variables.Count; j++)
				{
					this.SetCellValue(sheet, iRowIndex, 1, varSetList[i].Part.Part_Name);
					this.SetCellValue(sheet, iRowIndex, 2, varSetList[i].VariableSet_Name);
					// The variable's Feature_Name is matched against either the feature name or
					// the dimension name of the part's Part_Dim_Feats, and the first match wins.
					string sFeatureOrDimensionName = varSetList[i].VariableSet_Variables[j].Feature_Name;
					Part_Dim_Feat pdf = varSetList[i].Part.Part_Dim_Feats.Where<Part_Dim_Feat>(p => p.Feature_Name == sFeatureOrDimensionName || p.Dimension_Name == sFeatureOrDimensionName).FirstOrDefault<Part_Dim_Feat>();
					// With no match, columns 3 and 4 stay empty for this row, while columns 1, 2
					// and 5 are still filled.
					if (pdf != null)
					{
						this.SetCellValue(sheet, iRowIndex, 3, pdf.Feature_Name);
						this.SetCellValue(sheet, iRowIndex, 4, pdf.Dimension_Name);
					}
					this.SetCellValue(sheet, iRowIndex, 5, varSetList[i].VariableSet_Variables[j].Variable_Name);
					iRowIndex += 1;
				}
			}
		}

		private void ExportTraceField(List<Part_Trace_Name> traceList, object sheet)
		{
			int iColumIndex = 1;
			this.SetCellValue(sheet, 1, iColumIndex++, "Part_Name");
			this.SetCellValue(sheet, 1, iColumIndex++, "Trace_Name");
			this.SetCellValue(sheet, 1, iColumIndex++, "Is_Required");
			// Each trace name gets row i + 2, with three columns: part name, trace name and the
			// Is_Required value.
			for (int i = 0; i < traceList.Count; i++)
			{
				this.SetCellValue(sheet, i + 2, 1, traceList[i].Part.Part_Name);
				this.SetCellValue(sheet, i + 2, 2, traceList[i].Trace_Name);
				this.SetCellValue(sheet, i + 2, 3, traceList[i].Is_Required);
			}
		}

		/// <summary>
		/// Every write fetches the sheet's UsedRange again and sets one cell through Item(row,
		/// column). Both indexes are 1-based and counted from the range's top-left cell, so each
		/// cell costs a full chain of COM calls.
		/// </summary>
		private void SetCellValue(object sheet, int rowIndex, int columnIndex, object value)
		{
			object objUsedRange = sheet.GetType().InvokeMember("UsedRange", BindingFlags.GetProperty, null, sheet, null);
			object objItem = objUsedRange.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, objUsedRange, new object[] { rowIndex, columnIndex });
			//set value of item
			objItem.GetType().InvokeMember("Value", BindingFlags.SetProperty, null, objItem, new object[] { value });
		}
	}

}
