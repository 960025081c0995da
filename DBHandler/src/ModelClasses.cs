/*
 * LINQ to SQL entity classes for three tables: a join row linking a Part_AutoDelivery to a
 * Part_WebReport, a log row, and a nominal-value row that belongs to a Variable. Every property
 * setter skips unchanged values and otherwise raises PropertyChanging before the field write and
 * PropertyChanged after it, which lets a DataContext track edits. A scalar foreign-key property
 * refuses to change once its EntityRef is loaded or assigned. An association setter keeps both
 * sides in step: it leaves the old parent's collection, joins the new parent's collection, and
 * copies that parent's SID into the key field.
 */
namespace DBHandler
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// Join row whose primary key is made of two int columns, each also a foreign key to a parent
	/// row's SID.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_AutoDelivery_WebReport")]
	public class Part_AutoDelivery_WebReport : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared instance, reused by every SendPropertyChanging call of this class, so no
		/// arguments object is allocated per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Also written directly by the Part_AutoDelivery setter, which goes around the guard in
		/// the public property.
		/// </summary>
		private int _Part_AutoDelivery_SID;
		
		private int _Part_WebReport_SID;
		
		/// <summary>
		/// Holds the parent entity. Its default state means nothing is loaded or assigned yet,
		/// which is exactly what the key setter checks.
		/// </summary>
		private EntityRef<Part_AutoDelivery> _Part_AutoDelivery;
		
		private EntityRef<Part_WebReport> _Part_WebReport;

		public Part_AutoDelivery_WebReport()
		{
			// Starting both references at default keeps HasLoadedOrAssignedValue false until the
			// context loads a parent or code assigns one.
			this._Part_AutoDelivery = default(EntityRef<Part_AutoDelivery>);
			this._Part_WebReport = default(EntityRef<Part_WebReport>);
		}

		#region Designer generated code

		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Part_AutoDelivery_SID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int Part_AutoDelivery_SID
		{
			get
			{
				return this._Part_AutoDelivery_SID;
			}
			set
			{
				// Assigning the current value is a no-op and raises no events.
				if ((this._Part_AutoDelivery_SID != value))
				{
					// Once a parent is loaded or assigned, the key must come from that parent,
					// because a raw id could disagree with it. To change the link, assign
					// Part_AutoDelivery or null instead.
					if (this._Part_AutoDelivery.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Part_AutoDelivery_SID = value;
					this.SendPropertyChanged("Part_AutoDelivery_SID");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		/// <summary>
		/// This is the second half of the composite key, guarded against the Part_WebReport
		/// reference in the same way.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Part_WebReport_SID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int Part_WebReport_SID
		{
			get
			{
				return this._Part_WebReport_SID;
			}
			set
			{
				if ((this._Part_WebReport_SID != value))
				{
					if (this._Part_WebReport.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Part_WebReport_SID = value;
					this.SendPropertyChanged("Part_WebReport_SID");
				}
			}
		}

		#endregion Designer generated code




		/// <summary>
		/// Links Part_AutoDelivery_SID here to the parent's SID. The parent keeps its children in
		/// Part_AutoDelivery_WebReports.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_AutoDelivery_Part_AutoDelivery_WebReport", Storage="_Part_AutoDelivery", ThisKey="Part_AutoDelivery_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_AutoDelivery Part_AutoDelivery
		{
			get
			{
				return this._Part_AutoDelivery.Entity;
			}
			set
			{
				Part_AutoDelivery previousValue = this._Part_AutoDelivery.Entity;
				// The second condition lets the setter run even when the same value is assigned
				// but the reference was never loaded. For example, on a new row with
				// Part_AutoDelivery_SID = 5, assigning null marks the reference as assigned and
				// resets the key to 0.
				if (((previousValue != value) 
							|| (this._Part_AutoDelivery.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The entity is cleared before removal so that, if removal from the
						// parent's collection calls back into this setter, the setter sees no
						// previous parent and does not remove again.
						this._Part_AutoDelivery.Entity = null;
						previousValue.Part_AutoDelivery_WebReports.Remove(this);
					}
					this._Part_AutoDelivery.Entity = value;
					if ((value != null))
					{
						value.Part_AutoDelivery_WebReports.Add(this);
						// Writes the field directly because the Part_AutoDelivery_SID setter would
						// now throw. For example, a parent with SID 42 gives this row key 42.
						this._Part_AutoDelivery_SID = value.SID;
					}
					else
					{
						// Detaching the parent resets this key half to 0.
						this._Part_AutoDelivery_SID = default(int);
					}
					this.SendPropertyChanged("Part_AutoDelivery");
				}
			}
		}

		
		/// <summary>
		/// Links Part_WebReport_SID to the parent's SID. The parent's collection is also named
		/// Part_AutoDelivery_WebReports, so each join row appears under both of its parents.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_WebReport_Part_AutoDelivery_WebReport", Storage="_Part_WebReport", ThisKey="Part_WebReport_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_WebReport Part_WebReport
		{
			get
			{
				return this._Part_WebReport.Entity;
			}
			set
			{
				Part_WebReport previousValue = this._Part_WebReport.Entity;
				if (((previousValue != value) 
							|| (this._Part_WebReport.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part_WebReport.Entity = null;
						// The old web report loses this row, while the delivery side is left
						// untouched.
						previousValue.Part_AutoDelivery_WebReports.Remove(this);
					}
					this._Part_WebReport.Entity = value;
					if ((value != null))
					{
						value.Part_AutoDelivery_WebReports.Add(this);
						// Same direct write as on the delivery side. For example, a report with
						// SID 7 gives key 7.
						this._Part_WebReport_SID = value.SID;
					}
					else
					{
						this._Part_WebReport_SID = default(int);
					}
					this.SendPropertyChanged("Part_WebReport");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Called before each field write. When nothing subscribes, it does nothing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, this builds a new arguments object on each call so that it
		/// carries the property name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	/// <summary>
	/// Standalone row with no associations. The brackets quote the table name in generated SQL.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.[Log]")]
	public class Log : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private System.DateTime _DT;
		
		private string _PC;
		
		private int _User_SID;
		
		private string _User_Code;
		
		private string _User_Name;
		
		private string _Operation;

		public Log()
		{
		}

		#region Designer generated code

		
		/// <summary>
		/// An identity column filled by the database. LINQ to SQL leaves it out of the INSERT, and
		/// AutoSync.OnInsert reads the generated value back into _SID afterwards.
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
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		/// <summary>
		/// An unset DT keeps DateTime's default value, which lies below the range of SQL Server's
		/// datetime type, so set it before submitting.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DT", DbType="DateTime NOT NULL")]
		public System.DateTime DT
		{
			get
			{
				return this._DT;
			}
			set
			{
				if ((this._DT != value))
				{
					this.SendPropertyChanging();
					this._DT = value;
					this.SendPropertyChanged("DT");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		/// <summary>
		/// String fields start as null. Because this column is declared NOT NULL with
		/// CanBeNull=false, PC needs a value before insert, and the same holds for User_Code,
		/// User_Name and Operation.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PC", DbType="VarChar(200) NOT NULL", CanBeNull=false)]
		public string PC
		{
			get
			{
				return this._PC;
			}
			set
			{
				// String != compares contents, so assigning equal text raises no events.
				if ((this._PC != value))
				{
					this.SendPropertyChanging();
					this._PC = value;
					this.SendPropertyChanged("PC");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		/// <summary>
		/// A plain int with no association on this class, so unlike the join row's keys it has no
		/// reference guard.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_User_SID", DbType="Int NOT NULL")]
		public int User_SID
		{
			get
			{
				return this._User_SID;
			}
			set
			{
				if ((this._User_SID != value))
				{
					this.SendPropertyChanging();
					this._User_SID = value;
					this.SendPropertyChanged("User_SID");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_User_Code", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string User_Code
		{
			get
			{
				return this._User_Code;
			}
			set
			{
				if ((this._User_Code != value))
				{
					this.SendPropertyChanging();
					this._User_Code = value;
					this.SendPropertyChanged("User_Code");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_User_Name", DbType="VarChar(150) NOT NULL", CanBeNull=false)]
		public string User_Name
		{
			get
			{
				return this._User_Name;
			}
			set
			{
				if ((this._User_Name != value))
				{
					this.SendPropertyChanging();
					this._User_Name = value;
					this.SendPropertyChanged("User_Name");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		/// <summary>
		/// Operation is the widest text column here, at 500 characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Operation", DbType="VarChar(500) NOT NULL", CanBeNull=false)]
		public string Operation
		{
			get
			{
				return this._Operation;
			}
			set
			{
				if ((this._Operation != value))
				{
					this.SendPropertyChanging();
					this._Operation = value;
					this.SendPropertyChanged("Operation");
				}
			}
		}

		#endregion Designer generated code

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
	
	/// <summary>
	/// Maps the plural table name to a singular class. Each row belongs to one Variable through
	/// Variable_SID.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Variable_Nominals")]
	public class Variable_Nominal : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _Variable_SID;
		
		private System.Nullable<int> _Start_TOK;
		
		private System.Nullable<int> _End_TOK;
		
		private System.Nullable<double> _Nominal;
		
		private System.Nullable<double> _Lower_Tolerance;
		
		private System.Nullable<double> _Upper_Tolerance;
		
		private string _Identifier;
		
		private string _Name;
		
		private bool _IsDefault;
		
		/// <summary>
		/// Parent reference. It stays in its default, unloaded state until it is loaded or
		/// assigned, and the Variable_SID setter checks that state.
		/// </summary>
		private EntityRef<Variable> _Variable;

		public Variable_Nominal()
		{
			this._Variable = default(EntityRef<Variable>);
		}

		#region Designer generated code

		
		/// <summary>
		/// Identity key generated by the database and read back after insert, as in Log.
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
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Variable_SID", DbType="Int NOT NULL")]
		public int Variable_SID
		{
			get
			{
				return this._Variable_SID;
			}
			set
			{
				if ((this._Variable_SID != value))
				{
					// Once the Variable is loaded or assigned, changing the raw id throws, so move
					// a nominal to another Variable by assigning the Variable property.
					if (this._Variable.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Variable_SID = value;
					this.SendPropertyChanged("Variable_SID");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		/// <summary>
		/// A nullable int maps to a nullable Int column, and null is written as NULL. End_TOK
		/// follows the same pattern.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Start_TOK", DbType="Int")]
		public System.Nullable<int> Start_TOK
		{
			get
			{
				return this._Start_TOK;
			}
			set
			{
				if ((this._Start_TOK != value))
				{
					this.SendPropertyChanging();
					this._Start_TOK = value;
					this.SendPropertyChanged("Start_TOK");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_End_TOK", DbType="Int")]
		public System.Nullable<int> End_TOK
		{
			get
			{
				return this._End_TOK;
			}
			set
			{
				if ((this._End_TOK != value))
				{
					this.SendPropertyChanging();
					this._End_TOK = value;
					this.SendPropertyChanged("End_TOK");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		/// <summary>
		/// Nominal and both tolerances are nullable doubles stored as SQL Float. Each may be null
		/// on its own, independently of the others.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Nominal", DbType="Float")]
		public System.Nullable<double> Nominal
		{
			get
			{
				return this._Nominal;
			}
			set
			{
				// Lifted != on nullable values treats null against a number as different and null
				// against null as equal, so setting null twice raises no events.
				if ((this._Nominal != value))
				{
					this.SendPropertyChanging();
					this._Nominal = value;
					this.SendPropertyChanged("Nominal");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Lower_Tolerance", DbType="Float")]
		public System.Nullable<double> Lower_Tolerance
		{
			get
			{
				return this._Lower_Tolerance;
			}
			set
			{
				if ((this._Lower_Tolerance != value))
				{
					this.SendPropertyChanging();
					this._Lower_Tolerance = value;
					this.SendPropertyChanged("Lower_Tolerance");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Upper_Tolerance", DbType="Float")]
		public System.Nullable<double> Upper_Tolerance
		{
			get
			{
				return this._Upper_Tolerance;
			}
			set
			{
				if ((this._Upper_Tolerance != value))
				{
					this.SendPropertyChanging();
					this._Upper_Tolerance = value;
					this.SendPropertyChanged("Upper_Tolerance");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		/// <summary>
		/// Identifier is NVarChar (Unicode), whereas Name below is VarChar. Both columns allow
		/// NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Identifier", DbType="NVarChar(40)")]
		public string Identifier
		{
			get
			{
				return this._Identifier;
			}
			set
			{
				if ((this._Identifier != value))
				{
					this.SendPropertyChanging();
					this._Identifier = value;
					this.SendPropertyChanged("Identifier");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="VarChar(80)")]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}

		#endregion Designer generated code




		#region Designer generated code

		
		/// <summary>
		/// Stored as a NOT NULL bit, so an unset value is written as false.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsDefault", DbType="Bit NOT NULL")]
		public bool IsDefault
		{
			get
			{
				return this._IsDefault;
			}
			set
			{
				if ((this._IsDefault != value))
				{
					this.SendPropertyChanging();
					this._IsDefault = value;
					this.SendPropertyChanged("IsDefault");
				}
			}
		}

		#endregion Designer generated code




		/// <summary>
		/// Same two-sided link as the join row's associations, with the parent's children kept in
		/// Variable_Nominals.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Variable_Variable_Nominal", Storage="_Variable", ThisKey="Variable_SID", OtherKey="SID", IsForeignKey=true)]
		public Variable Variable
		{
			get
			{
				return this._Variable.Entity;
			}
			set
			{
				Variable previousValue = this._Variable.Entity;
				if (((previousValue != value) 
							|| (this._Variable.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Variable.Entity = null;
						// Removed only after _Variable.Entity is cleared, so a call back into this
						// setter finds no previous parent.
						previousValue.Variable_Nominals.Remove(this);
					}
					this._Variable.Entity = value;
					if ((value != null))
					{
						value.Variable_Nominals.Add(this);
						// For example, assigning a Variable with SID 3 sets _Variable_SID to 3,
						// while assigning null sets it to 0.
						this._Variable_SID = value.SID;
					}
					else
					{
						this._Variable_SID = default(int);
					}
					this.SendPropertyChanged("Variable");
				}
			}
		}

		/// <summary>
		/// Subscribed to by the change tracker and by any UI binding. Each event fires once per
		/// actual value change.
		/// </summary>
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
