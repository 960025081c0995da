/*
 * Wraps one row of the dbo.Variable table as a LINQ to SQL entity and adds naming, tolerance,
 * SPC-limit, colour and 3D-geometry logic on top of it. Nominals and tolerances live in child
 * Variable_Nominal rows and control limits in Variable_Statistic rows. The wrapper properties find
 * or create those rows, so even reading them can queue inserts on the data context. Static state
 * is shared by every instance: the datasource mode, the registry-backed temporary tolerances and
 * the object-type image map. That state changes which names, limits and images each variable
 * reports.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Text;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Data.Linq.SqlClient;
using System.Collections;
using System.Windows.Media;
using System.Xml.Linq;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media.Media3D.Converters;

namespace DBHandler
{
    /// <summary>
    /// LINQ to SQL maps this class to dbo.Variable through the Column and Association attributes in
    /// the Database Mapping region. INotifyPropertyChanging lets the context's change tracker see
    /// an edit before it happens. IWeakEventListener receives tolerance colour changes without the
    /// colour source holding a strong reference to each variable.
    /// </summary>
    [Table(Name = "dbo.Variable")]
    public class Variable : ISelectable, IWeakEventListener, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {

        # region Fields
        private bool _isSelected;
        private int _svwLastStatus;
        private int _svwAllStatus;
        private int _generalAllStatus;
        /// <summary>
        /// Static, so all variables share one datasource mode. Changing it switches ToString and
        /// the naming properties for every instance at once. The mode starts as FeatureWithParts.
        /// </summary>
        private static DatasourceTypes _currentDatasourceType = DatasourceTypes.FeatureWithParts;
        /// <summary>
        /// Cached path for DimensionTypeImageSource. It is computed on the first read while null or
        /// empty and is kept after that.
        /// </summary>
        private string _dimensionTypeImageSource = String.Empty;
        /// <summary>
        /// Cached path for FeatureTypeImageSource. It is filled on the first read and is not
        /// recomputed if the linked feature changes later.
        /// </summary>
        private string _featureTypeImageSource;
        /// <summary>
        /// Map from object-type value to image path, shared by all variables. It stays null until
        /// PcdMisObjectTypeMapImageSource first runs.
        /// </summary>
        private static Dictionary<int, string> _pcdMisObjectTypeMapImageSource = null;
        // charting will use these index to get which one where to show in chart
        private ObservableCollection<int> _pageIndexChartList = new ObservableCollection<int>();

        // cad will use these index to get which one where to show in cad
        private ObservableCollection<int> _pageIndexCadList = new ObservableCollection<int>();
        private bool _bVisible = true;
        // The WPF values are kept as object, so that a Variable loads where WPF is not present.
        private object _backGround;
        /// <summary>
        /// Held as object for the same reason as _backGround. FeatureDevColor casts it back to
        /// Brush on read.
        /// </summary>
        private object _featureDevColor;
        /// <summary>
        /// Cached data context. The DB property fills it from DataPageDataContext.Current on first
        /// use and keeps that instance, so a later switch of the current context is not seen by
        /// this variable.
        /// </summary>
        private DataPageDataContext _DB;
        private int _hit_number;
        private double _TValue;
        private Variable _parentVar;
        private AxisMaxMinValue _xMaxMinValue;
        private AxisMaxMinValue _yMaxMinValue;
        private AxisMaxMinValue _zMaxMinValue;
        private AxisMaxMinValue _tMaxMinValue;
        private List<double> _hitTValues;

        private MaxMinPointMode _maxMinPt = MaxMinPointMode.None;
        /// <summary>
        /// The three geometry fields stay null until assigned. The MeasuredPt, TheoreticalPt and
        /// TheoreticalVector properties then return a zero point or zero vector instead of failing
        /// the unboxing cast.
        /// </summary>
        private object _measuredPt;
        private object _theoreticalPt;
        private object _theoreticalVector;

        /// <summary>
        /// Registry-backed settings shared by every Variable. UpperTolerance and LowerTolerance
        /// return the temporary value in place of the stored one only when the UseTempTolerance
        /// master switch and the matching side switch are both on.
        /// </summary>
        private static RegistryValue<bool> _regUseTempLowerTolerance = new RegistryValue<bool>(CalculationsRegisterRoot.Current, "UseTempLowerTolerance", false);
        private static RegistryValue<bool> _regUseTempUpperTolerance = new RegistryValue<bool>(CalculationsRegisterRoot.Current, "UseTempUpperTolerance", false);
        private static RegistryValue<double> _regTempLowerTolerance = new RegistryValue<double>(CalculationsRegisterRoot.Current, "TempLowerTolerance", 0);
        private static RegistryValue<double> _regTempUpperTolerance = new RegistryValue<double>(CalculationsRegisterRoot.Current, "TempUpperTolerance", 0);
        /// <summary>
        /// Master switch for the temporary tolerances. With it off, neither side switch has any
        /// effect.
        /// </summary>
        private static RegistryValue<bool> _regUseTempTolerance = new RegistryValue<bool>(CalculationsRegisterRoot.Current, "UseTempTolerance", false);

        /// <summary>
        /// Holds the last value computed by the LeaderLineEndPoint3D getter. SetLeaderLineEndPoint
        /// uses it to seed a missing feature point.
        /// </summary>
        private object _leaderLineEndPoint3D;
        private string _alignmentName;

        # endregion

        #region Private Methods
        /// <summary>
        /// Acts only on VariableToleranceColorChangeEventManager events, by dropping the cached
        /// background. Events from any other manager are ignored but still reported as handled.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(VariableToleranceColorChangeEventManager))
            {
                ToleranceColorZones_PropertyChanged(sender, (System.ComponentModel.PropertyChangedEventArgs)e);
            }
            return true;

        }

        /// <summary>
        /// Empty hook that the SID setter calls after raising its change notifications.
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
        /// <summary>
        /// Empty hook called at the end of the constructor.
        /// </summary>
        private void OnCreated()
        {
        }

        /// <summary>
        /// The static CurrentDatasourceType picks which name is shown, so the same variable prints
        /// differently when the mode changes. For feature A and variable X, FeatureWithParts gives
        /// "A.X" and PartFeature gives "A". Any mode not listed falls back to Variable_Name.
        /// </summary>
        public override string ToString()
        {
            if (CurrentDatasourceType == DatasourceTypes.FeatureWithParts)
            {
                return String.Format("{0}", Feature_Variable_Name);
            }
            else if (CurrentDatasourceType == DatasourceTypes.DimensionWithParts)
            {
                return String.Format("{0}", Dimension_Variable_Name);
            }
            else if (CurrentDatasourceType == DatasourceTypes.PartFeature)
            {
                return String.Format("{0}", Feature_Name);
            }
            else if (CurrentDatasourceType == DatasourceTypes.PartDimension)
            {
                return String.Format("{0}", Dimemsion_Name);
            }
            else
            {
                return String.Format("{0}", Variable_Name);
            }
        }
        #endregion

        #region Public Properties and Methods

        #region Variable Annotation
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    this.SendPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// The status properties raise their change notification only when the value really
        /// differs. CalVarBackground writes GeneralAllStatus and reads SVWAllStatus to choose the
        /// brush.
        /// </summary>
        public int SVWLastStatus
        {
            get { return _svwLastStatus; }
            set
            {
                if (_svwLastStatus != value)
                {
                    _svwLastStatus = value;
                    SendPropertyChanged("SVWLastStatus");
                }
            }
        }
        public int SVWAllStatus
        {
            get { return _svwAllStatus; }
            set
            {
                if (_svwAllStatus != value)
                {
                    _svwAllStatus = value;
                    SendPropertyChanged("SVWAllStatus");
                }
            }
        }
        public int GeneralAllStatus
        {
            get { return _generalAllStatus; }
            set
            {
                if (_generalAllStatus != value)
                {
                    _generalAllStatus = value;
                    SendPropertyChanged("GeneralAllStatus");
                }
            }
        }
        #endregion

        #region Basic Data
        public string Feature_Name
        {
            get
            {
                if (Part_Dim_Feat == null)
                    return null;

                return Part_Dim_Feat.Feature_Name;
            }
        }

        /// <summary>
        /// Unlike Feature_Name, this returns an empty string rather than null when there is no
        /// Part_Dim_Feat. A second feature name is appended after " To ", so features A and B give
        /// "A To B".
        /// </summary>
        public string Feature_Name_Full
        {
            get
            {
                string featureName = string.Empty;
                if (Part_Dim_Feat != null)
                {
                    featureName = Part_Dim_Feat.Feature_Name;
                    if (Part_Dim_Feat.Feature_Name2 != null)
                    {
                        featureName += " To " + Part_Dim_Feat.Feature_Name2;
                    }
                }
                return featureName;
            }
        }

        /// <summary>
        /// Null when the variable has no Part_Dim_Feat. The Dim_Feature_* properties test this
        /// value for emptiness to decide whether a dimension name exists.
        /// </summary>
        public string Dimemsion_Name
        {
            get
            {
                if (Part_Dim_Feat == null)
                {
                    return null;
                }

                return Part_Dim_Feat.Dimension_Name;
            }
        }

        /// <summary>
        /// Joins the dimension name and both feature names into one label. Dimension D1 with
        /// features A and B gives "D1 - A To B", and with only A gives "D1 - A". The result is an
        /// empty string when there is no Part_Dim_Feat.
        /// </summary>
        public string Dimemsion_Name_Full
        {
            get
            {
                string dimName = string.Empty;
                if (Part_Dim_Feat != null)
                {
                    dimName = Part_Dim_Feat.Dimension_Name;
                    if (Part_Dim_Feat.Feature_Name != null)
                    {
                        dimName += " - " + Part_Dim_Feat.Feature_Name;
                    }
                    if (Part_Dim_Feat.Feature_Name2 != null)
                    {
                        dimName += " To " + Part_Dim_Feat.Feature_Name2;
                    }
                }
                return dimName;
            }
        }

        /// <summary>
        /// Decodes the gauge-hand image bytes through DBImage on every read; nothing is cached
        /// here.
        /// </summary>
        public System.Windows.Media.ImageSource DimensionImageSource
        {
            get
            {
                return DBImage.BinaryToImageSource(DimensionImageForGaugeHand);
            }
        }

        /// <summary>
        /// Image files are deduplicated by the MD5 of their content. A File already stored with the
        /// same hash is reused; otherwise a new File is built from the path and queued. The change
        /// goes through the current context with a log line naming the variable. The three image
        /// properties are then announced so bindings reload. Returns true whenever it completes.
        /// </summary>
        public bool ChangeDimensionImageForGaugeHand(string fileName)
        {
            DataPageDataContext db = DataPageDataContext.Current;
            string md5 = DPMD5.ConvertByteArrayToString(DPMD5.GetMD5HashFromFile(fileName));
            File f = db.GetFile(md5);
            if (f != null)
            {
                // The reused record is initialized before it is attached; a new record is filled
                // by InitializeFromFile instead.
                f.Initialize();
                this.File = f;
            }
            else
            {
                File file = new File();
                file.InitializeFromFile(fileName);
                db.Files.InsertOnSubmit(file);
                this.File = file;
            }
            db.SubmitChangesAndAddLog(string.Format("Change Dimension Image for DataGaugePlus : {0}", Variable_Name));
            SendPropertyChanged("DimensionImageForGaugeHand");
            SendPropertyChanged("DimensionImageFileForGaugeHand");
            SendPropertyChanged("DimensionImageSource");
            return true;
        }

        /// <summary>
        /// Null when no file is linked. Otherwise the File is initialized and its unzipped content
        /// is returned.
        /// </summary>
        public Binary DimensionImageForGaugeHand
        {
            get
            {
                if (DimensionImageFileForGaugeHand == null)
                    return null;
                DimensionImageFileForGaugeHand.Initialize();
                return DimensionImageFileForGaugeHand.UnzippedFileContent;
            }
        }

        public File DimensionImageFileForGaugeHand
        {
            get
            {
                if (File == null)
                {
                    return null;
                }
                return File;
            }
        }

        public static DatasourceTypes CurrentDatasourceType
        {
            get { return _currentDatasourceType; }
            set { _currentDatasourceType = value; }
        } // to mark current data getting method(feature or dimension, or part)

        /// <summary>
        /// Returns "Dimension" for both dimension modes and "Feature" for every other mode.
        /// </summary>
        public static string FeatureOrDimensionName
        {
            get
            {
                string source = "Feature";
                if ((CurrentDatasourceType == DatasourceTypes.DimensionWithParts)
                    || (CurrentDatasourceType == DatasourceTypes.PartDimension))
                {
                    source = "Dimension";
                }
                return source;
            }
        }

        /// <summary>
        /// Built once and then cached for the life of the process. If the XML file is missing from
        /// the application directory, one is first written with an element per PcdMisObjectTypes
        /// member, each holding the integer value and a default path
        /// Images\PcdmisCommands\&lt;member&gt;.png. The file is always read back afterwards, so
        /// entries in an existing file take precedence over these defaults. Later edits to the file
        /// are not picked up once the map is built.
        /// </summary>
        public static Dictionary<int, string> PcdMisObjectTypeMapImageSource
        {
            get
            {
                if (_pcdMisObjectTypeMapImageSource == null)
                {
                    _pcdMisObjectTypeMapImageSource = new Dictionary<int, string>();
                    string filepath = DPApplication.CurrentDirectory + "\\PcdMisObjectTypeMapImageSource.xml";
                    if (!System.IO.File.Exists(filepath))
                    {
                        XDocument doc0 = new XDocument();
                        XElement newDoc0 = new XElement("PcdMisObjectTypeMapImageSource");
                        foreach (PcdMisObjectTypes t in Enum.GetValues(typeof(PcdMisObjectTypes)).Cast<PcdMisObjectTypes>())
                        {
                            XElement value = new XElement(t.ToString());
                            value.SetAttributeValue("Value", ((int)t).ToString()); //int
                            value.SetAttributeValue("ImageSource", @"Images\PcdmisCommands\" + t.ToString() + ".png");
                            newDoc0.Add(value);
                        }
                        doc0.Add(newDoc0);
                        doc0.Save(filepath);
                    }

                    XDocument doc = XDocument.Load(filepath);
                    XElement rootNode = doc.Root;
                    if (rootNode != null)
                    {
                        foreach (XElement node in rootNode.Elements())
                        {
                            // Elements lacking either attribute are skipped, and so are values
                            // that do not parse as integers.
                            if (node.Attribute("ImageSource") == null || node.Attribute("Value") == null)
                                continue;
                            try
                            {
                                Int32 value = 0;
                                if (Int32.TryParse(node.Attribute("Value").Value, out value))//int
                                {
                                    string imageSource = node.Attribute("ImageSource").Value;
                                    // Entries are filtered by image path, so a later value that
                                    // points at a path already in the map is dropped. A repeated
                                    // value with a new path makes Add throw, and the catch passes
                                    // that exception to ExceptionHandler.
                                    if (!_pcdMisObjectTypeMapImageSource.ContainsValue(imageSource))
                                    {
                                        _pcdMisObjectTypeMapImageSource.Add(value, imageSource); // Value-ImageSourcePath
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                ExceptionHandler.ThrowException(e);
                            }
                        }
                    }

                }
                return _pcdMisObjectTypeMapImageSource;
            }
        }

        /// <summary>
        /// Walks Part_Dim_Feat, Part_Dim_Feat_Ext, Part_Feature and Feature_Type in turn; any
        /// missing link gives DEFAULT.png under the application directory. If the map has no entry
        /// for the type, FirstOrDefault returns a pair with a null Value, so the path ends at the
        /// directory plus a backslash. The result is cached for the life of the object.
        /// </summary>
        public string FeatureTypeImageSource
        {
            get
            {
                if (string.IsNullOrEmpty(_featureTypeImageSource))
                {
                    int? objType = (Part_Dim_Feat != null && Part_Dim_Feat.Part_Dim_Feat_Ext != null && Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature != null && Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Feature_Type != null)
                                     ? Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Feature_Type
                                     : (int?)null; ;
                    if (objType != null)
                    {
                        _featureTypeImageSource = $"{DPApplication.CurrentDirectory}\\{PcdMisObjectTypeMapImageSource.FirstOrDefault(p => p.Key == objType).Value}";
                    }
                    else
                    {
                        _featureTypeImageSource =
                            DPApplication.CurrentDirectory + @"\Images\PcdmisCommands\DEFAULT.png";
                    }
                }
                return _featureTypeImageSource;
            }
        }

        /// <summary>
        /// Converts the part feature's type number to its PcdMisObjectTypes member name. A number
        /// with no matching member gives null, and so does any missing link in the chain.
        /// </summary>
        public string FeatureTypeInfo
        {
            get
            {
                try
                {
                    var objType = Part_Dim_Feat != null && Part_Dim_Feat.Part_Dim_Feat_Ext != null && Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature != null && Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Feature_Type != null
                                     ? Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Feature_Type
                                     : (int?)null;
                    return objType != null ? Enum.GetName(typeof(PcdMisObjectTypes), objType) : null;
                }
                catch (Exception e)
                {
                    ExceptionHandler.ThrowException(e);
                    return null;
                }

            }
        }

        /// <summary>
        /// Same scheme as FeatureTypeImageSource, but it reads Feature_Type directly from
        /// Part_Dim_Feat rather than from the linked Part_Feature.
        /// </summary>
        public string DimensionTypeImageSource
        {
            get
            {
                if (string.IsNullOrEmpty(_dimensionTypeImageSource))
                {

                    int? objType = Part_Dim_Feat != null ? Part_Dim_Feat.Feature_Type : (int?)null;
                    if (objType != null)
                    {
                        _dimensionTypeImageSource = $"{DPApplication.CurrentDirectory}\\{PcdMisObjectTypeMapImageSource.FirstOrDefault(p => p.Key == objType).Value}";
                    }
                    else
                    {
                        _dimensionTypeImageSource = DPApplication.CurrentDirectory + @"\Images\PcdmisCommands\DEFAULT.png";
                    }
                }
                return _dimensionTypeImageSource;
            }
        }

        /// <summary>
        /// Names the Part_Dim_Feat's own Feature_Type. The result is null when that type is absent
        /// or is not a PcdMisObjectTypes member.
        /// </summary>
        public string DimensionTypeInfo
        {
            get
            {
                try
                {
                    var objType = Part_Dim_Feat != null ? Part_Dim_Feat.Feature_Type : (int?)null;
                    return objType != null ? Enum.GetName(typeof(PcdMisObjectTypes), objType) : null;
                }
                catch (Exception e)
                {
                    ExceptionHandler.ThrowException(e);
                    return null;
                }

            }
        }

        /// <summary>
        /// Plain concatenation, so a null feature name leaves a leading dot. With no Part_Dim_Feat
        /// and variable X the result is ".X".
        /// </summary>
        public string Feature_Variable_Name
        {
            get
            {
                return Feature_Name + "." + Variable_Name;
            }
        }

        public string Feature_Variable_Name_Full
        {
            get
            {
                return Feature_Name_Full + "." + Variable_Name;
            }
        }

        public string Dimension_Variable_Name
        {
            get
            {
                return Dimemsion_Name + "." + Variable_Name;
            }
        }

        public string Dimension_Variable_Name_Full
        {
            get
            {
                return Dimemsion_Name_Full + "." + Variable_Name;
            }
        }

        /// <summary>
        /// Prefixes the part name, and the static mode picks the dimension or feature segment. Part
        /// P, dimension D1 and variable X in PartDimension mode give "P.D1.X". Part_Dim_Feat and
        /// its Part must be set, otherwise the access throws. DeleteVariable and CreateVariable use
        /// this string in their log lines.
        /// </summary>
        public string Part_Feature_Variable_Name
        {
            get
            {
                if ((CurrentDatasourceType == DatasourceTypes.DimensionWithParts)
                    || (CurrentDatasourceType == DatasourceTypes.PartDimension))
                {
                    return Part_Dim_Feat.Part.Part_Name + "." + Dimemsion_Name + "." + Variable_Name;
                }
                else
                    return Part_Dim_Feat.Part.Part_Name + "." + Feature_Name + "." + Variable_Name;
            }
        }

        /// <summary>
        /// Get Dimemsion_Name or Feature_Name depend upon current datasource
        /// </summary>
        public string Dim_Feature_Variable_Name
        {
            // The dimension form is used only when the dimension name is non-empty and the mode is
            // a dimension mode. Otherwise the feature form is returned, even in a dimension mode
            // if no dimension name exists.
            get
            {
                if (!String.IsNullOrEmpty(Dimemsion_Name))
                {
                    if ((CurrentDatasourceType == DatasourceTypes.DimensionWithParts)
                    || (CurrentDatasourceType == DatasourceTypes.PartDimension))
                    {
                        return Dimension_Variable_Name;
                    }
                }
                return Feature_Variable_Name;
            }
        }

        /// <summary>
        /// Get Dimemsion_Name or Feature_Name depend upon current datasource
        /// </summary>
        public string Dim_Feature_Variable_Name_Full
        {
            get
            {
                if (!String.IsNullOrEmpty(Dimemsion_Name))
                {
                    if ((CurrentDatasourceType == DatasourceTypes.DimensionWithParts)
                        || (CurrentDatasourceType == DatasourceTypes.PartDimension))
                    {
                        return Dimension_Variable_Name_Full;
                    }
                }
                return Feature_Variable_Name_Full;
            }
        }

        /// <summary>
        /// Get Dimemsion_Name or Feature_Name depend upon current datasource
        /// </summary>
        public string Dim_Feature_Name
        {
            // Differs from the two properties above: only PartDimension mode returns the dimension
            // name, while DimensionWithParts returns the feature name.
            get
            {
                if ((!String.IsNullOrEmpty(Dimemsion_Name)) && (CurrentDatasourceType == DatasourceTypes.PartDimension))
                {
                    return Dimemsion_Name;
                }
                return Feature_Name;
            }
        }

        /// <summary>
        /// Returns this instance; the setter discards whatever it is given.
        /// </summary>
        public Variable Self
        {
            get { return this; }
            set
            {
            }
        }
        #endregion

        public double sg
        {
            get;
            set;
        }

        public double s
        {
            get;
            set;
        }

        public double Cp
        {
            get;
            set;
        }

        public double Cpk
        {
            get;
            set;
        }

        /// <summary>
        /// Lets other code raise PropertyChanged for any property name on this variable.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            SendPropertyChanged(propertyName);
        }

        /// <summary>
        /// Removing the listener before adding it means repeated calls do not stack registrations
        /// with the weak event manager. No brush is assigned here, so the Background getter keeps
        /// returning null until CalVarBackground or the setter supplies one.
        /// </summary>
        private void InitializeVariableBackground()
        {
            if (ToleranceColorZones.Current != null)
            {
                VariableToleranceColorChangeEventManager.RemoveListener(ToleranceColorZones.Current, this);
                VariableToleranceColorChangeEventManager.AddListener(ToleranceColorZones.Current, this);
            }
        }

        /// <summary>
        /// Empty input gives a black brush and returns without raising a Background notification.
        /// Otherwise the mean value's deviation from nominal is mapped to a colour-zone index,
        /// which is stored in GeneralAllStatus. Count() walks the sequence once, and GetMeanValue
        /// then walks it again.
        /// </summary>
        public void CalVarBackground(IEnumerable<Transaction> transactions)
        {
            if (transactions.Count() == 0)
            {
                _backGround = System.Windows.Media.Brushes.Black;
                return;
            }
            double result = CalOutTol.GetMeanValue(this, transactions);
            // The ?? operator binds looser than the minus sign, so a null Nominal turns the whole
            // difference into 0. A mean of 10.15 with nominal 10 gives a deviation of 0.15, and
            // null tolerances enter the zone check as 0.
            GeneralAllStatus = CalOutTol.VerifyZoneIndex(result - Nominal ?? 0, UpperTolerance ?? 0, LowerTolerance ?? 0, ToleranceColorZones.Current.RegZoneNum.Value);
            if (ToleranceColorZones.Current.IsOnTolOpen)
            {
                // With the zones' IsOnTolOpen flag set, the brush follows SVWAllStatus, which this
                // method does not compute.
                _backGround = ToleranceColorZones.Current.ColorZonesObj.GetBrush(_svwAllStatus);
            }
            else
            {
                _backGround = ToleranceColorZones.Current.ColorZonesObj.GetBrush(_generalAllStatus);
            }
            this.SendPropertyChanged("Background");
        }

        /// <summary>
        /// Drops the cached brush and announces Background so bindings read it again; that read
        /// re-registers the listener.
        /// </summary>
        private void ToleranceColorZones_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this._backGround = null;
            this.SendPropertyChanged("Background");
        }

        /// <summary>
        /// Check Out of Tolerance at Positive Part
        /// </summary>
        /// <returns></returns>
        public bool IsOutTolPos()
        {
            // The positive out-of-tolerance state is read from the colour: the background must
            // match the colour of the last zone. With no zones or no brush the result is false. A
            // brush that is not a SolidColorBrush makes the cast throw.
            if (ToleranceColorZones.Current.ColorZonesObj.SubRegisters.Count == 0)
                return false;

            if (Background == null)
                return false;

            return ((SolidColorBrush)Background).Color == (ToleranceColorZones.Current.ColorZonesObj.SubRegisters.Last() as ColorZone).RegColor.Value;
        }

        /// <summary>
        /// Check out of Tolerance at Negative Part
        /// </summary>
        /// <returns></returns>
        public bool IsOutTolNeg()
        {
            // Mirror of IsOutTolPos for the negative side, compared against the first zone's
            // colour.
            if (ToleranceColorZones.Current.ColorZonesObj.SubRegisters.Count() == 0)
                return false;
            if (Background == null)
                return false;

            return ((SolidColorBrush)Background).Color == (ToleranceColorZones.Current.ColorZonesObj.SubRegisters.First() as ColorZone).RegColor.Value;
        }

        /// <summary>
        /// Exact, case-sensitive match against the name "COP".
        /// </summary>
        public bool IsCopCmd()
        {
            if (this.Variable_Name == "COP")
                return true;
            return false;
        }

        /// <summary>
        /// Returns the cached brush. A null cache only triggers listener registration, so the
        /// result stays null until a brush is computed or assigned.
        /// </summary>
        public Brush Background
        {
            get
            {
                if (_backGround == null)
                {
                    InitializeVariableBackground();
                }
                return (Brush)_backGround;
            }
            set { _backGround = value; }
        }

        public Brush FeatureDevColor
        {
            get { return (Brush)_featureDevColor; }
            set { _featureDevColor = value; }
        }

        /// <summary>
        /// The setter replaces the collection object itself, so any holder of the old instance
        /// stops seeing later changes.
        /// </summary>
        public ObservableCollection<int> PageIndexChartList
        {
            get { return _pageIndexChartList; }
            set { _pageIndexChartList = value; }
        }

        public ObservableCollection<int> PageIndexCadList
        {
            get { return _pageIndexCadList; }
            set { _pageIndexCadList = value; }
        }

        public DataPageDataContext DB
        {
            get
            {
                if (_DB == null)
                    _DB = DataPageDataContext.Current;

                return _DB;
            }
        }

        /// <summary>
        /// Get or Create a Variable_Nominal object
        /// </summary>
        public Variable_Nominal DefaultVariableNominal
        {
            // Getter with side effects. It prefers a nominal flagged IsDefault, otherwise promotes
            // the first nominal by setting its flag, otherwise creates a new one, links it to this
            // variable and queues it for insert. One way or another it always hands back a record.
            get
            {
                Variable_Nominal obj = Variable_Nominals.Where(p => p.IsDefault).FirstOrDefault();
                if (obj == null)
                {
                    obj = Variable_Nominals.FirstOrDefault();
                    if (obj == null)
                    {
                        obj = new Variable_Nominal();
                        obj.Variable = this;
                        DB.Variable_Nominals.InsertOnSubmit(obj);
                    }
                    obj.IsDefault = true;
                }
                return obj;
            }

        }

        /// <summary>
        /// Get or Create the original Variable_Nominal object (Name=NULL)
        /// </summary>
        public Variable_Nominal OriginalVariableNominal
        {
            // Looks for the nominal whose Name is null or empty. If none exists, a new one is
            // created, flagged IsDefault and queued for insert.
            get
            {
                Variable_Nominal obj = Variable_Nominals.Where(p => String.IsNullOrEmpty(p.Name)).FirstOrDefault();
                if (obj == null)
                {
                    obj = new Variable_Nominal();
                    obj.IsDefault = true;
                    obj.Variable = this;
                    DB.Variable_Nominals.InsertOnSubmit(obj);
                }
                return obj;
            }
        }

        /// <summary>
        /// Reads and writes go to the default nominal record, so reading Nominal can itself create
        /// that record.
        /// </summary>
        public double? Nominal
        {
            get { return DefaultVariableNominal == null ? null : DefaultVariableNominal.Nominal; }
            set
            {
                if (DefaultVariableNominal == null)
                {
                    Variable_Nominal obj = new Variable_Nominal();
                    obj.IsDefault = true;
                    Variable_Nominals.Add(obj);
                    DB.Variable_Nominals.InsertOnSubmit(obj);
                }
                DefaultVariableNominal.Nominal = value;
            }
        }

        /// <summary>
        /// The registry override replaces the stored value on read only; the setter still writes to
        /// the stored record. With UseTempTolerance and UseTempUpperTolerance on and
        /// TempUpperTolerance at 0.3, every variable reads 0.3 while its stored Upper_Tolerance
        /// keeps its own value.
        /// </summary>
        public double? UpperTolerance
        {
            get
            {
                double? value = null;
                if (UseTempUpperTolerance)
                {
                    value = RegTempUpperTolerance.Value;
                }
                else
                {
                    value = DefaultVariableNominal == null ? null : DefaultVariableNominal.Upper_Tolerance;
                }
                return value;
            }
            set
            {
                if (DefaultVariableNominal == null)
                {
                    Variable_Nominal obj = new Variable_Nominal();
                    obj.IsDefault = true;
                    Variable_Nominals.Add(obj);
                    DB.Variable_Nominals.InsertOnSubmit(obj);
                }
                DefaultVariableNominal.Upper_Tolerance = value;
            }
        }

        /// <summary>
        /// Same rule for the lower side, driven by UseTempLowerTolerance and TempLowerTolerance.
        /// </summary>
        public double? LowerTolerance
        {
            get
            {
                double? value = null;
                if (UseTempLowerTolerance)
                {
                    value = RegTempLowerTolerance.Value;
                }
                else
                {
                    value = DefaultVariableNominal == null ? null : DefaultVariableNominal.Lower_Tolerance;
                }
                return value;
            }
            set
            {
                if (DefaultVariableNominal == null)
                {
                    Variable_Nominal obj = new Variable_Nominal();
                    obj.IsDefault = true;
                    Variable_Nominals.Add(obj);
                    DB.Variable_Nominals.InsertOnSubmit(obj);
                }
                DefaultVariableNominal.Lower_Tolerance = value;
            }
        }

        /// <summary>
        /// The Original* values come from the unnamed nominal record and ignore the registry
        /// override. Reading or setting one can create that record.
        /// </summary>
        public double? OriginalNominal
        {
            get { return OriginalVariableNominal == null ? null : OriginalVariableNominal.Nominal; }
            set { OriginalVariableNominal.Nominal = value; }
        }

        public double? OriginalUpperTolerance
        {
            get { return OriginalVariableNominal == null ? null : OriginalVariableNominal.Upper_Tolerance; }
            set { OriginalVariableNominal.Upper_Tolerance = value; }
        }

        public double? OriginalLowerTolerance
        {
            get { return OriginalVariableNominal == null ? null : OriginalVariableNominal.Lower_Tolerance; }
            set { OriginalVariableNominal.Lower_Tolerance = value; }
        }

        /// <summary>
        /// For non-numeric value types, the type name is shown instead of a number. Numeric
        /// nominals are formatted by DPApplication.GetValueString. Assignments to this property are
        /// discarded.
        /// </summary>
        public string Display_Nominal
        {
            get
            {
                if (ValueTypeEx != VariableValueTypes.Numeric)
                    return ValueTypeEx.ToString();

                if (Nominal == null)
                    return String.Empty;


                return DPApplication.GetValueString(Nominal);
            }
            set
            {
            }
        }

        /// <summary>
        /// Tolerance displays are blank for non-numeric types and for missing values. This pair
        /// uses the effective tolerance, including any registry override.
        /// </summary>
        public string Display_LowerTolerance
        {
            get
            {

                if (ValueTypeEx != VariableValueTypes.Numeric)
                    return String.Empty;

                if (LowerTolerance == null)
                    return String.Empty;

                return DPApplication.GetValueString(LowerTolerance);
            }
            set
            {
            }
        }

        public string Display_UpperTolerance
        {
            get
            {

                if (ValueTypeEx != VariableValueTypes.Numeric)
                    return String.Empty;

                if (UpperTolerance == null)
                    return String.Empty;

                return DPApplication.GetValueString(UpperTolerance);
            }
            set
            {
            }
        }

        /// <summary>
        /// This pair reads the stored default record directly, so it shows the saved tolerance even
        /// while a registry override is active.
        /// </summary>
        public string Display_Lower_Tolerance
        {
            get
            {

                if (ValueTypeEx != VariableValueTypes.Numeric)
                    return String.Empty;

                if (DefaultVariableNominal.Lower_Tolerance == null)
                    return String.Empty;

                return DPApplication.GetValueString(DefaultVariableNominal.Lower_Tolerance);
            }
            set
            {
            }
        }

        public string Display_Upper_Tolerance
        {
            get
            {

                if (ValueTypeEx != VariableValueTypes.Numeric)
                    return String.Empty;

                if (DefaultVariableNominal.Upper_Tolerance == null)
                    return String.Empty;

                return DPApplication.GetValueString(DefaultVariableNominal.Upper_Tolerance);
            }
            set
            {

            }
        }

        /// <summary>
        /// When upper and lower do not cancel, both are shown: lower -0.1 and upper 0.2 give
        /// "-0.1/+0.2", in whatever number format GetValueString produces. When they sum to zero,
        /// as with -0.1 and 0.1, only the upper value is shown after "±".
        /// </summary>
        public string ToleranceString
        {
            get
            {
                string tolText = null;
                if ((UpperTolerance + LowerTolerance).IsNotZero())
                {
                    tolText = DPApplication.GetValueString(LowerTolerance) + "/+" + DPApplication.GetValueString(UpperTolerance);
                }
                else
                {
                    tolText = "±" + DPApplication.GetValueString(UpperTolerance);
                }
                return tolText;
            }
        }

        /// <summary>
        /// Returns null only when both inputs are null; a single missing side counts as 0. Nominal
        /// 10 with a null upper tolerance gives 10, and a null nominal with upper tolerance 0.2
        /// gives 0.2.
        /// </summary>
        private double? Nullable_Add(double? v1, double? v2)
        {
            if (v1 == null && v2 == null)
            {
                return null;
            }

            return (v1 ?? 0) + (v2 ?? 0);
        }

        /// <summary>
        /// Get User Interpereted Upper Spec Limit (USL)
        /// </summary>
        public double? USL
        {
            // Nominal plus the effective upper tolerance, for example 10 + 0.2 = 10.2.
            get { return Nullable_Add(this.Nominal, this.UpperTolerance); }
        }

        /// <summary>
        /// Get User Interpereted Lower Spec Limit (LSL)
        /// </summary>
        public double? LSL
        {
            // Tolerances are added, so a negative lower tolerance puts the limit below nominal: 10
            // + (-0.1) = 9.9.
            get { return Nullable_Add(this.Nominal, this.LowerTolerance); }
        }

        /// <summary>
        /// The warning limits pass 0.5 as the percent argument to the GetUSL and GetLSL helpers,
        /// where the no-good checks in this class pass 1.
        /// </summary>
        public double? UWL
        {
            get { return this.Nominal.GetUSL(this.UpperTolerance, this.LowerTolerance, 0.5); }
        }

        public double? LWL
        {
            get { return this.Nominal.GetLSL(this.UpperTolerance, this.LowerTolerance, 0.5); }
        }

        /// <summary>
        /// The same 0.5 limits, computed from the original nominal record instead of the default
        /// one.
        /// </summary>
        public double? OriginalUWL
        {
            get { return this.OriginalNominal.GetUSL(this.OriginalUpperTolerance, this.OriginalLowerTolerance, 0.5); }
        }

        public double? OriginalLWL
        {
            get { return this.OriginalNominal.GetLSL(this.OriginalUpperTolerance, this.OriginalLowerTolerance, 0.5); }
        }

        /// <summary>
        /// Get User Interpereted Upper Spec Limit (USL)
        /// </summary>
        public double? OriginalUSL
        {
            get { return Nullable_Add(this.OriginalNominal, this.OriginalUpperTolerance); }
        }

        /// <summary>
        /// Get User Interpereted Lower Spec Limit (LSL)
        /// </summary>
        public double? OriginalLSL
        {
            get { return Nullable_Add(this.OriginalNominal, this.OriginalLowerTolerance); }
        }

        /// <summary>
        /// Typed ValueType field (Read/Write)
        /// </summary>
        public VariableValueTypes ValueTypeEx
        {
            // A null ValueType counts as Numeric. A stored number that is not a VariableValueTypes
            // member also falls back to Numeric.
            get
            {

                if (Enum.IsDefined(typeof(VariableValueTypes), ValueType ?? (int)VariableValueTypes.Numeric))
                {
                    return (VariableValueTypes)(ValueType ?? (int)VariableValueTypes.Numeric);
                }

                return VariableValueTypes.Numeric;
            }
            set
            {
                ValueType = (int)value;
            }
        }

        /// <summary>
        /// Typed InputType field (Read/Write)
        /// </summary>
        public ValueSourceTypes ValueSourceTypeEx
        {
            // Null or unknown stored values read as ValueSourceTypes.Both.
            get
            {
                if (ValueSourceType == null)
                {
                    return ValueSourceTypes.Both;
                }

                if (Enum.IsDefined(typeof(ValueSourceTypes), ValueSourceType.Value))
                {
                    return (ValueSourceTypes)ValueSourceType.Value;
                }

                return ValueSourceTypes.Both;
            }
            set
            {
                ValueSourceType = (int)value;
            }
        }

        /// <summary>
        /// Copies the limits first, then merges the measured data. For each source
        /// Transaction_Data, a row of this variable for the same Transaction is reused, otherwise a
        /// new row is made, and the source's value overwrites it. The DB parameter shadows the DB
        /// property, so a null argument means new rows get no insert queued, even though the
        /// property could supply a context.
        /// </summary>
        public void CloneFrom(Variable sourceVar, DataPageDataContext DB)
        {
            CloneBasicDataFrom(sourceVar);

            foreach (Transaction_Data transData in sourceVar.Transaction_Datas)
            {
                Transaction_Data dataNew = Transaction_Datas.Where(p => p.Transaction == transData.Transaction).FirstOrDefault();
                if (dataNew == null)
                {
                    dataNew = new Transaction_Data();
                    if (DB != null)
                        DB.Transaction_Datas.InsertOnSubmit(dataNew);
                }
                dataNew.Variable = this;
                dataNew.Data_Value = transData.Data_Value;
                dataNew.Transaction = transData.Transaction;
            }
        }

        /// <summary>
        /// Tolerances and nominal are copied through the effective getters, so an active registry
        /// override is written into this variable's stored record. Upper and lower go first, then
        /// nominal, and all three land on the default nominal record. The control limits pass
        /// through Variable_Statistic, which creates the unnamed statistic record on either object
        /// if it is missing.
        /// </summary>
        public void CloneBasicDataFrom(Variable sourceVar)
        {
            this.Description = sourceVar.Description;
            this.Variable_Type = sourceVar.Variable_Type;

            this.UpperTolerance = sourceVar.UpperTolerance;
            this.LowerTolerance = sourceVar.LowerTolerance;
            this.Nominal = sourceVar.Nominal;

            this.IXLCL = sourceVar.IXLCL;
            this.IXUCL = sourceVar.IXUCL;
            this.IRCL = sourceVar.IRCL;
            this.IRLCL = sourceVar.IRLCL;
            this.IRUCL = sourceVar.IRUCL;

            this.SXLCL = sourceVar.SXLCL;
            this.SXUCL = sourceVar.SXUCL;
            this.SRCL = sourceVar.SRCL;
            this.SRLCL = sourceVar.SRLCL;
            this.SRUCL = sourceVar.SRUCL;
        }

        #region To Data3DView XAML
        public bool IsVisible
        {
            get { return this._bVisible; }
            set { this._bVisible = value; }
        }

        public int Hit_Number
        {
            get { return this._hit_number; }
            set { this._hit_number = value; }
        }

        /// <summary>
        /// Unlike the other 3D-view fields, TValue raises a change notification on every set, even
        /// when the value is unchanged.
        /// </summary>
        public double TValue
        {
            get { return this._TValue; }
            set
            {
                this._TValue = value;
                this.SendPropertyChanged("TValue");
            }
        }

        public Variable ParentVar
        {
            get { return this._parentVar; }
            set { this._parentVar = value; }
        }

        public AxisMaxMinValue XMaxMinValue
        {
            get { return this._xMaxMinValue; }
            set { this._xMaxMinValue = value; }
        }

        public AxisMaxMinValue YMaxMinValue
        {
            get { return this._yMaxMinValue; }
            set { this._yMaxMinValue = value; }
        }

        public AxisMaxMinValue ZMaxMinValue
        {
            get { return this._zMaxMinValue; }
            set { this._zMaxMinValue = value; }
        }

        public AxisMaxMinValue TMaxMinValue
        {
            get { return this._tMaxMinValue; }
            set { this._tMaxMinValue = value; }
        }

        public List<double> HitTValues
        {
            get { return this._hitTValues; }
            set { _hitTValues = value; }
        }

        public MaxMinPointMode MaxMinPt { get { return this._maxMinPt; } set { this._maxMinPt = value; } }
        /// <summary>
        /// Stored as object. An unset field reads as the origin, or as the zero vector for
        /// TheoreticalVector, rather than failing.
        /// </summary>
        public System.Windows.Media.Media3D.Point3D MeasuredPt { get { return (System.Windows.Media.Media3D.Point3D)(this._measuredPt ?? new System.Windows.Media.Media3D.Point3D()); } set { this._measuredPt = value; } }
        public System.Windows.Media.Media3D.Point3D TheoreticalPt { get { return (System.Windows.Media.Media3D.Point3D)(this._theoreticalPt ?? new System.Windows.Media.Media3D.Point3D()); } set { this._theoreticalPt = value; } }
        public System.Windows.Media.Media3D.Vector3D TheoreticalVector { get { return (System.Windows.Media.Media3D.Vector3D)(this._theoreticalVector ?? new System.Windows.Media.Media3D.Vector3D()); } set { this._theoreticalVector = value; } }

        /// <summary>
        /// Tries three sources in order. First, the feature's stored point, optionally moved by the
        /// feature's alignment. Next, a point assembled from sibling variables named X, Y and Z
        /// under the same feature name. Finally, the origin.
        /// </summary>
        public System.Windows.Media.Media3D.Point3D GetFeaturePoint3D(bool bTransformPtByAlignment)
        {
            if (IsFeaturePointValid() == true)
            {
                Part_Alignment alignment = bTransformPtByAlignment ? GetFeatureAlignment() : null;
                return GetFeaturePointByAlignment(this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.GetFeaturePoint3D().Convert(), alignment);
            }
            else if (!string.IsNullOrEmpty(Feature_Name))
            {
                return GetFeaturePointByName(Feature_Name, true, bTransformPtByAlignment);
            }
            else
            {
                return new System.Windows.Media.Media3D.Point3D();
            }
        }

        /// <summary>
        /// A missing alignment or a missing transform leaves the point unchanged.
        /// </summary>
        private System.Windows.Media.Media3D.Point3D GetFeaturePointByAlignment(System.Windows.Media.Media3D.Point3D point, Part_Alignment alignment)
        {
            if (alignment != null && alignment.Transform != null)
            {
                return alignment.Transform.TransformPoint(point); //transform
            }
            return point;
        }

        /// <summary>
        /// Collects the part's variables whose feature name matches case-insensitively (or whose
        /// dimension name does, when bFeatureName is false). Each axis is filled from the nominal
        /// of a match named X, Y or Z, so A.X=1 and A.Y=2 with no A.Z give (1, 2, 0). A null
        /// nominal counts as 0, and a later duplicate axis overwrites an earlier one. The first
        /// non-null alignment found among the matches is used. Part_Dim_Feat and its Part must be
        /// set.
        /// </summary>
        public System.Windows.Media.Media3D.Point3D GetFeaturePointByName(string name, bool bFeatureName, bool bTransformPtByAlignment)
        {
            var collections = this.Part_Dim_Feat.Part.Variables.Where(p => string.Equals(p.Feature_Name, name, StringComparison.OrdinalIgnoreCase));
            // Replaces the feature query before anything enumerates it; the queries are deferred,
            // so only the dimension filter runs.
            if (!bFeatureName) collections = this.Part_Dim_Feat.Part.Variables.Where(p => string.Equals(p.Dimemsion_Name, name, StringComparison.OrdinalIgnoreCase));
            Part_Alignment alignment = null;
            System.Windows.Media.Media3D.Point3D point = new System.Windows.Media.Media3D.Point3D();
            foreach (var v in collections)
            {
                if (bTransformPtByAlignment && alignment == null)
                {
                    alignment = v.GetFeatureAlignment();
                }

                string variableName = v.Variable_Name;
                double value = v.Nominal ?? 0;
                switch (variableName)
                {
                    case "X": point.X = value; break;
                    case "Y": point.Y = value; break;
                    case "Z": point.Z = value; break;
                }
            }

            if (alignment != null && alignment.Transform != null)
            {
                point = alignment.Transform.TransformPoint(point); //transform
            }
            return point;

        }

        /// <summary>
        /// Returns the alignment linked through the feature extension, or null when any link in
        /// that chain is missing.
        /// </summary>
        public Part_Alignment GetFeatureAlignment()
        {
            Part_Alignment alignment = null;
            if (IsFeatureValid())
            {
                alignment = this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext.Part_Alignment;
            }
            return alignment;
        }
        /// <summary>
        /// Returns the alignment linked on the Part_Dim_Feat_Ext itself rather than through the
        /// part feature, which makes it a different source from GetFeatureAlignment.
        /// </summary>
        public Part_Alignment GetDimensionAlignment()
        {
            Part_Alignment alignment = null;
            if (this.Part_Dim_Feat != null && this.Part_Dim_Feat.Part_Dim_Feat_Ext != null)
            {
                alignment = this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Alignment;
            }
            return alignment;
        }

        /// <summary>
        /// Returns the database vector entity, whose components are nullable, not a WPF vector. The
        /// result is null when the feature or its vector is missing.
        /// </summary>
        public Vector3D GetFeatureVector3D()
        {
            if (IsFeatureVectorValid() == true)
            {
                return this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext.Vector3D;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Checks the four-link chain Part_Dim_Feat, Part_Dim_Feat_Ext, Part_Feature,
        /// Part_Feature_Ext. The other Is*Valid checks and the feature accessors rely on it before
        /// they walk the chain.
        /// </summary>
        public bool IsFeatureValid()
        {
            if ((this.Part_Dim_Feat != null) && (this.Part_Dim_Feat.Part_Dim_Feat_Ext != null) && (this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature != null) && (this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext != null))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsFeaturePointValid()
        {
            if ((IsFeatureValid() == true) && (this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext.Point3D != null))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool IsFeatureHitsValid()
        {
            if ((IsFeatureValid() == true) && (this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Hits != null))
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public bool IsFeatureVectorValid()
        {
            if ((IsFeatureValid() == true) && (this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext.Vector3D != null))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Axis names map X to I, Y to J and Z to K, matched case-sensitively. Any other name, a
        /// missing vector or a null component gives 0. A null axisName throws.
        /// </summary>
        public double GetVectorDataByAxis(string axisName)
        {
            var vector3d = GetFeatureVector3D();
            if (vector3d == null)
                return 0;
            if (axisName.Equals("X"))
                return vector3d.I ?? 0;
            if (axisName.Equals("Y"))
                return vector3d.J ?? 0;
            if (axisName.Equals("Z"))
                return vector3d.K ?? 0;

            return 0;
        }

        /// <summary>
        /// Uses the alignment-transformed point, and each axis request rebuilds the full point.
        /// </summary>
        public double GetPointDataByAxis(string axisName)
        {
            if (!IsFeaturePointValid()) return 0;
            if (axisName.Equals("X"))
                return GetFeaturePoint3D(true).X;
            if (axisName.Equals("Y"))
                return GetFeaturePoint3D(true).Y;
            if (axisName.Equals("Z"))
                return GetFeaturePoint3D(true).Z;
            return 0;
        }

        /// <summary>
        /// Keeps the hits whose transaction has the same Transaction_Date as tran, ordered by
        /// HitIndex; the match compares dates, not transaction objects. The result is null when the
        /// feature has no hits at all, and an empty list when none match.
        /// </summary>
        public List<Part_Feature_Hit> GetFeatureHits(Transaction tran)
        {
            var hits = GetFeatureHits();
            if (hits == null || hits.Count == 0)
                return null;
            return hits.Where(p => p.Transaction.Transaction_Date == tran.Transaction_Date).OrderBy(p => p.HitIndex)
                       .ToList();
        }

        private List<Part_Feature_Hit> GetFeatureHits()
        {
            if (IsFeatureHitsValid())
            {
                return this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Hits.ToList();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Applies the same date-based filter to the Part_Dim_Feat's profile points, ordered by
        /// ProfileIndex.
        /// </summary>
        public List<Part_Dim_Feat_Profile> GetProfilePoints(Transaction tran)
        {
            var ps = GetProfilePoints();
            if (ps == null || ps.Count == 0)
                return null;
            return ps.Where(p => p.Transaction.Transaction_Date == tran.Transaction_Date).OrderBy(p => p.ProfileIndex).ToList();
        }

        private List<Part_Dim_Feat_Profile> GetProfilePoints()
        {
            if (this.Part_Dim_Feat != null && this.Part_Dim_Feat.Part_Dim_Feat_Profiles != null)
            {
                return this.Part_Dim_Feat.Part_Dim_Feat_Profiles.ToList();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns one deviation per profile point of the transaction, taken along "T", in
        /// ProfileIndex order. The result is null for a null transaction or when there are no
        /// points.
        /// </summary>
        public List<double> GetProfilePointsDev(Transaction tran)
        {
            if (tran == null)
                return null;
            var profiles = GetProfilePoints(tran);
            if (profiles == null || profiles.Count == 0)
                return null;
            var lstPoints = new List<double>();
            foreach (var profile in profiles)
            {
                lstPoints.Add(profile.GetPointDeviation("T"));
            }
            return lstPoints;
        }

        /// <summary>
        /// Builds an in-memory child Variable for one profile point and queues no inserts itself.
        /// The nominal and statistic records are added first so that CloneBasicDataFrom finds them.
        /// DefaultVariableNominal then promotes the added nominal and CreateVarStat finds the
        /// unnamed statistic, instead of either one queuing a new record on DB.
        /// </summary>
        public Variable CreateNewProfilePointVariable(Part_Dim_Feat_Profile profilePoint)
        {
            Variable profilePointVariable = new Variable();
            profilePointVariable.Variable_Nominals.Add(new Variable_Nominal() { Variable = profilePointVariable });
            profilePointVariable.Variable_Statistics.Add(new Variable_Statistic() { Variable = profilePointVariable });
            profilePointVariable.CloneBasicDataFrom(this);
            profilePointVariable.Nominal = profilePoint.GetPointData(this.Variable_Name, true);
            profilePointVariable.Part_Dim_Feat = new Part_Dim_Feat();
            profilePointVariable.Part_Dim_Feat.Part_Dim_Feat_Ext = new Part_Dim_Feat_Ext();
            profilePointVariable.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature = new Part_Feature();
            profilePointVariable.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext = new Part_Feature_Ext();
            profilePointVariable.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext.Point3D = new Point3D()
            {
                X = profilePoint.Point3D.X,
                Y = profilePoint.Point3D.Y,
                Z = profilePoint.Point3D.Z
            };
            profilePointVariable.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext.Vector3D = new Vector3D()
            {
                I = profilePoint.Vector3D.I,
                J = profilePoint.Vector3D.J,
                K = profilePoint.Vector3D.K
            };
            // The theoretical point and vector come from Point3D and Vector3D, and the measured
            // point from Point3D1, with null coordinates as 0. TValue takes the deviation. Setting
            // a black background keeps the Background getter from registering for colour events.
            profilePointVariable.TheoreticalPt = new System.Windows.Media.Media3D.Point3D(profilePoint.Point3D.X ?? 0, profilePoint.Point3D.Y ?? 0, profilePoint.Point3D.Z ?? 0);
            profilePointVariable.TheoreticalVector = new System.Windows.Media.Media3D.Vector3D(profilePoint.Vector3D.I ?? 0, profilePoint.Vector3D.J ?? 0, profilePoint.Vector3D.K ?? 0);
            profilePointVariable.MeasuredPt = new System.Windows.Media.Media3D.Point3D(profilePoint.Point3D1.X ?? 0, profilePoint.Point3D1.Y ?? 0, profilePoint.Point3D1.Z ?? 0);
            profilePointVariable.TValue = profilePoint.Deviation ?? 0;
            profilePointVariable.Background = System.Windows.Media.Brushes.Black;
            profilePointVariable.ParentVar = this;
            return profilePointVariable;
        }


        /// <summary>
        /// Recomputes on every read and caches the result in the field. A value passed to the
        /// setter is replaced at the next read, though SetLeaderLineEndPoint may use it before
        /// then.
        /// </summary>
        public System.Windows.Media.Media3D.Point3D LeaderLineEndPoint3D
        {
            get { _leaderLineEndPoint3D = GetLeaderLineEndPoint3D(); return (System.Windows.Media.Media3D.Point3D)_leaderLineEndPoint3D; }
            set { _leaderLineEndPoint3D = value; }
        }

        /// <summary>
        /// Name of the feature's alignment, or an empty string when there is none.
        /// </summary>
        public string AlignmentName { 
            get
            {
                string alignmentName = string.Empty;
                Part_Alignment alignment = GetFeatureAlignment();
                if (alignment != null)
                {
                    return alignment.Name;
                }
                else
                {
                    return alignmentName;
                }
            }
            set { _alignmentName = value; }
        }

        public void SetLeaderLineEndPoint(System.Windows.Media.Media3D.Point3D newPt)
        {
            SetLeaderLineEndPoint(newPt.X, newPt.Y, newPt.Z);
        }

        /// <summary>
        /// Creates any missing link of the feature chain. Point3D3 is then set to the point
        /// returned by DB.GetPoint3D, or to a new queued point with these coordinates when that
        /// call returns null. If the feature had no point yet, it is seeded from the last leader
        /// end point read, or from the origin.
        /// </summary>
        private void SetLeaderLineEndPoint(double x, double y, double z)
        {
            if (IsFeatureValid() == false)
            {
                CreatePartFeatureExt();
            }
            Part_Feature_Ext partFeatureExt = this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext;
            partFeatureExt.Point3D3 = DB.GetPoint3D(x, y, z);
            if (partFeatureExt.Point3D3 == null)
            {
                partFeatureExt.Point3D3 = new Point3D();
                DB.Point3Ds.InsertOnSubmit(partFeatureExt.Point3D3);
                partFeatureExt.Point3D3.X = x;
                partFeatureExt.Point3D3.Y = y;
                partFeatureExt.Point3D3.Z = z;
            }
            if (partFeatureExt.Point3D == null)
            {
                partFeatureExt.Point3D = new Point3D();
                System.Windows.Media.Media3D.Point3D endPoint = (System.Windows.Media.Media3D.Point3D)(_leaderLineEndPoint3D ?? new System.Windows.Media.Media3D.Point3D());
                partFeatureExt.Point3D.X = endPoint.X;
                partFeatureExt.Point3D.Y = endPoint.Y;
                partFeatureExt.Point3D.Z = endPoint.Z;
            }
        }

        /// <summary>
        /// Same scheme for the vector: Vector3D1 gets the returned or new vector, and a missing
        /// feature vector is seeded with the same components.
        /// </summary>
        public void SetLeaderLineEndVector(double i, double j, double k)
        {
            if (IsFeatureValid() == false)
            {
                CreatePartFeatureExt();
            }
            Part_Feature_Ext partFeatureExt = this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext;
            partFeatureExt.Vector3D1 = DB.GetVector3D(i, j, k);
            if (partFeatureExt.Vector3D1 == null)
            {
                partFeatureExt.Vector3D1 = new Vector3D();
                DB.Vector3Ds.InsertOnSubmit(partFeatureExt.Vector3D1);
                partFeatureExt.Vector3D1.I = i;
                partFeatureExt.Vector3D1.J = j;
                partFeatureExt.Vector3D1.K = k;
            }
            if (partFeatureExt.Vector3D == null)
            {
                partFeatureExt.Vector3D = new Vector3D();
                partFeatureExt.Vector3D.I = i;
                partFeatureExt.Vector3D.J = j;
                partFeatureExt.Vector3D.K = k;
            }
        }

        /// <summary>
        /// Fills in only the missing links of the chain Part_Dim_Feat, Part_Dim_Feat_Ext,
        /// Part_Feature, Part_Feature_Ext, and queues each new record. New Part_Dim_Feat and
        /// Part_Feature records belong to the context's SelectedPart. A new Part_Feature takes
        /// Feature_Name as read from the existing Part_Dim_Feat, or null when that record was just
        /// created.
        /// </summary>
        private void CreatePartFeatureExt()
        {
            Part currentPart = DataPageDataContext.Current.SelectedPart;
            Part_Dim_Feat obj = Part_Dim_Feat;
            if (obj == null)
            {
                obj = new Part_Dim_Feat();
                Part_Dim_Feat = obj;
                obj.Part = currentPart;
                DB.Part_Dim_Feats.InsertOnSubmit(obj);
            }
            Part_Dim_Feat_Ext partDimFeatureExt = obj.Part_Dim_Feat_Ext;
            if (partDimFeatureExt == null)
            {
                partDimFeatureExt = new Part_Dim_Feat_Ext();
                obj.Part_Dim_Feat_Ext = partDimFeatureExt;
                DB.Part_Dim_Feat_Exts.InsertOnSubmit(partDimFeatureExt);
            }
            Part_Feature partFeature = partDimFeatureExt.Part_Feature;
            if (partFeature == null)
            {
                partFeature = new Part_Feature();
                partDimFeatureExt.Part_Feature = partFeature;
                partFeature.Part = currentPart;
                partFeature.Feature_Name = Feature_Name;
                DB.Part_Features.InsertOnSubmit(partFeature);
            }
            Part_Feature_Ext partFeatureExt = partFeature.Part_Feature_Ext;
            if (partFeatureExt == null)
            {
                partFeatureExt = new Part_Feature_Ext();
                partFeature.Part_Feature_Ext = partFeatureExt;
                DB.Part_Feature_Exts.InsertOnSubmit(partFeatureExt);
            }
        }

        /// <summary>
        /// Prefers the stored leader end point; otherwise it returns the feature point without any
        /// alignment transform.
        /// </summary>
        private System.Windows.Media.Media3D.Point3D GetLeaderLineEndPoint3D()
        {
            if (IsFeatureValid())
            {
                Point3D point = this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext.Point3D3;
                if (point != null)
                {
                    //using cad data
                    return point.Convert();
                }
            }
            return GetFeaturePoint3D(false);
        }

        /// <summary>
        /// Prefers the leader vector Vector3D1, then the feature vector, then the zero vector.
        /// </summary>
        public System.Windows.Media.Media3D.Vector3D GetLeaderLineEndVector3D()
        {
            if (!IsFeatureValid())
                return new System.Windows.Media.Media3D.Vector3D();

            if (this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext.Vector3D1 != null)
            {
                return this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext.Vector3D1.Convert();
            }
            else if (this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext.Vector3D != null)
            {
                return this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext.Vector3D.Convert();
            }
            else
            {
                return new System.Windows.Media.Media3D.Vector3D();
            }
        }

        /// <summary>
        /// Clears only the reference; the point record itself is not deleted. The change takes
        /// effect at the next submit.
        /// </summary>
        public void RemoveLeaderLineEndPoint()
        {
            if (IsFeatureValid())
            {
                this.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Part_Feature_Ext.Point3D3 = null;
                this.SendPropertyChanged("LeaderLineEndPoint3D");
            }
        }
        #endregion

        #region Dimensional SPC

        public SPCDistType DistributionType
        {
            get
            {
                // Accepts stored values from 0 up to the member count minus one, treating the
                // members as numbered from 0 upward. A null or any value outside that range reads
                // as Normal. With three members, a stored 3 or -1 gives Normal.
                int total = Enum.GetValues(typeof(SPCDistType)).Length;
                if ((Distribution_Type ?? (int)SPCDistType.Normal) < total && (Distribution_Type ?? 0) >= 0)
                {
                    return (SPCDistType)(Distribution_Type ?? (int)SPCDistType.Normal);
                }
                return SPCDistType.Normal;
            }
            set
            {
                Distribution_Type = (int)value;
            }
        }

        /// <summary>
        /// Reading this may create the unnamed statistic record and queue it for insert. So every
        /// control-limit property below, getter or setter, can add that record.
        /// </summary>
        public Variable_Statistic Variable_Statistic
        {
            get
            {
                return CreateVarStat(null);
            }
        }

        public double? IXUCL
        {
            get { return Variable_Statistic == null ? null : Variable_Statistic.IXUCL; }
            set { Variable_Statistic.IXUCL = value; }
        }

        public double? IXCL
        {
            get { return Variable_Statistic == null ? null : Variable_Statistic.IXCL; }
            set { Variable_Statistic.IXCL = value; }
        }

        public double? IXLCL
        {
            get { return Variable_Statistic == null ? null : Variable_Statistic.IXLCL; }
            set { Variable_Statistic.IXLCL = value; }
        }

        public double? IRUCL
        {
            get { return Variable_Statistic == null ? null : Variable_Statistic.IRUCL; }
            set { Variable_Statistic.IRUCL = value; }
        }

        public double? IRCL
        {
            get { return Variable_Statistic == null ? null : Variable_Statistic.IRCL; }
            set { Variable_Statistic.IRCL = value; }
        }

        public double? IRLCL
        {
            get { return Variable_Statistic == null ? null : Variable_Statistic.IRLCL; }
            set { Variable_Statistic.IRLCL = value; }
        }

        public double? SXUCL
        {
            get { return Variable_Statistic == null ? null : Variable_Statistic.SXUCL; }
            set { Variable_Statistic.SXUCL = value; }
        }

        public double? SXCL
        {
            get { return Variable_Statistic == null ? null : Variable_Statistic.SXCL; }
            set { Variable_Statistic.SXCL = value; }
        }

        public double? SXLCL
        {
            get { return Variable_Statistic == null ? null : Variable_Statistic.SXLCL; }
            set { Variable_Statistic.SXLCL = value; }
        }

        public double? SRUCL
        {
            get { return Variable_Statistic == null ? null : Variable_Statistic.SRUCL; }
            set { Variable_Statistic.SRUCL = value; }
        }

        public double? SRCL
        {
            get { return Variable_Statistic == null ? null : Variable_Statistic.SRCL; }
            set { Variable_Statistic.SRCL = value; }
        }

        public double? SRLCL
        {
            get { return Variable_Statistic == null ? null : Variable_Statistic.SRLCL; }
            set { Variable_Statistic.SRLCL = value; }
        }

        /// <summary>
        /// True when any statistic record, named or unnamed, has at least one of its individual or
        /// subgroup limits set.
        /// </summary>
        public bool IsAnyFrozen
        {
            get
            {
                foreach (Variable_Statistic vs in Variable_Statistics)
                {
                    if (IsIndFrozen(vs) || IsSubFrozen(vs))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Checks only the unnamed record, since GetVarStat treats an empty name as that record.
        /// </summary>
        public bool IsEmptyFrozen
        {
            get { return IsIndFrozen(String.Empty) || IsSubFrozen(String.Empty); }
        }

        public bool IsIndFrozen(string name)
        {
            return IsIndFrozen(GetVarStat(name));
        }

        public bool IsSubFrozen(string name)
        {
            return IsSubFrozen(GetVarStat(name));
        }

        /// <summary>
        /// A record counts as frozen for individuals when at least one of its six I* limits is
        /// non-null. A null record gives false.
        /// </summary>
        public bool IsIndFrozen(Variable_Statistic vs)
        {
            if (vs == null)
                return false;

            if (!(vs.IXUCL == null &&
            vs.IXCL == null &&
            vs.IXLCL == null &&
            vs.IRUCL == null &&
            vs.IRCL == null &&
            vs.IRLCL == null))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same test over the six S* subgroup limits.
        /// </summary>
        public bool IsSubFrozen(Variable_Statistic vs)
        {
            if (vs == null)
                return false;

            if (!(vs.SXUCL == null &&
            vs.SXCL == null &&
            vs.SXLCL == null &&
            vs.SRUCL == null &&
            vs.SRCL == null &&
            vs.SRLCL == null))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the record with this name, creating and queuing one if absent. An empty name is
        /// stored as null, so it matches the unnamed lookup afterwards.
        /// </summary>
        public Variable_Statistic CreateVarStat(string name)
        {
            Variable_Statistic obj = GetVarStat(name);
            if (obj == null)
            {
                obj = new Variable_Statistic();
                obj.Name = (String.IsNullOrEmpty(name)) ? null : name;
                obj.Variable = this;
                DB.Variable_Statistics.InsertOnSubmit(obj);
            }
            return obj;
        }

        /// <summary>
        /// Null and empty names both select a record whose Name is null or empty. Other names must
        /// match exactly, including case. If names repeat, the first match wins.
        /// </summary>
        public Variable_Statistic GetVarStat(string name)
        {
            Variable_Statistic result = null;

            if (String.IsNullOrEmpty(name))
            {
                result = Variable_Statistics.Where(p => String.IsNullOrEmpty(p.Name)).FirstOrDefault();
            }
            else
            {
                result = Variable_Statistics.Where(p => p.Name == name).FirstOrDefault();
            }

            return result;
        }

        /// <summary>
        /// Unlinks the record and queues its delete; an unknown name does nothing.
        /// </summary>
        public void DeleteVarStat(string name)
        {
            Variable_Statistic obj = GetVarStat(name);
            if (obj != null)
            {
                obj.Variable = null;
                DB.Variable_Statistics.DeleteOnSubmit(obj);
            }
        }
        #endregion


        /// <summary>
        /// False unless both limits exist and USL is strictly above LSL. Nominal 10 with tolerances
        /// +0.2 and -0.1 gives 10.2 &gt; 9.9, so true. Zero tolerances give equal limits, so false.
        /// </summary>
        public bool Toleranced()
        {
            return (this.USL > this.LSL) && (this.USL.HasValue && this.LSL.HasValue);
        }

        /// <summary>
        /// One-sided means toleranced, with both the lower tolerance and the nominal at zero (nulls
        /// count as zero). Nominal 0, lower 0 and upper 0.05 qualify.
        /// </summary>
        public bool IsOneSideSpecLimits()
        {
            if (this.Toleranced() == false)
            {
                return false;
            }
            else
            {
                return (DPApplication.IsZero(this.LowerTolerance ?? 0) && DPApplication.IsZero(this.Nominal ?? 0));
            }
        }

        public List<Variable> ToList()
        {
            return new List<Variable>() { this };
        }

        /// <summary>
        /// A null value is never out. Pass/fail variables store the state as a number, and any
        /// number other than the Pass value counts as out. Numeric values are tested against the
        /// GetUSL and GetLSL limits at the given percent. A null limit becomes 0, and a value equal
        /// to a limit is still in.
        /// </summary>
        public bool IsOutOfTolPercent(double? value, double percent)
        {
            if (value == null) return false;

            if (ValueTypeEx == VariableValueTypes.PassOrFail)
            {
                int pf = (int)(value ?? 0);
                return pf != (int)PassFailState.Pass;
            }

            double usl = (Nominal.GetUSL(this.UpperTolerance, this.LowerTolerance, percent) ?? 0);
            double lsl = (Nominal.GetLSL(this.UpperTolerance, this.LowerTolerance, percent) ?? 0);
            return value.Value < lsl || value.Value > usl;
        }

        /// <summary>
        /// Returns 0 when tran has no data for this variable or when Nominal is null. A null data
        /// value is taken as 0 before nominal is subtracted.
        /// </summary>
        private double GetDeviation(Transaction tran)
        {
            double deviation = 0;
            Transaction_Data transData = tran.GetTransactionData(this);
            if (transData != null)
            {
                double value = transData.Data_Value ?? 0;
                double? devData = value - Nominal;
                deviation = devData ?? 0;
            }
            return deviation;
        }
        /// <summary>
        /// Mean value over the transactions minus nominal; a null nominal or a null mean gives 0.
        /// </summary>
        public double GetMeanDeviation(List<Transaction> trans)
        {
            var meanValue = CalOutTol.GetMeanValue(this, trans);
            double? meanDev = meanValue - Nominal;
            if (meanDev == null)
                return 0;
            return (double)meanDev;
        }

        /// <summary>
        /// These flags are plain auto-properties that this class never sets; other code assigns
        /// them.
        /// </summary>
        public bool IsMeanOutOfTolerance { get; set; }
        public bool IsAnyOutOfTolerance { get; set; }
        public bool IsLastOutOfTolerance { get; set; }
        public bool IsOutOfControlLimits { get; set; }

        public bool IsTestFailed { get; set; }

        /// <summary>
        /// Derived from the background colour, so it is only meaningful after a brush has been
        /// computed; with no brush it is false.
        /// </summary>
        public bool IsMeanOutOfToleranceEx
        {
            get { return (this.IsOutTolNeg() || this.IsOutTolPos()); }
        }

        public bool IsTestPassed
        {
            get { return !this.IsTestFailed; }
        }

        /// <summary>
        /// Counts transactions whose value lies outside the full limits (percent 1). Transactions
        /// without data for this variable, and null values, are not counted.
        /// </summary>
        public int GetNogoodCount(List<Transaction> trans)
        {
            int count = 0;
            foreach (var tran in trans)
            {
                Transaction_Data tranData = tran.GetTransactionData(this);
                if (tranData != null)
                {
                    if (IsOutOfTolPercent(tranData.Data_Value, 1))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Same test, but it stops at the first failing transaction.
        /// </summary>
        public bool HasNogoodTransaction(List<Transaction> trans)
        {
            foreach (var tran in trans)
            {
                Transaction_Data tranData = tran.GetTransactionData(this);
                if (tranData != null)
                {
                    if (IsOutOfTolPercent(tranData.Data_Value, 1))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Works under a lock on all tables and does nothing if the lock fails; the finally block
        /// still calls UnlockAllTables. It queues deletes for the variable and its data, nominal,
        /// statistic and macro rows. When this is the only variable of its Part_Dim_Feat, that
        /// record and its extension are queued too. The deletes reach the database only at a later
        /// SubmitChanges.
        /// </summary>
        public static void DeleteVariable(Variable variable)
        {
            try
            {
                if (!DataPageDataContext.Current.LockAllTables("DeleteVariable"))
                    return;


                // The log line is built while Part_Dim_Feat is still set, because
                // Part_Feature_Variable_Name needs it.
                DataPageDataContext.Current.SubmitChangesAndAddLog("Delete Variable : " + variable.Part_Feature_Variable_Name);
                DataPageDataContext.Current.Transaction_Datas.DeleteAllOnSubmit(variable.Transaction_Datas);
                DataPageDataContext.Current.Variable_Nominals.DeleteAllOnSubmit(variable.Variable_Nominals);
                DataPageDataContext.Current.Variable_Statistics.DeleteAllOnSubmit(variable.Variable_Statistics);
                DataPageDataContext.Current.Part_Macro_Variables.DeleteAllOnSubmit(variable.Part_Macro_Variables);

                if ((variable.Part_Dim_Feat != null) && (variable.Part_Dim_Feat.Variables.Count == 1))
                {
                    if (variable.Part_Dim_Feat.Part_Dim_Feat_Ext != null)
                    {
                        DataPageDataContext.Current.Part_Dim_Feat_Exts.DeleteOnSubmit(variable.Part_Dim_Feat.Part_Dim_Feat_Ext);
                    }

                    DataPageDataContext.Current.Part_Dim_Feats.DeleteOnSubmit(variable.Part_Dim_Feat);
                }

                // Cleared after the count check above, because the setter removes this variable
                // from the feature's Variables list.
                variable.Part_Dim_Feat = null;
                DataPageDataContext.Current.Variables.DeleteOnSubmit(variable);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            finally
            {
                DataPageDataContext.Current.UnlockAllTables();
            }
        }

        /// <summary>
        /// Updates vd.RefVariable when one is given. Otherwise it finds or creates the
        /// Part_Dim_Feat by dimension name on the part, and the variable by name within it, queuing
        /// any new records. It then writes every field from vd, attaches an image when its path
        /// exists, logs "New" or "Edit" and submits. Returns null if the table lock fails.
        /// </summary>
        public static Variable CreateVariable(Part part, VariableData vd)
        {
            Variable var = vd.RefVariable;

            try
            {
                if (!DataPageDataContext.Current.LockAllTables("CreateVariable"))
                    return null;

                bool bIsNew = false;

                if (var == null)
                {
                    Part_Dim_Feat featureObj = part.Part_Dim_Feats.Where(p => p.Dimension_Name == vd.DimensionName).FirstOrDefault();

                    if (featureObj == null)
                    {
                        featureObj = new Part_Dim_Feat();
                        featureObj.Part = part;
                        featureObj.Dimension_Name = vd.DimensionName;
                        DataPageDataContext.Current.Part_Dim_Feats.InsertOnSubmit(featureObj);
                    }

                    var = featureObj.Variables.Where(p => p.Variable_Name == vd.VariableName).FirstOrDefault();

                    if (var == null)
                    {
                        bIsNew = true;

                        var = new Variable();
                        var.Part_Dim_Feat = featureObj;
                        DataPageDataContext.Current.Variables.InsertOnSubmit(var);
                    }

                }

                // The name and dimension name are rewritten even on an existing variable. Renaming
                // the dimension affects every variable that shares that Part_Dim_Feat.
                var.Variable_Name = vd.VariableName;
                if (var.Part_Dim_Feat != null)
                {
                    var.Part_Dim_Feat.Dimension_Name = vd.DimensionName;
                }

                var.Nominal = vd.Nominal;

                var.UpperTolerance = vd.UpperTol;

                var.LowerTolerance = vd.LowerTol;

                var.Description = vd.Description;

                var.GaugeID = vd.GaugeID;
                var.GaugeMeasurementGroupID = vd.GroupID;
                var.SkipMeasure = vd.SkipMeasure;
                var.ValueType = vd.ValueType;
                var.ValueSourceType = vd.InputType;
                if (!string.IsNullOrEmpty(vd.ImageFilePath) && System.IO.File.Exists(vd.ImageFilePath))
                {
                    var.ChangeDimensionImageForGaugeHand(vd.ImageFilePath);
                }

                if (bIsNew)
                {
                    DataPageDataContext.Current.AddLog("New Variable : " + var.Part_Feature_Variable_Name);
                }
                else
                {
                    DataPageDataContext.Current.AddLog("Edit Variable : " + var.Part_Feature_Variable_Name);
                }

                DataPageDataContext.Current.SubmitChanges();

            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            finally
            {
                DataPageDataContext.Current.UnlockAllTables();
            }

            return var;
        }

        public static RegistryValue<bool> RegUseTempLowerTolerance
        {
            get { return _regUseTempLowerTolerance; }
        }

        public static RegistryValue<bool> RegUseTempUpperTolerance
        {
            get { return _regUseTempUpperTolerance; }
        }

        public static RegistryValue<double> RegTempLowerTolerance
        {
            get { return _regTempLowerTolerance; }
        }

        public static RegistryValue<double> RegTempUpperTolerance
        {
            get { return _regTempUpperTolerance; }
        }

        public static RegistryValue<bool> RegUseTempTolerance
        {
            get { return _regUseTempTolerance; }
        }

        /// <summary>
        /// True only when the master switch and the lower-side switch are both on.
        /// </summary>
        public static bool UseTempLowerTolerance
        {
            get
            {
                return _regUseTempTolerance.Value && _regUseTempLowerTolerance.Value;
            }
        }

        public static bool UseTempUpperTolerance
        {
            get
            {
                return _regUseTempTolerance.Value && _regUseTempUpperTolerance.Value;
            }
        }

        #endregion

        #region Database Mapping

        /// <summary>
        /// A single shared instance with an empty property name serves every PropertyChanging
        /// event, signalling that the entity as a whole is changing.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

        private int _SID;
        private int? _Part_Dim_Feature_SID;
        private string _Variable_Name;
        private int? _Variable_Type;
        private int? _Distribution_Type;
        private string _Description;
        private bool _Deleted;
        private bool? _IsAcknowledged;
        private DateTime? _AcknowledgeTime;
        private bool? _ToleranceAlarm;
        private bool? _ControlAlarm;
        private bool? _OutTolerance;
        private bool? _OutControl;
        private int? _Cause_SID;
        private int? _GaugeHandFile_SID;
        private string _GaugeID;
        private int? _ValueSourceType;
        private int? _GaugeMeasurementGroupID;
        private int? _ValueType;
        private int? _SkipMeasure;
        private EntitySet<Part_Macro_Variable> _Part_Macro_Variables;
        private EntitySet<Variable_Statistic> _Variable_Statistics;
        private EntitySet<Variable_Nominal> _Variable_Nominals;
        private EntitySet<Transaction_Data> _Transaction_Datas;
        private EntityRef<Cause> _Cause;
        private EntityRef<File> _File;
        private EntityRef<Part_Dim_Feat> _Part_Dim_Feat;

        /// <summary>
        /// Each child collection gets attach and detach callbacks that set or clear the child's
        /// Variable reference as items are added or removed. The three parent references start with
        /// no loaded or assigned value.
        /// </summary>
        public Variable()
        {
            this._Part_Macro_Variables = new EntitySet<Part_Macro_Variable>(new Action<Part_Macro_Variable>(this.attach_Part_Macro_Variables), new Action<Part_Macro_Variable>(this.detach_Part_Macro_Variables));
            this._Variable_Statistics = new EntitySet<Variable_Statistic>(new Action<Variable_Statistic>(this.attach_Variable_Statistics), new Action<Variable_Statistic>(this.detach_Variable_Statistics));
            this._Variable_Nominals = new EntitySet<Variable_Nominal>(new Action<Variable_Nominal>(this.attach_Variable_Nominals), new Action<Variable_Nominal>(this.detach_Variable_Nominals));
            this._Transaction_Datas = new EntitySet<Transaction_Data>(new Action<Transaction_Data>(this.attach_Transaction_Datas), new Action<Transaction_Data>(this.detach_Transaction_Datas));
            this._Cause = default(EntityRef<Cause>);
            this._File = default(EntityRef<File>);
            this._Part_Dim_Feat = default(EntityRef<Part_Dim_Feat>);
            OnCreated();
        }

        /// <summary>
        /// Identity primary key generated by the database. AutoSync.OnInsert copies the generated
        /// value back after insert, so the key is 0 before the first submit.
        /// </summary>
        [Column(Storage = "_SID", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int SID
        {
            get { return this._SID; }
            set
            {
                if (this._SID != value)
                {
                    // PropertyChanging is raised before the write so the change tracker sees the
                    // entity as modified; every column setter follows this order.
                    this.SendPropertyChanging();
                    this._SID = value;
                    this.SendPropertyChanged("SID");
                    this.OnSIDChanged();
                }
            }
        }

        /// <summary>
        /// Foreign key to Part_Dim_Feat. Once that reference has been loaded or assigned, changing
        /// this number directly throws. Set the Part_Dim_Feat property instead, which also updates
        /// this key.
        /// </summary>
        [Column(Storage = "_Part_Dim_Feature_SID", DbType = "Int")]
        public int? Part_Dim_Feature_SID
        {
            get { return this._Part_Dim_Feature_SID; }
            set
            {
                if (this._Part_Dim_Feature_SID != value)
                {
                    if (this._Part_Dim_Feat.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._Part_Dim_Feature_SID = value;
                    this.SendPropertyChanged("Part_Dim_Feature_SID");
                }
            }
        }

        [Column(Storage = "_Variable_Name", DbType = "NVarChar(80)")]
        public string Variable_Name
        {
            get { return this._Variable_Name; }
            set
            {
                if (this._Variable_Name != value)
                {
                    this.SendPropertyChanging();
                    this._Variable_Name = value;
                    this.SendPropertyChanged("Variable_Name");
                }
            }
        }

        [Column(Storage = "_Variable_Type", DbType = "Int")]
        public int? Variable_Type
        {
            get { return this._Variable_Type; }
            set
            {
                if (this._Variable_Type != value)
                {
                    this.SendPropertyChanging();
                    this._Variable_Type = value;
                    this.SendPropertyChanged("Variable_Type");
                }
            }
        }

        [Column(Storage = "_Distribution_Type", DbType = "Int")]
        public int? Distribution_Type
        {
            get { return this._Distribution_Type; }
            set
            {
                if (this._Distribution_Type != value)
                {
                    this.SendPropertyChanging();
                    this._Distribution_Type = value;
                    this.SendPropertyChanged("Distribution_Type");
                }
            }
        }

        [Column(Storage = "_Description", DbType = "NVarChar(80)")]
        public string Description
        {
            get { return this._Description; }
            set
            {
                if (this._Description != value)
                {
                    this.SendPropertyChanging();
                    this._Description = value;
                    this.SendPropertyChanged("Description");
                }
            }
        }

        [Column(Storage = "_Deleted", DbType = "Bit NOT NULL")]
        public bool Deleted
        {
            get { return this._Deleted; }
            set
            {
                if (this._Deleted != value)
                {
                    this.SendPropertyChanging();
                    this._Deleted = value;
                    this.SendPropertyChanged("Deleted");
                }
            }
        }

        [Column(Storage = "_IsAcknowledged", DbType = "Bit")]
        public bool? IsAcknowledged
        {
            get { return this._IsAcknowledged; }
            set
            {
                if (this._IsAcknowledged != value)
                {
                    this.SendPropertyChanging();
                    this._IsAcknowledged = value;
                    this.SendPropertyChanged("IsAcknowledged");
                }
            }
        }

        [Column(Storage = "_AcknowledgeTime", DbType = "DateTime")]
        public DateTime? AcknowledgeTime
        {
            get { return this._AcknowledgeTime; }
            set
            {
                if (this._AcknowledgeTime != value)
                {
                    this.SendPropertyChanging();
                    this._AcknowledgeTime = value;
                    this.SendPropertyChanged("AcknowledgeTime");
                }
            }
        }

        [Column(Storage = "_ToleranceAlarm", DbType = "Bit")]
        public bool? ToleranceAlarm
        {
            get { return this._ToleranceAlarm; }
            set
            {
                if (this._ToleranceAlarm != value)
                {
                    this.SendPropertyChanging();
                    this._ToleranceAlarm = value;
                    this.SendPropertyChanged("ToleranceAlarm");
                }
            }
        }

        [Column(Storage = "_ControlAlarm", DbType = "Bit")]
        public bool? ControlAlarm
        {
            get { return this._ControlAlarm; }
            set
            {
                if (this._ControlAlarm != value)
                {
                    this.SendPropertyChanging();
                    this._ControlAlarm = value;
                    this.SendPropertyChanged("ControlAlarm");
                }
            }
        }

        [Column(Storage = "_OutTolerance", DbType = "Bit")]
        public bool? OutTolerance
        {
            get { return this._OutTolerance; }
            set
            {
                if (this._OutTolerance != value)
                {
                    this.SendPropertyChanging();
                    this._OutTolerance = value;
                    this.SendPropertyChanged("OutTolerance");
                }
            }
        }

        [Column(Storage = "_OutControl", DbType = "Bit")]
        public bool? OutControl
        {
            get { return this._OutControl; }
            set
            {
                if (this._OutControl != value)
                {
                    this.SendPropertyChanging();
                    this._OutControl = value;
                    this.SendPropertyChanged("OutControl");
                }
            }
        }

        /// <summary>
        /// Same guard as Part_Dim_Feature_SID, keyed on the Cause reference.
        /// </summary>
        [Column(Storage = "_Cause_SID", DbType = "Int")]
        public int? Cause_SID
        {
            get { return this._Cause_SID; }
            set
            {
                if (this._Cause_SID != value)
                {
                    if (this._Cause.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._Cause_SID = value;
                    this.SendPropertyChanged("Cause_SID");
                }
            }
        }

        /// <summary>
        /// Foreign key for the gauge-hand image File, with the same guard once File is loaded or
        /// assigned.
        /// </summary>
        [Column(Storage = "_GaugeHandFile_SID", DbType = "Int")]
        public int? GaugeHandFile_SID
        {
            get { return this._GaugeHandFile_SID; }
            set
            {
                if (this._GaugeHandFile_SID != value)
                {
                    if (this._File.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._GaugeHandFile_SID = value;
                    this.SendPropertyChanged("GaugeHandFile_SID");
                }
            }
        }

        [Column(Storage = "_GaugeID", DbType = "NVarChar(80)")]
        public string GaugeID
        {
            get { return this._GaugeID; }
            set
            {
                if (this._GaugeID != value)
                {
                    this.SendPropertyChanging();
                    this._GaugeID = value;
                    this.SendPropertyChanged("GaugeID");
                }
            }
        }

        [Column(Storage = "_ValueSourceType", DbType = "Int")]
        public int? ValueSourceType
        {
            get { return this._ValueSourceType; }
            set
            {
                if (this._ValueSourceType != value)
                {
                    this.SendPropertyChanging();
                    this._ValueSourceType = value;
                    this.SendPropertyChanged("ValueSourceType");
                }
            }
        }

        [Column(Storage = "_GaugeMeasurementGroupID", DbType = "Int")]
        public int? GaugeMeasurementGroupID
        {
            get { return this._GaugeMeasurementGroupID; }
            set
            {
                if (this._GaugeMeasurementGroupID != value)
                {
                    this.SendPropertyChanging();
                    this._GaugeMeasurementGroupID = value;
                    this.SendPropertyChanged("GaugeMeasurementGroupID");
                }
            }
        }

        [Column(Storage = "_ValueType", DbType = "Int")]
        public int? ValueType
        {
            get { return this._ValueType; }
            set
            {
                if (this._ValueType != value)
                {
                    this.SendPropertyChanging();
                    this._ValueType = value;
                    this.SendPropertyChanged("ValueType");
                }
            }
        }

        [Column(Storage = "_SkipMeasure", DbType = "Int")]
        public int? SkipMeasure
        {
            get { return this._SkipMeasure; }
            set
            {
                if (this._SkipMeasure != value)
                {
                    this.SendPropertyChanging();
                    this._SkipMeasure = value;
                    this.SendPropertyChanged("SkipMeasure");
                }
            }
        }

        /// <summary>
        /// Child rows whose Variable_SID equals this SID. Assigning a collection copies its
        /// contents into this set through Assign and keeps the same set instance.
        /// </summary>
        [Association(Name = "Variable_Part_Macro_Variable", Storage = "_Part_Macro_Variables", ThisKey = "SID", OtherKey = "Variable_SID")]
        public EntitySet<Part_Macro_Variable> Part_Macro_Variables
        {
            get { return this._Part_Macro_Variables; }
            set { this._Part_Macro_Variables.Assign(value); }
        }

        [Association(Name = "Variable_Variable_Statistic", Storage = "_Variable_Statistics", ThisKey = "SID", OtherKey = "Variable_SID")]
        public EntitySet<Variable_Statistic> Variable_Statistics
        {
            get { return this._Variable_Statistics; }
            set { this._Variable_Statistics.Assign(value); }
        }

        [Association(Name = "Variable_Variable_Nominal", Storage = "_Variable_Nominals", ThisKey = "SID", OtherKey = "Variable_SID")]
        public EntitySet<Variable_Nominal> Variable_Nominals
        {
            get { return this._Variable_Nominals; }
            set { this._Variable_Nominals.Assign(value); }
        }

        [Association(Name = "Variable_Transaction_Data", Storage = "_Transaction_Datas", ThisKey = "SID", OtherKey = "Variable_SID")]
        public EntitySet<Transaction_Data> Transaction_Datas
        {
            get { return this._Transaction_Datas; }
            set { this._Transaction_Datas.Assign(value); }
        }

        [Association(Name = "Cause_Variable", Storage = "_Cause", ThisKey = "Cause_SID", OtherKey = "SID", IsForeignKey = true)]
        public Cause Cause
        {
            get { return this._Cause.Entity; }
            set
            {
                // Keeps both ends in step. The variable leaves the previous Cause's Variables list
                // and joins the new one's, and the key column follows the new SID or becomes null.
                // File and Part_Dim_Feat below work the same way.
                Cause previousValue = this._Cause.Entity;
                if (previousValue != value || !this._Cause.HasLoadedOrAssignedValue)
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        this._Cause.Entity = null;
                        previousValue.Variables.Remove(this);
                    }
                    this._Cause.Entity = value;
                    // The HasLoadedOrAssignedValue test lets a first assignment of an unchanged
                    // value, such as null, still mark the reference as assigned.
                    if (value != null)
                    {
                        value.Variables.Add(this);
                        this._Cause_SID = value.SID;
                    }
                    else
                    {
                        this._Cause_SID = default(int?);
                    }
                    this.SendPropertyChanged("Cause");
                }
            }
        }

        [Association(Name = "File_Variable", Storage = "_File", ThisKey = "GaugeHandFile_SID", OtherKey = "SID", IsForeignKey = true)]
        public File File
        {
            get { return this._File.Entity; }
            set
            {
                File previousValue = this._File.Entity;
                if (previousValue != value || !this._File.HasLoadedOrAssignedValue)
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        this._File.Entity = null;
                        previousValue.Variables.Remove(this);
                    }
                    this._File.Entity = value;
                    if (value != null)
                    {
                        value.Variables.Add(this);
                        this._GaugeHandFile_SID = value.SID;
                    }
                    else
                    {
                        this._GaugeHandFile_SID = default(int?);
                    }
                    this.SendPropertyChanged("File");
                }
            }
        }

        [Association(Name = "Part_Dim_Feat_Variable", Storage = "_Part_Dim_Feat", ThisKey = "Part_Dim_Feature_SID", OtherKey = "SID", IsForeignKey = true)]
        public Part_Dim_Feat Part_Dim_Feat
        {
            get { return this._Part_Dim_Feat.Entity; }
            set
            {
                Part_Dim_Feat previousValue = this._Part_Dim_Feat.Entity;
                if (previousValue != value || !this._Part_Dim_Feat.HasLoadedOrAssignedValue)
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        this._Part_Dim_Feat.Entity = null;
                        previousValue.Variables.Remove(this);
                    }
                    this._Part_Dim_Feat.Entity = value;
                    if (value != null)
                    {
                        value.Variables.Add(this);
                        this._Part_Dim_Feature_SID = value.SID;
                    }
                    else
                    {
                        this._Part_Dim_Feature_SID = default(int?);
                    }
                    this.SendPropertyChanged("Part_Dim_Feat");
                }
            }
        }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Skipped when nobody has subscribed; otherwise it passes the shared empty-name arguments.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Creates fresh event arguments on each call, and only when a handler is attached.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        private void attach_Part_Macro_Variables(Part_Macro_Variable entity)
        {
            // Each attach and detach callback raises PropertyChanging before relinking the child,
            // so the change is also tracked on this entity.
            this.SendPropertyChanging();
            entity.Variable = this;
        }

        private void detach_Part_Macro_Variables(Part_Macro_Variable entity)
        {
            this.SendPropertyChanging();
            entity.Variable = null;
        }

        private void attach_Variable_Statistics(Variable_Statistic entity)
        {
            this.SendPropertyChanging();
            entity.Variable = this;
        }

        private void detach_Variable_Statistics(Variable_Statistic entity)
        {
            this.SendPropertyChanging();
            entity.Variable = null;
        }

        private void attach_Variable_Nominals(Variable_Nominal entity)
        {
            this.SendPropertyChanging();
            entity.Variable = this;
        }

        private void detach_Variable_Nominals(Variable_Nominal entity)
        {
            this.SendPropertyChanging();
            entity.Variable = null;
        }

        private void attach_Transaction_Datas(Transaction_Data entity)
        {
            this.SendPropertyChanging();
            entity.Variable = this;
        }

        private void detach_Transaction_Datas(Transaction_Data entity)
        {
            this.SendPropertyChanging();
            entity.Variable = null;
        }

        #endregion
    }
}
