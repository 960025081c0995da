/*
 * Maps one row of dbo.User_Category for LINQ to SQL, linking a User through the required User_SID
 * and optionally a Category through the nullable Category_SID. Each key has a scalar property and
 * an EntityRef-backed association, kept in step by two rules. A key setter throws once its
 * reference is loaded or assigned, and an association setter moves this object between the
 * parents' User_Categories collections and copies the parent's SID. The database generates the
 * row's own SID.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.ComponentModel;

namespace DBHandler
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.User_Category")]
	public partial class User_Category : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared empty-name arguments for every PropertyChanging call, as in Part_Feature_Ext.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _User_SID;
		
		private System.Nullable<int> _Category_SID;
		
		private EntityRef<Category> _Category;
		
		private EntityRef<User> _User;
		
    #region Extensibility Method Definitions
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnSIDChanging(int value);
    partial void OnSIDChanged();
    partial void OnUser_SIDChanging(int value);
    partial void OnUser_SIDChanged();
    partial void OnCategory_SIDChanging(System.Nullable<int> value);
    partial void OnCategory_SIDChanged();
    #endregion
		
		public User_Category()
		{
			this._Category = default(EntityRef<Category>);
			this._User = default(EntityRef<User>);
			OnCreated();
		}
		
		/// <summary>
		/// Identity column. IsDbGenerated marks it as supplied by the database, and
		/// AutoSync.OnInsert reads it back after an insert, so a new object holds 0 until
		/// submitted. Its setter has no reference guard, because no association on this side uses
		/// it as its key.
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
					this.OnSIDChanging(value);
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
					this.OnSIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Not nullable, so clearing the User association resets it to 0 rather than null. Changing
		/// it directly throws once User is loaded or assigned.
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
					if (this._User.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnUser_SIDChanging(value);
					this.SendPropertyChanging();
					this._User_SID = value;
					this.SendPropertyChanged("User_SID");
					this.OnUser_SIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Category_SID", DbType="Int")]
		public System.Nullable<int> Category_SID
		{
			get
			{
				return this._Category_SID;
			}
			set
			{
				if ((this._Category_SID != value))
				{
					if (this._Category.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnCategory_SIDChanging(value);
					this.SendPropertyChanging();
					this._Category_SID = value;
					this.SendPropertyChanged("Category_SID");
					this.OnCategory_SIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Runs when the category differs or the reference was never loaded or assigned. It clears
		/// the reference before removing this from the old category's User_Categories, so a call
		/// back with null is a no-op. It then adds this to the new category and copies its SID, or
		/// sets Category_SID to null.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Category_User_Category", Storage="_Category", ThisKey="Category_SID", OtherKey="SID", IsForeignKey=true)]
		public Category Category
		{
			get
			{
				return this._Category.Entity;
			}
			set
			{
				Category previousValue = this._Category.Entity;
				if (((previousValue != value) 
							|| (this._Category.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Category.Entity = null;
						previousValue.User_Categories.Remove(this);
					}
					this._Category.Entity = value;
					if ((value != null))
					{
						value.User_Categories.Add(this);
						this._Category_SID = value.SID;
					}
					else
					{
						this._Category_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Category");
				}
			}
		}
		
		/// <summary>
		/// Same sequence against User.User_Categories. With a user whose SID is 12, User_SID
		/// becomes 12; with null it becomes 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_User_Category", Storage="_User", ThisKey="User_SID", OtherKey="SID", IsForeignKey=true)]
		public User User
		{
			get
			{
				return this._User.Entity;
			}
			set
			{
				User previousValue = this._User.Entity;
				if (((previousValue != value) 
							|| (this._User.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._User.Entity = null;
						previousValue.User_Categories.Remove(this);
					}
					this._User.Entity = value;
					if ((value != null))
					{
						value.User_Categories.Add(this);
						this._User_SID = value.SID;
					}
					else
					{
						this._User_SID = default(int);
					}
					this.SendPropertyChanged("User");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Called before each write, so a listener sees the old values.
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
#pragma warning restore 1591
