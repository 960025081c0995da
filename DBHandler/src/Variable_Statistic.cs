/*
 * Maps one row of dbo.Variable_Statistics for LINQ to SQL: a parent key, a start and end DateTime,
 * twelve nullable Float columns and a name. Each setter compares the new value with its field and,
 * only when they differ, raises PropertyChanging, stores the value and raises PropertyChanged with
 * the property's name, which lets a DataContext track edits. The Variable reference keeps
 * Variable_SID and the parent's Variable_Statistics collection in step, and once that reference is
 * loaded or assigned, Variable_SID can no longer be set directly. The class is not partial and
 * declares no change hooks, so extra logic on a change can only come through the two events.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace DBHandler
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Variable_Statistics")]
	public class Variable_Statistic : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared by every PropertyChanging raise, so listeners get an empty property name and no
		/// args object is made for each change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		/// <summary>
		/// Nullable to match its nullable column; a statistic with no Variable holds null here.
		/// </summary>
		private Nullable<int> _Variable_SID;
		
		private Nullable<DateTime> _Start_TOK;
		
		private Nullable<DateTime> _End_TOK;
		
		private Nullable<double> _IXUCL;
		
		private Nullable<double> _IXLCL;
		
		private Nullable<double> _IRUCL;
		
		private Nullable<double> _IRLCL;
		
		private Nullable<double> _IRCL;
		
		private Nullable<double> _SXUCL;
		
		private Nullable<double> _SXLCL;
		
		private Nullable<double> _SRLCL;
		
		private Nullable<double> _SRUCL;
		
		private Nullable<double> _SRCL;
		
		private Nullable<double> _IXCL;
		
		private Nullable<double> _SXCL;
		
		private string _Name;
		
		/// <summary>
		/// Parent reference; whether it has been loaded or assigned decides whether Variable_SID
		/// may still be set directly.
		/// </summary>
		private EntityRef<Variable> _Variable;
		
		public Variable_Statistic()
		{
			// Only the reference is set here; every column field keeps its default, null for the
			// nullable ones and 0 for SID.
			this._Variable = default(EntityRef<Variable>);
		}
		
		/// <summary>
		/// IDENTITY column: the database assigns it and AutoSync.OnInsert copies it back after
		/// insert, so it reads 0 before submission.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Variable_SID", DbType="Int")]
		public Nullable<int> Variable_SID
		{
			get
			{
				return this._Variable_SID;
			}
			set
			{
				// Lifted comparison on nullable ints: null to 5 counts as a change, and null to
				// null does not.
				if ((this._Variable_SID != value))
				{
					// Once Variable is loaded or assigned, the key can only change through
					// Variable; the check comes before the events, so a rejected change raises
					// nothing.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Start_TOK", DbType="DateTime")]
		public Nullable<DateTime> Start_TOK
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_End_TOK", DbType="DateTime")]
		public Nullable<DateTime> End_TOK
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
		
		/// <summary>
		/// First of twelve Float columns that map to nullable doubles and follow the same setter
		/// pattern.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IXUCL", DbType="Float")]
		public Nullable<double> IXUCL
		{
			get
			{
				return this._IXUCL;
			}
			set
			{
				// Lifted double comparison: NaN != NaN is true, so assigning NaN again raises both
				// events each time, while null against null counts as equal.
				if ((this._IXUCL != value))
				{
					this.SendPropertyChanging();
					this._IXUCL = value;
					this.SendPropertyChanged("IXUCL");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IXLCL", DbType="Float")]
		public Nullable<double> IXLCL
		{
			get
			{
				return this._IXLCL;
			}
			set
			{
				if ((this._IXLCL != value))
				{
					this.SendPropertyChanging();
					this._IXLCL = value;
					this.SendPropertyChanged("IXLCL");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IRUCL", DbType="Float")]
		public Nullable<double> IRUCL
		{
			get
			{
				return this._IRUCL;
			}
			set
			{
				if ((this._IRUCL != value))
				{
					this.SendPropertyChanging();
					this._IRUCL = value;
					this.SendPropertyChanged("IRUCL");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IRLCL", DbType="Float")]
		public Nullable<double> IRLCL
		{
			get
			{
				return this._IRLCL;
			}
			set
			{
				if ((this._IRLCL != value))
				{
					this.SendPropertyChanging();
					this._IRLCL = value;
					this.SendPropertyChanged("IRLCL");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IRCL", DbType="Float")]
		public Nullable<double> IRCL
		{
			get
			{
				return this._IRCL;
			}
			set
			{
				if ((this._IRCL != value))
				{
					this.SendPropertyChanging();
					this._IRCL = value;
					this.SendPropertyChanged("IRCL");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SXUCL", DbType="Float")]
		public Nullable<double> SXUCL
		{
			get
			{
				return this._SXUCL;
			}
			set
			{
				if ((this._SXUCL != value))
				{
					this.SendPropertyChanging();
					this._SXUCL = value;
					this.SendPropertyChanged("SXUCL");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SXLCL", DbType="Float")]
		public Nullable<double> SXLCL
		{
			get
			{
				return this._SXLCL;
			}
			set
			{
				if ((this._SXLCL != value))
				{
					this.SendPropertyChanging();
					this._SXLCL = value;
					this.SendPropertyChanged("SXLCL");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SRLCL", DbType="Float")]
		public Nullable<double> SRLCL
		{
			get
			{
				return this._SRLCL;
			}
			set
			{
				if ((this._SRLCL != value))
				{
					this.SendPropertyChanging();
					this._SRLCL = value;
					this.SendPropertyChanged("SRLCL");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SRUCL", DbType="Float")]
		public Nullable<double> SRUCL
		{
			get
			{
				return this._SRUCL;
			}
			set
			{
				if ((this._SRUCL != value))
				{
					this.SendPropertyChanging();
					this._SRUCL = value;
					this.SendPropertyChanged("SRUCL");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SRCL", DbType="Float")]
		public Nullable<double> SRCL
		{
			get
			{
				return this._SRCL;
			}
			set
			{
				if ((this._SRCL != value))
				{
					this.SendPropertyChanging();
					this._SRCL = value;
					this.SendPropertyChanged("SRCL");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IXCL", DbType="Float")]
		public Nullable<double> IXCL
		{
			get
			{
				return this._IXCL;
			}
			set
			{
				if ((this._IXCL != value))
				{
					this.SendPropertyChanging();
					this._IXCL = value;
					this.SendPropertyChanged("IXCL");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SXCL", DbType="Float")]
		public Nullable<double> SXCL
		{
			get
			{
				return this._SXCL;
			}
			set
			{
				if ((this._SXCL != value))
				{
					this.SendPropertyChanging();
					this._SXCL = value;
					this.SendPropertyChanged("SXCL");
				}
			}
		}
		
		/// <summary>
		/// Limited to 80 Unicode characters by its column type.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(80)")]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				// String != compares contents, so assigning an equal but separate string instance
				// raises nothing.
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Variable_Variable_Statistic", Storage="_Variable", ThisKey="Variable_SID", OtherKey="SID", IsForeignKey=true)]
		public Variable Variable
		{
			get
			{
				return this._Variable.Entity;
			}
			set
			{
				Variable previousValue = this._Variable.Entity;
				// Also runs when the reference was never loaded or assigned, so assigning null
				// still marks it assigned and then blocks direct Variable_SID changes.
				if (((previousValue != value) 
							|| (this._Variable.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before removal from the old parent's collection, so a re-entrant
						// Variable assignment during that removal finds no previous parent.
						this._Variable.Entity = null;
						previousValue.Variable_Statistics.Remove(this);
					}
					this._Variable.Entity = value;
					if ((value != null))
					{
						value.Variable_Statistics.Add(this);
						// Written to the field, not to the Variable_SID property, whose guard
						// would throw now; no Variable_SID change event is raised.
						this._Variable_SID = value.SID;
					}
					else
					{
						// With no parent the nullable key becomes null, unlike an int key, which
						// would fall back to 0.
						this._Variable_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Variable");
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
				// A new args object carries each property name, so listeners can tell which column
				// changed even though PropertyChanging gave no name.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
