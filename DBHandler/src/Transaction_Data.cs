/*
 * Maps one row of dbo.Transaction_Data, which holds one Data_Value for one Variable within one
 * Transaction, to a LINQ to SQL entity keyed by Transaction_SID plus Variable_SID. Column setters
 * raise PropertyChanging before a real change and PropertyChanged after it. Key setters refuse a
 * new number once the matching association is loaded or assigned. Association setters keep both
 * sides in step by moving this row between the old and new parent's Transaction_Datas lists and
 * copying the parent's SID into the key field. Display properties format Data_Value for the
 * screen, and Outlier, IsTestPassed, Index and TestDetails hold unmapped per-row test state.
 */
using System;
using System.IO;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    #region Transaction_Data
    [Table(Name = "dbo.Transaction_Data")]
    public class Transaction_Data : IDisposable, INotifyPropertyChanging,
         INotifyPropertyChanged
    {
        /// <summary>
        /// Unmapped classification held in Outlier; Unknown is the zero value, so every new row
        /// starts there.
        /// </summary>
        public enum OutlierType
        {
            Unknown,
            Good,
            Mild,
            Severe
        }
        /// <summary>
        /// Called by the Data_Value setter after its own notification, so anything bound to the
        /// formatted text refreshes whenever the raw value changes.
        /// </summary>
        private void OnData_ValueChanged()
        {
            SendPropertyChanged( "Display_Data_Value" );
        }
        #region Member Varibles
        /// <summary>
        /// One shared instance with an empty property name, reused by every SendPropertyChanging
        /// call; listeners learn that something is about to change but not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        private OutlierType _outlier;
        /// <summary>
        /// Starts true, so a row counts as passed until test code sets it otherwise.
        /// </summary>
        private bool _isTestPassed = true;
        /// <summary>
        /// Stays -1 until Index is assigned.
        /// </summary>
        private int _indexInCurrentTestList = -1;
        /// <summary>
        /// Created once per row; TestDetails returns this same list, so callers add and clear lines
        /// in place.
        /// </summary>
        private List<string> _testDetails = new List<string>();
        /// <summary>
        /// Set by the first Dispose(bool) call and never cleared.
        /// </summary>
        private bool _disposed;
        private int _Transaction_SID;
        private int _Variable_SID;
        private double? _Data_Value;
        private bool _Exclude;
        private string _Cause;
        private int? _Cause_SID;
        private double? _Max_Value;
        private double? _Min_Value;
        private int? _CopDeviations_SID;
        private string _GaugeID;
        private int? _GaugeOperator;
        private string _GaugeOperatorName;
        /// <summary>
        /// Each EntityRef holds the related entity for one key field: _Cause1 for _Cause_SID, _File
        /// for _CopDeviations_SID, _User for _GaugeOperator, _Transaction for _Transaction_SID and
        /// _Variable for _Variable_SID.
        /// </summary>
        private EntityRef<Cause> _Cause1;
        private EntityRef<File> _File;
        private EntityRef<User> _User;
        private EntityRef<Transaction> _Transaction;
        private EntityRef<Variable> _Variable;
        #endregion
        #region Events
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Properties
        public OutlierType Outlier
        {
            get { return _outlier; }
            set { _outlier = value; }
        }
        public bool IsTestPassed
        {
            get { return _isTestPassed; }
            set { _isTestPassed = value; }
        }
        public int Index
        {
            get { return _indexInCurrentTestList; }
            set { _indexInCurrentTestList = value; }
        }
        public List<string> TestDetails
        {
            get { return _testDetails; }
        }
        public string Display_Data_Value
        {
            get
            {
                // A row with no value shows an empty string for every variable type.
                if (!Data_Value.HasValue)
                    return String.Empty;
                // Pass/fail results are stored as numbers. The value is truncated to int and
                // compared with PassFailState.Pass, so a stored 1.7 is compared as 1; any number
                // that does not match shows F.
                if (Variable.ValueTypeEx == VariableValueTypes.PassOrFail)
                {
                    int df = (int)(Data_Value ?? 0);
                    if ((int)PassFailState.Pass == df)
                        return "P";
                    else
                        return "F";
                }
                else
                {
                    // Every other variable type is formatted by DPApplication.GetValueString.
                    return DPApplication.GetValueString(Data_Value);
                }
            }
        }
        /// <summary>
        /// Only Numeric variables show a deviation, which is the value minus Variable.Nominal. A
        /// value of 10.25 with nominal 10.0 shows 0.25. Every other type shows an empty string.
        /// </summary>
        public string Display_Deviation
        {
            get
            {
                if (!Data_Value.HasValue) 
                    return String.Empty;
                // if scalar, return deviation
                switch( this.Variable.ValueTypeEx )
                {
                    case VariableValueTypes.Numeric:
                        if (Variable != null)
                            return DPApplication.GetValueString( Data_Value - Variable.Nominal);
                        else
                            return DPApplication.GetValueString( Data_Value );
                    default:
                        // Non-numeric types give the same empty text as a missing value.
                        return String.Empty;
                }               
            }
        }
        /// <summary>
        /// Numeric form of Display_Deviation. It is null when there is no value or the variable is
        /// not Numeric.
        /// </summary>
        public double? Deviation
        {
            get
            {
                // Returns null rather than 0, so a missing value cannot be mistaken for one
                // exactly on nominal.
                if (!Data_Value.HasValue)
                    return null;
                // if scalar, return deviation
                switch (this.Variable.ValueTypeEx)
                {
                    case VariableValueTypes.Numeric:
                        if (Variable != null)
                            return Data_Value - Variable.Nominal;
                        else
                            return Data_Value;
                    default:
                        return null;
                }
            }
        }
        /// <summary>
        /// Lets subclasses see whether Dispose has already run.
        /// </summary>
        protected bool Disposed
        {
            get { return _disposed; }
        }
        #endregion
        #region Columns
        /// <summary>
        /// First half of the composite primary key; Variable_SID is the other half.
        /// </summary>
        [Column(Storage = "_Transaction_SID", DbType = "Int NOT NULL", IsPrimaryKey = true)]
        public int Transaction_SID
        {
            get { return this._Transaction_SID; }
            set
            {
                if (this._Transaction_SID != value)
                {
                    // Once Transaction is loaded or assigned, this key can only change by
                    // assigning Transaction, which copies the new SID itself; setting the number
                    // directly throws.
                    if (this._Transaction.HasLoadedOrAssignedValue)
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    this.SendPropertyChanging();
                    this._Transaction_SID = value;
                    this.SendPropertyChanged("Transaction_SID");
                }
            }
        }
        /// <summary>
        /// Second half of the composite primary key; like Transaction_SID, it is locked once
        /// Variable is loaded or assigned.
        /// </summary>
        [Column(Storage = "_Variable_SID", DbType = "Int NOT NULL", IsPrimaryKey = true)]
        public int Variable_SID
        {
            get { return this._Variable_SID; }
            set
            {
                if (this._Variable_SID != value)
                {
                    if (this._Variable.HasLoadedOrAssignedValue)
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    this.SendPropertyChanging();
                    this._Variable_SID = value;
                    this.SendPropertyChanged("Variable_SID");
                }
            }
        }
        [Column(Storage = "_Data_Value", DbType = "Float")]
        public double? Data_Value
        {
            get { return this._Data_Value; }
            set
            {
                // The != on double? treats null and a number as different, so both clearing the
                // value and setting it for the first time send notifications.
                if (this._Data_Value != value)
                {
                    this.SendPropertyChanging();
                    this._Data_Value = value;
                    this.SendPropertyChanged("Data_Value");
                    // Runs after the Data_Value notification, so listeners see the new raw value
                    // before Display_Data_Value is announced.
                    this.OnData_ValueChanged();
                }
            }
        }
        /// <summary>
        /// A plain flag with no association; setting it only raises the change notifications.
        /// </summary>
        [Column(Storage = "_Exclude", DbType = "Bit NOT NULL")]
        public bool Exclude
        {
            get { return this._Exclude; }
            set
            {
                if (this._Exclude != value)
                {
                    this.SendPropertyChanging();
                    this._Exclude = value;
                    this.SendPropertyChanged("Exclude");
                }
            }
        }
        /// <summary>
        /// The string column takes the name Cause, so the association to the Cause entity is
        /// exposed as Cause1.
        /// </summary>
        [Column(Storage = "_Cause", DbType = "VarChar(800)")]
        public string Cause
        {
            get { return this._Cause; }
            set
            {
                if (this._Cause != value)
                {
                    this.SendPropertyChanging();
                    this._Cause = value;
                    this.SendPropertyChanged("Cause");
                }
            }
        }
        /// <summary>
        /// Nullable key for Cause1; null means no cause is linked, and assigning Cause1 = null
        /// writes null here.
        /// </summary>
        [Column(Storage = "_Cause_SID", DbType = "Int")]
        public int? Cause_SID
        {
            get { return this._Cause_SID; }
            set
            {
                if (this._Cause_SID != value)
                {
                    if (this._Cause1.HasLoadedOrAssignedValue)
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    this.SendPropertyChanging();
                    this._Cause_SID = value;
                    this.SendPropertyChanged("Cause_SID");
                }
            }
        }
        /// <summary>
        /// Stored per row next to the value; the code here never compares Data_Value with Max_Value
        /// or Min_Value.
        /// </summary>
        [Column(Storage = "_Max_Value", DbType = "Float")]
        public double? Max_Value
        {
            get { return this._Max_Value; }
            set
            {
                if (this._Max_Value != value)
                {
                    this.SendPropertyChanging();
                    this._Max_Value = value;
                    this.SendPropertyChanged("Max_Value");
                }
            }
        }
        [Column(Storage = "_Min_Value", DbType = "Float")]
        public double? Min_Value
        {
            get { return this._Min_Value; }
            set
            {
                if (this._Min_Value != value)
                {
                    this.SendPropertyChanging();
                    this._Min_Value = value;
                    this.SendPropertyChanged("Min_Value");
                }
            }
        }
        /// <summary>
        /// Key for the File association, matched against File.SID; it is locked once File is loaded
        /// or assigned.
        /// </summary>
        [Column(Storage = "_CopDeviations_SID", DbType = "Int")]
        public int? CopDeviations_SID
        {
            get { return this._CopDeviations_SID; }
            set
            {
                if (this._CopDeviations_SID != value)
                {
                    if (this._File.HasLoadedOrAssignedValue)
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    this.SendPropertyChanging();
                    this._CopDeviations_SID = value;
                    this.SendPropertyChanged("CopDeviations_SID");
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
        /// <summary>
        /// Key for the User association, matched against User.SID; it is locked once User is loaded
        /// or assigned.
        /// </summary>
        [Column(Storage = "_GaugeOperator", DbType = "Int")]
        public int? GaugeOperator
        {
            get { return this._GaugeOperator; }
            set
            {
                if (this._GaugeOperator != value)
                {
                    if (this._User.HasLoadedOrAssignedValue)
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    this.SendPropertyChanging();
                    this._GaugeOperator = value;
                    this.SendPropertyChanged("GaugeOperator");
                }
            }
        }
        /// <summary>
        /// Its own text column; the User setter does not fill it in.
        /// </summary>
        [Column(Storage = "_GaugeOperatorName", DbType = "NVarChar(80)")]
        public string GaugeOperatorName
        {
            get { return this._GaugeOperatorName; }
            set
            {
                if (this._GaugeOperatorName != value)
                {
                    this.SendPropertyChanging();
                    this._GaugeOperatorName = value;
                    this.SendPropertyChanged("GaugeOperatorName");
                }
            }
        }
        #endregion
        #region Associations
        [Association(Name = "Cause_Transaction_Data", Storage = "_Cause1", ThisKey = "Cause_SID", OtherKey = "SID", IsForeignKey = true)]
        public Cause Cause1
        {
            get { return this._Cause1.Entity; }
            set
            {
                Cause previousValue = this._Cause1.Entity;
                // The setter also runs when the same value is given while nothing is loaded or
                // assigned yet. The first assignment, even of null, therefore marks the reference
                // as assigned, and from then on Cause_SID rejects direct changes.
                if (previousValue != value || !this._Cause1.HasLoadedOrAssignedValue)
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        // Clearing the reference before removing this row from the old parent's
                        // list means a re-entrant set of Cause1 during Remove finds null already
                        // in place and stops.
                        this._Cause1.Entity = null;
                        previousValue.Transaction_Datas.Remove(this);
                    }
                    this._Cause1.Entity = value;
                    if (value != null)
                    {
                        value.Transaction_Datas.Add(this);
                        // Writes the field rather than the Cause_SID property, which would throw
                        // now that the reference is assigned and would raise a second
                        // notification.
                        this._Cause_SID = value.SID;
                    }
                    else
                    {
                        // Unlinking leaves Cause_SID null.
                        this._Cause_SID = null;
                    }
                    this.SendPropertyChanged("Cause1");
                }
            }
        }
        /// <summary>
        /// Same steps as Cause1, keeping CopDeviations_SID equal to the linked File's SID.
        /// </summary>
        [Association(Name = "File_Transaction_Data", Storage = "_File", ThisKey = "CopDeviations_SID", OtherKey = "SID", IsForeignKey = true)]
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
                        previousValue.Transaction_Datas.Remove(this);
                    }
                    this._File.Entity = value;
                    if (value != null)
                    {
                        value.Transaction_Datas.Add(this);
                        this._CopDeviations_SID = value.SID;
                    }
                    else
                    {
                        this._CopDeviations_SID = null;
                    }
                    this.SendPropertyChanged("File");
                }
            }
        }
        /// <summary>
        /// Same steps as Cause1, keeping GaugeOperator equal to the linked User's SID.
        /// </summary>
        [Association(Name = "User_Transaction_Data", Storage = "_User", ThisKey = "GaugeOperator", OtherKey = "SID", IsForeignKey = true)]
        public User User
        {
            get { return this._User.Entity; }
            set
            {
                User previousValue = this._User.Entity;
                if (previousValue != value || !this._User.HasLoadedOrAssignedValue)
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        this._User.Entity = null;
                        previousValue.Transaction_Datas.Remove(this);
                    }
                    this._User.Entity = value;
                    if (value != null)
                    {
                        value.Transaction_Datas.Add(this);
                        this._GaugeOperator = value.SID;
                    }
                    else
                    {
                        this._GaugeOperator = null;
                    }
                    this.SendPropertyChanged("User");
                }
            }
        }
        /// <summary>
        /// Same steps as Cause1 for the Transaction half of the primary key.
        /// </summary>
        [Association(Name = "Transaction_Transaction_Data", Storage = "_Transaction", ThisKey = "Transaction_SID", OtherKey = "SID", IsForeignKey = true)]
        public Transaction Transaction
        {
            get { return this._Transaction.Entity; }
            set
            {
                Transaction previousValue = this._Transaction.Entity;
                if (previousValue != value || !this._Transaction.HasLoadedOrAssignedValue)
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        this._Transaction.Entity = null;
                        previousValue.Transaction_Datas.Remove(this);
                    }
                    this._Transaction.Entity = value;
                    if (value != null)
                    {
                        value.Transaction_Datas.Add(this);
                        this._Transaction_SID = value.SID;
                    }
                    else
                    {
                        // Transaction_SID is a non-null int, so unlinking sets it to 0 rather than
                        // null.
                        this._Transaction_SID = default(int);
                    }
                    this.SendPropertyChanged("Transaction");
                }
            }
        }
        /// <summary>
        /// Same steps as Cause1 for the Variable half of the primary key.
        /// </summary>
        [Association(Name = "Variable_Transaction_Data", Storage = "_Variable", ThisKey = "Variable_SID", OtherKey = "SID", IsForeignKey = true)]
        public Variable Variable
        {
            get { return this._Variable.Entity; }
            set
            {
                Variable previousValue = this._Variable.Entity;
                if (previousValue != value || !this._Variable.HasLoadedOrAssignedValue)
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        this._Variable.Entity = null;
                        previousValue.Transaction_Datas.Remove(this);
                    }
                    this._Variable.Entity = value;
                    if (value != null)
                    {
                        value.Transaction_Datas.Add(this);
                        this._Variable_SID = value.SID;
                    }
                    else
                    {
                        // As with Transaction, unlinking resets the non-null key to 0.
                        this._Variable_SID = default(int);
                    }
                    this.SendPropertyChanged("Variable");
                }
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Each default EntityRef starts with nothing loaded or assigned, which leaves the key
        /// setters free until an association is set or loaded.
        /// </summary>
        public Transaction_Data()
        {
            this._Cause1 = default(EntityRef<Cause>);
            this._File = default(EntityRef<File>);
            this._User = default(EntityRef<User>);
            this._Transaction = default(EntityRef<Transaction>);
            this._Variable = default(EntityRef<Variable>);
        }
        #endregion
        #region Property Notification
        /// <summary>
        /// Raised before the field is written, with the shared empty-name arguments.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (this.PropertyChanging != null)
                this.PropertyChanging(this, emptyChangingEventArgs);
        }
        /// <summary>
        /// Builds new arguments on each call, so the property name travels with the event.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region IDisposable
        /// <summary>
        /// Releases the unmanaged resources used by the Transaction_Data and
        /// optionally releases the managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running for a row that has already been disposed.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Releases the unmanaged resources used by the Transaction_Data and
        /// optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false
        /// to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose( bool disposing )
        {
            // Check to see if Dispose has already been called.
            if( !Disposed )
            {
                // Dispose(bool) only sets the flag: the first call marks the row disposed, and
                // later calls with either argument change nothing.
                _disposed = true;
            }
        }
        /// <summary>
        /// This destructor will run only if the Dispose method
        /// does not get called.
        /// </summary>
        ~Transaction_Data() 
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal for readability and maintainability.
            Dispose( false );
        }
        #endregion
    }
    #endregion
}
