namespace DBHandler
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Trace_Value")]
	public partial class Trace_Value : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private System.Nullable<int> _Part_SID;
		
		private string _Trace_Value1;
		
		private EntitySet<Transaction_Trace_Data> _Transaction_Trace_Datas;
		
		private EntityRef<Part> _Part;
		
    #region Extensibility Method Definitions
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnSIDChanging(int value);
    partial void OnSIDChanged();
    partial void OnPart_SIDChanging(System.Nullable<int> value);
    partial void OnPart_SIDChanged();
    partial void OnTrace_Value1Changing(string value);
    partial void OnTrace_Value1Changed();
    #endregion
		
		public Trace_Value()
		{
			this._Transaction_Trace_Datas = new EntitySet<Transaction_Trace_Data>(new Action<Transaction_Trace_Data>(this.attach_Transaction_Trace_Datas), new Action<Transaction_Trace_Data>(this.detach_Transaction_Trace_Datas));
			this._Part = default(EntityRef<Part>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int SID
		{
			get
			{
				return this._SID;
			}
			set
			{
				if ((this._SID != value))
				{
					this.OnSIDChanging(value);
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
					this.OnSIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Part_SID", DbType="Int")]
		public System.Nullable<int> Part_SID
		{
			get
			{
				return this._Part_SID;
			}
			set
			{
				if ((this._Part_SID != value))
				{
					if (this._Part.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnPart_SIDChanging(value);
					this.SendPropertyChanging();
					this._Part_SID = value;
					this.SendPropertyChanged("Part_SID");
					this.OnPart_SIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="Trace_Value", Storage="_Trace_Value1", DbType="NVarChar(40)")]
		public string Trace_Value1
		{
			get
			{
				return this._Trace_Value1;
			}
			set
			{
				if ((this._Trace_Value1 != value))
				{
					this.OnTrace_Value1Changing(value);
					this.SendPropertyChanging();
					this._Trace_Value1 = value;
					this.SendPropertyChanged("Trace_Value1");
					this.OnTrace_Value1Changed();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Trace_Value_Transaction_Trace_Data", Storage="_Transaction_Trace_Datas", ThisKey="SID", OtherKey="Trace_Value_SID")]
		public EntitySet<Transaction_Trace_Data> Transaction_Trace_Datas
		{
			get
			{
				return this._Transaction_Trace_Datas;
			}
			set
			{
				this._Transaction_Trace_Datas.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Trace_Value", Storage="_Part", ThisKey="Part_SID", OtherKey="SID", IsForeignKey=true)]
		public Part Part
		{
			get
			{
				return this._Part.Entity;
			}
			set
			{
				Part previousValue = this._Part.Entity;
				if (((previousValue != value) 
							|| (this._Part.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part.Entity = null;
						previousValue.Trace_Values.Remove(this);
					}
					this._Part.Entity = value;
					if ((value != null))
					{
						value.Trace_Values.Add(this);
						this._Part_SID = value.SID;
					}
					else
					{
						this._Part_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Part");
				}
			}
		}
        
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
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
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void attach_Transaction_Trace_Datas(Transaction_Trace_Data entity)
		{
			this.SendPropertyChanging();
			entity.Trace_Value = this;
		}
		
		private void detach_Transaction_Trace_Datas(Transaction_Trace_Data entity)
		{
			this.SendPropertyChanging();
			entity.Trace_Value = null;
		}

	}
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Cause")]
	public partial class Cause : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private string _Text;
		
		private EntitySet<Transaction_Data> _Transaction_Datas;
		
		private EntitySet<Transaction> _Transactions;
		
		private EntitySet<Variable> _Variables;
		
    #region Extensibility Method Definitions
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    #endregion
		
		public Cause()
		{
			this._Transaction_Datas = new EntitySet<Transaction_Data>(new Action<Transaction_Data>(this.attach_Transaction_Datas), new Action<Transaction_Data>(this.detach_Transaction_Datas));
			this._Transactions = new EntitySet<Transaction>(new Action<Transaction>(this.attach_Transactions), new Action<Transaction>(this.detach_Transactions));
			this._Variables = new EntitySet<Variable>(new Action<Variable>(this.attach_Variables), new Action<Variable>(this.detach_Variables));
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int SID
		{
			get
			{
				return this._SID;
			}
			set
			{
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Text", DbType="NVarChar(800)")]
		public string Text
		{
			get
			{
				return this._Text;
			}
			set
			{
				if ((this._Text != value))
				{
					this.SendPropertyChanging();
					this._Text = value;
					this.SendPropertyChanged("Text");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Cause_Transaction_Data", Storage="_Transaction_Datas", ThisKey="SID", OtherKey="Cause_SID")]
		public EntitySet<Transaction_Data> Transaction_Datas
		{
			get
			{
				return this._Transaction_Datas;
			}
			set
			{
				this._Transaction_Datas.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Cause_Transaction", Storage="_Transactions", ThisKey="SID", OtherKey="Cause_SID")]
		public EntitySet<Transaction> Transactions
		{
			get
			{
				return this._Transactions;
			}
			set
			{
				this._Transactions.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Cause_Variable", Storage="_Variables", ThisKey="SID", OtherKey="Cause_SID")]
		public EntitySet<Variable> Variables
		{
			get
			{
				return this._Variables;
			}
			set
			{
				this._Variables.Assign(value);
			}
		}

		#region 成员和方法
		// 添加Cause成员和方法
        // 1 将当前Cause的Transaction_Data, 变量和Transaction的Cause设为空

        public void Delete()
        {
            foreach (Transaction_Data transData in Transaction_Datas.ToList())
            {
                transData.Cause1 = null;
            }

            foreach (Variable var in Variables.ToList())
            {
                var.Cause = null;
            }

            foreach (Transaction tr in Transactions.ToList())
            {
                tr.Cause = null;
            }
        }
        #endregion
        
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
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
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void attach_Transaction_Datas(Transaction_Data entity)
		{
			this.SendPropertyChanging();
			entity.Cause1 = this;
		}
		
		private void detach_Transaction_Datas(Transaction_Data entity)
		{
			this.SendPropertyChanging();
			entity.Cause1 = null;
		}
		
		private void attach_Transactions(Transaction entity)
		{
			this.SendPropertyChanging();
			entity.Cause = this;
		}
		
		private void detach_Transactions(Transaction entity)
		{
			this.SendPropertyChanging();
			entity.Cause = null;
		}
		
		private void attach_Variables(Variable entity)
		{
			this.SendPropertyChanging();
			entity.Cause = this;
		}
		
		private void detach_Variables(Variable entity)
		{
			this.SendPropertyChanging();
			entity.Cause = null;
		}
	}
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.QueryWhere")]
	public partial class QueryWhere : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private System.Nullable<int> _Query_SID;
		
		private string _Where;
		
		private EntityRef<Query> _Query;
		
    #region Extensibility Method Definitions

    partial void OnWhereChanged();
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnSIDChanging(int value);
    partial void OnSIDChanged();
    partial void OnQuery_SIDChanging(System.Nullable<int> value);
    partial void OnQuery_SIDChanged();
    partial void OnWhereChanging(string value);
    #endregion
		
		public QueryWhere()
		{
			this._Query = default(EntityRef<Query>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int SID
		{
			get
			{
				return this._SID;
			}
			set
			{
				if ((this._SID != value))
				{
					this.OnSIDChanging(value);
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
					this.OnSIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Query_SID", DbType="Int")]
		public System.Nullable<int> Query_SID
		{
			get
			{
				return this._Query_SID;
			}
			set
			{
				if ((this._Query_SID != value))
				{
					if (this._Query.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnQuery_SIDChanging(value);
					this.SendPropertyChanging();
					this._Query_SID = value;
					this.SendPropertyChanged("Query_SID");
					this.OnQuery_SIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="[Where]", Storage="_Where", DbType="NVarChar(255)")]
		public string Where
		{
			get
			{
				return this._Where;
			}
			set
			{
				if ((this._Where != value))
				{
					this.OnWhereChanging(value);
					this.SendPropertyChanging();
					this._Where = value;
					this.SendPropertyChanged("Where");
					this.OnWhereChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Query_QueryWhere", Storage="_Query", ThisKey="Query_SID", OtherKey="SID", IsForeignKey=true)]
		public Query Query
		{
			get
			{
				return this._Query.Entity;
			}
			set
			{
				Query previousValue = this._Query.Entity;
				if (((previousValue != value) 
							|| (this._Query.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Query.Entity = null;
						previousValue.QueryWheres.Remove(this);
					}
					this._Query.Entity = value;
					if ((value != null))
					{
						value.QueryWheres.Add(this);
						this._Query_SID = value.SID;
					}
					else
					{
						this._Query_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Query");
				}
			}
		}

		#region 成员和方法
		// 添加Table成员和方法
        // 1) 将属性转换成QueryWhere的条件, 如QueryOperators
        // 2) 获取所有的跟踪数据
				public static string[] QueryOperators = 
		{  
			"=", "!=", "<",">","<=",">=","CONTAINS","BETWEEN","SORT ASC.","SORT DESC."
		};

		public static string[] ExtraPartTraceFields = { "[Part_Name]" };

		public static string[] ExtraFeatureTraceFields = { "[Feature_Name]" };

		public static string[] ExtraTransactionTraceFields = { "[Transaction_Date]", "[LotNumber]"};

        public static string[] ExtraTransactionDataTraceFields = { "[GaugeID]", "[GaugeOperatorName]" };

		public static List<string> ExtraTraceFields // 附加的跟踪字段
		{
			get { return ExtraPartTraceFields.Union(ExtraFeatureTraceFields).Union(ExtraTransactionTraceFields).Union(ExtraTransactionDataTraceFields).ToList(); }
		}

		public static List<string> ExtraTraceFieldForTransaction
		{
			get { return ExtraTransactionTraceFields.Union(ExtraTransactionDataTraceFields).ToList(); }
		}


		public static IEnumerable<string> GetAllExistingTraceValues(string traceName) // 获取所有跟踪数据
		{
			if (string.Equals(traceName, ExtraPartTraceFields[0], StringComparison.CurrentCultureIgnoreCase))
			{
				return new List<string>();
			}

			if (string.Equals(traceName, ExtraFeatureTraceFields[0], StringComparison.CurrentCultureIgnoreCase))
			{
				return DataPageDataContext.Current.GetAllFeatrueNames();
			}

			if (string.Equals(traceName, ExtraTransactionTraceFields[0], StringComparison.CurrentCultureIgnoreCase))
			{
				return new List<string>();
			}

			if (string.Equals(traceName, ExtraTransactionTraceFields[1], StringComparison.CurrentCultureIgnoreCase))
			{
				return (from p in DataPageDataContext.Current.Transaction_Lots orderby p.DateCreated descending select p.LotNumber).Distinct();
			}
            if(ExtraTransactionDataTraceFields.Contains(traceName))
            {
                var strQuery = string.Format("select distinct {0} from Transaction_Data", traceName);
                return DataPageDataContext.Current.ExecuteQuery<string>(strQuery);
            }

			return DataPageDataContext.Current.GetAllTraceValues(traceName);
		}

		public static IEnumerable<string> GetAllExistingTraceValues(string traceName, int nPart_SID) // 获取指定零件的所有跟踪数据
		{
			if (string.Equals(traceName, ExtraPartTraceFields[0], StringComparison.CurrentCultureIgnoreCase))
			{
				return new List<string>();
			}

			if (string.Equals(traceName, ExtraFeatureTraceFields[0], StringComparison.CurrentCultureIgnoreCase))
			{
				return DataPageDataContext.Current.GetAllFeatrueNames(nPart_SID);
			}

			if (string.Equals(traceName, ExtraTransactionTraceFields[0], StringComparison.CurrentCultureIgnoreCase))
			{
				return new List<string>();
			}

			if (string.Equals(traceName, ExtraTransactionTraceFields[1], StringComparison.CurrentCultureIgnoreCase))
			{
				return (from p in DataPageDataContext.Current.Transaction_Lots where p.Part_SID == nPart_SID orderby p.DateCreated descending select p.LotNumber).Distinct();
			}

            if(ExtraTransactionDataTraceFields.Contains(traceName))
            {
                var strQuery = string.Format("select distinct {0} from Transaction_Data td,[Transaction] ts where td.Transaction_SID=ts.SID and ts.Part_SID={1}", traceName, nPart_SID);
                return DataPageDataContext.Current.ExecuteQuery<string>(strQuery);
            }

			return DataPageDataContext.Current.GetAllTraceValues(nPart_SID, traceName);
		}

		partial void OnLoaded()
		{
			ParseWhere();
			FOperatorIndex = QueryOperators.ToList().IndexOf(FOperator);
		}

		private string FTraceName = "";
		private string FOperator = "";
		private int FOperatorIndex = -1;
		private string FTraceValue1 = "";
		private string FTraceValue2 = "";

		public string TraceName
		{
			get { return FTraceName; }
			set
			{
				if (FTraceName != value)
				{
					FTraceName = value;
					ComposeWhere();
				}
			}
		}

		public bool IsExtraTraceName
		{
			get { return ExtraTraceFields.Contains(TraceName); }
		}

		public string Operator
		{
			get { return FOperator; }
			set
			{
				if (FOperator != value)
				{
					FOperator = value;
					FOperatorIndex = QueryOperators.ToList().IndexOf(FOperator);
					ComposeWhere();
				}
			}
		}

		public int OperatorIndex
		{
			get { return FOperatorIndex; }
			set
			{
				if (FOperatorIndex != value)
				{
					if (value >= 0 && value < QueryOperators.Count())
					{
						FOperatorIndex = value;
						FOperator = QueryOperators[FOperatorIndex];
						ComposeWhere();
					}
				}
			}
		}

		public string TraceValue1
		{
			get { return FTraceValue1; }
			set
			{
				if (FTraceValue1 != value)
				{
					FTraceValue1 = value;
					ComposeWhere();
				}
			}
		}

		public string TraceValue2
		{
			get { return FTraceValue2; }
			set
			{
				if (FTraceValue2 != value)
				{
					FTraceValue2 = value;
					ComposeWhere();
				}
			}
		}

		public bool IsValid()
		{
			return (FOperatorIndex >= 0 && FOperatorIndex < QueryOperators.Count());
		}

		private void ParseWhere()
		{
			
			FTraceName = FTraceValue1 = FTraceValue2 = FOperator = "";
			
			if(Where == null)
			{
				return;
			}

			int pos = Where.IndexOf("\"", 0);
			if (pos == -1)
			{
				return;
			}
			var tmp = Where.Substring(pos + 1);
			pos = tmp.IndexOf("\"",0);
			if(pos == -1)
			{
				return;
			}
			FTraceName = tmp.Substring(0,pos);

			FOperator = tmp.Substring(pos);
			FOperator = FOperator.TrimStart('"', ' ');
			FOperator = FOperator.TrimEnd(' ');
			
			pos = FOperator.IndexOf("\"", 0);
			if(pos == -1)
			{   
				return;
			}
			FTraceValue1 = FOperator.Substring(pos - 1);
			FOperator = FOperator.Substring(0,pos);
			FOperator = FOperator.TrimEnd('"', ' ');

			FTraceValue1 = FTraceValue1.TrimStart('"', ' ');
			FTraceValue1 = FTraceValue1.TrimEnd('"', ' ');

			pos = FTraceValue1.IndexOf("\"", 0);
			if (pos == -1)
			{
				return;
			}
			FTraceValue2 = FTraceValue1.Substring(pos + 1);
			FTraceValue1 = FTraceValue1.Substring(0,pos);

			FTraceValue2 = FTraceValue2.TrimEnd('"', ' ');
			FTraceValue2 = FTraceValue2.TrimStart('"', ' ');


		
		}

		private void ComposeWhere()
		{
			var tmp = "";
			if (FOperatorIndex != -1)
			{
				if (FOperatorIndex >=0 && FOperatorIndex <= 5) // 通常关系
				{
					tmp = string.Format("\"{0}\" {1} \"{2}\"", FTraceName, FOperator, FTraceValue1);

				}
					else if (FOperatorIndex == 6)
				{
					tmp = string.Format("\"{0}\" {1} \"{2}\"", FTraceName, FOperator, FTraceValue1);
	
				}
					else if (FOperatorIndex == 7)
				{
					tmp = string.Format("\"{0}\" {1} \"{2}\" \"{3}\"", FTraceName, FOperator, FTraceValue1, FTraceValue2);
				}
				else if (FOperatorIndex >= 8 && FOperatorIndex <= 9)
				{
					tmp = string.Format("\"{0}\" {1}", FTraceName, FOperator);
				}
			}
			
			Where = tmp;
		}

		private static string EscapeSqlLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		public string AsWhereSQL
		{
			get
			{
				string result = null;

				string strTraceName = IsExtraTraceName ? TraceName : "[Trace_Value]";
				if (OperatorIndex >= 0 && OperatorIndex <= 5) // 通常关系
				{
					result = string.Format("{0} {1} '{2}'", strTraceName, Operator, EscapeSqlLiteral(TraceValue1));
				}
				else if (OperatorIndex == 6)
				{
					result = string.Format("{0} like '%{1}%'", strTraceName, EscapeSqlLiteral(TraceValue1));
				}
				else if (OperatorIndex == 7)
				{
					result += string.Format("{0} between '{1}' and '{2}' or {0} between '{2}' and '{1}'", strTraceName, EscapeSqlLiteral(TraceValue1), EscapeSqlLiteral(TraceValue2));
				}
				else if (OperatorIndex >= 8)
				{
				}
				return result;
			}
		}

        public static string GetWhereSQLStatement(string traceName, string Operator, string traceValue1, string traceValue2)
        {
            string result = null;

            string strTraceName = ExtraTraceFields.Contains(traceName) ? traceName : "[Trace_Value]";
            int nOperatorIndex = QueryOperators.ToList().IndexOf(Operator);
            if (nOperatorIndex >= 0 && nOperatorIndex <= 5) // 通常关系
            {
                result = string.Format("{0} {1} '{2}'", strTraceName, Operator, EscapeSqlLiteral(traceValue1));
            }
            else if (nOperatorIndex == 6)
            {
                result = string.Format("{0} like '%{1}%'", strTraceName, EscapeSqlLiteral(traceValue1));
            }
            else if (nOperatorIndex == 7)
            {
                result += string.Format("{0} between '{1}' and '{2}' or {0} between '{2}' and '{1}'", strTraceName, EscapeSqlLiteral(traceValue1), EscapeSqlLiteral(traceValue2));
            }
            else if (nOperatorIndex >= 8)
            {
            }
            return result;
        }
		#endregion

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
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
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
