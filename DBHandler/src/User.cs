/*
 * Maps the dbo.[User] table for LINQ to SQL and adds logon and access helpers on top of its
 * columns. Each column setter compares the new value with the stored one, then raises
 * PropertyChanging before storing it and PropertyChanged after, which is how a tracking
 * DataContext notices edits. The Photo reference and the five child EntitySets keep both sides of
 * each link in step, through the Photo setter and through the attach and detach callbacks. Derived
 * properties read Level, Status and PasswordOptions as enums and bit flags, and the static
 * CurrentUser feeds the level checks.
 */
#pragma warning disable 1591

namespace DBHandler
{
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Collections.Generic;
	using System.Linq;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.[User]")]
	public partial class User : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance serves every PropertyChanging event, because SendPropertyChanging
		/// never names the property that is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private string _Code;
		
		private string _Password;
		
		private string _FirstName;
		
		private string _MiddleName;
		
		private string _LastName;
		
		private string _EMail;
		
		private System.Nullable<int> _Level;
		
		private System.Nullable<System.DateTime> _RegisterDate;
		
		private System.Nullable<System.DateTime> _LastAccessTime;
		
		private System.Nullable<int> _Photo_SID;
		
		private System.Nullable<int> _Status;
		
		private System.Nullable<int> _PasswordOptions;
		
		private System.Nullable<System.DateTime> _PasswordChangedTime;
		
		private System.Nullable<int> _PasswordExpiring;
		
		private System.Nullable<int> _PasswordExpiringUnit;
		
		private EntityRef<File> _Photo;
		
		private EntitySet<Department_User> _Department_Users;
		
		private EntitySet<Transaction_Data> _Transaction_Datas;
		
		private EntitySet<User_Category> _User_Categories;
		
		private EntitySet<User_Right> _User_Rights;
		
		private EntitySet<Role_User> _Role_Users;
		
		/// <summary>
		/// Each EntitySet gets an attach and a detach callback, so adding a child to a collection
		/// sets that child's User to this instance and removing it sets User to null. The Photo
		/// reference starts with nothing loaded or assigned.
		/// </summary>
		public User()
		{
			this._Department_Users = new EntitySet<Department_User>(new Action<Department_User>(this.attach_Department_Users), new Action<Department_User>(this.detach_Department_Users));
			this._Transaction_Datas = new EntitySet<Transaction_Data>(new Action<Transaction_Data>(this.attach_Transaction_Datas), new Action<Transaction_Data>(this.detach_Transaction_Datas));
			this._User_Categories = new EntitySet<User_Category>(new Action<User_Category>(this.attach_User_Categories), new Action<User_Category>(this.detach_User_Categories));
			this._User_Rights = new EntitySet<User_Right>(new Action<User_Right>(this.attach_User_Rights), new Action<User_Right>(this.detach_User_Rights));
			this._Role_Users = new EntitySet<Role_User>(new Action<Role_User>(this.attach_Role_Users), new Action<Role_User>(this.detach_Role_Users));
			this._Photo = default(EntityRef<File>);
		}
		
