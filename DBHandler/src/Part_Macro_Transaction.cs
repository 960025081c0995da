/*
 * Maps each row of dbo.Part_Macro_Transaction to an object joining one Part_Macro and one
 * Transaction, held both as integer keys and as EntityRef references. The Part_Macro association
 * uses the Macro_SID column, matched against Part_Macro.SID. Assigning either navigation property
 * copies the parent's SID into the key and moves this row between the old and new parents'
 * Part_Macro_Transactions collections. After such an assignment the key setters throw rather than
 * let key and reference disagree. Change events wrap every real change so a tracking DataContext
 * can record original values.
 */
namespace DBHandler {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_Macro_Transaction")]
	public partial class Part_Macro_Transaction : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared empty-named argument reused by every PropertyChanging event on every instance.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _Macro_SID;
		
		private int _Transaction_SID;

		private EntityRef<Part_Macro> _Part_Macro;
		
		private EntityRef<Transaction> _Transaction;
	
		#region Extensibility Method Definitions
		partial void OnLoaded();
		partial void OnValidate(System.Data.Linq.ChangeAction action);
		partial void OnCreated();
		#endregion
		
		/// <summary>
		/// Both references start with nothing loaded or assigned, so Macro_SID and Transaction_SID
		/// can be set directly until a reference is loaded or assigned. OnCreated then runs any
		/// partial hook, and does nothing if no body is supplied.
		/// </summary>
		public Part_Macro_Transaction()
		{
			this._Part_Macro = default(EntityRef<Part_Macro>);
			this._Transaction = default(EntityRef<Transaction>);
			OnCreated();
		}
		
		/// <summary>
		/// Identity column filled by the database. AutoSync.OnInsert copies the generated value
		/// back after insert.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Macro_SID", DbType="Int NOT NULL")]
		public int Macro_SID
		{
			get
			{
				return this._Macro_SID;
			}
			set
			{
				if ((this._Macro_SID != value))
				{
					// The Part_Macro reference guards this key. Once it is loaded or assigned, a
					// differing value throws. For example, after Part_Macro is set to one with SID
					// 12, writing 13 throws and writing 12 is a no-op.
					if (this._Part_Macro.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Macro_SID = value;
					this.SendPropertyChanged("Macro_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Transaction_SID", DbType="Int NOT NULL")]
		public int Transaction_SID
		{
			get
			{
				return this._Transaction_SID;
			}
			set
			{
				if ((this._Transaction_SID != value))
				{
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Macro_Part_Macro_Transaction", Storage="_Part_Macro", ThisKey="Macro_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_Macro Part_Macro
		{
			get
			{
				return this._Part_Macro.Entity;
			}
			set
			{
				Part_Macro previousValue = this._Part_Macro.Entity;
				// Running when the reference was never loaded or assigned makes even a same-value
				// or null assignment take effect. It marks the reference assigned and locks
				// Macro_SID.
				if (((previousValue != value) 
							|| (this._Part_Macro.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Emptying the reference before Remove means a re-entrant call with null
						// sees null against null on an assigned reference and does nothing.
						this._Part_Macro.Entity = null;
						previousValue.Part_Macro_Transactions.Remove(this);
					}
					this._Part_Macro.Entity = value;
					if ((value != null))
					{
						value.Part_Macro_Transactions.Add(this);
						// The key is copied once, from whatever value.SID holds at the moment of
						// assignment.
						this._Macro_SID = value.SID;
					}
					else
					{
						// The column is NOT NULL, so an unlinked row carries 0 here.
						this._Macro_SID = default(int);
					}
					this.SendPropertyChanged("Part_Macro");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Transaction_Part_Macro_Transaction", Storage="_Transaction", ThisKey="Transaction_SID", OtherKey="SID", IsForeignKey=true)]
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
						previousValue.Part_Macro_Transactions.Remove(this);
					}
					this._Transaction.Entity = value;
					if ((value != null))
					{
						value.Part_Macro_Transactions.Add(this);
						// Same copy-and-link steps as Part_Macro, keeping Transaction_SID equal to
						// the assigned Transaction's SID.
						this._Transaction_SID = value.SID;
					}
					else
					{
						this._Transaction_SID = default(int);
					}
					this.SendPropertyChanged("Transaction");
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
		
		/// <summary>
		/// Unlike the changing event, this one allocates fresh arguments carrying the property
		/// name.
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
