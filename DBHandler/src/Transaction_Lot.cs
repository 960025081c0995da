/*
 * Maps rows of dbo.Transaction_Lot to a LINQ to SQL entity for one lot: its identity, owning part,
 * lot number, size and creation date. Each column setter ignores unchanged values; otherwise it
 * raises PropertyChanging before the write and PropertyChanged after it, so listeners see the old
 * and new states. The Part reference and the Transactions set keep both sides of their
 * associations in step: assigning Part moves this lot between parts' Transaction_Lots and copies
 * the part's SID into Part_SID, while adding or removing a Transaction sets or clears that
 * transaction's Transaction_Lot.
 */
#pragma warning disable 1591

namespace DBHandler
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Transaction_Lot")]
	public class Transaction_Lot : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name serves every changing notification,
		/// since SendPropertyChanging takes no name.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _Part_SID;
		
		private string _LotNumber;
		
		private int _LotSize;
		
		private System.DateTime _DateCreated;
		
		private EntitySet<Transaction> _Transactions;
		
		private EntityRef<Part> _Part;

		public Transaction_Lot()
		{
			// The attach and detach callbacks run as transactions enter or leave the set, updating
			// each transaction's back reference.
			this._Transactions = new EntitySet<Transaction>(new Action<Transaction>(this.attach_Transactions), new Action<Transaction>(this.detach_Transactions));
			this._Part = default(EntityRef<Part>);
		}
		
		/// <summary>
		/// The database assigns this identity; AutoSync.OnInsert copies the generated value back
		/// into the entity after an insert.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Part_SID", DbType="Int NOT NULL")]
		public int Part_SID
		{
			get
			{
				return this._Part_SID;
			}
			set
			{
				if ((this._Part_SID != value))
				{
					// Once Part has been loaded or assigned, the key may only change through Part,
					// so writing a different raw key here throws instead of leaving key and
					// reference disagreeing.
					if (this._Part.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Part_SID = value;
					this.SendPropertyChanged("Part_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LotNumber", DbType="NVarChar(80) NOT NULL", CanBeNull=false)]
		public string LotNumber
		{
			get
			{
				return this._LotNumber;
			}
			set
			{
				if ((this._LotNumber != value))
				{
					this.SendPropertyChanging();
					this._LotNumber = value;
					this.SendPropertyChanged("LotNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LotSize", DbType="Int NOT NULL")]
		public int LotSize
		{
			get
			{
				return this._LotSize;
			}
			set
			{
				if ((this._LotSize != value))
				{
					this.SendPropertyChanging();
					this._LotSize = value;
					this.SendPropertyChanged("LotSize");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateCreated", DbType="DateTime NOT NULL")]
		public System.DateTime DateCreated
		{
			get
			{
				return this._DateCreated;
			}
			set
			{
				if ((this._DateCreated != value))
				{
					this.SendPropertyChanging();
					this._DateCreated = value;
					this.SendPropertyChanged("DateCreated");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Transaction_Lot_Transaction", Storage="_Transactions", ThisKey="SID", OtherKey="Lot_SID")]
		public EntitySet<Transaction> Transactions
		{
			get
			{
				return this._Transactions;
			}
			set
			{
				// Assign replaces the contents of the existing set with those of value rather than
				// swapping the instance, so the callbacks still fire.
				this._Transactions.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Transaction_Lot", Storage="_Part", ThisKey="Part_SID", OtherKey="SID", IsForeignKey=true)]
		public Part Part
		{
			get
			{
				return this._Part.Entity;
			}
			set
			{
				Part previousValue = this._Part.Entity;
				// The HasLoadedOrAssignedValue test lets even a null assignment run on a
				// never-loaded reference, marking it as assigned.
				if (((previousValue != value) 
							|| (this._Part.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the removal, so if that removal sets
						// Part back to null on this lot, the nested set sees no change and
						// returns.
						this._Part.Entity = null;
						previousValue.Transaction_Lots.Remove(this);
					}
					this._Part.Entity = value;
					if ((value != null))
					{
						// If this add sets Part on this lot again, the nested set finds the same
						// value already assigned and does nothing.
						value.Transaction_Lots.Add(this);
						this._Part_SID = value.SID;
					}
					else
					{
						// With no part, the key falls back to 0.
						this._Part_SID = default(int);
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
		
		private void attach_Transactions(Transaction entity)
		{
			this.SendPropertyChanging();
			entity.Transaction_Lot = this;
		}
		
		private void detach_Transactions(Transaction entity)
		{
			this.SendPropertyChanging();
			entity.Transaction_Lot = null;
		}
	}
}
#pragma warning restore 1591
