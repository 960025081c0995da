/*
 * Maps rows of the dbo.Query table through LINQ to SQL and turns the query's QueryWhere conditions
 * into raw SQL text that selects transaction, part or variable SIDs. Each condition is sent by its
 * trace name to one of several per-table builders, and each builder chains its per-condition
 * subqueries with INTERSECT when BindAnd is true and UNION otherwise. GetTransactionSIDSQL,
 * GetPartSIDSQL and GetVariableSIDSQL wrap those pieces so every branch yields the same kind of
 * SID, then join the branches with the same keyword. Parts_Observable lazily builds a live
 * collection of matching non-deleted parts and refreshes it when the conditions list, any
 * condition, or the shared data context's Parts property changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;


namespace DBHandler
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Query")]
	public class Query : IWeakEventListener, INotifyPropertyChanging, INotifyPropertyChanged
	{

		/// <summary>
		/// Built-in queries carry distinct negative SIDs and an explicit QueryTypes value. Their
		/// condition sets start empty, so only the date-based types produce SQL, through the early
		/// return in GetTransactionSIDSQLByTransactionFields.
		/// </summary>
		public static Query All = new Query() { _type = QueryTypes.All, _SID = -1, _Query_Name="" };
		public static Query Today = new Query() { _type = QueryTypes.Today, _SID = -2, _Query_Name="[Today]" };
		public static Query ThisWeek = new Query() { _type = QueryTypes.ThisWeek, _SID = -3, _Query_Name = "[This Week]" };
		public static Query ThisMonth = new Query() { _type = QueryTypes.ThisMonth, _SID = -4, _Query_Name = "[This Month]" };

		/// <summary>
		/// One shared instance with an empty property name is reused for every PropertyChanging
		/// raise.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		/// <summary>
		/// This field is not a mapped column, so instances loaded from the database keep the enum's
		/// default value; only the static instances set it.
		/// </summary>
		QueryTypes _type;
		/// <summary>
		/// Stays null until Parts_Observable is first read, and every refresh handler checks for
		/// null first, so no query runs before then.
		/// </summary>
		ObservableCollection<Part> _parts_Observable;
		private int _SID;
		private string _Query_Name;
		private bool _BindAnd;
		private System.Nullable<int> _QueryType;
		private EntitySet<QueryWhere> _QueryWheres;
		private EntitySet<Part_Macro> _Part_Macros;

		/// <summary>
		/// Routes weak events by manager type: data-context changes go to the Parts check and
		/// condition changes trigger a requery. Returning true tells the manager the event was
		/// handled.
		/// </summary>
		bool System.Windows.IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (managerType == typeof(VariableSetDataContextChangeEventManager))
				DataPageDataContext_PropertyChanged(sender, (PropertyChangedEventArgs)e);
			else if (managerType == typeof(QueryPropertyChangeEventManager))
				QueryWhere_PropertyChanged(sender, (PropertyChangedEventArgs)e);
			return true;

		}
		public QueryTypes Type
		{
			get { return _type; }
		}
		private void OnLoaded()
		{
		}
		private void OnValidate(System.Data.Linq.ChangeAction action)
		{
		}
		private void OnCreated()
		{
		}
		
		public override string ToString()
		{
			return String.Format("{0}", Query_Name);
		}
		#region Property
		/// <summary>
		/// Word form of BindAnd, "And" when true and "Or" when false.
		/// </summary>
		public string BindAndKeyWord
		{
			get 
			{
				if (BindAnd == false)
					return "Or";
				return "And";
			}
		}
		/// <summary>
		/// This set keyword is placed between the per-table groups by the three top-level builders,
		/// while the per-condition chains inside each group test BindAnd directly.
		/// </summary>
		public string BindAndJoinKeyWord
		{
			get
			{
				if (BindAnd == false)
					return "Union";
				return "Intersect";
			}

		}
		#endregion
		#region SQL Operations
		/// <summary>
		/// Looks for sort operators among the conditions: 8 is ascending and 9 is descending. For a
		/// normal trace name, the part's Part_Trace_Name row supplies the column, e.g. SID 12 with
		/// operator 9 gives " Order by TraceValue12 desc". For an extra transaction field, the
		/// trace name itself is the column. Each match overwrites strPartOrder, so the last sorting
		/// condition wins. Returns null when no condition sorts.
		/// </summary>
		public string GetTransactionOrderBy(DataPageDataContext DB, int nPart_SID)
		{
			string strResult = null;
			string strPartOrder = null;
			foreach (QueryWhere qrw in this.QueryWheres)
			{
				if (qrw.OperatorIndex != -1)
				{
					if (qrw.IsExtraTraceName == false)
					{
						// This runs one database lookup per condition. If the part has no trace
						// name with that text, the result is null and the condition is skipped.
						Part_Trace_Name partTraceName = DB.Part_Trace_Names.Where(p => p.Part_SID == nPart_SID && p.Trace_Name == qrw.TraceName).FirstOrDefault();
						if (partTraceName != null)
							if (qrw.OperatorIndex >= 0 && qrw.OperatorIndex <= 5)
							{
							}
							else if (qrw.OperatorIndex >= 8 && qrw.OperatorIndex <= 9)
							{
								if (qrw.OperatorIndex == 8)
									strPartOrder = String.Format("TraceValue{0} asc", partTraceName.SID);
								else
									strPartOrder = String.Format("TraceValue{0} desc", partTraceName.SID);
							}
					}
					else
					{
						if (QueryWhere.ExtraTransactionTraceFields.Contains(qrw.TraceName))
						{
							if (qrw.OperatorIndex >= 8 && qrw.OperatorIndex <= 9)
							{
								if (qrw.OperatorIndex == 8)
									strPartOrder = String.Format("{0} asc", qrw.TraceName);
								else
									strPartOrder = String.Format("{0} desc", qrw.TraceName);
							}
						}

					}
				}
			}
			if (strPartOrder != null)
			{
				// Adds a comma separator only when strResult already holds text.
				strResult += strResult == null ? strPartOrder : "," + strPartOrder;
			}

			if (strResult != null)
				strResult = " Order by " + strResult;
			return strResult;
		}
		/// <summary>
		/// Builds one subquery per active condition on a normal trace name, joining trace data to
		/// its trace name and value. Returns null when no condition yields a where clause, so
		/// callers can skip the group.
		/// </summary>
		string GetTransactionSIDSQLByTrace()
		{
			string strSQL = null;
			foreach (QueryWhere qrw in this.QueryWheres)
			{
				if (qrw.OperatorIndex != -1 && qrw.IsExtraTraceName == false)
				{
					string strWhereOperation = qrw.AsWhereSQL;
					if (strWhereOperation != null)
					{
						// The trace name becomes a SQL string literal, so single quotes are
						// doubled: a'b becomes a''b. The where text from AsWhereSQL is inserted as
						// given.
						string strItemSQL = String.Format(@"SELECT ttd.Transaction_SID FROM Transaction_Trace_Data ttd,Part_Trace_Name ptn,Trace_Value tv where ttd.Part_Trace_Name_SID=ptn.SID and ttd.Trace_Value_SID=tv.SID     and (Trace_Name='{0}' and ({1}))", (qrw.TraceName ?? "").Replace("'", "''"), strWhereOperation);

						if (strSQL == null)
							strSQL = strItemSQL;
						else
							strSQL += (this.BindAnd == true ? (" Intersect ") : (" Union ")) + strItemSQL;
					}
				}
			}
			return strSQL;
		}
		/// <summary>
		/// Single-condition static form that produces the same SQL shape from loose arguments.
		/// Returns null when GetWhereSQLStatement yields nothing.
		/// </summary>
		public static string GetTransactionSIDSQLByTrace(string traceName,string Operator,string traceValue1,string traceValue2)
		{
			string strSQL = null;
			string strWhereOperation = QueryWhere.GetWhereSQLStatement(traceName, Operator, traceValue1, traceValue2);
			if (strWhereOperation != null)
			{
				strSQL = String.Format(@"SELECT ttd.Transaction_SID FROM Transaction_Trace_Data ttd,Part_Trace_Name ptn,Trace_Value tv where ttd.Part_Trace_Name_SID=ptn.SID and ttd.Trace_Value_SID=tv.SID     and (Trace_Name='{0}' and ({1}))", (traceName ?? "").Replace("'", "''"), strWhereOperation);
			} 
			return strSQL;
		}
		/// <summary>
		/// The date-based query types return before any condition is read, so a built-in date query
		/// ignores its conditions.
		/// </summary>
		string GetTransactionSIDSQLByTransactionFields()
		{
			if (this.Type == QueryTypes.Today || this.Type == QueryTypes.ThisWeek || this.Type == QueryTypes.ThisMonth)
			{
				DateTime startTime, endTime;
				// Today keeps start and end on the current date. ThisWeek and ThisMonth widen the
				// range through DateTimeHelper.
				startTime = endTime = DateTime.Today;
				if (this.Type == QueryTypes.ThisWeek)
				{
					startTime = DateTimeHelper.GetFirstDayOfWeek(startTime);
					endTime = DateTimeHelper.GetLastDayOfWeek(endTime);
				}
				else if (this.Type == QueryTypes.ThisMonth)
				{
					startTime = DateTimeHelper.GetFirstDayOfMonth(startTime);
					endTime = DateTimeHelper.GetLastDayOfMonth(endTime);
				}
				// The end bound is formatted as 23:59:59 on the end day, so times during the last
				// day still fall below the upper limit.
				return String.Format("select distinct ts.SID from [Transaction] ts where [Transaction_Date] > '{0}' and [Transaction_Date] < '{1}' ",
					startTime.ToString("yyyy-MM-dd"),endTime.ToString("yyyy-MM-dd 23:59:59"));
			}

			string strSQL = null;
			foreach (QueryWhere qrw in this.QueryWheres)
			{
				// Only extra fields listed in ExtraTransactionTraceFields belong here. The left
				// join to Transaction_Lot lets lot columns appear in the where clause without
				// dropping transactions that have no lot.
				if (qrw.OperatorIndex != -1 && qrw.IsExtraTraceName == true && QueryWhere.ExtraTransactionTraceFields.Contains(qrw.TraceName))
				{
					string strWhereOperation = qrw.AsWhereSQL;
					if (strWhereOperation != null)
					{
						string strItemSQL = String.Format(@"select distinct ts.SID from [Transaction] ts left join Transaction_Lot tl on ts.Lot_SID=tl.SID where {0}", strWhereOperation);
						if (strSQL == null)
							strSQL = strItemSQL;
						else
							strSQL += (this.BindAnd == true ? (" Intersect ") : (" Union ")) + strItemSQL;
					}
				}
			}
			return strSQL;
		}
		/// <summary>
		/// Same pattern for fields listed in ExtraTransactionDataTraceFields, matched in
		/// Transaction_Data and yielding transaction SIDs.
		/// </summary>
		string GetTransactionSIDSQLByTransactionDataFields()
		{
			string strSQL = null;
			foreach (QueryWhere qrw in this.QueryWheres)
			{
				if (qrw.OperatorIndex != -1 && qrw.IsExtraTraceName == true && QueryWhere.ExtraTransactionDataTraceFields.Contains(qrw.TraceName))
				{
					string strWhereOperation = qrw.AsWhereSQL;
					if (strWhereOperation != null)
					{
						string strItemSQL = String.Format(@"select distinct td.Transaction_SID from [Transaction_Data] td where {0}", strWhereOperation);
						if (strSQL == null)
							strSQL = strItemSQL;
						else
							strSQL += (this.BindAnd == true ? (" Intersect ") : (" Union ")) + strItemSQL;
					}
				}
			}
			return strSQL;
		}
		/// <summary>
		/// Yields part SIDs from Part_Dim_Feat rows that match feature-field conditions.
		/// </summary>
		string GetPartSIDSQLByFeatureFields()
		{
			string strSQL = null;
			foreach (QueryWhere qrw in this.QueryWheres)
			{
				if (qrw.OperatorIndex != -1 && qrw.IsExtraTraceName == true && QueryWhere.ExtraFeatureTraceFields.Contains(qrw.TraceName))
				{
					string strWhereOperation = qrw.AsWhereSQL;
					if (strWhereOperation != null)
					{
						string strItemSQL = String.Format(@"select distinct pdf.Part_SID from Part_Dim_Feat pdf where {0}", strWhereOperation);
						if (strSQL == null)
							strSQL = strItemSQL;
						else
							strSQL += (this.BindAnd == true ? (" Intersect ") : (" Union ")) + strItemSQL;
					}
				}
			}
			return strSQL;
		}
		/// <summary>
		/// Yields SIDs of parts that match part-field conditions, with deleted parts excluded
		/// inside each subquery.
		/// </summary>
		string GetPartSIDSQLByPartFields()
		{
			string strSQL = null;
			foreach (QueryWhere qrw in this.QueryWheres)
			{
				if (qrw.OperatorIndex != -1 && qrw.IsExtraTraceName == true && QueryWhere.ExtraPartTraceFields.Contains(qrw.TraceName))
				{
					string strWhereOperation = qrw.AsWhereSQL;
					if (strWhereOperation != null)
					{
						string strItemSQL = String.Format(@"select distinct pt.SID from Part pt where pt.Part_Deleted=0 and {0}", strWhereOperation);
						if (strSQL == null)
							strSQL = strItemSQL;
						else
							strSQL += (this.BindAnd == true ? (" Intersect ") : (" Union ")) + strItemSQL;
					}
				}
			}
			return strSQL;
		}
		/// <summary>
		/// Same condition filter as GetPartSIDSQLByFeatureFields, but it yields the feature rows'
		/// own SIDs instead of their part SIDs.
		/// </summary>
		string GetFeatureSIDSQLByFeatureFields()
		{
			string strSQL = null;
			foreach (QueryWhere qrw in this.QueryWheres)
			{
				if (qrw.OperatorIndex != -1 && qrw.IsExtraTraceName == true && QueryWhere.ExtraFeatureTraceFields.Contains(qrw.TraceName))
				{
					string strWhereOperation = qrw.AsWhereSQL;
					if (strWhereOperation != null)
					{
						string strItemSQL = String.Format(@"select distinct pdf.SID from Part_Dim_Feat pdf where {0}", strWhereOperation);
						if (strSQL == null)
							strSQL = strItemSQL;
						else
							strSQL += (this.BindAnd == true ? (" Intersect ") : (" Union ")) + strItemSQL;
					}
				}
			}
			return strSQL;
		}
		/// <summary>
		/// Maps part-field matches to the features of those parts, or returns null when no
		/// part-field condition applies.
		/// </summary>
		string GetFeatureSIDSQLByPartFields()
		{
			string strSQL = null;
			string strPartSID = this.GetPartSIDSQLByPartFields();
			if (strPartSID != null)
			{
				strSQL = String.Format(@"select distinct pdf.SID from Part_Dim_Feat pdf where pdf.Part_SID in ({0})", strPartSID);
			}
			return strSQL;
		}
		/// <summary>
		/// Combines the five groups in a fixed order. The three transaction groups are used as they
		/// are, and the two part groups are wrapped to turn part SIDs into transaction SIDs. For
		/// example, with BindAnd true, one trace condition and one part-field condition, the result
		/// is the trace subquery followed by " Intersect (select distinct SID from [Transaction] ts
		/// where ts.Part_SID in (...))". Returns null when no group contributes.
		/// </summary>
		internal string GetTransactionSIDSQL()
		{
			string strResultSQL = null;
			string strSQLOfSID = GetTransactionSIDSQLByTrace();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = strSQLOfSID;
				else
					strResultSQL += String.Format(" {1} ({0})", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			strSQLOfSID = GetTransactionSIDSQLByTransactionFields();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = strSQLOfSID;
				else
					strResultSQL += String.Format(" {1} ({0})", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			strSQLOfSID = GetTransactionSIDSQLByTransactionDataFields();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = strSQLOfSID;
				else
					strResultSQL += String.Format(" {1} ({0})", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			strSQLOfSID = GetPartSIDSQLByFeatureFields();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = String.Format("(select distinct SID from [Transaction] ts where ts.Part_SID in ({0}))", strSQLOfSID);
				else
					strResultSQL += String.Format(" {1} (select distinct SID from [Transaction] ts where ts.Part_SID in ({0}))", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			strSQLOfSID = GetPartSIDSQLByPartFields();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = String.Format("(select distinct SID from [Transaction] ts where ts.Part_SID in ({0}))", strSQLOfSID);
				else
					strResultSQL += String.Format(" {1} (select distinct SID from [Transaction] ts where ts.Part_SID in ({0}))", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			return strResultSQL;
		}
		/// <summary>
		/// Mirror of GetTransactionSIDSQL for part SIDs. The transaction groups are wrapped to
		/// select the part_SID of each matching transaction, and the part groups are used directly.
		/// InitializePartsObservable feeds this into its IN list.
		/// </summary>
		internal string GetPartSIDSQL()
		{
			string strResultSQL = null;
			string strSQLOfSID = GetTransactionSIDSQLByTrace();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = String.Format("(select distinct part_SID from [Transaction] ts where ts.SID in ({0}))", strSQLOfSID);
				else
					strResultSQL += String.Format(" {1} (select distinct part_SID from [Transaction] ts where ts.SID in ({0}))", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			strSQLOfSID = GetTransactionSIDSQLByTransactionFields();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = String.Format("(select distinct part_SID from [Transaction] ts where ts.SID in ({0}))", strSQLOfSID);
				else
					strResultSQL += String.Format(" {1} (select distinct part_SID from [Transaction] ts where ts.SID in ({0}))", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			strSQLOfSID = GetTransactionSIDSQLByTransactionDataFields();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = String.Format("(select distinct part_SID from [Transaction] ts where ts.SID in ({0}))", strSQLOfSID);
				else
					strResultSQL += String.Format(" {1} (select distinct part_SID from [Transaction] ts where ts.SID in ({0}))", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			strSQLOfSID = GetPartSIDSQLByFeatureFields();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = strSQLOfSID;
				else
					strResultSQL += String.Format(" {1} ({0})", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			strSQLOfSID = GetPartSIDSQLByPartFields();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = strSQLOfSID;
				else
					strResultSQL += String.Format(" {1} ({0})", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			return strResultSQL;
		}
		/// <summary>
		/// Yields variable SIDs. The transaction groups map through Transaction_Data.Variable_SID,
		/// and the feature groups map through Variable.Part_Dim_Feature_SID. Part-field conditions
		/// arrive already converted to feature SIDs by GetFeatureSIDSQLByPartFields.
		/// </summary>
		internal string GetVariableSIDSQL()
		{
			string strResultSQL = null;
			string strSQLOfSID = GetTransactionSIDSQLByTrace();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = String.Format("(select distinct Variable_SID from [Transaction_Data] td where td.Transaction_SID in ({0}))", strSQLOfSID);
				else
					strResultSQL += String.Format(" {1} (select distinct Variable_SID from [Transaction_Data] td where td.Transaction_SID in ({0}))", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			strSQLOfSID = GetTransactionSIDSQLByTransactionFields();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = String.Format("(select distinct Variable_SID from [Transaction_Data] td where td.Transaction_SID in ({0}))", strSQLOfSID);
				else
					strResultSQL += String.Format(" {1} (select distinct Variable_SID from [Transaction_Data] td where td.Transaction_SID in ({0}))", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			strSQLOfSID = GetTransactionSIDSQLByTransactionDataFields();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = String.Format("(select distinct Variable_SID from [Transaction_Data] td where td.Transaction_SID in ({0}))", strSQLOfSID);
				else
					strResultSQL += String.Format(" {1} (select distinct Variable_SID from [Transaction_Data] td where td.Transaction_SID in ({0}))", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			strSQLOfSID = GetFeatureSIDSQLByFeatureFields();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = String.Format("(select distinct SID from [Variable] vr where vr.Part_Dim_Feature_SID in ({0}))", strSQLOfSID);
				else
					strResultSQL += String.Format(" {1} (select distinct SID from [Variable] vr where vr.Part_Dim_Feature_SID in ({0}))", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			strSQLOfSID = GetFeatureSIDSQLByPartFields();
			if (strSQLOfSID != null)
			{
				if (strResultSQL == null)
					strResultSQL = String.Format("(select distinct SID from [Variable] vr where vr.Part_Dim_Feature_SID in ({0}))", strSQLOfSID);
				else
					strResultSQL += String.Format(" {1} (select distinct SID from [Variable] vr where vr.Part_Dim_Feature_SID in ({0}))", strSQLOfSID, this.BindAndJoinKeyWord);
			}
			return strResultSQL;
		}
		#endregion
		#region Parts associated Operations
		/// <summary>
		/// On first read this creates the collection, then subscribes to list changes, weak-listens
		/// to each current condition and to the shared data context, and fills the collection. The
		/// field must be set before InitializePartsObservable runs, because that method returns
		/// early while the field is null.
		/// </summary>
		public ObservableCollection<Part> Parts_Observable
		{
			get 
			{
				if (_parts_Observable == null)
				{
					_parts_Observable = new ObservableCollection<Part>();
					this.QueryWheres.ListChanged += new ListChangedEventHandler(QueryWheres_ListChanged);
					foreach (QueryWhere qrw in this.QueryWheres)
					{
						WeakEventManagerBase<QueryPropertyChangeEventManager>.AddListener(qrw, this);
					}
					// A weak listener lets the long-lived shared context raise events here without
					// holding a strong reference to this query.
					WeakEventManagerBase<VariableSetDataContextChangeEventManager>.AddListener(DataPageDataContext.Current, this);
					InitializePartsObservable();
				}
				return _parts_Observable; 
			}
		}
		/// <summary>
		/// Only a change of the context's Parts property causes a requery, and only after the
		/// collection exists.
		/// </summary>
		void DataPageDataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (_parts_Observable != null && e.PropertyName == "Parts")
			{
				InitializePartsObservable();
			}
		}
		/// <summary>
		/// A change to any property of any condition reruns the whole query.
		/// </summary>
		void QueryWhere_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (_parts_Observable != null)
			{
				InitializePartsObservable();
			}
		}
		/// <summary>
		/// Reruns the part query and syncs the collection by difference instead of rebuilding it.
		/// With no usable conditions, "-1" fills the IN list so the statement stays valid SQL. For
		/// example, if the collection holds {A,B} and the query returns {B,C}, A is removed and C
		/// is added, and B keeps its place.
		/// </summary>
		void InitializePartsObservable()
		{
			try
			{
				if (_parts_Observable == null)
					return;
				String partSIDSQL = GetPartSIDSQL();
				if (partSIDSQL == null)
					partSIDSQL = "-1";
				string sql = string.Format("select pt.* from Part pt where pt.Part_Deleted=0 and pt.SID in ({0})", partSIDSQL);

				// ExecuteQuery materializes Part entities through the shared
				// DataPageDataContext.Current.
				List<Part> parts = (from x in DataPageDataContext.Current.ExecuteQuery<Part>(sql)
									select x).ToList<Part>();
				List<Part> partsToAdd = (from x in parts
										 where _parts_Observable.Contains(x) == false
										 select x).ToList<Part>();

				List<Part> partsToRemove = (from x in _parts_Observable
											where parts.Contains(x) == false
											select x).ToList<Part>();
				foreach (Part p in partsToRemove)
				{
					_parts_Observable.Remove(p);
				}
				foreach (Part p in partsToAdd)
				{
					_parts_Observable.Add(p);
				}
			}
			catch (Exception ex)
			{
				// Errors go to ExceptionHandler. When any condition uses an extra transaction
				// field, a hint about the expected date format is also set.
				ExceptionHandler.ThrowException(ex);
				if (this.QueryWheres.FirstOrDefault(p => QueryWhere.ExtraTransactionTraceFields.Contains(p.TraceName)) != null)
				{
					ExceptionHandler.SetExtraInfomation("Please input right date string (YYYY-MM-DD), such as 2009-10-1.");
				}
			}
		}
		/// <summary>
		/// The collection is cleared first, so after any list change every matching part is added
		/// back instead of being diffed. A newly added condition gets a direct PropertyChanged
		/// handler, while conditions present at first read were registered through the weak
		/// manager.
		/// </summary>
		void QueryWheres_ListChanged(object sender, ListChangedEventArgs e)
		{
			if (_parts_Observable != null)
			{
				_parts_Observable.Clear();
				if (e.ListChangedType == ListChangedType.ItemAdded)
				{
					QueryWheres[e.NewIndex].PropertyChanged += new PropertyChangedEventHandler(QueryWhere_PropertyChanged);
				}
				InitializePartsObservable();
			}
		}
		#endregion




		/// <summary>
		/// The attach and detach callbacks keep each child's Query back-reference in step with
		/// these sets.
		/// </summary>
		public Query()
		{
			this._QueryWheres = new EntitySet<QueryWhere>(new Action<QueryWhere>(this.attach_QueryWheres), new Action<QueryWhere>(this.detach_QueryWheres));
			this._Part_Macros = new EntitySet<Part_Macro>(new Action<Part_Macro>(this.attach_Part_Macros), new Action<Part_Macro>(this.detach_Part_Macros));
			OnCreated();
		}
		
		/// <summary>
		/// Identity primary key generated by the database and synced back after insert. The static
		/// built-ins set the field directly and bypass this setter.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int SID
		{
			get
			{
				return this._SID;
			}
			set
			{
				// The setters here and below raise Changing before assigning and Changed after,
				// and only when the value differs. LINQ to SQL change tracking relies on the
				// Changing event to record the entity as modified.
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Query_Name", DbType="NVarChar(50)")]
		public string Query_Name
		{
			get
			{
				return this._Query_Name;
			}
			set
			{
				if ((this._Query_Name != value))
				{
					this.SendPropertyChanging();
					this._Query_Name = value;
					this.SendPropertyChanged("Query_Name");
				}
			}
		}
		
		/// <summary>
		/// This column selects INTERSECT/And when true and UNION/Or when false for every builder
		/// above.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BindAnd", DbType="Bit NOT NULL")]
		public bool BindAnd
		{
			get
			{
				return this._BindAnd;
			}
			set
			{
				if ((this._BindAnd != value))
				{
					this.SendPropertyChanging();
					this._BindAnd = value;
					this.SendPropertyChanged("BindAnd");
				}
			}
		}
		
		/// <summary>
		/// Nullable mapped column, kept separately from the unmapped Type property.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_QueryType", DbType="Int")]
		public System.Nullable<int> QueryType
		{
			get
			{
				return this._QueryType;
			}
			set
			{
				if ((this._QueryType != value))
				{
					this.SendPropertyChanging();
					this._QueryType = value;
					this.SendPropertyChanged("QueryType");
				}
			}
		}
		
		#region Children
		
		/// <summary>
		/// Children are joined on QueryWhere.Query_SID. The setter calls Assign, which replaces the
		/// set's contents and fires the attach and detach callbacks.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Query_QueryWhere", Storage="_QueryWheres", ThisKey="SID", OtherKey="Query_SID")]
		public EntitySet<QueryWhere> QueryWheres
		{
			get
			{
				return this._QueryWheres;
			}
			set
			{
				this._QueryWheres.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Query_Part_Macro", Storage="_Part_Macros", ThisKey="SID", OtherKey="Query_SID")]
		public EntitySet<Part_Macro> Part_Macros
		{
			get
			{
				return this._Part_Macros;
			}
			set
			{
				this._Part_Macros.Assign(value);
			}
		}
		
		#endregion
		
		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises the event with the shared empty-name arguments, so listeners cannot tell which
		/// property is about to change.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		#region Attachment handlers
		
		/// <summary>
		/// Raising Changing before setting the back-reference lets the context treat this query as
		/// modified when its child set changes.
		/// </summary>
		private void attach_QueryWheres(QueryWhere entity)
		{
			this.SendPropertyChanging();
			entity.Query = this;
		}
		
		/// <summary>
		/// Clearing the back-reference detaches the condition from this query.
		/// </summary>
		private void detach_QueryWheres(QueryWhere entity)
		{
			this.SendPropertyChanging();
			entity.Query = null;
		}
		
		private void attach_Part_Macros(Part_Macro entity)
		{
			this.SendPropertyChanging();
			entity.Query = this;
		}
		
		private void detach_Part_Macros(Part_Macro entity)
		{
			this.SendPropertyChanging();
			entity.Query = null;
		}
		#endregion
	}
}