		/// <summary>
		/// The database assigns the identity value, and AutoSync.OnInsert reads it back into SID
		/// after the row is inserted, so a new User has SID 0 until it is saved.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int SID
		{
			get { return this._SID; }
			set
			{
				// Assigning the value already held returns without raising any event, so the row
				// is not marked as changed.
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Code", DbType="VarChar(50)")]
		public string Code
		{
			get { return this._Code; }
			set
			{
				if ((this._Code != value))
				{
					this.SendPropertyChanging();
					this._Code = value;
					this.SendPropertyChanged("Code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Password")]
		public string Password
		{
			get { return this._Password; }
			set
			{
				if ((this._Password != value))
				{
					this.SendPropertyChanging();
					this._Password = value;
					this.SendPropertyChanged("Password");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FirstName")]
		public string FirstName
		{
			get { return this._FirstName; }
			set
			{
				if ((this._FirstName != value))
				{
					this.SendPropertyChanging();
					this._FirstName = value;
					this.SendPropertyChanged("FirstName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MiddleName")]
		public string MiddleName
		{
			get { return this._MiddleName; }
			set
			{
				if ((this._MiddleName != value))
				{
					this.SendPropertyChanging();
					this._MiddleName = value;
					this.SendPropertyChanged("MiddleName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastName")]
		public string LastName
		{
			get { return this._LastName; }
			set
			{
				if ((this._LastName != value))
				{
					this.SendPropertyChanging();
					this._LastName = value;
					this.SendPropertyChanged("LastName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EMail")]
		public string EMail
		{
			get { return this._EMail; }
			set
			{
				if ((this._EMail != value))
				{
					this.SendPropertyChanging();
					this._EMail = value;
					this.SendPropertyChanged("EMail");
				}
			}
		}
		
		/// <summary>
		/// Level may be null; LevelEx maps a null or undefined number to the last UserLevels value,
		/// and the static level checks treat null as failing.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Level", DbType="Int")]
		public System.Nullable<int> Level
		{
			get { return this._Level; }
			set
			{
				if ((this._Level != value))
				{
					this.SendPropertyChanging();
					this._Level = value;
					this.SendPropertyChanged("Level");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RegisterDate", DbType="DateTime")]
		public System.Nullable<System.DateTime> RegisterDate
		{
			get { return this._RegisterDate; }
			set
			{
				if ((this._RegisterDate != value))
				{
					this.SendPropertyChanging();
					this._RegisterDate = value;
					this.SendPropertyChanged("RegisterDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastAccessTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> LastAccessTime
		{
			get { return this._LastAccessTime; }
			set
			{
				if ((this._LastAccessTime != value))
				{
					this.SendPropertyChanging();
					this._LastAccessTime = value;
					this.SendPropertyChanged("LastAccessTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Photo_SID", DbType="Int")]
		public System.Nullable<int> Photo_SID
		{
			get { return this._Photo_SID; }
			set
			{
				if ((this._Photo_SID != value))
				{
					// Once Photo has been loaded or assigned, the raw key can no longer be changed
					// here; change Photo instead, and it will update this key itself.
					if (this._Photo.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Photo_SID = value;
					this.SendPropertyChanged("Photo_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="Int")]
		public System.Nullable<int> Status
		{
			get { return this._Status; }
			set
			{
				if ((this._Status != value))
				{
					this.SendPropertyChanging();
					this._Status = value;
					this.SendPropertyChanged("Status");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PasswordOptions", DbType="Int")]
		public System.Nullable<int> PasswordOptions
		{
			get { return this._PasswordOptions; }
			set
			{
				if ((this._PasswordOptions != value))
				{
					this.SendPropertyChanging();
					this._PasswordOptions = value;
					this.SendPropertyChanged("PasswordOptions");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PasswordChangedTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> PasswordChangedTime
		{
			get { return this._PasswordChangedTime; }
			set
			{
				if ((this._PasswordChangedTime != value))
				{
					this.SendPropertyChanging();
					this._PasswordChangedTime = value;
					this.SendPropertyChanged("PasswordChangedTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PasswordExpiring", DbType="Int")]
		public System.Nullable<int> PasswordExpiring
		{
			get { return this._PasswordExpiring; }
			set
			{
				if ((this._PasswordExpiring != value))
				{
					this.SendPropertyChanging();
					this._PasswordExpiring = value;
					this.SendPropertyChanged("PasswordExpiring");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PasswordExpiringUnit", DbType="Int")]
		public System.Nullable<int> PasswordExpiringUnit
		{
			get { return this._PasswordExpiringUnit; }
			set
			{
				if ((this._PasswordExpiringUnit != value))
				{
					this.SendPropertyChanging();
					this._PasswordExpiringUnit = value;
					this.SendPropertyChanged("PasswordExpiringUnit");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_User", Storage="_Photo", ThisKey="Photo_SID", OtherKey="SID", IsForeignKey=true)]
		public File Photo
		{
			get { return this._Photo.Entity; }
			set
			{
				File previousValue = this._Photo.Entity;
				// The second test lets the first assignment go through even when the new value
				// equals the unloaded default, so the reference counts as assigned afterwards.
				if (((previousValue != value) 
							|| (this._Photo.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// The old file first loses its reference here and then loses this user from
					// its Users set, so neither side still points at the other.
					if ((previousValue != null))
					{
						this._Photo.Entity = null;
						previousValue.Users.Remove(this);
					}
					this._Photo.Entity = value;
					if ((value != null))
					{
						value.Users.Add(this);
						// The key is written to the field directly, because the Photo_SID setter
						// would throw now that Photo has an assigned value.
						this._Photo_SID = value.SID;
					}
					else
					{
						// Clearing Photo also clears the key to null, so the row is saved with no
						// photo.
						this._Photo_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Photo");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_Department_User", Storage="_Department_Users", ThisKey="SID", OtherKey="User_SID")]
		public EntitySet<Department_User> Department_Users
		{
			get { return this._Department_Users; }
			// Assign replaces the contents of the existing set instead of swapping in the given
			// object, so the attach and detach callbacks stay wired.
			set { this._Department_Users.Assign(value); }
		}
		
		/// <summary>
		/// Unlike the other child sets, Transaction_Data rows point back at a user through their
		/// GaugeOperator column rather than a User_SID column.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_Transaction_Data", Storage="_Transaction_Datas", ThisKey="SID", OtherKey="GaugeOperator")]
		public EntitySet<Transaction_Data> Transaction_Datas
		{
			get { return this._Transaction_Datas; }
			set { this._Transaction_Datas.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_User_Category", Storage="_User_Categories", ThisKey="SID", OtherKey="User_SID")]
		public EntitySet<User_Category> User_Categories
		{
			get { return this._User_Categories; }
			set { this._User_Categories.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_User_Right", Storage="_User_Rights", ThisKey="SID", OtherKey="User_SID")]
		public EntitySet<User_Right> User_Rights
		{
			get { return this._User_Rights; }
			set { this._User_Rights.Assign(value); }
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_Role_User", Storage="_Role_Users", ThisKey="SID", OtherKey="User_SID")]
		public EntitySet<Role_User> Role_Users
		{
			get { return this._Role_Users; }
			set { this._Role_Users.Assign(value); }
		}
		
		/// <summary>
		/// The logged-in user, set by the login control.
		/// </summary>
		public static User CurrentUser { get; set; }
		
		/// <summary>
		/// The check is a numeric comparison against the Administrator value, so lower Level
		/// numbers rank as more privileged. A null Level makes the lifted comparison false, and so
		/// does a missing CurrentUser.
		/// </summary>
		public static bool CurrentUserHasLevel0
		{
			get
			{
				return CurrentUser != null && CurrentUser.Level <= (int)UserLevels.Administrator;
			}
		}
		
		/// <summary>
		/// Because the test is "at or below DataCollector", it also holds for every level whose
		/// number is lower than DataCollector's.
		/// </summary>
		public static bool CurrentUserHasLevel2
		{
			get
			{
				return CurrentUser != null && CurrentUser.Level <= (int)UserLevels.DataCollector;
			}
		}
		
		/// <summary>
		/// Every level in order; the last one, WaitingforApproval, is what a null Level means.
		/// </summary>
		public static IEnumerable<UserLevels> AvailableUserLevels
		{
			get
			{
				// Enum.GetValues returns the values sorted by their numeric value, so Last() is
				// the highest-numbered level.
				return Enum.GetValues(typeof(UserLevels)).Cast<UserLevels>();
			}
		}
		
		public UserLevels LevelEx
		{
			get
			{
				// A null Level or a number that UserLevels does not define both fall back to the
				// last level; for example, Level 99 would give that level if 99 is not defined.
				return (Level.HasValue && Enum.IsDefined(typeof(UserLevels), Level.Value)) ? (UserLevels)Level.Value : AvailableUserLevels.Last();
			}
			set
			{
				// Setting Level raises its own change events; LevelEx is announced separately so
				// bindings on LevelEx refresh too, and this happens even when the value did not
				// change.
				Level = (int)value;
				SendPropertyChanged("LevelEx");
			}
		}
		
		public UserStatus StatusEx
		{
			get
			{
				// A null Status is read as 0. Both 0 and any other number that UserStatus does not
				// define come out as Normal.
				return Enum.IsDefined(typeof(UserStatus), Status ?? 0) ? (UserStatus)(Status ?? 0) : UserStatus.Normal;
			}
			set
			{
				Status = (int)value;
				SendPropertyChanged("StatusEx");
			}
		}
		
		public string FullName
		{
			get
			{
				// Null or empty name parts are skipped, so FirstName "Ann", a null MiddleName and
				// LastName "Lee" give "Ann Lee". If all three are empty, the result is an empty
				// string.
				return string.Join(" ", new string[] { FirstName, MiddleName, LastName }.Where(p => !string.IsNullOrEmpty(p)));
			}
		}
		
		/// <summary>
		/// Both password flags live as bits inside the single PasswordOptions column.
		/// ValidateUserLogon reads them to decide whether to ask for a new password.
		/// </summary>
		public bool NeedChangePasswordNextLogon
		{
			get { return HasPasswordOption(UserPasswordOptions.ChangePasswordNextLogon); }
			set { SetPasswordOption(UserPasswordOptions.ChangePasswordNextLogon, value); }
		}
		
		public bool NeedChangePasswordPeriodicly
		{
			get { return HasPasswordOption(UserPasswordOptions.ChangePasswordPeriodicly); }
			set { SetPasswordOption(UserPasswordOptions.ChangePasswordPeriodicly, value); }
		}
		
		private bool HasPasswordOption(UserPasswordOptions option)
		{
			// A null PasswordOptions counts as 0, so every option reads as off.
			return ((PasswordOptions ?? 0) & (int)option) != 0;
		}
		
		private void SetPasswordOption(UserPasswordOptions option, bool value)
		{
			// OR turns the option's bit on and AND with its complement turns it off, while other
			// bits are kept. For example, with PasswordOptions 3 and an option worth 1, clearing
			// gives 2 and setting leaves 3. The change goes through the PasswordOptions setter, so
			// only that property's events fire.
			PasswordOptions = value ? ((PasswordOptions ?? 0) | (int)option) : ((PasswordOptions ?? 0) & ~(int)option);
		}
		
		/// <summary>
		/// Administrators see every category, and so does a user holding a User_Category row
		/// without a category (the upgrade to 4.28 gives one to every existing user).
		/// </summary>
		public bool CanAccessAllCategories
		{
			get
			{
				// The Administrator test comes first, so for administrators User_Categories is
				// never enumerated. For anyone else, Any walks the set, which loads it from the
				// database if it is not loaded yet.
				return LevelEx == UserLevels.Administrator || User_Categories.Any(p => p.Category_SID == null);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				// These are the shared empty-name arguments, so listeners learn that something on
				// this row is about to change but not what.
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// New arguments are built for every call, because each carries the changed
				// property's name.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// The attach callbacks raise PropertyChanging on this user first, then set the child's
		/// back-reference, so the child's own User setter keeps its foreign key in step.
		/// </summary>
		private void attach_Department_Users(Department_User entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		/// <summary>
		/// Detaching sets the child's User to null, which leaves that child without an owning user
		/// until it is attached elsewhere.
		/// </summary>
		private void detach_Department_Users(Department_User entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}
		
		private void attach_Transaction_Datas(Transaction_Data entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		private void detach_Transaction_Datas(Transaction_Data entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}
		
		private void attach_User_Categories(User_Category entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		private void detach_User_Categories(User_Category entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}
		
		private void attach_User_Rights(User_Right entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		private void detach_User_Rights(User_Right entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}
		
		private void attach_Role_Users(Role_User entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		private void detach_Role_Users(Role_User entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}
	}
}
