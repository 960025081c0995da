/*
 * Represents one row of the dbo.Part table as a LINQ to SQL entity that WPF views can bind to
 * directly. The mapped column and association properties raise PropertyChanging before and
 * PropertyChanged after each real change, and attach/detach callbacks keep child entities pointing
 * back at this part. Extra data lives in an optional one-to-one Part_Ext row, which the image,
 * alias and XAML-file setters create when first needed; it links stored File rows for the
 * thumbnail, solid, wireframe and gauge-hand images. Computed properties such as DisplayName,
 * ThumbImage and SolidModel read through Part_Ext, so code that changes it raises their
 * notifications by hand. The changing methods work through the shared DataPageDataContext.Current
 * and submit through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Reflection;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Markup;
using System.IO;


using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// Mapped by LINQ to SQL to dbo.Part. Deriving from DependencyObject lets IsSelected be a WPF
    /// dependency property, while the two notify interfaces serve both LINQ to SQL change tracking
    /// and data binding.
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude = true,
        ApplyToMembers = true)]    
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.Part")]
    public class Part : DependencyObject, INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Cached result of LoadSolidModel, the object tree parsed from the solid file's XAML; it
        /// stays null until a load succeeds.
        /// </summary>
        private System.Object _solidModel;
        /// <summary>
        /// Cached bitmap that LoadImageModel decodes when the solid file is an image.
        /// </summary>
        private System.Object _imageModel;

        /// <summary>
        /// Lazily built observable views over the EntitySets below. Each is created on first read
        /// and then reused, so every binding shares one wrapper.
        /// </summary>
        private ObservableEntitySetWrapper<VariableSet> _variableSets_Observable;
        private ObservableEntitySetWrapper<Transaction_Lot> _transaction_Lots_Observable;
        private ObservableEntitySetWrapper<Category_Part> _category_Parts_Observable;
        /// <summary>
        /// Synthetic VariableSet built on the first read of DefaultVariableSetWithAllVariables; it
        /// is kept in memory and not queued for insert here.
        /// </summary>
        private VariableSet _defaultVariableSetWithAllVariables;
        /// <summary>
        /// Wrapper over VariableSets that also lists the synthetic default set as an extra entry.
        /// </summary>
        private ObservableEntitySetWrapper_ExtraData<VariableSet> _variableSets_ObservableExtra;
        

         /// <summary>
         /// In-memory lists that are not mapped to columns. Their setters copy items in, so the
         /// same list instance stays in place for anyone holding a reference.
         /// </summary>
         private readonly List<Variable> _variableList = new List<Variable>();
         private readonly List<Transaction> _transactionList = new List<Transaction>();

        #region DependPropertyIsSelected
        // Using a DependencyProperty as the backing store for IsSelected.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(Part), new PropertyMetadata(false));

        /// <summary>
        /// UI selection flag held in the dependency property system rather than in a column, so
        /// changing it raises no PropertyChanging and LINQ to SQL does not track it.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
        #endregion

        #region EventHandlers When Insert,Update,Delete,OnCreated

        /// <summary>
        /// Called from the Part_Name setter after a change. DisplayName is computed from Part_Name,
        /// so its bindings must be told separately.
        /// </summary>
        private void OnPart_NameChanged()
        {
            this.SendPropertyChanged("DisplayName");
        }

        /// <summary>
        /// Runs after SID changes, including when LINQ to SQL writes back the identity value after
        /// an insert, so Initialize runs again once the part has its database key.
        /// </summary>
        private void OnSIDChanged()
        {
            Initialize();
        }
        /// <summary>
        /// LINQ to SQL finds a method with this name by reflection and calls it after materializing
        /// the entity from a query, so each loaded part runs Initialize.
        /// </summary>
        private void OnLoaded()
        {
            Initialize();

        }
        /// <summary>
        /// Also found by name; LINQ to SQL calls it during SubmitChanges with the kind of change
        /// for this entity.
        /// </summary>
        private void OnValidate(System.Data.Linq.ChangeAction action)
        {
        }
        /// <summary>
        /// Invoked at the end of the constructor, after every EntitySet has been set up.
        /// </summary>
        private void OnCreated()
        {

        }
        #endregion

        #region Member function 

        /// <summary>
        /// Call this function after read parts in DStore.
        /// </summary>
        public bool Initialize()
        {
            // Asks the context for the thumbnail, solid and wireframe files by their stored SIDs;
            // the returned File objects are not kept here. With no Part_Ext row there is nothing
            // to look up, and the method returns true in every path.
            if (this.Part_Ext != null)
            {
                DataPageDataContext.Current.GetFile(this.Part_Ext.ThumbImage_SID);
                DataPageDataContext.Current.GetFile(this.Part_Ext.Solid_SID);
                DataPageDataContext.Current.GetFile(this.Part_Ext.Wireframe_SID);
            }

            return true;
        }

        public bool ChangeThumbImage(string fileName)
        {
            // Stores the image at fileName as this part's thumbnail and submits at once, logging
            // the change under DisplayName.
            DataPageDataContext dc = DataPageDataContext.Current;
            Part_Ext dbx = this.Part_Ext;
            // A part may have no Part_Ext row yet. One is created, queued for insert and linked
            // through the Part_Ext setter, which also points its Part back here, so one
            // SubmitChanges stores both.
            if (dbx == null)
            {
                dbx = new DBHandler.Part_Ext();
                dc.Part_Exts.InsertOnSubmit(dbx);
                this.Part_Ext = dbx; 
            }

            // The file's hash, converted to a string, is the key GetFile looks up. Image content
            // that is already stored is therefore reused instead of being saved a second time.
            string md5 = Net.DalbeTor.SOLLETIX.Datapage.HelperLib.DPMD5.ConvertByteArrayToString(Net.DalbeTor.SOLLETIX.Datapage.HelperLib.DPMD5.GetMD5HashFromFile(fileName));
            File f = dc.GetFile(md5);
            // Match found: the existing File is initialized and linked, and no new File row is
            // queued.
            if (f != null)
            {
                f.Initialize();
                dbx.File = f;
            }
            else
            {
                // No match: a File is built from the file on disk and queued, so the SubmitChanges
                // below inserts it together with the link.
                f = new DBHandler.File();
                f.InitializeFromFile(fileName);
                dc.Files.InsertOnSubmit(f);

                dbx.File = f;
            }
            dc.SubmitChangesAndAddLog(string.Format("Change Part thumbnail : {0}", this.DisplayName));

            // ThumbImage and ThumbImageFile are computed through Part_Ext, so bindings refresh
            // only when told explicitly.
            SendPropertyChanged("ThumbImage");
            SendPropertyChanged("ThumbImageFile");

            return true;
        }
        // e2500 part name for gaugehand
        public bool ChangePartImageForGaugeHand(string fileName)
        {
            // Same steps as ChangeThumbImage, except that the file is linked as Part_Ext.File3,
            // the slot that PartImageFileForGaugeHand reads.
            DataPageDataContext dc = DataPageDataContext.Current;
            Part_Ext dbx = this.Part_Ext;
            if (dbx == null)
            {
                dbx = new DBHandler.Part_Ext();
                dc.Part_Exts.InsertOnSubmit(dbx);
                this.Part_Ext = dbx;
            }

            string md5 = Net.DalbeTor.SOLLETIX.Datapage.HelperLib.DPMD5.ConvertByteArrayToString(Net.DalbeTor.SOLLETIX.Datapage.HelperLib.DPMD5.GetMD5HashFromFile(fileName));
            File f = dc.GetFile(md5);
            if (f != null)
            {
                f.Initialize();
                dbx.File3 = f;
            }
            else
            {
                f = new DBHandler.File();
                f.InitializeFromFile(fileName);
                dc.Files.InsertOnSubmit(f);

                dbx.File3 = f;
            }
            dc.SubmitChangesAndAddLog(string.Format("Change Part Image for DataGaugePlus : {0}", this.DisplayName));

            // Notify the two computed properties that read File3.
            SendPropertyChanged("PartImageForGaugeHand");
            SendPropertyChanged("PartImageFileForGaugeHand");

            return true;
        }
        public string GetAlias()
        {
            // Returns an empty string, not null, when there is no Part_Ext row or no alias, so
            // callers can compare with == without null checks.
            if(this.Part_Ext == null) return "";
            if(this.Part_Ext.Alias == null) return "";

            return this.Part_Ext.Alias;
        }



        public bool SetAlias(string alias)
        {
            // An unchanged alias counts as success and does no database work. Because GetAlias
            // maps missing values to empty, SetAlias("") on a part without Part_Ext returns here
            // and creates nothing.
            if (this.GetAlias() == alias) return true;
            var dc = DataPageDataContext.Current;
            try
            {
                // Database query for non-deleted parts that already use this alias. Parts with
                // Part_Deleted set are ignored, so an alias held only by a deleted part can be
                // taken; only the count is used.
                var partsWithAlias = from p in dc.Parts
                         where !p.Part_Deleted && p.Part_Ext != null && p.Part_Ext.Alias == alias
                         select p;
                if (partsWithAlias.Count() > 0)
                {
                    // Message built from the app resource strAliasErr1 with the alias as {0}. If
                    // ThrowException returns, false is returned; if it throws, the catch below
                    // shows the message and also returns false.
                    string strError = string.Format(
                        DPApplication.GetAppResource("strAliasErr1"),
                        alias);
                    ExceptionHandler.ThrowException(strError, true);
                    return false;
                }

                // Create the Part_Ext row on first need, in the same way as ChangeThumbImage.
                Part_Ext dbx = this.Part_Ext;
                if (dbx == null)
                {
                    dbx = new DBHandler.Part_Ext();
                    dc.Part_Exts.InsertOnSubmit(dbx);
                    this.Part_Ext = dbx;
                }
                dbx.Alias = alias;


                // Submit and log immediately. DisplayName includes the alias, so its bindings are
                // refreshed.
                dc.SubmitChangesAndAddLog(string.Format("Change Part Alias : {0}", this.DisplayName));
                SendPropertyChanged("DisplayName");

                return true;
            }
            catch (Exception er)
            {
                // Any failure in the query, insert or submit is shown to the user and reported as
                // false; the alias already written to dbx in memory is not reset here.
                System.Windows.MessageBox.Show(er.Message);
            }
            return false;

        }

        public void ExportToXML(string fileName)
        {
 

        }

 

        /// <summary>
        /// Returns the raw Part_Name without the alias, unlike DisplayName; it can be null when the
        /// name is unset.
        /// </summary>
        public override string ToString()
        {
            return this.Part_Name;
        }

        #endregion

        #region Properties

        public System.String DisplayName
        {
            get
            {
                // Example: Part_Name "Bracket" with alias "B1" gives "Bracket--B1"; with no alias
                // or an empty one it gives "Bracket".
                string sDisplayName = GetAlias();
                if (string.IsNullOrEmpty(sDisplayName))
                {
                    sDisplayName = Part_Name;
                        
                }
                else
                {
                    sDisplayName = Part_Name + "--" + sDisplayName;
                }
                    
                return sDisplayName;
            }
        }

        public System.Data.Linq.Binary ThumbImage
        {
            get
            {
                // Null when no thumbnail is linked. Initialize runs on the File on every get,
                // before its UnzippedFileContent is returned.
                if (this.ThumbImageFile == null) return null;
                this.ThumbImageFile.Initialize();

                return this.ThumbImageFile.UnzippedFileContent;
            }
        }
        // e2500 gaugehand
        public System.Data.Linq.Binary PartImageForGaugeHand
        {
            get
            {
                // Same null check and Initialize pattern, applied to the File3 image.
                if (this.PartImageFileForGaugeHand == null) return null;
                this.PartImageFileForGaugeHand.Initialize();

                return this.PartImageFileForGaugeHand.UnzippedFileContent;
            }
        }
        public System.Data.Linq.Binary SolidXaml
        {
            get
            {
                // Bytes of the solid file. When IsUseImageCadModel finds an image extension,
                // LoadImageModel decodes these same bytes as a bitmap instead of parsing them as
                // XAML.
                if (this.SolidXamlFile == null) return null;
                this.SolidXamlFile.Initialize();

                return this.SolidXamlFile.UnzippedFileContent;
            }
        }
        public System.Data.Linq.Binary WireframeXaml
        {
            get
            {
                // Wireframe bytes from File2, with the same null and Initialize handling.
                if (this.WireframeXamlFile == null) return null;
                this.WireframeXamlFile.Initialize();

                return this.WireframeXamlFile.UnzippedFileContent;
            }
        }


        public File ThumbImageFile
        {
            get
            {
                // Slot mapping on Part_Ext: File holds the thumbnail, File1 the solid, File2 the
                // wireframe and File3 the gauge-hand image.
                if (this.Part_Ext == null) return null;
                return this.Part_Ext.File;
            }
        }

        // e2500 gaugehand
        public File PartImageFileForGaugeHand
        {
            get
            {
                if (this.Part_Ext == null) return null;
                return this.Part_Ext.File3;
            }
        }
        public File SolidXamlFile
        {
            get
            {
                if (this.Part_Ext == null) return null;
                return this.Part_Ext.File1;
            }
            set
            {
  
                // The setter first unlinks any current File1. A null value stops there and leaves
                // Part_Ext in place with an empty slot, without creating a Part_Ext row.
                if (this.Part_Ext != null && this.Part_Ext.File1 != null)
                {
                    this.Part_Ext.File1 = null;
                }
                if (value != null)
                {
                    // A new Part_Ext is created only when there is a file to store. Nothing is
                    // submitted here, so the caller must submit, and no change notification is
                    // raised for SolidXaml, SolidModel or IsUseImageCadModel.
                    if (this.Part_Ext == null)
                    {
                        Part_Ext dbx = new Part_Ext();
                        DataPageDataContext.Current.Part_Exts.InsertOnSubmit(dbx);
                        this.Part_Ext = dbx;
 
                    }
                    this.Part_Ext.File1 = value;
                }
                    
            }
        }
        public File WireframeXamlFile
        {
            get
            {
                if (this.Part_Ext == null) return null;

                return this.Part_Ext.File2;
            }
            set
            {
                // Same rules as SolidXamlFile, applied to File2.
                if (this.Part_Ext != null && this.Part_Ext.File2 != null)
                {
                    this.Part_Ext.File2 = null;
                }
                if (value != null)
                {
                    if (this.Part_Ext == null)
                    {
                        Part_Ext dbx = new Part_Ext();
                        DataPageDataContext.Current.Part_Exts.InsertOnSubmit(dbx);
                        this.Part_Ext = dbx;

                    }
                    this.Part_Ext.File2 = value;
                }
             }
        }

        public IEnumerable<Variable> Variables
        {
            get
            {
                // Deferred query: each enumeration asks the context again for variables whose
                // Part_Dim_Feat belongs to this part's SID, so it reflects current data but runs a
                // query every time.
                var variables = DataPageDataContext.Current.Variables.Where
                    (p => p.Part_Dim_Feat != null && p.Part_Dim_Feat.Part_SID == this.SID);
                return variables;

            }
        }

        public List<Variable> VariableList
        {
            get
            {

                // Plain in-memory list, separate from the Variables query; whatever code fills it
                // decides its contents.
                return _variableList;
            }
            set
            {
                // Copies items instead of replacing the field, so the readonly instance handed out
                // by the getter stays the same. A null value throws in the foreach after the list
                // has already been cleared.
                _variableList.Clear();
                foreach (Variable variable in value)
                {
                    _variableList.Add(variable);
                }
            }
        }

        public IEnumerable<Variable_Nominal> VariableNominalList
        {
            get
            {
                // Keeps the nominals whose Variable appears in this part's Variables query; both
                // queries stay deferred until enumerated.
                var variables = DataPageDataContext.Current.Variable_Nominals.Where(p => Variables.Contains(p.Variable));
                return variables;
            }

        }
        public void RefreshVariableNominalList()
        {
            // VariableNominalList is a query, so bindings re-read it only when this notification
            // fires.
            SendPropertyChanged("VariableNominalList");
        }

        public List<Transaction> TransactionList
        {
            get
            {
                return _transactionList;
            }
            set
            {
                // Same copy-in behavior as VariableList.
                _transactionList.Clear();
                foreach (Transaction tran in value)
                {
                    _transactionList.Add(tran);
                }
            }
        }

        public ObservableEntitySetWrapper<VariableSet> VariableSets_Observable
        {
            get
            {
                // The first read wraps the live EntitySet; later reads return that same wrapper.
                if (_variableSets_Observable == null)
                {
                    _variableSets_Observable = new ObservableEntitySetWrapper<VariableSet>(this.VariableSets);
                    
                }
                return _variableSets_Observable;
            }
        }


        public ObservableEntitySetWrapper<Transaction_Lot> Transaction_Lots_Observable
        {
            get
            {
                if (_transaction_Lots_Observable == null)
                {
                    _transaction_Lots_Observable = new ObservableEntitySetWrapper<Transaction_Lot>(this.Transaction_Lots);
                    
                }
                return _transaction_Lots_Observable;
            }
        }
        public VariableSet DefaultVariableSetWithAllVariables
        {
            get
            {
                if (_defaultVariableSetWithAllVariables == null)
                {
                    // Built once with SID -1 and attached to this part through
                    // SetPartWithoutChangedDatabase rather than the Part setter; it is not queued
                    // for insert here.
                    _defaultVariableSetWithAllVariables = new VariableSet();
                    _defaultVariableSetWithAllVariables.SetPartWithoutChangedDatabase(this);
                    _defaultVariableSetWithAllVariables.SID = -1;
                }
                return _defaultVariableSetWithAllVariables;
            }
        }
        public ObservableEntitySetWrapper_ExtraData<VariableSet> VariableSets_ObservableExtra
        {
            get
            {
                if (_variableSets_ObservableExtra == null)
                {
                    // The extra wrapper lists the stored VariableSets plus the synthetic default
                    // set, which is added once when the wrapper is first built.
                    _variableSets_ObservableExtra = new ObservableEntitySetWrapper_ExtraData<VariableSet>(this.VariableSets);
                    _variableSets_ObservableExtra.AddExtraData(this.DefaultVariableSetWithAllVariables);
                    
                }
                return _variableSets_ObservableExtra;
            }
        }

        public ObservableEntitySetWrapper<Category_Part> Category_Parts_Observable
        {
            get
            {
                if (_category_Parts_Observable == null)
                {
                    // Same lazy single wrapper, here for Category_Parts.
                    _category_Parts_Observable = new ObservableEntitySetWrapper<Category_Part>(this.Category_Parts);

                }
                return _category_Parts_Observable;
            }
        }

        public static string AllTraceNames
        {
            get
            {
                // Static, so it reads the context's SelectedPart and not this instance. Example:
                // trace names Lot and Shift give "Trace Name: Lot; Shift; " with a trailing
                // separator, and no selected part gives an empty string.
                StringBuilder sb = new StringBuilder();
                if (DataPageDataContext.Current.SelectedPart != null)
                {
                    sb.Append("Trace Name: ");
                    foreach (var trace_Name in DataPageDataContext.Current.SelectedPart.Part_Trace_Names)
                    {
                        sb.Append(trace_Name.Trace_Name + "; ");
                    }
                }
                return sb.ToString();
            }
            
        }
        #region e2500

        /// <summary>
        ///  return datasource base on part_dim_feat.feature_name and part_dim_feat.dimension_name
        /// if part_dim_feat.feature_name is not null, return datasource with type feature and featvar
        /// if part_dim_feat.dimension_name is not null, extend datasource with type dimension and dimvar.
        /// </summary>
        public List<DatasourceTypes> AvailableDatasourceTypes
        {
            get
            {
                var vecResult = new List<DatasourceTypes>();
                // Example: if one Part_Dim_Feat has a Feature_Name and another has a
                // Dimension_Name, the list is Feature, FeatVar, Dimension, DimVar in that order;
                // with neither, it is empty.
                if (this.Part_Dim_Feats.Count(p => p.Feature_Name != null) != 0)
                {
                    vecResult.Add(DatasourceTypes.Feature);
                    vecResult.Add(DatasourceTypes.FeatVar);
                }
                if (this.Part_Dim_Feats.Count(p => p.Dimension_Name != null) != 0)
                {
                    vecResult.Add(DatasourceTypes.Dimension);
                    vecResult.Add(DatasourceTypes.DimVar);
                }

                return vecResult;
            }
        }
        #endregion

        public Object SolidModel
        {
            get
            {
                // Lazy load. If LoadSolidModel leaves the field null (no solid file, empty content
                // or an image file), every later get tries again.
                if (_solidModel == null)
                {
                    LoadSolidModel();
                }
                return _solidModel;
            }
            set
            {
                // Assigning replaces the cache; assigning null makes the next get load again.
                _solidModel = value;
            }
        }

        public void LoadSolidModel()
        {
            try
            {
                // Parses only when nothing is cached, the solid file has bytes and its extension
                // is not an image type; image files go through LoadImageModel instead.
                if (_solidModel == null && SolidXaml != null && SolidXaml.Length != 0 && !IsUseImageCadModel)
                {
                    // XamlReader.Load builds the object tree from the whole XAML content, copied
                    // into a memory stream.
                    _solidModel = XamlReader.Load(new System.IO.MemoryStream(SolidXaml.ToArray()));
                }
            }
            catch (Exception)
            {
                // Any parse failure is reported as the app resource strLoadCadFailed through
                // ExceptionHandler, and _solidModel stays null.
                string strError = DPApplication.GetAppResource("strLoadCadFailed");
                ExceptionHandler.ThrowException(strError, true);
            }
        }

        public Object ImageModel
        {
            get
            {
                if (_imageModel == null)
                {
                    LoadImageModel();
                }
                return _imageModel;
            }
            set
            {
                _imageModel = value;
            }
        }

        public void LoadImageModel()
        {
            // Decodes the SolidXaml bytes as a bitmap. The path expects a solid file to exist and
            // IsUseImageCadModel to be true, because SolidXaml is not checked for null here.
            if (_imageModel == null)
            {
                MemoryStream stream = new MemoryStream(SolidXaml.ToArray());
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.StreamSource = stream;
                bitmap.EndInit();

                // It's a good practice to freeze the image as soon as we're done 
                // with it. Freezing an object can render display on some complex 
                // scenes more quickly 
                if (bitmap.CanFreeze)
                {
                    bitmap.Freeze();
                }
                _imageModel = bitmap;
            }
        }

        public bool IsUseImageCadModel
        {
            get
            {
                if (this.SolidXamlFile == null)
                    return false;
                // Example: an ExtensionName of ".PNG" matches ".png" because case is ignored. Any
                // other extension, ".jpeg" included, is treated as XAML by LoadSolidModel.
                if (string.Equals(SolidXamlFile.ExtensionName, ".jpg",StringComparison.CurrentCultureIgnoreCase)
                    || string.Equals(SolidXamlFile.ExtensionName, ".png", StringComparison.CurrentCultureIgnoreCase)
                    || string.Equals(SolidXamlFile.ExtensionName, ".bmp", StringComparison.CurrentCultureIgnoreCase)
                    )
                    return true;

                    
                return false;
            }
        }

        #endregion

        #region Mapping

        /// <summary>
        /// Shared args with an empty property name. SendPropertyChanging passes them because LINQ
        /// to SQL only needs to know that the entity is about to change, so it can copy the
        /// original values.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Backing fields for mapped columns, named by each ColumnAttribute's Storage, so LINQ to
        /// SQL reads and writes them directly and skips the setters when it loads rows.
        /// </summary>
        private int _SID;

        private string _Part_Name;

        private string _Description;

        private bool _Part_Deleted;

        private string _Part_UID;

        private string _SerialNumber;

        private string _RevisionNumber;

        private System.Nullable<int> _GaugeMeasurementSampleSize;

        /// <summary>
        /// Backing collections for one-to-many associations; the constructor creates each one with
        /// attach and detach callbacks.
        /// </summary>
        private global::System.Data.Linq.EntitySet<Category_Part> _Category_Parts;

        private global::System.Data.Linq.EntitySet<Trace_Value> _Trace_Values;

        private global::System.Data.Linq.EntitySet<VariableSet> _VariableSets;

        private global::System.Data.Linq.EntitySet<Part_WebReportGroup> _Part_WebReportGroups;

        private global::System.Data.Linq.EntitySet<Part_WebReport> _Part_WebReports;

        private global::System.Data.Linq.EntitySet<Part_Macro_ExtraPart> _Part_Macro_ExtraParts;

        private global::System.Data.Linq.EntitySet<Part_Macro> _Part_Macros;

        private global::System.Data.Linq.EntitySet<Part_AutoDelivery> _Part_AutoDeliveries;

        private global::System.Data.Linq.EntitySet<Part_Feature> _Part_Features;

        private global::System.Data.Linq.EntitySet<Part_Dim_Feat> _Part_Dim_Feats;

        private global::System.Data.Linq.EntitySet<Part_Trace_Name> _Part_Trace_Names;

        private global::System.Data.Linq.EntitySet<Part_Alignment> _Part_Alignments;

        /// <summary>
        /// Single-valued link to the one-to-one Part_Ext row.
        /// </summary>
        private global::System.Data.Linq.EntityRef<Part_Ext> _Part_Ext;

        private global::System.Data.Linq.EntitySet<Transaction_Lot> _Transaction_Lots;

        private global::System.Data.Linq.EntitySet<Transaction> _Transactions;

        public Part()
        {
            // Each EntitySet calls its attach callback when an item is added and its detach
            // callback when one is removed, keeping the child's Part property in step with the
            // collection.
            this._Category_Parts = new global::System.Data.Linq.EntitySet<Category_Part>(new Action<Category_Part>(this.attach_Category_Parts), new Action<Category_Part>(this.detach_Category_Parts));
            this._Trace_Values = new global::System.Data.Linq.EntitySet<Trace_Value>(new Action<Trace_Value>(this.attach_Trace_Values), new Action<Trace_Value>(this.detach_Trace_Values));
            this._VariableSets = new global::System.Data.Linq.EntitySet<VariableSet>(new Action<VariableSet>(this.attach_VariableSets), new Action<VariableSet>(this.detach_VariableSets));
            this._Part_WebReportGroups = new global::System.Data.Linq.EntitySet<Part_WebReportGroup>(new Action<Part_WebReportGroup>(this.attach_Part_WebReportGroups), new Action<Part_WebReportGroup>(this.detach_Part_WebReportGroups));
            this._Part_WebReports = new global::System.Data.Linq.EntitySet<Part_WebReport>(new Action<Part_WebReport>(this.attach_Part_WebReports), new Action<Part_WebReport>(this.detach_Part_WebReports));
            this._Part_Macro_ExtraParts = new global::System.Data.Linq.EntitySet<Part_Macro_ExtraPart>(new Action<Part_Macro_ExtraPart>(this.attach_Part_Macro_ExtraParts), new Action<Part_Macro_ExtraPart>(this.detach_Part_Macro_ExtraParts));
            this._Part_Macros = new global::System.Data.Linq.EntitySet<Part_Macro>(new Action<Part_Macro>(this.attach_Part_Macros), new Action<Part_Macro>(this.detach_Part_Macros));
            this._Part_AutoDeliveries = new global::System.Data.Linq.EntitySet<Part_AutoDelivery>(new Action<Part_AutoDelivery>(this.attach_Part_AutoDeliveries), new Action<Part_AutoDelivery>(this.detach_Part_AutoDeliveries));
            this._Part_Features = new global::System.Data.Linq.EntitySet<Part_Feature>(new Action<Part_Feature>(this.attach_Part_Features), new Action<Part_Feature>(this.detach_Part_Features));
            this._Part_Dim_Feats = new global::System.Data.Linq.EntitySet<Part_Dim_Feat>(new Action<Part_Dim_Feat>(this.attach_Part_Dim_Feats), new Action<Part_Dim_Feat>(this.detach_Part_Dim_Feats));
            this._Part_Trace_Names = new global::System.Data.Linq.EntitySet<Part_Trace_Name>(new Action<Part_Trace_Name>(this.attach_Part_Trace_Names), new Action<Part_Trace_Name>(this.detach_Part_Trace_Names));
            this._Part_Alignments = new global::System.Data.Linq.EntitySet<Part_Alignment>(new Action<Part_Alignment>(this.attach_Part_Alignments), new Action<Part_Alignment>(this.detach_Part_Alignments));
            // Starts empty, with no loaded or assigned value, a state the Part_Ext setter checks.
            this._Part_Ext = default(global::System.Data.Linq.EntityRef<Part_Ext>);
            this._Transaction_Lots = new global::System.Data.Linq.EntitySet<Transaction_Lot>(new Action<Transaction_Lot>(this.attach_Transaction_Lots), new Action<Transaction_Lot>(this.detach_Transaction_Lots));
            this._Transactions = new global::System.Data.Linq.EntitySet<Transaction>(new Action<Transaction>(this.attach_Transactions), new Action<Transaction>(this.detach_Transactions));
            // Runs last, after every collection exists.
            OnCreated();
        }

        /// <summary>
        /// Identity primary key. The database generates it, and AutoSync.OnInsert copies it back
        /// into this property after insert, which fires OnSIDChanged.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_SID", AutoSync = global::System.Data.Linq.Mapping.AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int SID
        {
            get
            {
                return this._SID;
            }
            set
            {
                // Setters notify only on a real change: PropertyChanging before the write so
                // tracking can capture the old state, and PropertyChanged after it.
                if ((this._SID != value))
                {
                    this.SendPropertyChanging();
                    this._SID = value;
                    this.SendPropertyChanged("SID");
                    this.OnSIDChanged();
                }
            }
        }

        /// <summary>
        /// The column holds up to 80 characters; changing the name also refreshes DisplayName
        /// through OnPart_NameChanged.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Part_Name", DbType = "NVarChar(80)")]
        public string Part_Name
        {
            get
            {
                return this._Part_Name;
            }
            set
            {
                if ((this._Part_Name != value))
                {
                    this.SendPropertyChanging();
                    this._Part_Name = value;
                    this.SendPropertyChanged("Part_Name");
                    this.OnPart_NameChanged();
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Description", DbType = "NVarChar(80)")]
        public string Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                if ((this._Description != value))
                {
                    this.SendPropertyChanging();
                    this._Description = value;
                    this.SendPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Soft-delete flag; SetAlias ignores parts where it is true.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Part_Deleted", DbType = "Bit NOT NULL")]
        public bool Part_Deleted
        {
            get
            {
                return this._Part_Deleted;
            }
            set
            {
                if ((this._Part_Deleted != value))
                {
                    this.SendPropertyChanging();
                    this._Part_Deleted = value;
                    this.SendPropertyChanged("Part_Deleted");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Part_UID", DbType = "NVarChar(80)")]
        public string Part_UID
        {
            get
            {
                return this._Part_UID;
            }
            set
            {
                if ((this._Part_UID != value))
                {
                    this.SendPropertyChanging();
                    this._Part_UID = value;
                    this.SendPropertyChanged("Part_UID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_SerialNumber", DbType = "NVarChar(80)")]
        public string SerialNumber
        {
            get
            {
                return this._SerialNumber;
            }
            set
            {
                if ((this._SerialNumber != value))
                {
                    this.SendPropertyChanging();
                    this._SerialNumber = value;
                    this.SendPropertyChanged("SerialNumber");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_RevisionNumber", DbType = "NVarChar(80)")]
        public string RevisionNumber
        {
            get
            {
                return this._RevisionNumber;
            }
            set
            {
                if ((this._RevisionNumber != value))
                {
                    this.SendPropertyChanging();
                    this._RevisionNumber = value;
                    this.SendPropertyChanged("RevisionNumber");
                }
            }
        }

        /// <summary>
        /// Nullable column. The lifted != treats null to null as no change, while null to 5 counts
        /// as a change.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_GaugeMeasurementSampleSize", DbType = "Int")]
        public System.Nullable<int> GaugeMeasurementSampleSize
        {
            get
            {
                return this._GaugeMeasurementSampleSize;
            }
            set
            {
                if ((this._GaugeMeasurementSampleSize != value))
                {
                    this.SendPropertyChanging();
                    this._GaugeMeasurementSampleSize = value;
                    this.SendPropertyChanged("GaugeMeasurementSampleSize");
                }
            }
        }

        /// <summary>
        /// Association setters replace the contents through Assign, so the field keeps its
        /// EntitySet and callbacks instead of being swapped for the passed collection.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Category_Part", Storage = "_Category_Parts", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<Category_Part> Category_Parts
        {
            get
            {
                return this._Category_Parts;
            }
            set
            {
                this._Category_Parts.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Trace_Value", Storage = "_Trace_Values", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<Trace_Value> Trace_Values
        {
            get
            {
                return this._Trace_Values;
            }
            set
            {
                this._Trace_Values.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_VariableSet", Storage = "_VariableSets", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<VariableSet> VariableSets
        {
            get
            {
                return this._VariableSets;
            }
            set
            {
                this._VariableSets.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Part_WebReportGroup", Storage = "_Part_WebReportGroups", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<Part_WebReportGroup> Part_WebReportGroups
        {
            get
            {
                return this._Part_WebReportGroups;
            }
            set
            {
                this._Part_WebReportGroups.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Part_WebReport", Storage = "_Part_WebReports", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<Part_WebReport> Part_WebReports
        {
            get
            {
                return this._Part_WebReports;
            }
            set
            {
                this._Part_WebReports.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Part_Macro_ExtraPart", Storage = "_Part_Macro_ExtraParts", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<Part_Macro_ExtraPart> Part_Macro_ExtraParts
        {
            get
            {
                return this._Part_Macro_ExtraParts;
            }
            set
            {
                this._Part_Macro_ExtraParts.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Part_Macro", Storage = "_Part_Macros", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<Part_Macro> Part_Macros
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

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Part_AutoDelivery", Storage = "_Part_AutoDeliveries", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<Part_AutoDelivery> Part_AutoDeliveries
        {
            get
            {
                return this._Part_AutoDeliveries;
            }
            set
            {
                this._Part_AutoDeliveries.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Part_Feature", Storage = "_Part_Features", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<Part_Feature> Part_Features
        {
            get
            {
                return this._Part_Features;
            }
            set
            {
                this._Part_Features.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Part_Dim_Feat", Storage = "_Part_Dim_Feats", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<Part_Dim_Feat> Part_Dim_Feats
        {
            get
            {
                return this._Part_Dim_Feats;
            }
            set
            {
                this._Part_Dim_Feats.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Part_Trace_Name", Storage = "_Part_Trace_Names", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<Part_Trace_Name> Part_Trace_Names
        {
            get
            {
                return this._Part_Trace_Names;
            }
            set
            {
                this._Part_Trace_Names.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Part_Alignment", Storage = "_Part_Alignments", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<Part_Alignment> Part_Alignments
        {
            get
            {
                return this._Part_Alignments;
            }
            set
            {
                this._Part_Alignments.Assign(value);
            }
        }

        /// <summary>
        /// One-to-one link in which the Part_Ext row holds the key (OtherKey Part_SID, IsForeignKey
        /// false), so this table stores no foreign key column for it.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Part_Ext", Storage = "_Part_Ext", ThisKey = "SID", OtherKey = "Part_SID", IsUnique = true, IsForeignKey = false)]
        public Part_Ext Part_Ext
        {
            get
            {
                return this._Part_Ext.Entity;
            }
            set
            {
                Part_Ext previousValue = this._Part_Ext.Entity;
                // Runs when the value changes, and also on the first assignment of an equal value,
                // because HasLoadedOrAssignedValue stays false until something is loaded or
                // assigned.
                if (((previousValue != value)
                            || (this._Part_Ext.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    // Unlink the old row on both sides before linking the new one.
                    if ((previousValue != null))
                    {
                        this._Part_Ext.Entity = null;
                        previousValue.Part = null;
                    }
                    this._Part_Ext.Entity = value;
                    if ((value != null))
                    {
                        // Point the new row back at this part so both ends agree.
                        value.Part = this;
                    }
                    this.SendPropertyChanged("Part_Ext");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Transaction_Lot", Storage = "_Transaction_Lots", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<Transaction_Lot> Transaction_Lots
        {
            get
            {
                return this._Transaction_Lots;
            }
            set
            {
                this._Transaction_Lots.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Part_Transaction", Storage = "_Transactions", ThisKey = "SID", OtherKey = "Part_SID")]
        public global::System.Data.Linq.EntitySet<Transaction> Transactions
        {
            get
            {
                return this._Transactions;
            }
            set
            {
                this._Transactions.Assign(value);
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sends the shared empty-name args; with no subscribers, nothing happens.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Creates new args for each call with the given name, including computed names such as
        /// DisplayName or ThumbImage.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Item added to Category_Parts: tracking is warned before the change, then the child is
        /// pointed at this part.
        /// </summary>
        private void attach_Category_Parts(Category_Part entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        /// <summary>
        /// Item removed: tracking is warned, then the child's Part is cleared. The callbacks below
        /// repeat this attach and detach pair for each association.
        /// </summary>
        private void detach_Category_Parts(Category_Part entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        private void attach_Trace_Values(Trace_Value entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        private void detach_Trace_Values(Trace_Value entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        /// <summary>
        /// Adding a VariableSet here changes what VariableSets_Observable and
        /// VariableSets_ObservableExtra wrap, since both read this same EntitySet.
        /// </summary>
        private void attach_VariableSets(VariableSet entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        private void detach_VariableSets(VariableSet entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        private void attach_Part_WebReportGroups(Part_WebReportGroup entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        private void detach_Part_WebReportGroups(Part_WebReportGroup entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        private void attach_Part_WebReports(Part_WebReport entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        private void detach_Part_WebReports(Part_WebReport entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        private void attach_Part_Macro_ExtraParts(Part_Macro_ExtraPart entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        private void detach_Part_Macro_ExtraParts(Part_Macro_ExtraPart entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        private void attach_Part_Macros(Part_Macro entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        private void detach_Part_Macros(Part_Macro entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        private void attach_Part_AutoDeliveries(Part_AutoDelivery entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        private void detach_Part_AutoDeliveries(Part_AutoDelivery entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        private void attach_Part_Features(Part_Feature entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        private void detach_Part_Features(Part_Feature entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        /// <summary>
        /// Part_Dim_Feats feeds AvailableDatasourceTypes, and through Part_Dim_Feat.Part_SID it
        /// also feeds the Variables query.
        /// </summary>
        private void attach_Part_Dim_Feats(Part_Dim_Feat entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        private void detach_Part_Dim_Feats(Part_Dim_Feat entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        /// <summary>
        /// Part_Trace_Names is what AllTraceNames lists when this part is the context's
        /// SelectedPart.
        /// </summary>
        private void attach_Part_Trace_Names(Part_Trace_Name entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        private void detach_Part_Trace_Names(Part_Trace_Name entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        private void attach_Part_Alignments(Part_Alignment entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        private void detach_Part_Alignments(Part_Alignment entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        private void attach_Transaction_Lots(Transaction_Lot entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        private void detach_Transaction_Lots(Transaction_Lot entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        private void attach_Transactions(Transaction entity)
        {
            this.SendPropertyChanging();
            entity.Part = this;
        }

        private void detach_Transactions(Transaction entity)
        {
            this.SendPropertyChanging();
            entity.Part = null;
        }

        #endregion
    }
}
