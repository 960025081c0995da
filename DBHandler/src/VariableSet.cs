/*
 * Maps a database table row to a variable set and keeps two cached lists of its variables, one of
 * feature variables and one of dimension variables. Each list is built on first read and dropped
 * when the set's variable list changes, when an item reports "Variables", or when the data context
 * reports "Variables", so bound views re-read it. The constructor registers the set with two weak
 * event managers, whose events come back through ReceiveWeakEvent to handlers that clear the
 * caches. A set with SID -1 builds its lists from its Part and its name used as a filter. A
 * separate selectable item type and three weak event managers for lists, data contexts and query
 * objects complete the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.ComponentModel;
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;


namespace DBHandler
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.VariableSet")]
	public class VariableSet : IWeakEventListener, INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Built on first read of VariableSet_Variables_Observable and then kept for the life of
		/// the set.
		/// </summary>
		private ObservableEntitySetWrapper<VariableSet_Variable> _variableSet_Variables_Observable;

        /// <summary>
        /// Cache behind FeatureVariables; null means not yet built or just invalidated.
        /// </summary>
        private List<Variable> _featureVariables;

        private List<Variable> _dimensionVariables;

        /// <summary>
        /// Shared by every instance, so each PropertyChanging event carries an empty property name
        /// rather than the changed one.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _SID;

        private int _Part_SID;

        private string _VariableSet_Name;

        private EntitySet<VariableSet_Variable> _VariableSet_Variables;

        private EntitySet<Part_Macro> _Part_Macros;

        private EntityRef<Part> _Part;

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override string ToString()
        {
            return string.Format("{0}", this.VariableSet_Name);
        }

        #region IWeakEventListener members

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(VariableListChangeEventManager))
                this.VariableSet_Variables_ListChanged(sender, (ListChangedEventArgs)e);
            else if (managerType == typeof(VariableSetDataContextChangeEventManager))
                this.DefaultDataContext_PropertyChanged(sender, (PropertyChangedEventArgs)e);

            return true;
        }

        #endregion

        #region 扩展方法

        #region Linq to SQL Generate code

        /// <summary>
        /// Partial-method hook of the Linq to SQL pattern; empty here, so loading adds no extra
        /// behavior.
        /// </summary>
        private void OnLoaded()
        {
        }

        /// <summary>
        /// The first registration needs _VariableSet_Variables to exist, which is why the
        /// constructor calls this last. Weak listeners let the set be collected while the
        /// long-lived data context still raises events.
        /// </summary>
        private void OnCreated()
        {
            //events for notation
            VariableListChangeEventManager.AddListener(this.VariableSet_Variables, this);
            // Binds to whatever DataPageDataContext.Current is at construction; a later change of
            // Current is not followed.
            VariableSetDataContextChangeEventManager.AddListener(DataPageDataContext.Current, this);
        }

        public VariableSet()
        {
            // The attach and detach callbacks keep each child's VariableSet back-reference in step
            // when the collection gains or loses an item.
            this._VariableSet_Variables = new EntitySet<VariableSet_Variable>(new Action<VariableSet_Variable>(this.attach_VariableSet_Variables), new Action<VariableSet_Variable>(this.detach_VariableSet_Variables));
            this._Part_Macros = new EntitySet<Part_Macro>(new Action<Part_Macro>(this.attach_Part_Macros), new Action<Part_Macro>(this.detach_Part_Macros));
            this._Part = default(EntityRef<Part>);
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
                // Equal values raise no events, so assigning the same SID twice is silent.
                if (this._SID != value)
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
                if (this._Part_SID != value)
                {
                    // Once the Part reference is loaded or assigned, the key must change through
                    // the Part property; setting the raw key throws
                    // ForeignKeyReferenceAlreadyHasValueException.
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VariableSet_Name", DbType="NVarChar(80) NOT NULL", CanBeNull=false)]
        public string VariableSet_Name
        {
            get
            {
                return this._VariableSet_Name;
            }
            set
            {
                if (this._VariableSet_Name != value)
                {
                    this.SendPropertyChanging();
                    this._VariableSet_Name = value;
                    this.SendPropertyChanged("VariableSet_Name");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="VariableSet_VariableSet_Variable", Storage="_VariableSet_Variables", ThisKey="SID", OtherKey="VariableSet_SID")]
        public EntitySet<VariableSet_Variable> VariableSet_Variables
        {
            get
            {
                return this._VariableSet_Variables;
            }
            set
            {
                // Assign replaces the contents of the existing EntitySet rather than the field, so
                // weak listeners registered on it stay attached.
                this._VariableSet_Variables.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="VariableSet_Part_Macro", Storage="_Part_Macros", ThisKey="SID", OtherKey="VariableSet_SID")]
        public EntitySet<Part_Macro> Part_Macros
        {
            get
            {
                return this._Part_Macros;
            }
            set
            {
                this._Part_Macros.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_VariableSet", Storage="_Part", ThisKey="Part_SID", OtherKey="SID", IsForeignKey=true)]
        public Part Part
        {
            get
            {
                return this._Part.Entity;
            }
            set
            {
                Part previousValue = this._Part.Entity;
                // The second condition forces the body to run on the first assignment even when
                // the value equals the unloaded default null.
                if ((previousValue != value) || (this._Part.HasLoadedOrAssignedValue == false))
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        // The entity is cleared before removing this set from the old part's
                        // collection, so the detach that Remove may trigger finds no link left to
                        // undo.
                        this._Part.Entity = null;
                        previousValue.VariableSets.Remove(this);
                    }
                    this._Part.Entity = value;
                    if (value != null)
                    {
                        value.VariableSets.Add(this);
                        // Key and reference are kept in step; a null part resets Part_SID to 0.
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
        /// Raised before every column or association change so Linq to SQL change tracking can
        /// record the original state.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Callback given to the EntitySet; setting entity.VariableSet completes the two-way link
        /// for the added child.
        /// </summary>
        private void attach_VariableSet_Variables(VariableSet_Variable entity)
        {
            this.SendPropertyChanging();
            entity.VariableSet = this;
        }

        /// <summary>
        /// Reverse of the attach callback; the child's VariableSet becomes null when it leaves this
        /// set's collection.
        /// </summary>
        private void detach_VariableSet_Variables(VariableSet_Variable entity)
        {
            this.SendPropertyChanging();
            entity.VariableSet = null;
        }

        private void attach_Part_Macros(Part_Macro entity)
        {
            this.SendPropertyChanging();
            entity.VariableSet = this;
        }

        private void detach_Part_Macros(Part_Macro entity)
        {
            this.SendPropertyChanging();
            entity.VariableSet = null;
        }

        #endregion

        #endregion

        #region Event handler

        /// <summary>
        /// Reached through ReceiveWeakEvent when the data context raises PropertyChanged. Only a
        /// "Variables" change clears the caches, and a notice is raised only for a cache that was
        /// built, so unread lists cause no extra events.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void DefaultDataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Variables")
            {
                if (this._featureVariables != null)
                {
                    this._featureVariables = null;
                    this.SendPropertyChanged("FeatureVariables");
                }
                if (this._dimensionVariables != null)
                {
                    this._dimensionVariables = null;
                    this.SendPropertyChanged("DimensionVariables");
                }
            }
        }

        /// <summary>
        /// Validation hook called by Linq to SQL on submit; empty, so no insert, update or delete
        /// is rejected here.
        /// </summary>
        private void OnValidate(ChangeAction action)
        {
        }

        /// <summary>
        /// Lazily wraps the EntitySet for observable binding. On first creation it subscribes to
        /// PropertyChanged of each item the wrapper yields at that moment.
        /// </summary>
        public ObservableEntitySetWrapper<VariableSet_Variable> VariableSet_Variables_Observable
        {
            get
            {
                if (_variableSet_Variables_Observable == null)
                {
                    _variableSet_Variables_Observable = new ObservableEntitySetWrapper<VariableSet_Variable>(this.VariableSet_Variables);
                    foreach (VariableSet_Variable vsv in _variableSet_Variables_Observable)
                    {
                        vsv.PropertyChanged += new PropertyChangedEventHandler(vsv_PropertyChanged);
                    }
                }
                return this._variableSet_Variables_Observable;
            }
        }

        /// <summary>
        /// Same invalidation as the data context handler, driven by a child item reporting
        /// "Variables".
        /// </summary>
        private void vsv_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Variables")
            {
                if (this._featureVariables != null)
                {
                    this._featureVariables = null;
                    this.SendPropertyChanged("FeatureVariables");
                }
                if (this._dimensionVariables != null)
                {
                    this._dimensionVariables = null;
                    this.SendPropertyChanged("DimensionVariables");
                }
            }
        }

        /// <summary>
        /// Built once per invalidation and reused until a handler or SetCustomFilter sets the field
        /// back to null.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public List<Variable> FeatureVariables
        {
            get
            {
                if (this._featureVariables == null)
                {
                    // SID -1 chooses the filter path, where the name acts as a filter over the
                    // part's variables; any other SID queries by this set.
                    if (this.SID == -1)
                    {
                        // With no Part the cache stays null, so the getter returns null and tries
                        // again on the next read.
                        if (this.Part != null)
                        {
                            //如果filter是null就获取整个part的所有变量
                            if (string.IsNullOrEmpty(this.VariableSet_Name))
                                this._featureVariables = this.Part.Variables.ToList();
                            else  //否则获取所选filter
                            {
                                // Without a dot the whole name becomes a prefix pattern: name "AB"
                                // gives filter_1 "AB*" and filter_2 "*".
                                string filter_1 = this.VariableSet_Name + "*";
                                string filter_2 = "*";

                                // The last dot splits the name: "A.B.C" gives filter_1 "A.B" and
                                // filter_2 "C*"; a name ending in a dot such as "A." gives "A" and
                                // "*".
                                int pos = this.VariableSet_Name.LastIndexOf('.');
                                if (pos != -1)
                                {
                                    filter_1 = this.VariableSet_Name.Substring(0, pos);
                                    filter_2 = this.VariableSet_Name.Substring(pos + 1) + "*";
                                }
                                // Uses Part_SID, not the Part entity, so the query depends on the
                                // stored key being in step with Part.
                                this._featureVariables = DataPageDataContext.Current.GetAllVariables(Part_SID, FDTypes.Feature, filter_1, filter_2);
                            }
                        }
                    }
                    else
                        this._featureVariables = DataPageDataContext.Current.GetAllVariables(this, FDTypes.Feature);
                }
                return this._featureVariables;
            }
        }

        /// <summary>
        /// Same rules as FeatureVariables, only querying FDTypes.Dimension and filling its own
        /// cache.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public List<Variable> DimensionVariables
        {
            get
            {
                if (this._dimensionVariables == null)
                {
                    if (this.SID == -1)
                    {
                        if (this.Part != null)
                        {
                            //如果filter是null就获取整个part的所有变量
                            if (string.IsNullOrEmpty(this.VariableSet_Name))
                                this._dimensionVariables = this.Part.Variables.ToList();
                            else  //否则获取所选filter
                            {
                                string filter_1 = this.VariableSet_Name + "*";
                                string filter_2 = "*";

                                int pos = this.VariableSet_Name.LastIndexOf('.');
                                if (pos != -1)
                                {
                                    filter_1 = this.VariableSet_Name.Substring(0, pos);
                                    filter_2 = this.VariableSet_Name.Substring(pos + 1) + "*";
                                }
                                // The filter strings are built the same way as for
                                // FeatureVariables, so one name yields matching feature and
                                // dimension filters.
                                this._dimensionVariables = DataPageDataContext.Current.GetAllVariables(Part_SID, FDTypes.Dimension, filter_1, filter_2);
                            }
                        }
                    }
                    else
                        this._dimensionVariables = DataPageDataContext.Current.GetAllVariables(this, FDTypes.Dimension);
                }
                return this._dimensionVariables;
            }
        }

        #region Property changed event handler

        /// <summary>
        /// Reached through ReceiveWeakEvent for any ListChanged of VariableSet_Variables; every
        /// kind of list change, including item changes, clears both caches.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void VariableSet_Variables_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (this._featureVariables != null)
            {
                this._featureVariables = null;
                this.SendPropertyChanged("FeatureVariables");
            }
            if (this._dimensionVariables != null)
            {
                this._dimensionVariables = null;
                this.SendPropertyChanged("DimensionVariables");
            }
        }

        #endregion

        #endregion

        #region 辅助方法

        /// <summary>
        /// 这不会修改set在part_sid列值，完全由linq to sql操作
        /// </summary>
        /// <param name="value"></param>
        public void SetPartWithoutChangedDatabase(Part value)
        {
            // Sets the reference directly, so no PropertyChanging or PropertyChanged is raised and
            // the part's VariableSets collection is not touched.
            this._Part.Entity = value;
            // A null value leaves Part_SID at its previous number while Part becomes null.
            if (value != null)
                this._Part_SID = value.SID;
        }

        /// <summary>
        /// 对于jid -1 变量集在不涉及数据库的情况下设定变量集名字，如过滤器、ftr-dim集名字
        /// </summary>
        /// <param name="filter"></param>
        public void SetCustomFilter(string filter)
        {
            // Sets with any other SID are ignored, so this cannot rename a set through this path.
            if (this.SID == -1)
            {
                //修改filter
                this.VariableSet_Name = filter;

                //清除已经获取的var
                if (this._featureVariables != null)
                {
                    this._featureVariables = null;
                    this.SendPropertyChanged("FeatureVariables");
                }
                if (this._dimensionVariables != null)
                {
                    this._dimensionVariables = null;
                    this.SendPropertyChanged("DimensionVariables");
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// 用来同时包含特征变量和尺寸变量，用于筛选功能。项可表示FDTypes为F或者D的Variable
    /// </summary>
    public class FeatureOrDimensionItem : ISelectable, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged members

        /// <summary>
        /// Raised only by IsSelected; the other properties change without notice.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Gives the name and type joined by a dash, for example "Width-Dimension" when FDType is
        /// Dimension.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}-{1}", this.Name, this.FDType);
        }

        #region Fields

        /// <summary>
        /// Backing field for IsSelected, the state required by ISelectable.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// 项是特征还是尺寸
        /// </summary>
        private FDTypes _fDType;

        /// <summary>
        /// 变量唯一名称
        /// </summary>
        private string _name;

        /// <summary>
        /// 用来显示的名字
        /// </summary>
        private string _displayName;

        /// <summary>
        /// 卡兰/PCDMIS对象的类型
        /// </summary>
        private int _object_Type;

        #endregion

        #region Properties

        /// <summary>
        /// 指明是特征还是尺寸
        /// </summary>
        public FDTypes FDType
        {
            // Plain auto-style property with no change notice; views bound to it do not see later
            // changes.
            get { return this._fDType; }
            set { this._fDType = value; }
        }

        /// <summary>
        /// 默认为变量名，但可能由于字符限制被截断
        /// </summary>
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// 为变量添加Description或者生成的完整名称(PCDMIS目前是DocPath-ID)，决定显示的名字
        /// </summary>
        public string DisplayName
        {
            get { return this._displayName; }
            set {this._displayName = value; }
        }

        public int Object_Type
        {
            get { return this._object_Type; }
            set{this._object_Type = value;}
        }

        #endregion


        #region 扩展成员

        /// <summary>
        /// 决定是否被选择
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                // The equality check keeps repeated assignments of the same value from raising
                // events.
                if (this._isSelected != value)
                {
                    this._isSelected = value;
                    this.SendPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// 指示选项类型的图标
        /// </summary>
        public string ObjectTypeImageSource
        {
            get
            {
                // Joins the application directory and the image entry matched by Object_Type with
                // a backslash; the lookup is by key, so the first matching entry wins.
                string stream = DPApplication.CurrentDirectory + "\\" + Variable.PcdMisObjectTypeMapImageSource.FirstOrDefault(p => p.Key == this.Object_Type).Value;
                return stream;
            }
        }
        /// <summary>
        /// 卡兰对象的类型的字彩显示
        /// </summary>
        public string ObjectTypeInfo
        {
            get
            {
                try
                {
                    // Enum.GetName returns null for a number that has no named member of
                    // PcdMisObjectTypes.
                    return Enum.GetName(typeof(PcdMisObjectTypes), this.Object_Type);
                }
                catch (Exception exc)
                {
                    // The exception goes to the shared handler; null is returned only if that call
                    // comes back.
                    ExceptionHandler.ThrowException(exc);
                    return null;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Lets VariableSet listen to an EntitySet of VariableSet_Variable without that set holding a
    /// strong reference to the listener.
    /// </summary>
    public sealed class VariableListChangeEventManager : WeakEventManagerBase<VariableListChangeEventManager>
    {
        #region 重写

        /// <summary>
        /// The source must be an EntitySet&lt;VariableSet_Variable&gt;; any other object fails the
        /// cast with InvalidCastException.
        /// </summary>
        protected sealed override void StartListeningTo(object source)
        {
            ((EntitySet<VariableSet_Variable>)source).ListChanged += this.DeliverEvent;
        }


        /// <summary>
        /// Removes the same DeliverEvent delegate added in StartListeningTo, so start and stop
        /// calls pair one to one.
        /// </summary>
        protected sealed override void StopListeningTo(object source)
        {
            ((EntitySet<VariableSet_Variable>)source).ListChanged -= this.DeliverEvent;
        }

        #endregion

    }

    /// <summary>
    /// Carries DataPageDataContext PropertyChanged events to weak listeners such as
    /// VariableSet.DefaultDataContext_PropertyChanged.
    /// </summary>
    public sealed class VariableSetDataContextChangeEventManager : WeakEventManagerBase<VariableSetDataContextChangeEventManager>
    {
        #region 重写

        /// <summary>
        /// Requires a DataPageDataContext source; the cast throws for any other type.
        /// </summary>
        protected sealed override void StartListeningTo(object source)
        {
            ((DataPageDataContext)source).PropertyChanged += this.DeliverEvent;
        }

        protected sealed override void StopListeningTo(object source)
        {
            ((DataPageDataContext)source).PropertyChanged -= this.DeliverEvent;
        }

        #endregion
    }

    /// <summary>
    /// Carries PropertyChanged events of a QueryWhere object to weak listeners, with the same start
    /// and stop pairing as the other managers.
    /// </summary>
    public sealed class QueryPropertyChangeEventManager : WeakEventManagerBase<QueryPropertyChangeEventManager>
    {
        #region 重写

        /// <summary>
        /// Requires a QueryWhere source; the cast throws for any other type.
        /// </summary>
        protected sealed override void StartListeningTo(object source)
        {
            ((QueryWhere)source).PropertyChanged += this.DeliverEvent;
        }

        protected sealed override void StopListeningTo(object source)
        {
            ((QueryWhere)source).PropertyChanged -= this.DeliverEvent;
        }

        #endregion
    }
}
