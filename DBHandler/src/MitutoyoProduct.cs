/*
 * Holds one import profile: where the part name, date and time sit in the header lines, how many
 * measurements each file carries, and the trace and variable maps. The profile is edited through a
 * dialog and stored as XML through the LoadProperties/SaveProperties pairs. Import writes the
 * mapped file content into the database under a table lock in four steps (parts, transactions,
 * traces, variables). Each step submits its own changes and raises begin, progress and end events
 * on the owning importer. The steps share _part and _transactionList, so they must run in that
 * order, and a false result from any step stops the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.IO;
using System.Data.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Diagnostics;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;


namespace DBHandler {
	public partial class MitutoyoProduct : INotifyPropertyChanged {
		private ImportDataFromMitutoyoTextFile _mitutoyoTextFileImp = null;
		String _name = null;
		MitutoyoHeaderDataMap _productTypeMap = null;
		MitutoyoHeaderData _partNameMap = null;
		MitutoyoHeaderData _dateMap = null;
		MitutoyoHeaderData _timeMap = null;

		/// <summary>
		/// Fixed upper figure exposed through MaxMeasureCount; the MeasureCount setter does not
		/// clamp to it.
		/// </summary>
		private static int _maxMeasureCount = 6;
		/// <summary>
		/// Number of measurements per file; each one becomes its own Transaction during import and
		/// selects one entry of a variable map's Keywords.
		/// </summary>
		int _measureCount = 3;

		public MitutoyoProduct() {
			_productTypeMap = new MitutoyoHeaderDataMap() { Owner = this, Line = 0, Column = 4, ValueToMap = "M7S2" };
			_partNameMap = new MitutoyoHeaderData() { Owner = this, Line = 1, Column = 3 };
			_dateMap = new MitutoyoHeaderData() { Owner = this, Line = 3, Column = 1 };
			_timeMap = new MitutoyoHeaderData() { Owner = this, Line = 3, Column = 2 };
		}

		public ImportDataFromMitutoyoTextFile MitutoyoTextFileImp {
			get { return _mitutoyoTextFileImp; }
			set {
				// Reference comparison, so assigning a different importer instance always notifies
				// even if it would compare equal.
				if(!Object.ReferenceEquals(_mitutoyoTextFileImp, value)) {
					_mitutoyoTextFileImp = value;
					SendPropertyChanged("MitutoyoTextFileImp");
				}
			}
		}
		public String Name {
			get { return _name; }
			set {
				if(!String.Equals(_name, value)) {
					_name = value;
					SendPropertyChanged("Name");
				}
			}
		}
		public MitutoyoHeaderDataMap ProductTypeMap {
			get { return _productTypeMap; }
		}
		public MitutoyoHeaderData PartNameMap {
			get { return _partNameMap; }
		}
		public MitutoyoHeaderData DateMap {
			get { return _dateMap; }
		}
		public MitutoyoHeaderData TimeMap {
			get { return _timeMap; }
		}

		public static int MaxMeasureCount {
			get { return _maxMeasureCount; }
		}
		public int MeasureCount {
			get { return _measureCount; }
			set {
				if(_measureCount != value) {
					_measureCount = value;
					SendPropertyChanged("MeasureCount");
				}
			}
		}
		ObservableCollection<MitutoyoTraceMap> _traceMaps = new ObservableCollection<MitutoyoTraceMap>();
		public ObservableCollection<MitutoyoTraceMap> TraceMaps {
			get { return _traceMaps; }
		}
		ObservableCollection<MitutoyoVariableMap> _variableMaps = new ObservableCollection<MitutoyoVariableMap>();
		public ObservableCollection<MitutoyoVariableMap> VariableMaps {
			get { return _variableMaps; }
		}


		public Boolean Edit(Window owner) {
			MitutoyoProductDlg dlg = new MitutoyoProductDlg() { CurrentProduct = this, Owner = owner };
			// ShowDialog returns a nullable result; a null result is treated the same as
			// cancelling.
			return dlg.ShowDialog() ?? false;
		}
		public void LoadProperties(XElement ele) {
			// A missing Name attribute keeps the current name, while a missing MeasureCount falls
			// back to 3 rather than to the current value.
			Name = XMLFile.ReadAttributeValue(ele, "Name", Name);
			MeasureCount = XMLFile.ReadAttributeValueAsInt(ele, "MeasureCount", 3);

			ProductTypeMap.LoadProperties(XMLFile.RetrieveElement(ele, "ProductTypeMap"));
			PartNameMap.LoadProperties(XMLFile.RetrieveElement(ele, "PartNameMap"));
			DateMap.LoadProperties(XMLFile.RetrieveElement(ele, "DateMap"));
			TimeMap.LoadProperties(XMLFile.RetrieveElement(ele, "TimeMap"));

			XElement variablesElement = XMLFile.FindElement(ele, "Variables");
			// Existing variable maps are replaced only when a Variables element is present;
			// without it the current list is left untouched. Each new map gets this product as
			// Owner before it loads.
			if(variablesElement != null) {
				VariableMaps.Clear();
				List<XElement> eles = variablesElement.Elements("Variable").ToList();
				for(int i = 0; i < eles.Count(); ++i) {
					MitutoyoVariableMap mv = new MitutoyoVariableMap() { Owner = this };
					mv.LoadProperties(eles[i]);
					VariableMaps.Add(mv);
				}
			}

			// Same rule for traces: the list is cleared and rebuilt only if a Traces element
			// exists.
			XElement tracesElement = XMLFile.FindElement(ele, "Traces");
			if(tracesElement != null) {
				TraceMaps.Clear();
				List<XElement> eles = tracesElement.Elements("Trace").ToList();
				for(int i = 0; i < eles.Count(); ++i) {
					MitutoyoTraceMap mt = new MitutoyoTraceMap() { Owner = this };
					mt.LoadProperties(eles[i]);
					TraceMaps.Add(mt);
				}
			}
		}
		public void LoadProperties(String xmlFile) {
			try {
				XDocument doc = XDocument.Load(xmlFile);
				LoadProperties(doc.Root);
			} catch(Exception ex) {
				// Failures from reading or parsing the file are handed to
				// ExceptionHandler.ThrowException instead of being rethrown here.
				ExceptionHandler.ThrowException(ex);
			}
		}
		public void SaveProperties(XElement ele) {
			XMLFile.WriteAttributeValue(ele, "Name", Name);
			XMLFile.WriteAttributeValue(ele, "MeasureCount", MeasureCount);

			ProductTypeMap.SaveProperties(XMLFile.RetrieveElement(ele, "ProductTypeMap"));
			PartNameMap.SaveProperties(XMLFile.RetrieveElement(ele, "PartNameMap"));
			DateMap.SaveProperties(XMLFile.RetrieveElement(ele, "DateMap"));
			TimeMap.SaveProperties(XMLFile.RetrieveElement(ele, "TimeMap"));

			XElement variablesElement = XMLFile.RetrieveElement(ele, "Variables");
			// XElement.RemoveAll drops all old children and attributes, so maps removed since the
			// last save do not linger in the file.
			variablesElement.RemoveAll();
			for(int i = 0; i < VariableMaps.Count(); ++i) {
				XElement mvElement = new XElement("Variable");
				VariableMaps[i].SaveProperties(mvElement);
				variablesElement.Add(mvElement);
			}

			XElement tracesElement = XMLFile.RetrieveElement(ele, "Traces");
			tracesElement.RemoveAll();
			for(int i = 0; i < TraceMaps.Count(); ++i) {
				XElement mtElement = new XElement("Trace");
				TraceMaps[i].SaveProperties(mtElement);
				tracesElement.Add(mtElement);
			}
		}
		public void SaveProperties(String xmlFile) {
			try {
				XDocument doc;
				// An existing file is loaded first so that content outside the MitutoyoProduct
				// element survives the save.
				if(System.IO.File.Exists(xmlFile)) {
					doc = XDocument.Load(xmlFile);
				} else {
					doc = new XDocument();
				}
				XElement ele = XMLFile.RetrieveElement(doc, "MitutoyoProduct");
				SaveProperties(ele);
				doc.Save(xmlFile);
			} catch(Exception ex) {
				ExceptionHandler.ThrowException(ex);
			}
		}

		public void RemoveVariableMap(MitutoyoVariableMap mv) {
			VariableMaps.Remove(mv);
			SendPropertyChanged("VariableMaps");
		}
		public void AddVariableMap(MitutoyoVariableMap mv) {
			// A map already in the list is not added a second time, but the change notification is
			// raised either way.
			if(!VariableMaps.Contains(mv)) {
				VariableMaps.Add(mv);
			}
			SendPropertyChanged("VariableMaps");
		}

		Part _part = null;
		List<Transaction> _transactionList = new List<Transaction>();
		public void Import() {
			try {
				// When the lock cannot be taken nothing is imported, and the finally block still
				// calls UnlockAllTables.
				if(!MitutoyoTextFileImp.DB.LockAllTables("Import Tool")) {
					return;
				}

				// Clearing the shared state makes Import_Parts look the part up again and gives
				// Import_Transactions an empty list to fill.
				_part = null;
				_transactionList.Clear();

				if(!Import_Parts()) return;
				if(!Import_Transactions()) return;
				if(!Import_Traces()) return;
				if(!Import_VariablesRecords()) return;
			} finally {
				MitutoyoTextFileImp.DB.UnlockAllTables();
			}
		}
		private bool Import_Parts() {
			// Returns early when a part is already set; Import clears _part first, so within
			// Import the lookup always runs.
			if(_part != null) return true;

			ImpEventArgs ie = new ImpEventArgs { Description = "Import Parts", Max = 2, Current = 0 };
			MitutoyoTextFileImp.FireBeginImportingEvent(ie);
			try {
				if(String.IsNullOrEmpty(PartNameMap.Value)) throw new Exception("Part Name fail to be mapped.");
				{
					string partName = PartNameMap.Value;
					// Matches only parts not marked deleted. When none matches, a new Part is
					// built through the importer's Invoke and queued for insert with no
					// description.
					_part = MitutoyoTextFileImp.DB.Parts.Where(p => !p.Part_Deleted && p.Part_Name == partName).FirstOrDefault();
					if(_part == null) {
						MitutoyoTextFileImp.Invoke(new Action(
						delegate {
							_part = new Part();
						}));
						_part.Part_Name = partName;
						_part.Description = null;
						MitutoyoTextFileImp.DB.Parts.InsertOnSubmit(_part);
					}
				}
				ie.Current += 1;
				MitutoyoTextFileImp.FireImportingEvent(ie);

				// Submitting here gives the later steps a stored part to attach transactions,
				// trace names and variables to.
				MitutoyoTextFileImp.DB.SubmitChanges();
				MitutoyoTextFileImp.FireEndImportingEvent(ie);

				return true;
			} catch(Exception ex) {
				ExceptionHandler.ThrowException(ex);

				ie.State = ImpEventStates.Error;
				MitutoyoTextFileImp.FireEndImportingEvent(ie);

				return false;
			}
		}
		private bool Import_Transactions() {
			ImpEventArgs ie = new ImpEventArgs { Description = "Import Transactions", Max = MeasureCount, Current = 0 };
			MitutoyoTextFileImp.FireBeginImportingEvent(ie);
			try {
				// DateTime.Parse uses the current culture's rules. Only the time-of-day of the
				// second cell is added to the first cell, e.g. a date cell at midnight plus a time
				// cell of 10:09:54 gives that date at 10:09:54.
				DateTime dtDate = DateTime.Parse(DateMap.Value);
				DateTime dtTime = DateTime.Parse(TimeMap.Value);
				DateTime dtDateTime = dtDate.Add(dtTime.TimeOfDay);

				// Only the base timestamp is checked, so a file whose header date and time were
				// already imported for this part is rejected.
				if(_part.Transactions.FirstOrDefault(p => p.Transaction_Date == dtDateTime) != null) {
					throw new Exception(string.Format("This Transaction({0}) exist.", dtDateTime));
				}

				for(int i = 0; i < MeasureCount; ++i) {
					Transaction trans = new Transaction();
					trans.Part = _part;
					// Each measurement is one second later than the previous one, e.g.
					// MeasureCount 3 with base time T gives T, T+1 s and T+2 s, keeping the
					// transaction dates distinct.
					trans.Transaction_Date = dtDateTime.AddSeconds(i);
					MitutoyoTextFileImp.DB.Transactions.InsertOnSubmit(trans);
					// Kept in measurement order so that index i in the trace and variable steps
					// refers to measurement i; also recorded in the importer's TransactionImported
					// list.
					_transactionList.Add(trans);
					MitutoyoTextFileImp.TransactionImported.Add(trans);

					ie.Current += 1;
					MitutoyoTextFileImp.FireImportingEvent(ie);
				}

				MitutoyoTextFileImp.DB.SubmitChanges();
				MitutoyoTextFileImp.FireEndImportingEvent(ie);

				return true;
			} catch(Exception ex) {
				ExceptionHandler.ThrowException(ex);

				ie.State = ImpEventStates.Error;
				MitutoyoTextFileImp.FireEndImportingEvent(ie);

				return false;
			}
		}
		private bool Import_Traces() {
			ImpEventArgs ie = new ImpEventArgs { Description = "Import Traces", Max = TraceMaps.Count(), Current = 0 };
			MitutoyoTextFileImp.FireBeginImportingEvent(ie);
			try {
				foreach(MitutoyoTraceMap mt in TraceMaps) {
					// Trace names and values are looked up per part and created only when absent,
					// so repeated imports reuse them.
					Part_Trace_Name pttn = _part.Part_Trace_Names.FirstOrDefault(p => p.Trace_Name == mt.TraceName);
					if(pttn == null) {
						pttn = new Part_Trace_Name();
						pttn.Part = _part;
						pttn.Trace_Name = mt.TraceName;
						MitutoyoTextFileImp.DB.Part_Trace_Names.InsertOnSubmit(pttn);
					}
					Trace_Value tv = _part.Trace_Values.FirstOrDefault(p => p.Trace_Value1 == mt.Value);
					if(tv == null) {
						tv = new Trace_Value();
						tv.Part = _part;
						tv.Trace_Value1 = mt.Value;
						MitutoyoTextFileImp.DB.Trace_Values.InsertOnSubmit(tv);
					}
					// Relies on _transactionList holding at least MeasureCount entries from
					// Import_Transactions. A link row is added to a transaction only if that
					// name/value pair is not linked yet.
					for(int i = 0; i < MeasureCount; ++i) {
						Transaction trans = _transactionList[i];
						Transaction_Trace_Data ttd = trans.Transaction_Trace_Datas.FirstOrDefault(p => (p.Part_Trace_Name == pttn) && (p.Trace_Value == tv));
						if(ttd == null) {
							ttd = new Transaction_Trace_Data();
							ttd.Transaction = trans;
							ttd.Part_Trace_Name = pttn;
							ttd.Trace_Value = tv;
							MitutoyoTextFileImp.DB.Transaction_Trace_Datas.InsertOnSubmit(ttd);
						}
					}

					ie.Current += 1;
					MitutoyoTextFileImp.FireImportingEvent(ie);
				}

				MitutoyoTextFileImp.DB.SubmitChanges();
				MitutoyoTextFileImp.FireEndImportingEvent(ie);

				return true;
			} catch(Exception ex) {
				ExceptionHandler.ThrowException(ex);

				ie.State = ImpEventStates.Error;
				MitutoyoTextFileImp.FireEndImportingEvent(ie);

				return false;
			}
		}
		private bool Import_VariablesRecords() {
			ImpEventArgs ie = new ImpEventArgs { Description = "Import Variables", Max = VariableMaps.Count(), Current = 0 };
			MitutoyoTextFileImp.FireBeginImportingEvent(ie);
			try {
				foreach(MitutoyoVariableMap mv in VariableMaps) {
					// The bool result of Import_Variable is not checked, so a map skipped for
					// missing names or axis still advances progress.
					Import_Variable(mv);

					ie.Current += 1;
					MitutoyoTextFileImp.FireImportingEvent(ie);
				}
				MitutoyoTextFileImp.DB.SubmitChanges();
				MitutoyoTextFileImp.FireEndImportingEvent(ie, true);

				return true;
			} catch(Exception ex) {
				ExceptionHandler.ThrowException(ex);

				ie.State = ImpEventStates.Error;
				MitutoyoTextFileImp.FireEndImportingEvent(ie, true);

				return false;
			}
		}
		private bool Import_Variable(MitutoyoVariableMap vm) {
			try {
				// A map with neither a feature name nor a dimension name is skipped.
				if(String.IsNullOrEmpty(vm.FeatureName) && 
					String.IsNullOrEmpty(vm.DimensionName)) {
					return false;
				}
				Part_Dim_Feat pdf;
				// With one name empty, the lookup matches on the other name alone; with both
				// present, both must match.
				if(String.IsNullOrEmpty(vm.FeatureName) || String.IsNullOrEmpty(vm.DimensionName)) {
					if(String.IsNullOrEmpty(vm.FeatureName)) {
						pdf = _part.Part_Dim_Feats.Where(p => p.Dimension_Name == vm.DimensionName).FirstOrDefault();
					} else {
						pdf = _part.Part_Dim_Feats.Where(p => p.Feature_Name == vm.FeatureName).FirstOrDefault();
					}
				} else {
					pdf = _part.Part_Dim_Feats.Where(p => (p.Feature_Name == vm.FeatureName) && (p.Dimension_Name == vm.DimensionName)).FirstOrDefault();
				}
				if(pdf == null) {
					pdf = new Part_Dim_Feat();
					pdf.Part = _part;
					MitutoyoTextFileImp.DB.Part_Dim_Feats.InsertOnSubmit(pdf);
				}
				// Names are written back even onto a found record, so a match by dimension alone
				// takes this map's empty feature name.
				pdf.Feature_Name = vm.FeatureName;
				pdf.Dimension_Name = vm.DimensionName;

				// Without an Axis no Variable is created, although a new Part_Dim_Feat may already
				// be queued above.
				if(String.IsNullOrEmpty(vm.Axis)) return false;
				Variable v = pdf.Variables.Where(p => p.Variable_Name == vm.Axis).FirstOrDefault();
				if(v == null) {
					v = new Variable();
					v.Part_Dim_Feat = pdf;
					v.Variable_Name = vm.Axis;
					v.Description = null;
					MitutoyoTextFileImp.DB.Variables.InsertOnSubmit(v);
				}

				// The nominal whose Name is null serves as the default one and is overwritten with
				// this map's nominal and tolerances on every import.
				Variable_Nominal vn = v.Variable_Nominals.Where(p => p.Name == null).FirstOrDefault();
				if(vn == null) {
					vn = new Variable_Nominal();
					vn.Variable = v;
					MitutoyoTextFileImp.DB.Variable_Nominals.InsertOnSubmit(vn);
				}
				vn.Nominal = vm.Nominal;
				vn.Upper_Tolerance = vm.Upper;
				vn.Lower_Tolerance = vm.Lower;
				{
					// '-' had been trimed in ImportData.SplitToken.
					double? lowerTolerance = vn.Lower_Tolerance;
					// Positive lower tolerances are negated, e.g. a parsed 0.15 is stored as
					// -0.15; zero and negative values are kept as they are.
					if(lowerTolerance > 0 && lowerTolerance != null) {
						vn.Lower_Tolerance = vn.Lower_Tolerance * -1;
					}
				}

				// Measurement i takes Keywords[i], so Keywords needs at least MeasureCount
				// entries. A value already stored for this variable in a transaction is left
				// unchanged.
				for(int i = 0; i < MeasureCount; ++i) {
					Transaction trans = _transactionList[i];
					Transaction_Data td = trans.Transaction_Datas.Where(p => p.Variable == v).FirstOrDefault();
					if(td == null) {
						td = new Transaction_Data();
						td.Transaction = trans;
						td.Variable = v;
						td.Data_Value = vm.Keywords[i].Value;
						MitutoyoTextFileImp.DB.Transaction_Datas.InsertOnSubmit(td);
					}
				}
				return true;
			} catch(Exception ex) {
				ExceptionHandler.ThrowException(ex);
				return false;
			}
		}
	}
}
