/*
 * Maps each row of dbo.Transaction_Trace_Data to an object that ties together a Transaction, a
 * Part_Trace_Name and a Trace_Value. Each link is held both as a nullable int key and as a
 * matching EntityRef. Any of the three links may be absent, and clearing a navigation property
 * sets its key to null rather than 0. Assigning a parent copies its SID into the key and moves
 * this row between the old and new parents' Transaction_Trace_Datas collections. Once a reference
 * is loaded or assigned, writing a different value to its key throws. All setters raise
 * PropertyChanging before a real change and PropertyChanged after it.
 */
namespace DBHandler {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Transaction_Trace_Data")]
	public partial class Transaction_Trace_Data : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared, empty-named argument reused for every PropertyChanging event.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		/// <summary>
		/// The column is a nullable Int, so a trace row can exist with no Transaction; null here
		/// means no link.
		/// </summary>
		private System.Nullable<int> _Transaction_SID;
		
		private System.Nullable<int> _Part_Trace_Name_SID;
		
		private System.Nullable<int> _Trace_Value_SID;
		
		private EntityRef<Trace_Value> _Trace_Value;
		
		private EntityRef<Part_Trace_Name> _Part_Trace_Name;
		
		private EntityRef<Transaction> _Transaction;
		
		#region Extensibility Method Definitions
		partial void OnLoaded();
		partial void OnValidate(System.Data.Linq.ChangeAction action);
		partial void OnCreated();
		#endregion
		
		/// <summary>
		/// All three references start unloaded and unassigned, leaving the three key setters free
		/// until a reference is loaded or assigned.
		/// </summary>
		public Transaction_Trace_Data()
		{
			this._Trace_Value = default(EntityRef<Trace_Value>);
			this._Part_Trace_Name = default(EntityRef<Part_Trace_Name>);
			this._Transaction = default(EntityRef<Transaction>);
			OnCreated();
		}
		
		/// <summary>
		/// Identity primary key generated by the database and synced back after insert.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Transaction_SID", DbType="Int")]
		public System.Nullable<int> Transaction_SID
		{
			get
			{
				return this._Transaction_SID;
			}
			set
			{
				// Lifted comparison: null to null is equal and skipped, null to any number is a
				// change.
				if ((this._Transaction_SID != value))
				{
					// An assigned null reference also counts. After Transaction is set to null,
					// Transaction_SID is null, and assigning 3 here throws.
					if (this._Transaction.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Transaction_SID = value;
					this.SendPropertyChanged("Transaction_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Part_Trace_Name_SID", DbType="Int")]
		public System.Nullable<int> Part_Trace_Name_SID
		{
			get
			{
				return this._Part_Trace_Name_SID;
			}
			set
			{
				if ((this._Part_Trace_Name_SID != value))
				{
					// Same rule for the Part_Trace_Name link. Once that reference is loaded or
					// assigned, only its SID may sit in this key.
					if (this._Part_Trace_Name.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Part_Trace_Name_SID = value;
					this.SendPropertyChanged("Part_Trace_Name_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Trace_Value_SID", DbType="Int")]
		public System.Nullable<int> Trace_Value_SID
		{
			get
			{
				return this._Trace_Value_SID;
			}
			set
			{
				if ((this._Trace_Value_SID != value))
				{
					// Same rule for the Trace_Value link.
					if (this._Trace_Value.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Trace_Value_SID = value;
					this.SendPropertyChanged("Trace_Value_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Trace_Value_Transaction_Trace_Data", Storage="_Trace_Value", ThisKey="Trace_Value_SID", OtherKey="SID", IsForeignKey=true)]
		public Trace_Value Trace_Value
		{
			get
			{
				return this._Trace_Value.Entity;
			}
			set
			{
				Trace_Value previousValue = this._Trace_Value.Entity;
				// The second test makes a first assignment, even of null to an empty reference,
				// take effect. It marks the reference assigned and locks the Trace_Value_SID
				// setter.
				if (((previousValue != value) 
							|| (this._Trace_Value.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove, so a re-entrant call with null
						// finds null already in place and does nothing.
						this._Trace_Value.Entity = null;
						previousValue.Transaction_Trace_Datas.Remove(this);
					}
					this._Trace_Value.Entity = value;
					if ((value != null))
					{
						value.Transaction_Trace_Datas.Add(this);
						// The parent's int SID converts implicitly to the nullable key.
						this._Trace_Value_SID = value.SID;
					}
					else
					{
						// Unlike the NOT NULL keys in other tables, clearing here stores null, so
						// the row keeps no stale number.
						this._Trace_Value_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Trace_Value");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Trace_Name_Transaction_Trace_Data", Storage="_Part_Trace_Name", ThisKey="Part_Trace_Name_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_Trace_Name Part_Trace_Name
		{
			get
			{
				return this._Part_Trace_Name.Entity;
			}
			set
			{
				Part_Trace_Name previousValue = this._Part_Trace_Name.Entity;
				if (((previousValue != value) 
							|| (this._Part_Trace_Name.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part_Trace_Name.Entity = null;
						previousValue.Transaction_Trace_Datas.Remove(this);
					}
					this._Part_Trace_Name.Entity = value;
					if ((value != null))
					{
						value.Transaction_Trace_Datas.Add(this);
						// The key follows the assigned Part_Trace_Name's SID. For example, a
						// parent with SID 8 sets Part_Trace_Name_SID to 8.
						this._Part_Trace_Name_SID = value.SID;
					}
					else
					{
						this._Part_Trace_Name_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Part_Trace_Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Transaction_Transaction_Trace_Data", Storage="_Transaction", ThisKey="Transaction_SID", OtherKey="SID", IsForeignKey=true)]
		public Transaction Transaction
		{
			get
			{
				return this._Transaction.Entity;
			}
			set
			{
				Transaction previousValue = this._Transaction.Entity;
				if (((previousValue != value) 
							|| (this._Transaction.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Transaction.Entity = null;
						previousValue.Transaction_Trace_Datas.Remove(this);
					}
					this._Transaction.Entity = value;
					if ((value != null))
					{
						value.Transaction_Trace_Datas.Add(this);
						// Keeps Transaction_SID equal to the new Transaction's SID, which the
						// Transaction_SID setter then enforces.
						this._Transaction_SID = value.SID;
					}
					else
					{
						this._Transaction_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Transaction");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Fired before the write so a change tracker sees the old values. The arguments carry no
		/// property name.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Called after each real change with the property's name in fresh arguments.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
