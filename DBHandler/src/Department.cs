/*
 * LINQ to SQL entity for the dbo.Department table, forming a tree: each department points to its
 * parent through ParentDepartment_SID and Department1, and lists its children in Departments.
 * Every setter raises PropertyChanging before the write and PropertyChanged after it, so the data
 * context's change tracking sees each change. The EntitySet attach and detach callbacks set the
 * back-reference on the other entity, which keeps both sides of each association in step.
 * Users_Observable is built lazily from the users reached through Department_Users, and from then
 * on it follows that set's ListChanged events.
 */
namespace DBHandler {
 using System;
 using System.Collections.Generic;
 using System.Collections.ObjectModel;
 using System.ComponentModel;
 using System.Data.Linq;
 using System.Data.Linq.Mapping;
 using System.Linq;

 using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

 [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Department")]
 public class Department:
  INotifyPropertyChanging,
  INotifyPropertyChanged {
  #region Private Fields (8) 

  /// <summary>
  /// One static instance shared by all departments; every PropertyChanging event passes this same
  /// empty-name argument rather than a per-property one.
  /// </summary>
  private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

  /// <summary>
  /// Null until Users_Observable is first read; while it is null, Department_Users_ListChanged
  /// ignores every change.
  /// </summary>
  private ObservableCollection<User> _users_Observable;

  private int _SID;

  private string _Name;

  private int _ParentDepartment_SID;

  private EntitySet<Department_User> _Department_Users;

  private EntitySet<Department> _Departments;

  /// <summary>
  /// Reference to the parent department, matched through ParentDepartment_SID.
  /// </summary>
  private EntityRef<Department> _Department1;

  #endregion Private Fields 

  #region Events (2) 

  public event PropertyChangingEventHandler PropertyChanging;
  public event PropertyChangedEventHandler PropertyChanged;
  #endregion Events 
  #region Private Methods (5) 

  // Partial Methods (4) 

  private void OnSIDChanged() {
  }

  private void OnLoaded() {
  }

  private void OnValidate(ChangeAction action) {
  }

  private void OnCreated() {
  }

  // Private Methods (1) 

  private void Department_Users_ListChanged(object sender,
                                 ListChangedEventArgs e) {
   // Copies each change to Department_Users into the observable list at the same index, so both
   // lists must keep the same order and length.
   if(_users_Observable != null) {
    if(e.ListChangedType == ListChangedType.ItemAdded) {
     _users_Observable.Add(Department_Users[e.NewIndex].User);
    } else if(e.ListChangedType == ListChangedType.ItemDeleted) {
     // For a deleted item NewIndex is the position it held, so the same slot is removed here.
     _users_Observable.RemoveAt(e.NewIndex);
    } else if(e.ListChangedType == ListChangedType.ItemChanged){
     _users_Observable[e.NewIndex] = Department_Users[e.NewIndex].User;
    } else if(e.ListChangedType == ListChangedType.Reset) {
     // A reset gives no per-item detail, so the list is cleared and refilled in Department_Users
     // order.
     _users_Observable.Clear();
     foreach(var du in Department_Users) {
      _users_Observable.Add(du.User);
     }
    }
   }
  }

  #endregion Private Methods 
  #region Public Constructors (1) 

  public Department() {
   // The callbacks run when an entity joins or leaves the set and set that entity's back-reference
   // to this department or to null.
   this._Department_Users = new EntitySet<Department_User>(new Action<Department_User>(this.attach_Department_Users), new Action<Department_User>(this.detach_Department_Users));
   this._Departments = new EntitySet<Department>(new Action<Department>(this.attach_Departments), new Action<Department>(this.detach_Departments));
   // Neither loaded nor assigned; HasLoadedOrAssignedValue stays false until the parent is loaded
   // or Department1 is set.
   this._Department1 = default(EntityRef<Department>);
   OnCreated();
  }

  #endregion Public Constructors 
  #region Public Properties (8) 

  /// <summary>
  /// Identity key generated by the database and copied back onto the object after insert.
  /// </summary>
  [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
  public int SID {
   get {
    return this._SID;
   }
   set {
    if((this._SID != value)) {
     this.SendPropertyChanging();
     this._SID = value;
     this.SendPropertyChanged("SID");
     this.OnSIDChanged();
    }
   }
  }

  [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
  public string Name {
   get {
    return this._Name;
   }
   set {
    if((this._Name != value)) {
     this.SendPropertyChanging();
     this._Name = value;
     this.SendPropertyChanged("Name");
    }
   }
  }

  [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentDepartment_SID", DbType="Int NOT NULL")]
  public int ParentDepartment_SID {
   get {
    return this._ParentDepartment_SID;
   }
   set {
    if((this._ParentDepartment_SID != value)) {
     // Once the parent entity is loaded or assigned, the key has to change through Department1, so
     // a direct change throws.
     if(this._Department1.HasLoadedOrAssignedValue) {
      throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
     }
     this.SendPropertyChanging();
     this._ParentDepartment_SID = value;
     this.SendPropertyChanged("ParentDepartment_SID");
    }
   }
  }

  [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Department_Department_User", Storage="_Department_Users", ThisKey="SID", OtherKey="Department_SID")]
  public EntitySet<Department_User> Department_Users {
   get {
    return this._Department_Users;
   }
   set {
    this._Department_Users.Assign(value);
   }
  }

  [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Department_Department", Storage="_Departments", ThisKey="SID", OtherKey="ParentDepartment_SID")]
  public EntitySet<Department> Departments {
   get {
    return this._Departments;
   }
   set {
    this._Departments.Assign(value);
   }
  }

  [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Department_Department", Storage="_Department1", ThisKey="ParentDepartment_SID", OtherKey="SID", IsForeignKey=true)]
  public Department Department1 {
   get {
    return this._Department1.Entity;
   }
   set {
    Department previousValue = this._Department1.Entity;
    // Also runs when the reference was never loaded or assigned, so a first assignment of null
    // still counts.
    if (((previousValue != value) 
          || (this._Department1.HasLoadedOrAssignedValue == false))) {
     this.SendPropertyChanging();
     // The entity is cleared before the removal; the removal's detach callback then sets
     // Department1 to null, finds nothing to change and returns without recursing.
     if ((previousValue != null)) {
      this._Department1.Entity = null;
      previousValue.Departments.Remove(this);
     }
     this._Department1.Entity = value;
     if ((value != null)) {
      // Adding triggers attach_Departments, which sets Department1 to this same value; the entity
      // already matches, so that nested call does nothing.
      value.Departments.Add(this);
      this._ParentDepartment_SID = value.SID;
     }
     else {
      // With no parent the key becomes 0.
      this._ParentDepartment_SID = default(int);
     }
     this.SendPropertyChanged("Department1");
    }
   }
  }

  public int SubDepartmentCount {
   get {
    // Enumerating the child set here can trigger its deferred load.
    return Departments.Count();
   }
  }
  public ObservableCollection<User> Users_Observable {
   get {
    if(_users_Observable == null) {
     _users_Observable = new ObservableCollection<User>();
     // Subscribed before the list is filled; the null check above makes this happen once per
     // instance.
     this.Department_Users.ListChanged +=Department_Users_ListChanged;
     var t = from p in Department_Users
       select p.User;

     foreach(var t1 in t) {
      _users_Observable.Add(t1);
     }
    }
    return _users_Observable;
   }
  }
  #endregion Public Properties 
  #region Protected Methods (2) 

  protected virtual void SendPropertyChanging() {
   if((this.PropertyChanging != null)) {
    this.PropertyChanging(this, emptyChangingEventArgs);
   }
  }

  protected virtual void SendPropertyChanged(string propertyName) {
   if((this.PropertyChanged != null)) {
    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
   }
  }

  #endregion Protected Methods 
  #region Private Methods (4) 

  // Private Methods (1) 

  private void attach_Department_Users(Department_User entity) {
   // Announces a change on this department before the child's back-reference is rewritten.
   this.SendPropertyChanging();
   entity.Department = this;
  }

  // Private Methods (1) 

  private void detach_Department_Users(Department_User entity) {
   this.SendPropertyChanging();
   entity.Department = null;
  }

  // Private Methods (1) 

  private void attach_Departments(Department entity) {
   // Setting Department1 also copies this department's SID into the child's ParentDepartment_SID.
   this.SendPropertyChanging();
   entity.Department1 = this;
  }

  // Private Methods (1) 

  private void detach_Departments(Department entity) {
   this.SendPropertyChanging();
   entity.Department1 = null;
  }

  #endregion Private Methods 
 }
}
