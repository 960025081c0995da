#pragma warning disable 1591

namespace DBHandler
{
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Role_Right")]
	public partial class Role_Right : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _Role_SID;
		
		private int _Right_SID;
		
		private EntityRef<Right> _Right;
		
		private EntityRef<Role> _Role;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnSIDChanging(int value);
    partial void OnSIDChanged();
    partial void OnRole_SIDChanging(int value);
    partial void OnRole_SIDChanged();
    partial void OnRight_SIDChanging(int value);
    partial void OnRight_SIDChanged();
    #endregion
		public Role_Right()
		{
			this._Right = default(EntityRef<Right>);
			this._Role = default(EntityRef<Role>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", DbType="Int NOT NULL", IsPrimaryKey=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Role_SID", DbType="Int NOT NULL")]
		public int Role_SID
		{
			get
			{
				return this._Role_SID;
			}
			set
			{
				if ((this._Role_SID != value))
				{
					if (this._Role.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnRole_SIDChanging(value);
					this.SendPropertyChanging();
					this._Role_SID = value;
					this.SendPropertyChanged("Role_SID");
					this.OnRole_SIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Right_SID", DbType="Int NOT NULL")]
		public int Right_SID
		{
			get
			{
				return this._Right_SID;
			}
			set
			{
				if ((this._Right_SID != value))
				{
					if (this._Right.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnRight_SIDChanging(value);
					this.SendPropertyChanging();
					this._Right_SID = value;
					this.SendPropertyChanged("Right_SID");
					this.OnRight_SIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Right_Role_Right", Storage="_Right", ThisKey="Right_SID", OtherKey="SID", IsForeignKey=true)]
		public Right Right
		{
			get
			{
				return this._Right.Entity;
			}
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
						previousValue.Role_Rights.Remove(this);
					}
					this._Right.Entity = value;
					if ((value != null))
					{
						value.Role_Rights.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Role_Role_Right", Storage="_Role", ThisKey="Role_SID", OtherKey="SID", IsForeignKey=true)]
		public Role Role
		{
			get
			{
				return this._Role.Entity;
			}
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
						previousValue.Role_Rights.Remove(this);
					}
					this._Role.Entity = value;
					if ((value != null))
					{
						value.Role_Rights.Add(this);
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
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_Macro_Variable")]
	public partial class Part_Macro_Variable : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _Macro_SID;
		
		private int _Variable_SID;
		
		private EntityRef<Part_Macro> _Part_Macro;
		
		private EntityRef<Variable> _Variable;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnSIDChanging(int value);
    partial void OnSIDChanged();
    partial void OnMacro_SIDChanging(int value);
    partial void OnMacro_SIDChanged();
    partial void OnVariable_SIDChanging(int value);
    partial void OnVariable_SIDChanged();
    #endregion
		public Part_Macro_Variable()
		{
			this._Part_Macro = default(EntityRef<Part_Macro>);
			this._Variable = default(EntityRef<Variable>);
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
					if (this._Part_Macro.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnMacro_SIDChanging(value);
					this.SendPropertyChanging();
					this._Macro_SID = value;
					this.SendPropertyChanged("Macro_SID");
					this.OnMacro_SIDChanged();
				}
			}
		}
		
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
					if (this._Variable.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnVariable_SIDChanging(value);
					this.SendPropertyChanging();
					this._Variable_SID = value;
					this.SendPropertyChanged("Variable_SID");
					this.OnVariable_SIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Macro_Part_Macro_Variable", Storage="_Part_Macro", ThisKey="Macro_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_Macro Part_Macro
		{
			get
			{
				return this._Part_Macro.Entity;
			}
			set
			{
				Part_Macro previousValue = this._Part_Macro.Entity;
				if (((previousValue != value) 
							|| (this._Part_Macro.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part_Macro.Entity = null;
						previousValue.Part_Macro_Variables.Remove(this);
					}
					this._Part_Macro.Entity = value;
					if ((value != null))
					{
						value.Part_Macro_Variables.Add(this);
						this._Macro_SID = value.SID;
					}
					else
					{
						this._Macro_SID = default(int);
					}
					this.SendPropertyChanged("Part_Macro");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Variable_Part_Macro_Variable", Storage="_Variable", ThisKey="Variable_SID", OtherKey="SID", IsForeignKey=true)]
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
						previousValue.Part_Macro_Variables.Remove(this);
					}
					this._Variable.Entity = value;
					if ((value != null))
					{
						value.Part_Macro_Variables.Add(this);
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
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Department_User")]
	public partial class Department_User : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _Department_SID;
		
		private int _User_SID;
		
		private EntityRef<Department> _Department;
		
		private EntityRef<User> _User;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnSIDChanging(int value);
    partial void OnSIDChanged();
    partial void OnDepartment_SIDChanging(int value);
    partial void OnDepartment_SIDChanged();
    partial void OnUser_SIDChanging(int value);
    partial void OnUser_SIDChanged();
    #endregion
		public Department_User()
		{
			this._Department = default(EntityRef<Department>);
			this._User = default(EntityRef<User>);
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Department_SID", DbType="Int NOT NULL")]
		public int Department_SID
		{
			get
			{
				return this._Department_SID;
			}
			set
			{
				if ((this._Department_SID != value))
				{
					if (this._Department.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnDepartment_SIDChanging(value);
					this.SendPropertyChanging();
					this._Department_SID = value;
					this.SendPropertyChanged("Department_SID");
					this.OnDepartment_SIDChanged();
				}
			}
		}
		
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Department_Department_User", Storage="_Department", ThisKey="Department_SID", OtherKey="SID", IsForeignKey=true)]
		public Department Department
		{
			get
			{
				return this._Department.Entity;
			}
			set
			{
				Department previousValue = this._Department.Entity;
				if (((previousValue != value) 
							|| (this._Department.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Department.Entity = null;
						previousValue.Department_Users.Remove(this);
					}
					this._Department.Entity = value;
					if ((value != null))
					{
						value.Department_Users.Add(this);
						this._Department_SID = value.SID;
					}
					else
					{
						this._Department_SID = default(int);
					}
					this.SendPropertyChanged("Department");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_Department_User", Storage="_User", ThisKey="User_SID", OtherKey="SID", IsForeignKey=true)]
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
						previousValue.Department_Users.Remove(this);
					}
					this._User.Entity = value;
					if ((value != null))
					{
						value.Department_Users.Add(this);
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
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Feature_Hit")]
	public partial class Feature_Hit : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Feature_SID;
		
		private System.Nullable<System.DateTime> _Time_Stamp;
		
		private int _Hit_ID;
		
		private System.Nullable<double> _X;
		
		private System.Nullable<double> _Y;
		
		private System.Nullable<double> _Z;
		
		private System.Nullable<double> _I;
		
		private System.Nullable<double> _J;
		
		private System.Nullable<double> _K;
		
		private EntityRef<Part_Feature> _Part_Feature;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnFeature_SIDChanging(int value);
    partial void OnFeature_SIDChanged();
    partial void OnTime_StampChanging(System.Nullable<System.DateTime> value);
    partial void OnTime_StampChanged();
    partial void OnHit_IDChanging(int value);
    partial void OnHit_IDChanged();
    partial void OnXChanging(System.Nullable<double> value);
    partial void OnXChanged();
    partial void OnYChanging(System.Nullable<double> value);
    partial void OnYChanged();
    partial void OnZChanging(System.Nullable<double> value);
    partial void OnZChanged();
    partial void OnIChanging(System.Nullable<double> value);
    partial void OnIChanged();
    partial void OnJChanging(System.Nullable<double> value);
    partial void OnJChanged();
    partial void OnKChanging(System.Nullable<double> value);
    partial void OnKChanged();
    #endregion
		public Feature_Hit()
		{
			this._Part_Feature = default(EntityRef<Part_Feature>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Feature_SID", DbType="Int NOT NULL")]
		public int Feature_SID
		{
			get
			{
				return this._Feature_SID;
			}
			set
			{
				if ((this._Feature_SID != value))
				{
					if (this._Part_Feature.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnFeature_SIDChanging(value);
					this.SendPropertyChanging();
					this._Feature_SID = value;
					this.SendPropertyChanged("Feature_SID");
					this.OnFeature_SIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Time_Stamp", DbType="DateTime")]
		public System.Nullable<System.DateTime> Time_Stamp
		{
			get
			{
				return this._Time_Stamp;
			}
			set
			{
				if ((this._Time_Stamp != value))
				{
					this.OnTime_StampChanging(value);
					this.SendPropertyChanging();
					this._Time_Stamp = value;
					this.SendPropertyChanged("Time_Stamp");
					this.OnTime_StampChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Hit_ID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int Hit_ID
		{
			get
			{
				return this._Hit_ID;
			}
			set
			{
				if ((this._Hit_ID != value))
				{
					this.OnHit_IDChanging(value);
					this.SendPropertyChanging();
					this._Hit_ID = value;
					this.SendPropertyChanged("Hit_ID");
					this.OnHit_IDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_X", DbType="Float")]
		public System.Nullable<double> X
		{
			get
			{
				return this._X;
			}
			set
			{
				if ((this._X != value))
				{
					this.OnXChanging(value);
					this.SendPropertyChanging();
					this._X = value;
					this.SendPropertyChanged("X");
					this.OnXChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Y", DbType="Float")]
		public System.Nullable<double> Y
		{
			get
			{
				return this._Y;
			}
			set
			{
				if ((this._Y != value))
				{
					this.OnYChanging(value);
					this.SendPropertyChanging();
					this._Y = value;
					this.SendPropertyChanged("Y");
					this.OnYChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Z", DbType="Float")]
		public System.Nullable<double> Z
		{
			get
			{
				return this._Z;
			}
			set
			{
				if ((this._Z != value))
				{
					this.OnZChanging(value);
					this.SendPropertyChanging();
					this._Z = value;
					this.SendPropertyChanged("Z");
					this.OnZChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_I", DbType="Float")]
		public System.Nullable<double> I
		{
			get
			{
				return this._I;
			}
			set
			{
				if ((this._I != value))
				{
					this.OnIChanging(value);
					this.SendPropertyChanging();
					this._I = value;
					this.SendPropertyChanged("I");
					this.OnIChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_J", DbType="Float")]
		public System.Nullable<double> J
		{
			get
			{
				return this._J;
			}
			set
			{
				if ((this._J != value))
				{
					this.OnJChanging(value);
					this.SendPropertyChanging();
					this._J = value;
					this.SendPropertyChanged("J");
					this.OnJChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_K", DbType="Float")]
		public System.Nullable<double> K
		{
			get
			{
				return this._K;
			}
			set
			{
				if ((this._K != value))
				{
					this.OnKChanging(value);
					this.SendPropertyChanging();
					this._K = value;
					this.SendPropertyChanged("K");
					this.OnKChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Feature_Hit", Storage="_Part_Feature", ThisKey="Feature_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_Feature Part_Feature
		{
			get
			{
				return this._Part_Feature.Entity;
			}
			set
			{
				Part_Feature previousValue = this._Part_Feature.Entity;
				if (((previousValue != value) 
							|| (this._Part_Feature.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part_Feature.Entity = null;
						previousValue.Feature_Hits.Remove(this);
					}
					this._Part_Feature.Entity = value;
					if ((value != null))
					{
						value.Feature_Hits.Add(this);
						this._Feature_SID = value.SID;
					}
					else
					{
						this._Feature_SID = default(int);
					}
					this.SendPropertyChanged("Part_Feature");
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
#pragma warning restore 1591
