/*
 * Maps each row of dbo.Category_Part to an object that links one Category to one Part. The link is
 * held twice: as the Category_SID and Part_SID key columns, and as EntityRef references. SID is
 * the database-assigned identity. Assigning a navigation property copies that parent's SID into
 * the key and moves this row between the old and new parents' Category_Parts collections. Writing
 * a key by hand is refused once its reference has been loaded or assigned. Every setter acts only
 * on a real change, raising PropertyChanging before the write and PropertyChanged after it.
 */
namespace DBHandler {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Category_Part")]
	public partial class Category_Part : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name serves every PropertyChanging event, so
		/// raising it allocates nothing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _Category_SID;
		
		private int _Part_SID;
		
		private EntityRef<Category> _Category;
		
		private EntityRef<Part> _Part;
		
		#region Extensibility Method Definitions
		partial void OnLoaded();
		partial void OnValidate(System.Data.Linq.ChangeAction action);
		partial void OnCreated();
		#endregion
		
		/// <summary>
		/// default(EntityRef&lt;...&gt;) starts both references with nothing loaded or assigned,
		/// which keeps the key setters writable until a reference is used.
		/// </summary>
		public Category_Part()
		{
			this._Category = default(EntityRef<Category>);
			this._Part = default(EntityRef<Part>);
			OnCreated();
		}
		
		/// <summary>
		/// The database fills this identity column, and AutoSync.OnInsert reads the generated value
		/// back into the object after an insert.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Category_SID", DbType="Int NOT NULL")]
		public int Category_SID
		{
			get
			{
				return this._Category_SID;
			}
			set
			{
				if ((this._Category_SID != value))
				{
					// Once the Category reference is loaded or assigned, the key must match its
					// SID. For example, after Category is set to one with SID 5, assigning 7 here
					// throws, while assigning 5 is skipped by the equality test above.
					if (this._Category.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Category_SID = value;
					this.SendPropertyChanged("Category_SID");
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Category_Category_Part", Storage="_Category", ThisKey="Category_SID", OtherKey="SID", IsForeignKey=true)]
		public Category Category
		{
			get
			{
				return this._Category.Entity;
			}
			set
			{
				Category previousValue = this._Category.Entity;
				// The second test lets the first assignment run even when it changes nothing.
				// Setting null on a fresh row therefore still marks the reference assigned and
				// writes 0 to Category_SID, after which that key setter throws for any other
				// value.
				if (((previousValue != value) 
							|| (this._Category.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is emptied before Remove, so a call back into this setter
						// with null finds nothing to change and returns at once.
						this._Category.Entity = null;
						previousValue.Category_Parts.Remove(this);
					}
					this._Category.Entity = value;
					if ((value != null))
					{
						value.Category_Parts.Add(this);
						this._Category_SID = value.SID;
					}
					else
					{
						// Category_SID is a NOT NULL int, so clearing the link can only write 0,
						// the int default.
						this._Category_SID = default(int);
					}
					this.SendPropertyChanged("Category");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Category_Part", Storage="_Part", ThisKey="Part_SID", OtherKey="SID", IsForeignKey=true)]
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
						// Part keeps its own Category_Parts collection, so this row is taken out
						// of the old Part's list just as it is for Category.
						previousValue.Category_Parts.Remove(this);
					}
					this._Part.Entity = value;
					if ((value != null))
					{
						value.Category_Parts.Add(this);
						this._Part_SID = value.SID;
					}
					else
					{
						this._Part_SID = default(int);
					}
					this.SendPropertyChanged("Part");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Fired before any field is written, so a listener can record the old state. The arguments
		/// carry no property name.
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
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
