/*
 * Maps the dbo.VariableSet_Variable table for LINQ to SQL: each row pairs a Feature_Name with a
 * Variable_Name and belongs to one VariableSet through VariableSet_SID. Setters raise
 * PropertyChanging and PropertyChanged only when the value differs. The VariableSet setter keeps
 * the foreign key and the owner's VariableSet_Variables collection in step, and Part_SID reads
 * through that owner.
 */
#pragma warning disable 1591

namespace DBHandler
{
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.VariableSet_Variable")]
	public partial class VariableSet_Variable : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _VariableSet_SID;
		
		private string _Feature_Name;
		
		private string _Variable_Name;
		
		private EntityRef<VariableSet> _VariableSet;
		
		public VariableSet_Variable()
		{
			this._VariableSet = default(EntityRef<VariableSet>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int SID
		{
			get { return this._SID; }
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
		
		/// <summary>
		/// The key is NOT NULL, so a row with no owner keeps 0 here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VariableSet_SID", DbType="Int NOT NULL")]
		public int VariableSet_SID
		{
			get { return this._VariableSet_SID; }
			set
			{
				if ((this._VariableSet_SID != value))
				{
					// After VariableSet has been loaded or assigned, the key may only change
					// through the VariableSet property.
					if (this._VariableSet.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._VariableSet_SID = value;
					this.SendPropertyChanged("VariableSet_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Feature_Name")]
		public string Feature_Name
		{
			get { return this._Feature_Name; }
			set
			{
				if ((this._Feature_Name != value))
				{
					this.SendPropertyChanging();
					this._Feature_Name = value;
					this.SendPropertyChanged("Feature_Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Variable_Name")]
		public string Variable_Name
		{
			get { return this._Variable_Name; }
			set
			{
				if ((this._Variable_Name != value))
				{
					this.SendPropertyChanging();
					this._Variable_Name = value;
					this.SendPropertyChanged("Variable_Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="VariableSet_VariableSet_Variable", Storage="_VariableSet", ThisKey="VariableSet_SID", OtherKey="SID", IsForeignKey=true)]
		public VariableSet VariableSet
		{
			get { return this._VariableSet.Entity; }
			set
			{
				VariableSet previousValue = this._VariableSet.Entity;
				// The second test lets the first assignment through even if it equals the unloaded
				// default, so the reference becomes assigned.
				if (((previousValue != value) 
							|| (this._VariableSet.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared and this row is then removed from the previous
						// set's collection, so the old owner no longer lists it.
						this._VariableSet.Entity = null;
						previousValue.VariableSet_Variables.Remove(this);
					}
					this._VariableSet.Entity = value;
					if ((value != null))
					{
						value.VariableSet_Variables.Add(this);
						// The field is written directly, because the VariableSet_SID setter would
						// throw now that the reference is assigned.
						this._VariableSet_SID = value.SID;
					}
					else
					{
						// Clearing the owner resets the key to 0 rather than null, since the
						// column does not allow null.
						this._VariableSet_SID = default(int);
					}
					this.SendPropertyChanged("VariableSet");
				}
			}
		}
		
		/// <summary>
		/// The part of the owning variable set; the entry holds no part column of its own.
		/// </summary>
		public int Part_SID
		{
			get
			{
				// This property needs an owner: with VariableSet null, the read throws a
				// NullReferenceException instead of returning a value.
				return this.VariableSet.Part_SID;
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
	}
}
