/*
 * Maps a row of the dbo.Category table as a LINQ to SQL entity that raises change notifications
 * before and after each column write. Child categories, category-part links and user links are
 * EntitySets whose attach and detach callbacks set the reverse reference on the other side. The
 * parent category and image file are EntityRefs whose setters also copy the foreign key. On first
 * read, Parts_Observable builds a collection of the non-deleted parts linked to this category,
 * then re-syncs it whenever the link set changes or the data context reports a change to "Parts".
 * GetSubCategories narrows the children to those a given user is assigned, unless that user may
 * access all categories.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Reflection;

namespace DBHandler
{
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Category")]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Category : INotifyPropertyChanging, INotifyPropertyChanged, IWeakEventListener
    {
        
        /// <summary>
        /// Shared by every instance: the changing event carries an empty property name, so
        /// listeners learn only that some value is about to change, not which one.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _SID;
        
        private string _Name;
        
        private System.Nullable<int> _ParentCategory_SID;
        
        private System.Nullable<int> _Type;
        
        private System.Nullable<int> _Image_SID;

        private EntitySet<Category_Part> _Category_Parts;

        private EntitySet<Category> _Categories;

        private EntitySet<User_Category> _User_Categories;

        private EntityRef<Category> _Category1;

        private EntityRef<File> _File;

        #region private members

        /// <summary>
        /// Stays null until Parts_Observable is first read; while null, no sync listeners are
        /// registered and the sync handlers do nothing.
        /// </summary>
        private ObservableCollection<Part> _parts_Observable;

        #endregion

        public Category()
        {
            // Each EntitySet calls its attach callback when an item is added and its detach
            // callback when one is removed, so adding a Category_Part here sets that link's
            // Category to this instance.
            this._Category_Parts = new EntitySet<Category_Part>(new Action<Category_Part>(this.attach_Category_Parts), new Action<Category_Part>(this.detach_Category_Parts));
            this._Categories = new EntitySet<Category>(new Action<Category>(this.attach_Categories), new Action<Category>(this.detach_Categories));
            this._User_Categories = new EntitySet<User_Category>(new Action<User_Category>(this.attach_User_Categories), new Action<User_Category>(this.detach_User_Categories));
            // A default EntityRef has no loaded or assigned value, which the key setters check
            // before allowing a direct key write.
            this._Category1 = default(EntityRef<Category>);
            this._File = default(EntityRef<File>);
            OnCreated();
        }
        
        /// <summary>
        /// The database generates this identity value, and AutoSync.OnInsert copies it back into
        /// the object after an insert is submitted.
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
                // Equal values return early, so no change events fire and the entity is not marked
                // as changed.
                if ((this._SID != value))
                {
                    this.SendPropertyChanging();
                    this._SID = value;
                    this.SendPropertyChanged("SID");
                    this.OnSIDChanged();
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                if ((this._Name != value))
                {
                    this.SendPropertyChanging();
                    this._Name = value;
                    this.SendPropertyChanged("Name");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentCategory_SID", DbType="Int")]
        public System.Nullable<int> ParentCategory_SID
        {
            get
            {
                return this._ParentCategory_SID;
            }
            set
            {
                if ((this._ParentCategory_SID != value))
                {
                    // Once the parent reference is loaded or assigned, the key can only change
                    // through Category1; writing the raw key would make the two disagree, so LINQ
                    // to SQL's exception is thrown instead.
                    if (this._Category1.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._ParentCategory_SID = value;
                    this.SendPropertyChanged("ParentCategory_SID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="Int")]
        public System.Nullable<int> Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                if ((this._Type != value))
                {
                    this.SendPropertyChanging();
                    this._Type = value;
                    this.SendPropertyChanged("Type");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Image_SID", DbType="Int")]
        public System.Nullable<int> Image_SID
        {
            get
            {
                return this._Image_SID;
            }
            set
            {
                if ((this._Image_SID != value))
                {
                    // Same rule as ParentCategory_SID: after File is loaded or assigned, the image
                    // can only be changed through the File property.
                    if (this._File.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._Image_SID = value;
                    this.SendPropertyChanged("Image_SID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Category_Category_Part", Storage="_Category_Parts", ThisKey="SID", OtherKey="Category_SID")]
        public EntitySet<Category_Part> Category_Parts
        {
            get
            {
                return this._Category_Parts;
            }
            set
            {
                // Assign replaces the set's contents with the given items, running detach for
                // removed items and attach for added ones.
                this._Category_Parts.Assign(value);
            }
        }
        
        /// <summary>
        /// Self-association: the children are the categories whose ParentCategory_SID equals this
        /// SID, and Category1 is the other end of the same association.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Category_Category", Storage="_Categories", ThisKey="SID", OtherKey="ParentCategory_SID")]
        public EntitySet<Category> Categories
        {
            get
            {
                return this._Categories;
            }
            set
            {
                this._Categories.Assign(value);
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Category_User_Category", Storage="_User_Categories", ThisKey="SID", OtherKey="Category_SID")]
        public EntitySet<User_Category> User_Categories
        {
            get
            {
                return this._User_Categories;
            }
            set
            {
                this._User_Categories.Assign(value);
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Category_Category", Storage="_Category1", ThisKey="ParentCategory_SID", OtherKey="SID", IsForeignKey=true)]
        public Category Category1
        {
            get
            {
                return this._Category1.Entity;
            }
            set
            {
                Category previousValue = this._Category1.Entity;
                // Also runs when the value is unchanged but the reference was never loaded or
                // assigned, so the first assignment always goes through and marks the reference as
                // assigned.
                if (((previousValue != value) 
                            || (this._Category1.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Cleared before removing from the old parent's Categories, because that
                        // Remove calls detach_Categories, which sets Category1 = null again; with
                        // Entity already null and assigned, that nested call finds nothing to
                        // change and does not recurse.
                        this._Category1.Entity = null;
                        previousValue.Categories.Remove(this);
                    }
                    this._Category1.Entity = value;
                    if ((value != null))
                    {
                        // Adding to the new parent's set calls attach_Categories, which sets
                        // Category1 back to this parent; since Entity already equals value, that
                        // nested call does nothing.
                        value.Categories.Add(this);
                        // Written to the field, not the property, because the property's guard
                        // would now throw; assigning a parent whose SID is 7 sets
                        // ParentCategory_SID to 7.
                        this._ParentCategory_SID = value.SID;
                    }
                    else
                    {
                        // A null parent clears the key, making this a top-level category.
                        this._ParentCategory_SID = default(Nullable<int>);
                    }
                    this.SendPropertyChanged("Category1");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Category", Storage="_File", ThisKey="Image_SID", OtherKey="SID", IsForeignKey=true)]
        public File File
        {
            get
            {
                return this._File.Entity;
            }
            set
            {
                File previousValue = this._File.Entity;
                if (((previousValue != value) 
                            || (this._File.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Same ordering as Category1: the reference is cleared first so that
                        // removing this category from the old file's Categories finds nothing left
                        // to undo here.
                        this._File.Entity = null;
                        previousValue.Categories.Remove(this);
                    }
                    this._File.Entity = value;
                    if ((value != null))
                    {
                        value.Categories.Add(this);
                        // Copies the file's key into the field directly, bypassing the Image_SID
                        // guard for the same reason as the parent key.
                        this._Image_SID = value.SID;
                    }
                    else
                    {
                        this._Image_SID = default(Nullable<int>);
                    }
                    this.SendPropertyChanged("File");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raised before every tracked write; LINQ to SQL uses the changing notification of
        /// INotifyPropertyChanging entities to capture original values before they are overwritten.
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
        
        private void attach_Category_Parts(Category_Part entity)
        {
            // Raises this entity's changing event, then points the added link back at this
            // category so both ends of the association agree.
            this.SendPropertyChanging();
            entity.Category = this;
        }
        
        private void detach_Category_Parts(Category_Part entity)
        {
            this.SendPropertyChanging();
            entity.Category = null;
        }
        
        private void attach_Categories(Category entity)
        {
            this.SendPropertyChanging();
            entity.Category1 = this;
        }
        
        private void detach_Categories(Category entity)
        {
            this.SendPropertyChanging();
            entity.Category1 = null;
        }
        
        private void attach_User_Categories(User_Category entity)
        {
            this.SendPropertyChanging();
            entity.Category = this;
        }
        
        private void detach_User_Categories(User_Category entity)
        {
            this.SendPropertyChanging();
            entity.Category = null;
        }

        #region IWeakEventListener Members

        /// <summary>
        /// Events from any manager other than the data-context manager are ignored, yet true is
        /// still returned for them.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(System.Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(VariableSetDataContextChangeEventManager))
            {
                DataPageDataContext_PropertyChanged(sender, (PropertyChangedEventArgs)e);
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Empty hooks: OnCreated runs at the end of the constructor and OnSIDChanged after each
        /// change to SID.
        /// </summary>
        private void OnSIDChanged()
        {
        }

        private void OnLoaded()
        {
        }

        private void OnValidate(System.Data.Linq.ChangeAction action)
        {
        }

        private void OnCreated()
        {
        }

        /// <summary>
        /// Returns Name directly, which is null on a new category whose name has not been set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public int SubCategoryCount
        {
            // Counts the Categories set on each read, so the children may be loaded from the
            // database the first time it is used.
            get { return Categories.Count(); }
        }

        public CategoryTypes? TypeEx
        {
            get
            {
                // A null Type, or a stored value with no matching CategoryTypes member, returns
                // null rather than an out-of-range enum value.
                if (Type.HasValue && Enum.IsDefined(typeof(CategoryTypes), Type ?? 0))
                {
                    return (CategoryTypes?)Type;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Setting null clears the column; any enum value is stored as its int.
                Type = (int?)value;
            }
        }

        public Binary ImageBinary
        {
            get
            {
                if (File == null) return null;

                // Initialize is called on every read, before UnzippedFileContent is returned.
                File.Initialize();
                return File.UnzippedFileContent;
            }
        }

        #region part_observable related functions

        public ObservableCollection<Part> Parts_Observable
        {
            get
            {
                if (_parts_Observable == null)
                {
                    _parts_Observable = new ObservableCollection<Part>();

                    // Subscribed only once, when the collection is created, so later edits to
                    // Category_Parts trigger a re-sync.
                    Category_Parts.ListChanged += new ListChangedEventHandler(Category_Parts_ListChanged);
                    // Registered through the weak event manager for the current data context, so
                    // the context does not keep this entity alive; its notifications arrive via
                    // ReceiveWeakEvent.
                    VariableSetDataContextChangeEventManager.AddListener(DataPageDataContext.Current, this);
                    InitializePartsObservable();
                }

                return _parts_Observable;
            }
        }

        void DataPageDataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a "Parts" change triggers a re-sync, and only once the collection exists.
            if (_parts_Observable != null && e.PropertyName == "Parts")
            {
                InitializePartsObservable();
            }
        }

        private void InitializePartsObservable()
        {
            if (_parts_Observable == null) return;

            try
            {
                // Links with no Part, or whose Part is flagged as deleted, are left out.
                IEnumerable<Part> parts = Category_Parts.Where(p => p.Part != null && p.Part.Part_Deleted == false).Select(p => p.Part);

                List<Part> partList = parts.ToList();

                // Diffs instead of clearing and refilling, so bound views see only the individual
                // adds and removes. Example: with the collection {A, B} and current links {B, C},
                // A is removed, C is appended, and B keeps its position.
                List<Part> addParts = partList.Where(p => _parts_Observable.Contains(p) == false).ToList();
                List<Part> deleteParts = _parts_Observable.Where(p => partList.Contains(p) == false).ToList();

                foreach (Part deletePart in deleteParts)
                {
                    _parts_Observable.Remove(deletePart);
                }

                foreach (Part addPart in addParts)
                {
                    _parts_Observable.Add(addPart);
                }
            }
            catch (Exception ex)
            {
                // Any error during the sync is passed to ExceptionHandler.ThrowException rather
                // than left to propagate from the event handler.
                ExceptionHandler.ThrowException(ex);
            }
        }

        void Category_Parts_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (_parts_Observable != null)
            {
                InitializePartsObservable();
            }
        }

        #endregion

        #region function

        /// <summary>
        /// user must not be null, since its properties are read directly.
        /// </summary>
        public IEnumerable<Category> GetSubCategories(User user)
        {
            // Users with full access get all children, sorted by name.
            IEnumerable<Category> subCategories = Categories.OrderBy(p => p.Name);

            if (!user.CanAccessAllCategories)
            {
                // Other users get the categories from their own assignments whose parent is this
                // one, skipping assignments with no category; this result is in assignment order,
                // not sorted by name.
                subCategories = user.User_Categories.Where(p=>p.Category != null).Select(p=>p.Category).Where(p => p.Category1 == this);
            }

            return subCategories;
        }

        #endregion
    }
}
