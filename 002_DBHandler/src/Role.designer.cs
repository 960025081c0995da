#pragma warning disable 1591

namespace DBHandler
{
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Role")]
	public partial class Role : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private EntitySet<Role_Right> _Role_Rights;
		
		private EntitySet<Role_User> _Role_Users;
		
		public Role()
		{
			this._Role_Rights = new EntitySet<Role_Right>(new Action<Role_Right>(this.attach_Role_Rights), new Action<Role_Right>(this.detach_Role_Rights));
			this._Role_Users = new EntitySet<Role_User>(new Action<Role_User>(this.attach_Role_Users), new Action<Role_User>(this.detach_Role_Users));
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", DbType="Int NOT NULL", IsPrimaryKey=true)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Role_Role_Right", Storage="_Role_Rights", ThisKey="SID", OtherKey="Role_SID")]
		public EntitySet<Role_Right> Role_Rights
		{
			get { return this._Role_Rights; }
			set { this._Role_Rights.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Role_Role_User", Storage="_Role_Users", ThisKey="SID", OtherKey="Role_SID")]
		public EntitySet<Role_User> Role_Users
		{
			get { return this._Role_Users; }
			set { this._Role_Users.Assign(value); }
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
		
		private void attach_Role_Rights(Role_Right entity)
		{
			this.SendPropertyChanging();
			entity.Role = this;
		}
		
		private void detach_Role_Rights(Role_Right entity)
		{
			this.SendPropertyChanging();
			entity.Role = null;
		}
		
		private void attach_Role_Users(Role_User entity)
		{
			this.SendPropertyChanging();
			entity.Role = this;
		}
		
		private void detach_Role_Users(Role_User entity)
		{
			this.SendPropertyChanging();
			entity.Role = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.[Right]")]
	public partial class Right : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private EntitySet<Role_Right> _Role_Rights;
		
		private EntitySet<User_Right> _User_Rights;
		
		public Right()
		{
			this._Role_Rights = new EntitySet<Role_Right>(new Action<Role_Right>(this.attach_Role_Rights), new Action<Role_Right>(this.detach_Role_Rights));
			this._User_Rights = new EntitySet<User_Right>(new Action<User_Right>(this.attach_User_Rights), new Action<User_Right>(this.detach_User_Rights));
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", DbType="Int NOT NULL", IsPrimaryKey=true)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Right_Role_Right", Storage="_Role_Rights", ThisKey="SID", OtherKey="Right_SID")]
		public EntitySet<Role_Right> Role_Rights
		{
			get { return this._Role_Rights; }
			set { this._Role_Rights.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Right_User_Right", Storage="_User_Rights", ThisKey="SID", OtherKey="Right_SID")]
		public EntitySet<User_Right> User_Rights
		{
			get { return this._User_Rights; }
			set { this._User_Rights.Assign(value); }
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
		
		private void attach_Role_Rights(Role_Right entity)
		{
			this.SendPropertyChanging();
			entity.Right = this;
		}
		
		private void detach_Role_Rights(Role_Right entity)
		{
			this.SendPropertyChanging();
			entity.Right = null;
		}
		
		private void attach_User_Rights(User_Right entity)
		{
			this.SendPropertyChanging();
			entity.Right = this;
		}
		
		private void detach_User_Rights(User_Right entity)
		{
			this.SendPropertyChanging();
			entity.Right = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.User_Right")]
	public partial class User_Right : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _User_SID;
		
		private int _Right_SID;
		
		private EntityRef<User> _User;
		
		private EntityRef<Right> _Right;
		
		public User_Right()
		{
			this._User = default(EntityRef<User>);
			this._Right = default(EntityRef<Right>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", DbType="Int NOT NULL", IsPrimaryKey=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_User_SID", DbType="Int NOT NULL")]
		public int User_SID
		{
			get { return this._User_SID; }
			set
			{
				if ((this._User_SID != value))
				{
					if (this._User.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._User_SID = value;
					this.SendPropertyChanged("User_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Right_SID", DbType="Int NOT NULL")]
		public int Right_SID
		{
			get { return this._Right_SID; }
			set
			{
				if ((this._Right_SID != value))
				{
					if (this._Right.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Right_SID = value;
					this.SendPropertyChanged("Right_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_User_Right", Storage="_User", ThisKey="User_SID", OtherKey="SID", IsForeignKey=true)]
		public User User
		{
			get { return this._User.Entity; }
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
						previousValue.User_Rights.Remove(this);
					}
					this._User.Entity = value;
					if ((value != null))
					{
						value.User_Rights.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Right_User_Right", Storage="_Right", ThisKey="Right_SID", OtherKey="SID", IsForeignKey=true)]
		public Right Right
		{
			get { return this._Right.Entity; }
			set
			{
				Right previousValue = this._Right.Entity;
				if (((previousValue != value) 
							|| (this._Right.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Right.Entity = null;
						previousValue.User_Rights.Remove(this);
					}
					this._Right.Entity = value;
					if ((value != null))
					{
						value.User_Rights.Add(this);
						this._Right_SID = value.SID;
					}
					else
					{
						this._Right_SID = default(int);
					}
					this.SendPropertyChanged("Right");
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
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Role_User")]
	public partial class Role_User : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _Role_SID;
		
		private int _User_SID;
		
		private EntityRef<Role> _Role;
		
		private EntityRef<User> _User;
		
		public Role_User()
		{
			this._Role = default(EntityRef<Role>);
			this._User = default(EntityRef<User>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", DbType="Int NOT NULL", IsPrimaryKey=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Role_SID", DbType="Int NOT NULL")]
		public int Role_SID
		{
			get { return this._Role_SID; }
			set
			{
				if ((this._Role_SID != value))
				{
					if (this._Role.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Role_SID = value;
					this.SendPropertyChanged("Role_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_User_SID", DbType="Int NOT NULL")]
		public int User_SID
		{
			get { return this._User_SID; }
			set
			{
				if ((this._User_SID != value))
				{
					if (this._User.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._User_SID = value;
					this.SendPropertyChanged("User_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Role_Role_User", Storage="_Role", ThisKey="Role_SID", OtherKey="SID", IsForeignKey=true)]
		public Role Role
		{
			get { return this._Role.Entity; }
			set
			{
				Role previousValue = this._Role.Entity;
				if (((previousValue != value) 
							|| (this._Role.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Role.Entity = null;
						previousValue.Role_Users.Remove(this);
					}
					this._Role.Entity = value;
					if ((value != null))
					{
						value.Role_Users.Add(this);
						this._Role_SID = value.SID;
					}
					else
					{
						this._Role_SID = default(int);
					}
					this.SendPropertyChanged("Role");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_Role_User", Storage="_User", ThisKey="User_SID", OtherKey="SID", IsForeignKey=true)]
		public User User
		{
			get { return this._User.Entity; }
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
						previousValue.Role_Users.Remove(this);
					}
					this._User.Entity = value;
					if ((value != null))
					{
						value.Role_Users.Add(this);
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
