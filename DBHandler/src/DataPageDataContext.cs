/*
 * LINQ to SQL data context for the measurement database. It exposes each mapped table as a
 * Table<T>, adds lookup and raw-SQL query helpers over parts, traces, variables and transactions,
 * and wraps SubmitChanges with conflict resolution and audit logging. UI selection (part, parts,
 * query, category, selection mode) is kept in static fields keyed by SID, so a freshly created
 * context re-resolves the same selection from its own tables. Insert, update and delete hooks for
 * Query and Part mirror submitted changes into lazily built ObservableCollections, marshalling to
 * the WPF dispatcher when called from another thread. Property-change notifications can be batched
 * by pairing BeginPropertyChange with EndPropertyChanged, and connection state changes arrive
 * through a weak event listener registered by every constructor.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Common;
using System.Globalization;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    using System.Data.Linq.Mapping;
    using System.Data;

    [global::System.Data.Linq.Mapping.DatabaseAttribute(Name="Demo")]
    public sealed class DataPageDataContext : System.Data.Linq.DataContext, System.ComponentModel.INotifyPropertyChanged, IWeakEventListener
    {
        #region 杂项方法及属性
        /// <summary>
        /// Distinct trace names of parts not soft-deleted; the filter goes through the Part
        /// association, so a name used only by deleted parts is left out.
        /// </summary>
        public IEnumerable<string> GetAllTraceNames()
        {
            var ret = Part_Trace_Names
                .Where(p=>p.Part.Part_Deleted==false)
                .Select(p => p.Trace_Name);
            return ret.Distinct();
        }
        /// <summary>
        /// Unlike the overload above, this applies no Part_Deleted filter and only restricts the
        /// rows to the given part's SID.
        /// </summary>
        public IEnumerable<string> GetAllTraceNames(int nPart_SID)
        {
            var ret = Part_Trace_Names
                .Where(p => p.Part_SID == nPart_SID)
                .Select(p => p.Trace_Name);
            return ret.Distinct();
        }
        /// <summary>
        /// Returns the deferred query, not a list, so each enumeration runs it again against the
        /// database.
        /// </summary>
        public IEnumerable<Part_Trace_Name> GetAllTrace(int nPart_SID)
        {
            var ret = Part_Trace_Names
                .Where(p => p.Part_SID == nPart_SID);
            return ret;
        }
        /// <summary>
        /// Finds trace values actually recorded under this trace name in the given part's
        /// transactions. The innermost select picks the part's transactions, the middle one the
        /// Trace_Value_SIDs linked to them under the trace name's SID, and the outer one returns
        /// those Trace_Value rows. A null trace name yields null rather than an empty sequence.
        /// </summary>
        public IEnumerable<Trace_Value> GetAllTraceValues(int nPart_SID,Part_Trace_Name partTraceName)
        {
            if (partTraceName == null) return null;
            string cmdText =
                "select SID, Part_SID, Trace_Value "+
                "FROM  Trace_Value "+
                "where sid in ("+
                    "select distinct trace_value_sid "+
                    "from Transaction_Trace_Data "+
                    "where Transaction_SID in("+
                        "select SID from [transaction] "+
                        "where Part_SID={0})"+
                    "and part_trace_name_sid={1})";
            // ExecuteQuery turns {0} and {1} into command parameters filled from the array, so
            // nPart_SID and partTraceName.SID are not spliced into the SQL text.
            return ExecuteQuery<Trace_Value>(cmdText, new object[] { nPart_SID, partTraceName.SID });
        }
        /// <summary>
        /// Same nesting as the overload above, but the trace is matched by name through a join on
        /// Part_Trace_Name, and only the distinct value strings come back.
        /// </summary>
        public IEnumerable<string> GetAllTraceValues(int nPart_SID, string partTraceName)
        {
            string cmdText =
                "select distinct Trace_Value "+
                "FROM  Trace_Value " +
                "where sid in (" +
                    "select distinct trace_value_sid " +
                    "from Transaction_Trace_Data ttd,Part_Trace_Name ptn "+
                    "where ttd.Part_Trace_Name_SID=ptn.SID and ttd.Transaction_SID in(" +
                        "select SID from [transaction] where Part_SID={0})"+
                    "and ptn.Trace_Name={1})";
            return ExecuteQuery<string>(cmdText, new object[] { nPart_SID, partTraceName });
        }
        /// <summary>
        /// No part filter: distinct values recorded under the given trace name across every part.
        /// </summary>
        public IEnumerable<string> GetAllTraceValues(string partTraceName)
        {
            string cmdText =
                "select distinct Trace_Value " +
                "FROM  Trace_Value " +
                "where sid in (" +
                    "select distinct trace_value_sid " +
                    "from Transaction_Trace_Data ttd,Part_Trace_Name ptn " +
                    "where ttd.Part_Trace_Name_SID=ptn.SID "+
                    "and ptn.Trace_Name={0})";
            return ExecuteQuery<string>(cmdText, new object[] { partTraceName });
        }

        //清除查询
        public bool RemoveQuery(Query qr)
        {
            // Detaches the query from its macros, queues deletion of its where clauses and of the
            // query itself, then submits once and writes a log entry; any exception is passed to
            // ExceptionHandler and the result is false.
            try
            {
                // The macros are walked over a copied list and kept; only their Query reference is
                // cleared, so they survive the delete without pointing at a removed row.
                foreach (Part_Macro pm in qr.Part_Macros.ToList())
                {
                    pm.Query = null;
                }
                // The where clauses are queued in the same change set as the query, so the single
                // submit below removes both together.
                this.QueryWheres.DeleteAllOnSubmit(qr.QueryWheres);
                Queries.DeleteOnSubmit(qr);
                SubmitChangesAndAddLog("Delete Query : " + qr.Query_Name);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }

        //获取所有用户头像
        public List<global::DBHandler.File> GetAllUserPhotoes()
        {
            // Raw SQL returns only SID, MD5, ExtensionName and IsCompressed for files referenced
            // as a photo by any user; each File is initialised before the list is returned.
            string cmdText = @"SELECT fl.SID,fl.MD5,fl.ExtensionName,fl.IsCompressed
                            FROM [File] as fl
                            where fl.SID in (select Photo_SID from [User])";
            List<File> ret = this.ExecuteQuery<File>(cmdText).ToList();
            foreach (File fl in ret)
            {
                fl.Initialize();
            }
            return ret;
        }

        //指定的登陆账号是否存在
        public bool UserCodeExist(string code)
        {
            // Counts users with this login code; FirstOrDefault gives 0 when no row comes back, so
            // the result is then false.
            string sql = "Select count(SID) from [User] where [Code]={0}";
            int ret = this.ExecuteQuery<int>(sql, code).FirstOrDefault<int>();
            return (ret > 0);
        }
        //指定的登陆密码已经被使用
        public bool UserPasswordExist(string password)
        {
            // The Password column is compared against the MD5 hash of the given text, turned into
            // a string by DPMD5, so the stored form and this conversion must match for a hit.
            string sql = "Select count(SID) from [User] where [Password]={0}";
            int ret = this.ExecuteQuery<int>(sql,
                DPMD5.ConvertByteArrayToString(DPMD5.GetMD5HashFromString(password))).FirstOrDefault<int>();
            return (ret > 0);
        }

        //用户登陆权限验证
        public bool ValidateUserLogon(string userCode)
        {
            // A code equal to "administrator", compared ignoring case under the current culture,
            // is accepted at once without the status or inactivity checks below.
            if (string.Equals(userCode,"administrator",StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            string sql = "Select [Status] from [User] where [Code]={0}";
            int? nStatus = this.ExecuteQuery<int?>(sql, userCode).FirstOrDefault<int?>();
            // A missing status is read as 0; the number is cast to UserStatus only when the enum
            // defines it, otherwise it is treated as Normal. Any status other than Normal rejects
            // the logon.
            UserStatus userStatus = Enum.IsDefined(typeof(UserStatus), nStatus ?? 0) ? (UserStatus)(nStatus ?? 0) : UserStatus.Normal;
            if (userStatus != UserStatus.Normal)
            {
                // The resource key is "str" followed by the enum member name, so a user with
                // status NoLoginOver180Days gets the text of "strNoLoginOver180Days".
                var err = "str" + userStatus.ToString();
                ExceptionHandler.ThrowException(DPApplication.GetAppResource(err), true);
                return false;
            }
            // Inactivity is measured from LastAccessTime, or from RegisterDate when no access time
            // is stored.
            sql = "Select [LastAccessTime] from [User] where [Code]={0}";
            DateTime? lastTime = this.ExecuteQuery<DateTime?>(sql, userCode).FirstOrDefault<DateTime?>();
            if (lastTime == null)
            {
                sql = "Select [RegisterDate] from [User] where [Code]={0}";
                lastTime = this.ExecuteQuery<DateTime?>(sql, userCode).FirstOrDefault<DateTime?>();
            }
            // When neither date exists, the fallback of five years ago gives a span of about 1826
            // days, so such an account is locked. Example: a last access 200 days ago gives
            // span.Days 200, which is at least 180, so the status update below runs and false is
            // returned.
            TimeSpan span = DateTime.Now - (lastTime ?? DateTime.Now.AddYears(-5));
            if (span.Days >= 180)
            {
                // The new status is written before the message is raised, so later attempts are
                // refused by the status check above without repeating this calculation.
                sql = "Update [User] set Status={0} where [Code]={1}";
                this.ExecuteCommand(sql, (int)UserStatus.NoLoginOver180Days, userCode);
                ExceptionHandler.ThrowException(DPApplication.GetAppResource("strNoLoginOver180Days"), true);
                return false;
            }
            return true;
        }

        //静态属性
        static private int? _selectedPartID = null;
        /// <summary>
        /// Static, so every context instance shares one selected part SID; the Part entity itself
        /// is cached per instance in _selectedPart.
        /// </summary>
        static public int? SelectedPartID
        {
            get { return _selectedPartID; }
            set { _selectedPartID = value; }
        }
        /// <summary>
        /// The getter lazily resolves the shared SID against this context's Parts table, so a new
        /// context returns its own entity for the same selection.
        /// </summary>
        public Part SelectedPart
        {
            get
            {
                if (_selectedPart == null && _selectedPartID != null)
                {
                    _selectedPart = this.Parts.FirstOrDefault(p => p.SID == _selectedPartID.Value);
                }
                return _selectedPart;
            }
            set
            {
                // Comparison is by reference: assigning the same instance raises nothing, while a
                // different entity object with the same SID still counts as a change and raises
                // both notifications.
                if (!ReferenceEquals(_selectedPart, value))
                {
                    _selectedPart = value;
                    if (_selectedPart != null)
                    {
                        _selectedPartID = _selectedPart.SID;
                    }
                    else
                    {
                        _selectedPartID = null;
                    }
                    SendPropertyChanged("SelectedPart");
                    SendPropertyChanged("SelectedPartFullName");
                }
            }
        }
        /// <summary>
        /// Builds the display path by prefixing the names of SelectedCategory and each ancestor
        /// reached through Category1. Example: part "Bracket" under category "B" whose parent is
        /// "A" gives "A\B\Bracket". With no selected part the result is empty; with no selected
        /// category it is just the part's DisplayName. The category comes from the static
        /// selection, not from the part.
        /// </summary>
        public string SelectedPartFullName
        {
            get
            {
                string str = string.Empty;
                if (this.SelectedPart != null)
                {
                    Category cg;
                    str = this.SelectedPart.DisplayName;
                    for (cg = SelectedCategory; cg != null; cg = cg.Category1)
                    {
                        str = cg.Name + "\\" + str;
                    }
                }
                return str;
            }
        }
        private Part _selectedPart=null;

        /// <summary>
        /// Shared across instances like _selectedPartID; holds the SIDs of the multi-selection.
        /// </summary>
        static private List<int> _selectedPartIDs = new List<int>();
        /// <summary>
        /// The getter builds the list once per instance from the shared SIDs; later changes to
        /// those SIDs from another instance do not rebuild an already cached list. The setter
        /// replaces the shared SIDs with those of the new list, leaves them empty when set to null,
        /// and raises SelectedParts.
        /// </summary>
        public List<Part> SelectedParts
        {
            get {
                if (_selectedParts == null)
                {
                    _selectedParts = this.Parts.Where(p => _selectedPartIDs.Contains(p.SID)).ToList();
                }
                return _selectedParts; 
            }
            set 
            {
                if (!ReferenceEquals(_selectedParts, value))
                {
                    _selectedParts = value;
                    _selectedPartIDs.Clear();
                    if (_selectedParts != null)
                    {
                        _selectedPartIDs = _selectedParts.Select(p => p.SID).ToList();
                    }
                    SendPropertyChanged("SelectedParts");
                }
            }
        }
        private List<Part> _selectedParts=null;

        static private int? _selectedQureyID = null;
        /// <summary>
        /// Nothing is cached: each get queries the Queries table of Current, the manager's current
        /// context rather than this instance, and gives null when no SID is stored or none matches.
        /// The setter stores only the SID and raises no notification.
        /// </summary>
        static public Query SelectedQurey
        {
            get
            {
                if (_selectedQureyID != null)
                {
                    return Current.Queries.Where(p => p.SID == _selectedQureyID).FirstOrDefault();
                }
                else
                    return null;
            }
            set
            {
                if (value != null)
                    _selectedQureyID = value.SID;
                else
                    _selectedQureyID = null;
            }
        }
        
        static private int? _selectedCategoryID = null;
        /// <summary>
        /// Same scheme as SelectedQurey: only the SID is kept and every read queries
        /// Current.Categories.
        /// </summary>
        static public Category SelectedCategory
        {
            get
            {
                if (_selectedCategoryID != null)
                {
                    Category cg = Current.Categories.Where(p => p.SID == _selectedCategoryID).FirstOrDefault();                        
                    return cg;
                }
                else
                    return null;
            }
            set
            {
                if (value != null)
                    _selectedCategoryID = value.SID;
                else
                    _selectedCategoryID = null;
            }
        }

        /// <summary>
        /// Static with initial value Single; shared by all instances and not announced through
        /// PropertyChanged.
        /// </summary>
        static private PartSelectionModes _partSelectionMode = PartSelectionModes.Single;
        static public PartSelectionModes PartSelectionMode
        {
            get { return _partSelectionMode; }
            set { _partSelectionMode = value; }
        }
        #endregion

        #region 静态属性及Part方法

        /// <summary>
        /// Returns the part by SID whether or not it is soft-deleted; the name overload below skips
        /// deleted parts.
        /// </summary>
        public Part GetPart(int nSID)
        {
            var ret = this.Parts.Where(p => p.SID == nSID);
            return ret.FirstOrDefault();
        }
        /// <summary>
        /// Name match runs in SQL among parts not soft-deleted; when several rows qualify, the
        /// first one returned wins.
        /// </summary>
        public Part GetPart(string ptName)
        {
            var ret = this.Parts.Where(p => p.Part_Deleted == false && string.Equals(p.Part_Name, ptName));
            return ret.FirstOrDefault();
        }
        public Part_Alignment GetPartAlignment(int nPart_SID, string alignmentName)
        {
            var ret = this.Part_Alignments.Where(p => p.Part_SID == nPart_SID && string.Equals(p.Name, alignmentName));
            return ret.FirstOrDefault();
        }

        public Trace_Value GetTraceValue(int nPart_SID, string traceValue)
        {
            // Trace_Value1 holds the value text; the lookup is scoped to the given part.
            var ret = this.Trace_Values.Where(p => p.Part_SID == nPart_SID && string.Equals(p.Trace_Value1, traceValue));
            return ret.FirstOrDefault();
        }
        #endregion

        #region Categroy相关
        //获取最顶级部门
        public IEnumerable<Department> GetTopLevelDepartments()
        {
            // Departments whose ParentDepartment_SID is 0 are the roots; the query is deferred.
            var ret = this.Departments.Where(p => p.ParentDepartment_SID == 0);
            return ret;
        }

        #endregion

        #region 杂项和Variable以及Feature访问相关的方法
        //指定特征的变量
        public Variable GetVariable(int nPart_Dim_Feature_SID, string variableName)
        {
            var ret = this.Variables.Where(p => p.Part_Dim_Feature_SID == nPart_Dim_Feature_SID && string.Equals(p.Variable_Name, variableName));
            return ret.FirstOrDefault();
        }
        /// <summary>
        /// Reads the variables through the Part_Dim_Feat association rather than querying by part.
        /// </summary>
        public IEnumerable<Variable> GetAllVariables(int nPart_SID, Part_Dim_Feat pdf)
        {
            return pdf.Variables;
        }
        /// <summary>
        /// GetVariableSIDSQL supplies either a SID list or subquery text, placed as it is inside
        /// the IN clause; null becomes -1 so the SQL stays valid and matches no ordinary SID.
        /// Results are further limited to variables whose feature belongs to the given part.
        /// </summary>
        public IEnumerable<Variable> GetAllVariables(int nPart_SID, Query qr)
        {
            string sqlCmds = qr.GetVariableSIDSQL();
            if (sqlCmds == null)
                sqlCmds = "-1";
            string cmdText = string.Format(@"select * from [Variable] vr 
                    where vr.Part_Dim_Feature_SID in (select pdf.SID from [Part_Dim_Feat] pdf where pdf.Part_SID='{1}')
                    and vr.SID in ({0})", sqlCmds, nPart_SID);
            return this.ExecuteQuery<Variable>(cmdText);

        }
        /// <summary>
        /// Same as the overload above without the part restriction: every variable the query
        /// selects.
        /// </summary>
        public IEnumerable<Variable> GetAllVariables(Query qr)
        {
            string sqlCmds = qr.GetVariableSIDSQL();
            if (sqlCmds == null)
                sqlCmds = "-1";
            string cmdText = string.Format(@"select * from [Variable] vr 
                    where vr.SID in ({0})",sqlCmds);
         
            return this.ExecuteQuery<Variable>(cmdText);

        }
        //获取指定Part和Feature_Name对应的Part_Feature
        public Part_Feature GetPartFeature(int nPart_SID, string featureName)
        {
            var ret = this.Part_Features.Where(p => p.Part_SID == nPart_SID && string.Equals(p.Feature_Name, featureName));
            return ret.FirstOrDefault();
        }
        /// <summary>
        /// Finds a stored Transform whose twelve cells, rows 0 to 3 by columns 0 to 2, each lie
        /// within 0.0001 of the given matrix; null cells count as 0.0. The array must have at least
        /// four rows and three columns. Example: a stored Data00 of 1.00005 matches 1.0, a stored
        /// 1.0002 does not. The first matching row is returned, or null.
        /// </summary>
        public Transform GetTransform(double[,] matrixArray)
        {
            //try to identify them by more granularly
            var ret = this.Transforms.Where(p => Math.Abs((p.Data00 ?? 0.0) - matrixArray[0, 0]) < 0.0001 && 
                Math.Abs((p.Data01 ?? 0.0) - matrixArray[0, 1]) < 0.0001 &&
                Math.Abs((p.Data02 ?? 0.0) - matrixArray[0, 2]) < 0.0001 &&
                Math.Abs((p.Data10 ?? 0.0) - matrixArray[1, 0]) < 0.0001 && 
                Math.Abs((p.Data11 ?? 0.0) - matrixArray[1, 1]) < 0.0001 &&
                Math.Abs((p.Data12 ?? 0.0) - matrixArray[1, 2]) < 0.0001 &&
                Math.Abs((p.Data20 ?? 0.0) - matrixArray[2, 0]) < 0.0001 &&
                Math.Abs((p.Data21 ?? 0.0) - matrixArray[2, 1]) < 0.0001 &&
                Math.Abs((p.Data22 ?? 0.0) - matrixArray[2, 2]) < 0.0001 &&
                Math.Abs((p.Data30 ?? 0.0) - matrixArray[3, 0]) < 0.0001 &&
                Math.Abs((p.Data31 ?? 0.0) - matrixArray[3, 1]) < 0.0001 &&
                Math.Abs((p.Data32 ?? 0.0) - matrixArray[3, 2]) < 0.0001);
            return ret.FirstOrDefault();
        }
        /// <summary>
        /// Link of one transaction to one trace name; the overload below also requires a particular
        /// trace value.
        /// </summary>
        public Transaction_Trace_Data GetTransactionTraceData(int nTransaction_SID, int nPartTraceNameSID)
        {
            var ret = Transaction_Trace_Datas.Where(p => p.Transaction_SID == nTransaction_SID && p.Part_Trace_Name_SID == nPartTraceNameSID);
            return ret.FirstOrDefault();

        }
        public Transaction_Trace_Data GetTransactionTraceData(int nTransaction_SID, int nPartTraceNameSID, int nTraceValueSID)
        {
            var ret = Transaction_Trace_Datas.Where(p => p.Transaction_SID == nTransaction_SID && p.Part_Trace_Name_SID == nPartTraceNameSID && p.Trace_Value_SID == nTraceValueSID);
            return ret.FirstOrDefault();
        }
        /// <summary>
        /// Looks up the single measured value of a variable in a transaction; FirstOrDefault gives
        /// the first row found or null.
        /// </summary>
        public Transaction_Data GetTransactionData(int nVariable_SID, int nTransaction_SID) 
        {
            var ret = Transaction_Datas.Where(p => p.Variable_SID == nVariable_SID && p.Transaction_SID == nTransaction_SID);
            return ret.FirstOrDefault();
        }
        /// <summary>
        /// Data rows of one variable restricted to the given transactions; the list test is part of
        /// the translated query, which runs only when the result is enumerated.
        /// </summary>
        public IEnumerable<Transaction_Data> GetAllTransactionDatas(Variable vr,List<Transaction> transList) 
        {
            var ret = Transaction_Datas.Where(p => transList.Contains(p.Transaction) && p.Variable == vr);
            return ret;
        }
        public IEnumerable<Transaction_Data> GetAllTransactionDatas(List<Variable> vrList, List<Transaction> transList)
        {
            // Same for several variables at once; both list tests are evaluated inside the
            // translated query.
            var ret = Transaction_Datas.Where(p => transList.Contains(p.Transaction) && vrList.Contains(p.Variable));
            return ret;
        }
        #endregion

        /// <summary>
        /// Starts as the manager's default option; the DPDatabaseOption constructor and the
        /// DatabaseOption setter replace it, and DataBaseInfomation reads from it.
        /// </summary>
        DPDatabaseOption _databaseOption = DataPageDataContextManager.Default.DefaultDatabaseOption;
        /// <summary>
        /// Names waiting to be raised while a BeginPropertyChange batch is open; kept distinct and
        /// in order of first arrival.
        /// </summary>
        List<string> _propertiesChanged = new List<string>();

        #region 构造函数
        /// <summary>
        /// Every constructor ends in OnCreated, so each context listens to its connection's state
        /// changes; all of them share the static attribute mapping unless one is passed in.
        /// </summary>
        public DataPageDataContext(string connection)
            : base(connection, mappingSource)
        {
            OnCreated();
        }
        
        public DataPageDataContext(IDbConnection connection)
            : base(connection, mappingSource)
        {
            OnCreated();
        }

        public DataPageDataContext(string connection, MappingSource mappingSource)
            : base(connection, mappingSource)
        {
            OnCreated();
        }

        public DataPageDataContext(IDbConnection connection, MappingSource mappingSource) :
            base(connection, mappingSource)
        {
            OnCreated();
        }
        #endregion

        #region 数据表属性

        public System.Data.Linq.Table<Category_Part> Category_Parts
        {
            get
            {
                return this.GetTable<Category_Part>();
            }
        }

        public System.Data.Linq.Table<Transaction_Trace_Data> Transaction_Trace_Datas
        {
            get
            {
                return this.GetTable<Transaction_Trace_Data>();
            }
        }

        public System.Data.Linq.Table<Trace_Value> Trace_Values
        {
            get
            {
                return this.GetTable<Trace_Value>();
            }
        }

        public System.Data.Linq.Table<SID_Control> SID_Controls
        {
            get
            {
                return this.GetTable<SID_Control>();
            }
        }

        public System.Data.Linq.Table<Query> Queries
        {
            get
            {
                return this.GetTable<Query>();
            }
        }

        public System.Data.Linq.Table<QueryWhere> QueryWheres
        {
            get
            {
                return this.GetTable<QueryWhere>();
            }
        }

        public System.Data.Linq.Table<Part_Macro_Transaction> Part_Macro_Transactions
        {
            get
            {
                return this.GetTable<Part_Macro_Transaction>();
            }
        }

        public System.Data.Linq.Table<File> Files
        {
            get
            {
                return this.GetTable<File>();
            }
        }

        public System.Data.Linq.Table<VariableSet> VariableSets
        {
            get
            {
                return this.GetTable<VariableSet>();
            }
        }

        public System.Data.Linq.Table<VariableSet_Variable> VariableSet_Variables
        {
            get
            {
                return this.GetTable<VariableSet_Variable>();
            }
        }

        public System.Data.Linq.Table<User_Right> User_Rights
        {
            get
            {
                return this.GetTable<User_Right>();
            }
        }

        public System.Data.Linq.Table<Right> Rights
        {
            get
            {
                return this.GetTable<Right>();
            }
        }

        public System.Data.Linq.Table<Role> Roles
        {
            get
            {
                return this.GetTable<Role>();
            }
        }

        public System.Data.Linq.Table<Role_User> Role_Users
        {
            get
            {
                return this.GetTable<Role_User>();
            }
        }

        public System.Data.Linq.Table<Role_Right> Role_Rights
        {
            get
            {
                return this.GetTable<Role_Right>();
            }
        }

        public System.Data.Linq.Table<Part_Macro_Variable> Part_Macro_Variables
        {
            get
            {
                return this.GetTable<Part_Macro_Variable>();
            }
        }

        public System.Data.Linq.Table<Department_User> Department_Users
        {
            get
            {
                return this.GetTable<Department_User>();
            }
        }

        public System.Data.Linq.Table<Department> Departments
        {
            get
            {
                return this.GetTable<Department>();
            }
        }

        public System.Data.Linq.Table<Transform> Transforms
        {
            get
            {
                return this.GetTable<Transform>();
            }
        }

        public System.Data.Linq.Table<Feature_Hit> Feature_Hits
        {
            get
            {
                return this.GetTable<Feature_Hit>();
            }
        }

        public System.Data.Linq.Table<Part_Dim_Feat_Ext> Part_Dim_Feat_Exts
        {
            get
            {
                return this.GetTable<Part_Dim_Feat_Ext>();
            }
        }

        public System.Data.Linq.Table<Vector3D> Vector3Ds
        {
            get
            {
                return this.GetTable<Vector3D>();
            }
        }

        public System.Data.Linq.Table<Point3D> Point3Ds
        {
            get
            {
                return this.GetTable<Point3D>();
            }
        }

        public System.Data.Linq.Table<Part_WebReport_Macro> Part_WebReport_Macros
        {
            get
            {
                return this.GetTable<Part_WebReport_Macro>();
            }
        }

        public System.Data.Linq.Table<Part_WebReportGroup> Part_WebReportGroups
        {
            get
            {
                return this.GetTable<Part_WebReportGroup>();
            }
        }

        public System.Data.Linq.Table<Part_WebReportGroup_WebReport> Part_WebReportGroup_WebReports
        {
            get
            {
                return this.GetTable<Part_WebReportGroup_WebReport>();
            }
        }

        public System.Data.Linq.Table<Part_WebReport> Part_WebReports
        {
            get
            {
                return this.GetTable<Part_WebReport>();
            }
        }

        public System.Data.Linq.Table<Part_Macro_ExtraPart> Part_Macro_ExtraParts
        {
            get
            {
                return this.GetTable<Part_Macro_ExtraPart>();
            }
        }

        public System.Data.Linq.Table<Category> Categories
        {
            get
            {
                return this.GetTable<Category>();
            }
        }

        public System.Data.Linq.Table<Database_Identifier> Database_Identifiers
        {
            get
            {
                return this.GetTable<Database_Identifier>();
            }
        }

        public System.Data.Linq.Table<Part_Macro> Part_Macros
        {
            get
            {
                return this.GetTable<Part_Macro>();
            }
        }

        public System.Data.Linq.Table<Cause> Causes
        {
            get
            {
                return this.GetTable<Cause>();
            }
        }

        public System.Data.Linq.Table<Variable_Statistic> Variable_Statistics
        {
            get
            {
                return this.GetTable<Variable_Statistic>();
            }
        }

        public System.Data.Linq.Table<Part_AutoDelivery> Part_AutoDeliveries
        {
            get
            {
                return this.GetTable<Part_AutoDelivery>();
            }
        }

        public System.Data.Linq.Table<Part_AutoDelivery_WebReport> Part_AutoDelivery_WebReports
        {
            get
            {
                return this.GetTable<Part_AutoDelivery_WebReport>();
            }
        }

        public System.Data.Linq.Table<Log> Logs
        {
            get
            {
                return this.GetTable<Log>();
            }
        }

        public System.Data.Linq.Table<Variable_Nominal> Variable_Nominals
        {
            get
            {
                return this.GetTable<Variable_Nominal>();
            }
        }

        public System.Data.Linq.Table<Part_Feature_Hit> Part_Feature_Hits
        {
            get
            {
                return this.GetTable<Part_Feature_Hit>();
            }
        }

        public System.Data.Linq.Table<Part_Feature> Part_Features
        {
            get
            {
                return this.GetTable<Part_Feature>();
            }
        }

        public System.Data.Linq.Table<Part_Dim_Feat> Part_Dim_Feats
        {
            get
            {
                return this.GetTable<Part_Dim_Feat>();
            }
        }

        public System.Data.Linq.Table<Part_Trace_Name> Part_Trace_Names
        {
            get
            {
                return this.GetTable<Part_Trace_Name>();
            }
        }

        public System.Data.Linq.Table<Part_Alignment> Part_Alignments
        {
            get
            {
                return this.GetTable<Part_Alignment>();
            }
        }

        public System.Data.Linq.Table<Part_Dim_Feat_Profile> Part_Dim_Feat_Profiles
        {
            get
            {
                return this.GetTable<Part_Dim_Feat_Profile>();
            }
        }

        public System.Data.Linq.Table<Part_Ext> Part_Exts
        {
            get
            {
                return this.GetTable<Part_Ext>();
            }
        }

        public System.Data.Linq.Table<Part_Feature_Ext> Part_Feature_Exts
        {
            get
            {
                return this.GetTable<Part_Feature_Ext>();
            }
        }

        public System.Data.Linq.Table<User_Category> User_Categories
        {
            get
            {
                return this.GetTable<User_Category>();
            }
        }

        public System.Data.Linq.Table<User> Users
        {
            get
            {
                return this.GetTable<User>();
            }
        }

        public System.Data.Linq.Table<Part> Parts
        {
            get
            {
                return this.GetTable<Part>();
            }
        }

        public System.Data.Linq.Table<Transaction_Data> Transaction_Datas
        {
            get
            {
                return this.GetTable<Transaction_Data>();
            }
        }

        public System.Data.Linq.Table<Transaction_Lot> Transaction_Lots
        {
            get
            {
                return this.GetTable<Transaction_Lot>();
            }
        }

        public System.Data.Linq.Table<Transaction> Transactions
        {
            get
            {
                return this.GetTable<Transaction>();
            }
        }

        public System.Data.Linq.Table<Variable> Variables
        {
            get
            {
                return this.GetTable<Variable>();
            }
        }

        public System.Data.Linq.Table<OptionSet> OptionSets
        {
            get
            {
                return this.GetTable<OptionSet>();
            }
        }

        public System.Data.Linq.Table<OptionValue> OptionValues
        {
            get
            {
                return this.GetTable<OptionValue>();
            }
        }
        #endregion

        #region 数据库文件访问管理

        public File GetFile(int? nSID)
        {
            if (nSID == null) return null;
            string cmdText =
                @"SELECT fl.SID,fl.MD5,fl.ExtensionName,fl.IsCompressed
                            FROM [File] as fl
                            where fl.SID={0}";
            File ret= this.ExecuteQuery<File>(cmdText, nSID).FirstOrDefault();
            return ret;
        }
        public File GetFile(string md5)
        {
            string cmdText =
                @"SELECT fl.SID,fl.MD5,fl.ExtensionName,fl.IsCompressed
                            FROM [File] as fl
                            where fl.MD5={0}";
            File ret = this.ExecuteQuery<File>(cmdText, md5).FirstOrDefault();
            return ret;          
        }
        public File UploadFile(string localFileName)
        {
            try
            {
                string md5 = DPMD5.ConvertByteArrayToString(DPMD5.GetMD5HashFromFile(localFileName));
                File fl = GetFile(md5);
                if (fl == null)
                {
                    fl = new File();
                    fl.InitializeFromFile(localFileName);
                    Files.InsertOnSubmit(fl);
                    SubmitChanges();
                }
                return fl;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return null;
            }
        }
        
        #endregion 

        #region 数据库服务器管理

        /// <summary>
        /// Delegates to DataPageDataContextManager; the static selection properties read their
        /// tables through it.
        /// </summary>
        static public DataPageDataContext Current
        {
            get { return DataPageDataContextManager.Default.CurrentDataContext; }
        }

        #region 实现IWeakEventListener接口，侦听数据库的链接情况

        /// <summary>
        /// Only events from DBConnectStateChangeEventManager are forwarded; true is returned for
        /// any manager, reporting the event as handled.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(DBConnectStateChangeEventManager))
            {
                Connection_StateChange(sender, (StateChangeEventArgs)e);
            }
            return true;
        }
        /// <summary>
        /// Builds the connection string from the option and keeps the option, whose DatabaseType
        /// DatabaseCanBeConnected checks later.
        /// </summary>
        public DataPageDataContext(DPDatabaseOption dbOption):base(dbOption.GetConnectionString(), mappingSource)
        {
            DatabaseOption = dbOption;
            OnCreated();
        }

        /// <summary>
        /// Subscribes this context to the Connection object's state changes through
        /// DBConnectStateChangeEventManager; ReceiveWeakEvent then routes them to
        /// Connection_StateChange.
        /// </summary>
        private void OnCreated()
        {
            WeakEventManagerBase<DBConnectStateChangeEventManager>.AddListener(Connection, this);
        }

        /// <summary>
        /// Both properties depend on the connection, so bindings re-read them; sent through
        /// SendPropertyChanged, they are held back while a batch is open.
        /// </summary>
        private void Connection_StateChange(object sender, StateChangeEventArgs e)
        {
            SendPropertyChanged("DatabaseIsConnected");
            SendPropertyChanged("DataBaseInfomation");
        }

        #endregion

        public DPDatabaseOption DatabaseOption
        {
            get { return _databaseOption; }
            set { _databaseOption = value; }
        }

        public bool DatabaseIsConnected
        {
            get
            {
                // True only in the Open state; Connecting, Executing, Fetching or Broken all give
                // false.
                return Connection != null && Connection.State == ConnectionState.Open;
            }
        }

        public string DataBaseInfomation
        {
            get { return _databaseOption.DataBaseInfomation; }
        }
        
        #region Database Management methods

        // Provide a simple API to ascertain basic information about whether 
        // the server is up and running or not.
        public bool DatabaseCanBeConnected()
        {
            // Executing and Fetching are reported as connected because they occur on a connection
            // that is already open.
            if (Connection.State == ConnectionState.Open ||
                Connection.State == ConnectionState.Fetching ||
                Connection.State == ConnectionState.Executing)
            {
                return true;
            }
            // An empty connection string cannot be opened, so a resource message is raised and
            // false returned.
            if (Connection.ConnectionString == string.Empty)
            {
                var str = DPApplication.GetAppResource("strDBConnErr");
                ExceptionHandler.ThrowException(str, true);
                
                return false;
            }
            // For an attached database file or a local instance, the server must accept TCP and
            // its service must be running; each missing condition is set up here, and any failure
            // returns false before an open is tried.
            if (DatabaseOption.DatabaseType == DPDatabaseType.AttachableDBFile ||
                DatabaseOption.DatabaseType == DPDatabaseType.LocalInstance)
            {
                //init tcp protocol
                if (!DPDatabaseOption.SQLExpressIsSupportingTCPProtocol())
                {
                    if (!DPDatabaseOption.TryToEnableSQLExpressTCPSupport())
                    {
                        return false;
                    }
                }

                //start sql express service
                if (!DPDatabaseOption.SQLExpressServiceIsRunning())
                {
                    if (!DPDatabaseOption.TryToStartSQLExpressService())
                    {
                        return false;
                    }
                }
            }
            // Only a Closed connection is opened; Connecting or Broken falls through to the final
            // false.
            if (Connection.State == ConnectionState.Closed)
            {
                try
                {
                    Connection.Open();
                    if (Connection.State != ConnectionState.Open)
                        return false;
                    // Running a query right after opening makes a database that opens but cannot
                    // be queried end in the catch block and return false.
                    string cmdText = "SELECT * FROM Database_Identifier";
                    if (this.ExecuteQuery<Database_Identifier>(cmdText).Count() == 0)
                    {
                        return true;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    ExceptionHandler.ThrowException(ex);
                    return false;
                }
            }
            return false;
        }

        //数据库对Datapage进行数据库兼容性判断,对部分操作弹出提示
        public bool DatabaseIsAvailable() { return DatabaseIsAvailable(false); }
        /// <summary>
        /// Passes only when the connection works, a Database_Identifier row exists and its version
        /// is not older than DBMaintainer.Version, unless autoUpgrade lets DBMaintainer.Upgrade
        /// bring it forward. A newer database version is only logged and still accepted. The size
        /// warning check runs last.
        /// </summary>
        public bool DatabaseIsAvailable(bool autoUpgrade)
        {
            if (!DatabaseCanBeConnected())
                return false;
            try
            {
                Database_Identifier di = Database_Identifiers.FirstOrDefault();
                if (di == null)
                {
                    var str = DPApplication.GetAppResource("strDBInitErr");
                    ExceptionHandler.ThrowException(str, true);
                    return false;
                }
                if (di.Version < DBMaintainer.Version)
                {
                    if (!autoUpgrade)
                    {
                        var err = DPApplication.GetAppResource("strDNVersionErr1");
                        // When the stored major or minor number is null, the message shows 3 and 0
                        // in their place.
                        ExceptionHandler.ThrowException(
                            string.Format(err, di.Version_Major??3, di.Version_Minor??0, DBMaintainer.Version_Major, DBMaintainer.Version_Minor), true);
                        return false;
                    }
                    DBMaintainer.Upgrade(this, false);
                }
                if (di.Version > DBMaintainer.Version)
                {
                    var err = DPApplication.GetAppResource("strDNVersionErr2");
                    ExceptionHandler.LogErrInfo(string.Format(err, di.Version_Major??3, di.Version_Minor??0, DBMaintainer.Version_Major, DBMaintainer.Version_Minor));
                }
                // CurrentServerMaxGB sends four SERVERPROPERTY queries each time it is read, so
                // every availability test costs those extra round trips.
                InformDatabaseSize(CurrentServerMaxGB);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }

        /// <summary>
        /// Warns once the database reaches 90% of informGB. Example: informGB 10 gives a threshold
        /// of 9.0; 1,200,000 pages are 1200000*8/1024/1024, about 9.16 GB, so the warning is raised
        /// with "9.16" and 10. With int.MaxValue the threshold is out of reach.
        /// </summary>
        public void InformDatabaseSize(int informGB)
        {
            int curSize = GetCurrentDatabaseSize();
            // sysfiles reports size in 8 KB pages: times 8 gives KB and two divisions by 1024 give
            // GB; the double cast keeps the divisions from truncating.
            double curSizeGB = (double)curSize * 8 / 1024 / 1024;
            if (curSizeGB >= ((double)informGB) * 0.9)
            {
                ExceptionHandler.ThrowException(string.Format(DPApplication.GetAppResource("strDBSizeInform"),
                     curSizeGB.ToString("0.00"), informGB), true);
            }
        }

        /// <summary>
        /// Sums size over every file of the current database, in pages; string.Format with no
        /// arguments leaves the text unchanged, and an empty result gives 0.
        /// </summary>
        public int GetCurrentDatabaseSize()
        {
            
            string cmdText = string.Format(@"SELECT   
                                      size
                                    FROM   
                                      dbo.sysfiles");
            IList<int> ret = this.ExecuteQuery<int>(cmdText).ToList();
            int nSize = 0;
            foreach (int d in ret)
            {
                nSize += d;
            }
            return nSize;
        }

        /// <summary>
        /// Only EngineEdition 4, labelled express in the inline comment, gets a limit, taken from
        /// the major number before the first dot of ProductVersion: below 9 gives 2, 9 gives 4, 10
        /// gives 10, any other major keeps int.MaxValue. A major part that fails to parse stays 0
        /// and so gives 2.
        /// </summary>
        public int CurrentServerMaxGB
        {
            get {
                string ProductVersion = this.ExecuteQuery<string>("SELECT  SERVERPROPERTY('ProductVersion')").ToList()[0];
                string ProductLevel = this.ExecuteQuery<string>("SELECT  SERVERPROPERTY('Productlevel')").ToList()[0];
                string Edition = this.ExecuteQuery<string>("SELECT  SERVERPROPERTY('Edition')").ToList()[0];
                int EngineEdition = this.ExecuteQuery<int>("SELECT  SERVERPROPERTY('EngineEdition')").ToList()[0];

                //ms sql 
                int nMaxSize = int.MaxValue;
                if (EngineEdition == 4)//express edition
                {
                    int nMajorVersion = 0;
                    int.TryParse(ProductVersion.Split('.')[0], out nMajorVersion);
                    if (nMajorVersion < 9)
                        nMaxSize = 2;
                    if (nMajorVersion == 9)
                        nMaxSize = 4;
                    if (nMajorVersion == 10)
                        nMaxSize = 10;
                }

                return nMaxSize;
            }
            
        }
        /// <summary>
        /// ContinueOnConflict attempts every change and collects all conflicts; they are resolved
        /// in the given mode and the changes submitted again with the default mode, so a conflict
        /// on that second attempt propagates to the caller.
        /// </summary>
        public void SubmitChanges(RefreshMode refreshMode)
        {
            try
            {
                base.SubmitChanges(ConflictMode.ContinueOnConflict);
            }
            catch (ChangeConflictException)
            {
                ChangeConflicts.ResolveAll(refreshMode);
                base.SubmitChanges();
            }
        }
        /// <summary>
        /// Hides the base method: calls through a DataPageDataContext reference resolve conflicts
        /// keeping local changes, while calls through a DataContext reference reach the base
        /// version without this handling.
        /// </summary>
        public new void SubmitChanges()
        {
            SubmitChanges(RefreshMode.KeepChanges);
        }
        #endregion
        #region Log
        /// <summary>
        /// Data is committed before the log, so a log entry is written only when the submit did not
        /// throw; the log itself is a second submit.
        /// </summary>
        public void SubmitChangesAndAddLog(string OP)
        {
            this.SubmitChanges();
            AddLog(OP);
        }
        public void SubmitChangesAndAddLog(string OP, User refUser)
        {
            this.SubmitChanges();
            AddLog(OP, refUser);
        }
        public void AddLog(string OP)
        {
            // Logs under User.CurrentUser; nothing is written when it is null.
            AddLog(OP, User.CurrentUser);
        }
        public void AddLog(string OP, User refUser)
        {
            try
            {
                // Besides the user fields, the entry stores local time and the machine's DNS host
                // name. Its SubmitChanges also flushes any other pending change in this context,
                // and errors are handed to ExceptionHandler rather than raised from here.
                if (refUser == null) return;
                Log log = new Log();
                log.User_SID = refUser.SID;
                log.User_Code = refUser.Code;
                log.User_Name = refUser.FullName;
                log.DT = DateTime.Now;
                log.Operation = OP;
                string sPC = System.Net.Dns.GetHostName();
                log.PC = sPC;
                Logs.InsertOnSubmit(log);
                this.SubmitChanges();
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
        }

        #endregion


        #region Database methods

        /// <summary>
        /// Each report is deleted with its macros, group links and auto-delivery links, then
        /// submitted and logged on its own, so an exception midway leaves earlier reports already
        /// removed and returns false.
        /// </summary>
        public bool DatabaseDelWebReport(IEnumerable<Part_WebReport> _webReportList)
        {
            bool ret = false;
            try
            {
                foreach (Part_WebReport pw in _webReportList)
                {
                    ClearWebReporterMacros(pw);
                    var webReportGroupAssos = pw.Part_WebReportGroup_WebReports;
                    Part_WebReportGroup_WebReports.DeleteAllOnSubmit(webReportGroupAssos);

                    foreach (Part_AutoDelivery_WebReport pAdW in pw.Part_AutoDelivery_WebReports)
                    {
                        // The link is taken out of its auto-delivery's collection as well as
                        // queued for deletion, so the loaded Part_AutoDelivery no longer lists it.
                        pAdW.Part_AutoDelivery.Part_AutoDelivery_WebReports.Remove(pAdW);
                        Part_AutoDelivery_WebReports.DeleteOnSubmit(pAdW);
                    }
                    Part_WebReports.DeleteOnSubmit(pw);

                    // pw.Part is read after DeleteOnSubmit but before the submit, so the part's
                    // name is still available for the log text.
                    var part = pw.Part;
                    SubmitChangesAndAddLog(string.Format("Delete WebReport : {0} | {1}", part.DisplayName, pw.Name));
                }
                ret = true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            return ret;
        }
        /// <summary>
        /// For each report macro, queues deletion of the Part_Macro with its transaction, variable
        /// and extra-part links, then of the report-macro links themselves; nothing is submitted
        /// here, so the caller must call SubmitChanges.
        /// </summary>
        public void ClearWebReporterMacros(Part_WebReport pw)
        {
            foreach (Part_WebReport_Macro pw_macro in pw.Part_WebReport_Macros)
            {
                Part_Macro pm = pw_macro.Part_Macro;

                Part_Macro_Transactions.DeleteAllOnSubmit(pm.Part_Macro_Transactions);
                Part_Macro_Variables.DeleteAllOnSubmit(pm.Part_Macro_Variables);
                Part_Macro_ExtraParts.DeleteAllOnSubmit
                    (pm.Part_Macro_ExtraParts);
                Part_Macros.DeleteOnSubmit(pm);
            }
            Part_WebReport_Macros.DeleteAllOnSubmit(pw.Part_WebReport_Macros);
        }
        /// <summary>
        /// Produces "(1,2,3)" for SIDs 1, 2 and 3 by prefixing commas and trimming the leading one;
        /// an empty list gives "()". StringToVariableList reads this format back.
        /// </summary>
        public string VariableListToString(List<Variable> vbList)
        {
            string ret = string.Empty;
            foreach (Variable vb in vbList)
            {
                ret += "," + vb.SID.ToString();
            }
            ret = ret.TrimStart(new char[] { ',' });
            ret = "(" + ret + ")";
            return ret;
        }
        /// <summary>
        /// ParseSIDList reduces the text to reparsed integers before it goes into the IN clause;
        /// "()" becomes -1, giving an empty list for ordinary SIDs.
        /// </summary>
        public List<Variable> StringToVariableList(string vbIDs)
        {
            vbIDs = ParseSIDList(vbIDs);
            string cmdTxt = string.Format("Select * from [Variable] where SID in ({0})", vbIDs);
            List<Variable> ret = this.ExecuteQuery<Variable>(cmdTxt).ToList();
            return ret;
        }

        /// <summary>
        /// Same "(a,b,c)" format as VariableListToString, for transactions; StringToTransactionList
        /// reads it back.
        /// </summary>
        public string TransactionListToString(List<Transaction> tsList)
        {
            string ret = string.Empty;
            foreach (Transaction ts in tsList)
            {
                ret += "," + ts.SID.ToString();
            }
            ret = ret.TrimStart(new char[] { ',' });
            ret = "(" + ret + ")";
            return ret;
        }
        public List<Transaction> StringToTransactionList(string tsIDs)
        {
            tsIDs = ParseSIDList(tsIDs);
            string cmdTxt = string.Format("Select * from [Transaction] where SID in ({0})", tsIDs);
            List<Transaction> ret = this.ExecuteQuery<Transaction>(cmdTxt).ToList();
            return ret;
        }

        /// <summary>
        /// Strips brackets and spaces from both ends, then reparses each comma-separated item as an
        /// invariant-culture integer and joins them again. Example: "( 3, 12 )" becomes "3,12". An
        /// empty item such as in "1,,2" or a non-integer throws FormatException, and null input
        /// throws at the trim.
        /// </summary>
        private static string ParseSIDList(string ids)
        {
            ids = ids.Trim(new char[] { '(', ')', ' ' });
            if (ids == "") return "-1";
            return string.Join(",", ids.Split(',')
                .Select(s => int.Parse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture)
                    .ToString(CultureInfo.InvariantCulture)));
        }
        #endregion

        #endregion

        #region EF重载
        /// <summary>
        /// Built lazily by the UI properties below; while null, the Query and Part hooks skip both
        /// the collection update and the dispatcher hop.
        /// </summary>
        ObservableCollection<Query> _queries_Observable = null;
        ObservableCollectionWrapper_ExtraData<Query> _queries_Observable_Extra = null;
        ObservableCollection<Part> _parts_Observable = null;

        //对Query的INSERT操作，外部为OPERATOR类
        private void InsertQuery(Query instance)
        {
            // LINQ to SQL calls this during SubmitChanges for each new Query in place of its own
            // insert. When the UI collection exists and the caller is off the UI thread, the whole
            // call is rerun through Dispatcher.Invoke, which blocks until the UI thread has
            // inserted the row and added the item, since WPF views over an ObservableCollection
            // reject changes from other threads.
            if (_queries_Observable == null || Application.Current.Dispatcher.CheckAccess())
            {
                ExecuteDynamicInsert(instance);
                if (_queries_Observable != null)
                    _queries_Observable.Add(instance);
            }
            else
            {
                //异步操作ObservableCOllection
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                            (QueryTableChangedEvent)InsertQuery, instance);
                return;
            }
        }
        /// <summary>
        /// Signature shared by the Query hooks so they can be passed to Dispatcher.Invoke.
        /// </summary>
        private delegate void QueryTableChangedEvent(Query instance);
        //对Query的UPDATE操作，外部为OPERATOR类，里面没有任何字段允许改变.因此可以不介入
        private void UpdateQuery(Query instance)
        {
            // Runs the default update only; the observable list holds the same instances, so it
            // needs no change.
            ExecuteDynamicUpdate(instance);
        }
        //对Query的DELETE操作，外部为Query类
        private void DeleteQuery(Query instance)
        {
            // Mirrors InsertQuery: the delete and the removal from the UI list run together on the
            // dispatcher thread when the list exists.
            if (_queries_Observable == null || Application.Current.Dispatcher.CheckAccess())
            {
                ExecuteDynamicDelete(instance);
                if (_queries_Observable != null)
                    _queries_Observable.Remove(instance);
            }
            else
            {
                //异步操作ObservableCOllection
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                            (QueryTableChangedEvent)DeleteQuery, instance);
                return;
            }
        }

        /// <summary>
        /// The Variable hooks raise "Variables" after delete and update; insert raises nothing.
        /// </summary>
        private void DeleteVariable(Variable instance)
        {
            ExecuteDynamicDelete(instance);
            SendPropertyChanged("Variables");
        }
        private void UpdateVariable(Variable instance)
        {
            ExecuteDynamicUpdate(instance);
            SendPropertyChanged("Variables");
        }
        private void InsertVariable(Variable instance)
        {
            ExecuteDynamicInsert(instance);
        }

        //对Part的INSERT操作，外部为OPERATOR类
        private void InsertPart(Part instance)
        {
            // Like InsertQuery, and also raises "Parts" on the UI thread after the row is
            // inserted.
            if (_parts_Observable == null || Application.Current.Dispatcher.CheckAccess())
            {
                ExecuteDynamicInsert(instance);
                if (_parts_Observable != null)
                    _parts_Observable.Add(instance);
                SendPropertyChanged("Parts");
            }
            else
            {
                //异步操作ObservableCOllection
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                            (PartTableChangedEvent)InsertPart, instance);
                return;
            }
        }
        private delegate void PartTableChangedEvent(Part instance);
        //对Part的UPDATE操作
        private void UpdatePart(Part instance)
        {
            // Keeps Parts_Observable matching its filter: a part newly marked deleted is removed
            // and a part no longer deleted is added back; the IndexOf checks prevent duplicates
            // and removal of absent items.
            if (_parts_Observable == null || Application.Current.Dispatcher.CheckAccess())
            {
                ExecuteDynamicUpdate(instance);
                //Part_Deleted可能会改变 需要重新加载
                if (_parts_Observable != null)
                {
                    if (instance.Part_Deleted && _parts_Observable.IndexOf(instance) != -1)
                    {
                        _parts_Observable.Remove(instance);
                    }
                    if (!instance.Part_Deleted && _parts_Observable.IndexOf(instance) == -1)
                    {
                        _parts_Observable.Add(instance);
                    }
                }
                SendPropertyChanged("Parts");
            }
            else
            {
                //异步操作ObservableCOllection
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                            (PartTableChangedEvent)UpdatePart, instance);
                return;
            }
        }
        //对Part的DELETE操作
        private void DeletePart(Part instance)
        {
            // A hard delete removes the part from the UI list as well; ObservableCollection.Remove
            // of an item not present changes nothing.
            if (_parts_Observable == null || Application.Current.Dispatcher.CheckAccess())
            {
                ExecuteDynamicDelete(instance);
                if (_parts_Observable != null)
                    _parts_Observable.Remove(instance);
                SendPropertyChanged("Parts");
            }
            else
            {
                //异步操作ObservableCOllection
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                            (PartTableChangedEvent)DeletePart, instance);
                return;
            }
        }

        /// <summary>
        /// Macro and web-report hooks run the default SQL and raise change for their table name;
        /// they do not switch threads, so handlers run on the submitting thread.
        /// </summary>
        private void InsertPart_Macro(Part_Macro instance)
        {
            ExecuteDynamicInsert(instance);
            SendPropertyChanged("Part_Macros");
        }
        private void UpdatePart_Macro(Part_Macro instance)
        {
            ExecuteDynamicUpdate(instance);
            SendPropertyChanged("Part_Macros");
        }
        private void DeletePart_Macro(Part_Macro instance)
        {
            ExecuteDynamicDelete(instance);
            SendPropertyChanged("Part_Macros");
        }

        private void InsertPart_WebReport(Part_WebReport instance)
        {
            ExecuteDynamicInsert(instance);
            SendPropertyChanged("Part_WebReports");
        }
        private void UpdatePart_WebReport(Part_WebReport instance)
        {
            ExecuteDynamicUpdate(instance);
            SendPropertyChanged("Part_WebReports");
        }
        private void DeletePart_WebReport(Part_WebReport instance)
        {
            ExecuteDynamicDelete(instance);
            SendPropertyChanged("Part_WebReports");
        }

        #endregion

        #region 提供给Connect调用的方法
        //启动大量属性变化
        public void BeginPropertyChange()
        {
            // Nesting counter: each call must be matched by one EndPropertyChanged, and
            // notifications are held until the count returns to zero.
            _inMassDataChange++;
        }

        //结束大量属性变化
        public void EndPropertyChanged()
        {
            // Only the outermost End fires. The names are copied and the list cleared before
            // firing, so a handler that sends further changes does not alter the list being
            // walked. If End is called more often than Begin, the count goes negative and later
            // notifications stay queued.
            _inMassDataChange--;
            if (_inMassDataChange == 0)
            {
                // fire property changed.
                List<string> propertiesChanged = _propertiesChanged.ToList();
                _propertiesChanged.Clear();
                foreach (string str in propertiesChanged)
                {
                    if (_PropertyChanged != null)
                        _PropertyChanged(this, new PropertyChangedEventArgs(str));
                }
            }
        }

        /// <summary>
        /// Number of open batches; a non-zero value makes SendPropertyChanged queue names instead
        /// of raising them.
        /// </summary>
        private int _inMassDataChange;
        #endregion 

        #region "PropertyChanged implementation"
        /// <summary>
        /// Adds or removes handlers without a lock: reads the delegate, builds the combined one and
        /// writes it with CompareExchange only if no other thread replaced it meanwhile, retrying
        /// otherwise.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = _PropertyChanged;
                PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)
                        Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>
                        (ref _PropertyChanged, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                PropertyChangedEventHandler handler = _PropertyChanged;
                PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _PropertyChanged, value2, handler2);
                }
                while (handler != handler2);
            }
        }
        /// <summary>
        /// Raises at once, or inside a batch records the name once; a batch that sends "Parts"
        /// three times produces a single event when it closes.
        /// </summary>
        public void SendPropertyChanged(string propertyName)
        {
            if (_inMassDataChange != 0)
            {
                if (!_propertiesChanged.Contains(propertyName))
                {
                    _propertiesChanged.Add(propertyName);
                }
            }
            else if (_PropertyChanged != null)
            {
                _PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        PropertyChangedEventHandler _PropertyChanged;
        #endregion //"PropertyChanged implementation"

        #region 提供给UI界面的属性
         /// <summary>
         /// Built once per context from all queries ordered by name, then kept in step by
         /// InsertQuery and DeleteQuery.
         /// </summary>
         public ObservableCollection<Query> Queries_Observable
        {
            get
            {
                if (_queries_Observable == null)
                {
                    _queries_Observable = new ObservableCollection<Query>();
                    //初始化
                    IEnumerable<Query> ret = Queries.OrderBy(p => p.Query_Name);
                    foreach (Query qr in ret)
                        _queries_Observable.Add(qr);
                }
                return _queries_Observable;
            }
        }
         /// <summary>
         /// Wraps Queries_Observable and adds four extra entries defined on Query, in the order
         /// All, Today, ThisWeek, ThisMonth; built once per context.
         /// </summary>
         public ObservableCollectionWrapper_ExtraData<Query> Queries_Observable_Extra
         {
             get
             {
                 if (_queries_Observable_Extra == null)
                 {
                     _queries_Observable_Extra = new ObservableCollectionWrapper_ExtraData<Query>(Queries_Observable);
                     _queries_Observable_Extra.AddExtraData(Query.All);
                     _queries_Observable_Extra.AddExtraData(Query.Today);
                     _queries_Observable_Extra.AddExtraData(Query.ThisWeek);
                     _queries_Observable_Extra.AddExtraData(Query.ThisMonth);
                 }
                 return _queries_Observable_Extra;
             }
         }
        /// <summary>
        /// Holds the parts not soft-deleted at first read; afterwards the Part hooks add or remove
        /// items as parts are inserted, deleted or change Part_Deleted.
        /// </summary>
        public ObservableCollection<Part> Parts_Observable
        {
            get
            {
                if (_parts_Observable == null)
                {
                    _parts_Observable = new ObservableCollection<Part>();
                    var ret = Parts.Where(p => p.Part_Deleted == false);
                    foreach (Part pt in ret)
                        _parts_Observable.Add(pt);
                }
                return _parts_Observable;
            }
        }
        
        #endregion

        #region 新版统一锁
        //for deletion or merge
        public bool LockAllTables(string userName)
        {
            // Takes no database lock: it only opens a notification batch, which UnlockAllTables
            // closes; both return true.
            BeginPropertyChange();
            return true;
        }
        //for deletion or merge
        public bool UnlockAllTables()
        {
            EndPropertyChanged();
            return true;
        }
        /// <summary>
        /// Writes the sid_control row for the table: a new row gets Next_SID 0, SID_Name 'SID' and
        /// Write_Lock 1, an existing row gets Write_Lock 1, and in both cases the lock user is
        /// recorded. Table and user names are bound as command parameters.
        /// </summary>
        public bool LockTable(string tableName,string userName)
        {
            
            string cmdText = "select Write_Lock from sid_control where table_name={0}";
            var ret = this.ExecuteQuery<int?>(cmdText, tableName).ToList();
            if (ret.Count == 0)//new
            {
                cmdText = "insert sid_control(Next_SID,SID_Name,Table_Name,Read_Lock,Write_Lock,Lock_User) " +
                    "Values(0,'SID',{0},0,1,{1})";
            }
            else//update
            {
                    cmdText = "update sid_control set Write_Lock=1,lock_user={1} " +
                        "where table_name={0}";
            }
            this.ExecuteCommand(cmdText, tableName, userName);
            return true;
        }
        /// <summary>
        /// Records "DataPage+" as the lock user.
        /// </summary>
        public bool LockTable(string tableName)
        {
            return LockTable(tableName, "DataPage+");
        }
        //just unlock it
        public bool UnlockTable(string tableName)
        {
            try
            {
                // The table name has to appear inside brackets in the SQL text, so any ']' is
                // doubled; the doubled braces survive string.Format as {0}, which ExecuteCommand
                // binds to tableName. Example: "Part" gives "select max(sid)+1 from [Part]"; for
                // an empty table max is null, so next_sid becomes null. Errors go to
                // ExceptionHandler and true is still returned.
                string cmdText = string.Format("update sid_control set next_sid = (select max(sid)+1 from [{0}])," +
                    "write_lock=0,lock_user='' where table_name={{0}}", tableName.Replace("]", "]]"));
                this.ExecuteCommand(cmdText, tableName);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            return true;
        }
        #endregion

        #region VariableSet方法
        
        //获取指定变量表中的变量
        public List<Variable> GetAllVariables(VariableSet_Variable vsv, FDTypes fdType)
        {
            // Passes the entry's part, feature pattern and variable pattern to the four-argument
            // overload.
            return GetAllVariables(vsv.Part_SID, fdType, vsv.Feature_Name, vsv.Variable_Name);
        }

        /// <summary>
        /// Runs one query per VariableSet_Variable entry and merges the results. An entry filters
        /// on the feature or dimension name column chosen by fdType and on the variable name; a '*'
        /// becomes the SQL wildcard '%' and switches '=' to LIKE. Entries with both names empty add
        /// nothing, and an empty set returns an empty list.
        /// </summary>
        public List<Variable> GetAllVariables(VariableSet vs, FDTypes fdType)
        {
            List<Variable> ret = new List<Variable>();
            string fieldName = (fdType == FDTypes.Feature) ? "Feature_Name" : "Dimension_Name";
            // Base query: variables on features of the set's part; the part SID is formatted into
            // the text while the name filters become parameters.
            string cmdText = string.Format(@"SELECT vr.* FROM Variable vr, Part_Dim_Feat pdf where pdf.part_sid={0} and pdf.sid=vr.part_dim_feature_sid ", vs.Part_SID);
            foreach (VariableSet_Variable vsv in vs.VariableSet_Variables_Observable)
            {
                string sql = "";
                string fdName = vsv.Feature_Name;
                string vbName = vsv.Variable_Name;
                string str = "";
                List<object> args = new List<object>();
                // The triple braces format into a parameter marker numbered by the current
                // argument count, keeping markers and arguments aligned. Example: feature "HOLE*"
                // and variable "X" give "pdf.Feature_Name like {0} and vr.variable_name = {1}"
                // with arguments "HOLE%" and "X".
                if (string.IsNullOrEmpty(fdName) == false)
                {
                    if (fdName.Contains('*'))
                        str += string.Format("pdf.{1} like {{{0}}}", args.Count, fieldName);
                    else
                        str += string.Format("pdf.{1} = {{{0}}}", args.Count, fieldName);
                    args.Add(fdName.Replace('*', '%'));
                }
                if (string.IsNullOrEmpty(vbName) == false)
                {
                    if (vbName.Contains('*'))
                        str += string.Format("{1}vr.variable_name like {{{0}}}", args.Count, string.IsNullOrEmpty(str)?"":" and ");
                    else
                        str += string.Format("{1}vr.variable_name = {{{0}}}", args.Count, string.IsNullOrEmpty(str) ? "" : " and ");
                    args.Add(vbName.Replace('*', '%'));
                }
                if (string.IsNullOrEmpty(str) == false)
                {
                    sql += string.Format("{1} and ({0})", str, cmdText);
                    // Union drops duplicates; the context hands back the same tracked instance for
                    // the same row, so a variable matched by two entries appears once.
                    ret = ret.Union(this.ExecuteQuery<Variable>(sql, args.ToArray())).ToList();
                }
            }
            return ret;
        }
        /// <summary>
        /// Same rules for a single pattern pair; each condition is appended with a leading "and",
        /// and with both names empty every variable of the part is returned.
        /// </summary>
        public List<Variable> GetAllVariables(int part_SID, FDTypes fdType, string fdName, string variableName)
        {
            string fieldName = (fdType == FDTypes.Feature) ? "Feature_Name" : "Dimension_Name";
            string cmdText = string.Format(@"SELECT vr.* FROM Variable vr, Part_Dim_Feat pdf where pdf.part_sid={0} and pdf.sid=vr.part_dim_feature_sid ", part_SID);
            List<object> args = new List<object>();
            if (string.IsNullOrEmpty(fdName) == false)
            {
                if (fdName.Contains('*'))
                    cmdText += string.Format("and pdf.{1} like {{{0}}} ", args.Count, fieldName);
                else
                    cmdText += string.Format("and pdf.{1} = {{{0}}} ", args.Count, fieldName);
                args.Add(fdName.Replace('*', '%'));
            }
            if (string.IsNullOrEmpty(variableName) == false)
            {
                if (variableName.Contains('*'))
                    cmdText += string.Format("and vr.variable_name like {{{0}}} ", args.Count);
                else
                    cmdText += string.Format("and vr.variable_name = {{{0}}} ", args.Count);
                args.Add(variableName.Replace('*', '%'));
            }
            return this.ExecuteQuery<Variable>(cmdText, args.ToArray()).ToList();
        }
        /// <summary>
        /// Distinct feature names across all parts, soft-deleted ones included.
        /// </summary>
        public IEnumerable<string> GetAllFeatrueNames()
        {
            var ret = Part_Dim_Feats.Select(p => p.Feature_Name);
            return ret.Distinct();
        }
        public IEnumerable<string> GetAllFeatrueNames(int nPart_SID)
        {
            var ret = Part_Dim_Feats.Where(p => p.Part_SID == nPart_SID).Select(p => p.Feature_Name);
            return ret.Distinct();
        }
        #endregion

        #region Categroy相关

        //获取无父类的Category类型
        public IEnumerable<Category> GetTopLevelCategories()
        {
            // Roots are categories with no parent through Category1.
            var ret = Categories.Where(p => p.Category1 == null);
            return ret;
        }
        public IEnumerable<Category> GetTopLevelCategories(User user)
        {
            // A null user or one allowed all categories sees every root; otherwise only the roots
            // among the user's linked categories, filtered in memory over the user's links.
            if (user == null || user.CanAccessAllCategories)
                return GetTopLevelCategories();
            var ret = user.User_Categories.Where(p => p.Category != null).Select(p => p.Category).Where(p => p.Category1 == null);
            return ret;
        }
        //获取指定父类的子类
        public IEnumerable<Category> GetChirdrenCategories(Category parentCategory)
        {
            var ret = Categories.Where(p => p.Category1 == parentCategory);
            return ret;
        }

        /// <summary>
        /// Same column subset and initialisation as GetAllUserPhotoes, for the files referenced as
        /// category images.
        /// </summary>
        public List<global::DBHandler.File> GetAllCategoryImages()
        {
            string cmdText =
                @"SELECT fl.SID,fl.MD5,fl.ExtensionName,fl.IsCompressed
                            FROM [File] as fl
                            where fl.SID in (select Image_SID from [Category])";
            List<File> ret = this.ExecuteQuery<File>(cmdText).ToList();
            foreach (File fl in ret)
            {
                fl.Initialize();
            }
            return ret;
        }

        /// <summary>
        /// Depth-first: each child is removed, with its own submit and log entry, before the
        /// parent's user links, part links and row. An exception midway leaves the deeper levels
        /// already deleted.
        /// </summary>
        public void RemoveCategory(Category cg)
        {
            //递归删除
            foreach (Category category in cg.Categories.ToList())
                RemoveCategory(category);
            //Remove
            User_Categories.DeleteAllOnSubmit(cg.User_Categories);
            Category_Parts.DeleteAllOnSubmit(cg.Category_Parts);
            Categories.DeleteOnSubmit(cg);
            SubmitChangesAndAddLog("Delete Category : " + cg.Name);
        }
        #endregion

        #region 杂项方法

        //提供一个未使用的报表名字
        public string GetAvailableNewReportName()
        {
            return GetAvailableNewReportName("Report");
        }
        /// <summary>
        /// Tries prefix1, prefix2 and so on, returning the first name not used by a report of a
        /// non-deleted part; each attempt is a separate COUNT query.
        /// </summary>
        public string GetAvailableNewReportName(string prefix)
        {
            int idx = 1;
            while (true)
            {
                string tmp = string.Format("{1}{0}", idx, prefix);
                var ret = Part_WebReports.Where(p=>p.Part!=null&&p.Part.Part_Deleted==false&&p.Name == tmp);
                if (ret.Count() == 0) return tmp;
                idx++;
            }
        }

        //提供一个未使用的部件名称
        public string GetAvailableNewPartName(string prefix)
        {
            // Unlike report names, the bare prefix is tried first, then prefix1, prefix2. Example:
            // with "Part" and "Part1" held by live parts, "Part2" is returned.
            string newPartName = prefix;
            int idx = 1;
            while (Parts.Where(p => string.Equals(p.Part_Name, newPartName)&& p.Part_Deleted==false).FirstOrDefault() != null)
            {
                newPartName = string.Format("{0}{1}", prefix, idx);
                idx++;
            }
            return newPartName;
        }
        #endregion

        #region Feature操作

        public Part_Trace_Name GetPartTraceName(int nPart_SID, string traceName)
        {
            return GetPartTraceName(nPart_SID, traceName,false);
        }
        /// <summary>
        /// The string.Compare call with bIgnoreCase is translated into the SQL; the two-argument
        /// overload asks for a case-sensitive comparison.
        /// </summary>
        public Part_Trace_Name GetPartTraceName(int nPart_SID, string traceName,bool bIgnoreCase)
        {
            var ret = 
                Part_Trace_Names.Where(p => p.Part_SID == nPart_SID && 
                    string.Compare(p.Trace_Name, traceName, bIgnoreCase)==0);
            return ret.FirstOrDefault();
        }

        /// <summary>
        /// Returns comments nearest first: entry 1 is the trace just before the feature's command,
        /// up to the count from GetRelatedCommentCount. A null transaction or feature gives an
        /// empty list.
        /// </summary>
        public List<string> GetRelatedComments(Transaction ts, Part_Feature feat)
        {
            List<string> ret = new List<string>();
            if (ts == null || feat == null) return ret;
            int nComments = GetRelatedCommentCount(ts, feat);
            for (int i = 1; i <= nComments; i++)
            {
                ret.Add(GetRelatedComment(ts, feat, i));
            }
            return ret;
        }
        public List<string> GetRelatedComments(Transaction ts, Part_Dim_Feat pdf)
        {
            List<string> ret = new List<string>();
            if (ts == null || pdf == null) return ret;
            int nComments = GetRelatedCommentCount(ts, pdf);
            for (int i = 1; i <= nComments; i++)
            {
                ret.Add(GetRelatedComment(ts, pdf, i));
            }
            return ret;
        }
        /// <summary>
        /// 获取相关注释的数量
        /// </summary>
        public int GetRelatedCommentCount(Transaction ts, Part_Feature feat)
        {
            // A feature without a CommandIndex has no related comments.
            if (ts == null || feat == null || feat.CommandIndex == null)
                return 0;
            return GetRelatedCommentCount(ts, feat.CommandIndex ?? 0);
        }

        public int GetRelatedCommentCount(Transaction ts, Part_Dim_Feat pdf)
        {
            if (ts == null || pdf == null || pdf.CommandIndex == null)
                return 0;
            return GetRelatedCommentCount(ts,pdf.CommandIndex??0);
        }

        //commandIndexRelated
        private int GetRelatedCommentCount(Transaction ts,int commandIndexRelated)
        {
            // Finds the highest trace CommandIndex below the feature's, then counts how many
            // directly lower indices also carry trace data. Example: feature at 10, traces at 4,
            // 7, 8, 9: start at 9, 8 and 7 exist, 6 does not, giving 3. No trace below the feature
            // gives 0. Each step filters the loaded trace data in memory.
            var maxCommandIndex = ts.Transaction_Trace_Datas
                    .Where(p => p.Part_Trace_Name != null && p.Part_Trace_Name.CommandIndex < commandIndexRelated && p.Part_Trace_Name.CommandIndex != null)
                    .Select(p => p.Part_Trace_Name.CommandIndex)
                    .OrderBy(p => p).LastOrDefault();
            if (maxCommandIndex == null)
                return 0;
            int traceIndex = (int)maxCommandIndex;
            int iRet = 1;
            --traceIndex;
            while (ts.Transaction_Trace_Datas
                .Where(p => p.Part_Trace_Name != null && p.Part_Trace_Name.CommandIndex == traceIndex && p.Part_Trace_Name.CommandIndex != null).Count() > 0)
            {
                iRet++;
                --traceIndex;
            }
            return iRet;
        }
        /// <summary>
        /// 如果有，则获取相关注释
        /// </summary>
        /// <param name="index">从1开始</param>
        public string GetRelatedComment(Transaction ts, Part_Feature feat, int index)
        {
            if (feat.CommandIndex == null) return null;
            return GetRelatedComment(ts, feat.CommandIndex ?? 0, index);
        }

        public string GetRelatedComment(Transaction ts, Part_Dim_Feat pdf, int index)
        {
            if (pdf.CommandIndex == null) return null;
            return GetRelatedComment(ts, pdf.CommandIndex ?? 0, index);
        }
        
        /// <summary>
        /// The index counts back from that highest trace: in the example above, index 1 is the
        /// trace at 9, 2 at 8, 3 at 7; an index landing on a command with no trace data, or a trace
        /// without a value, gives null.
        /// </summary>
        private string GetRelatedComment(Transaction ts,int commandIndexRelated, int index)
        {
            var maxCommandIndex = ts.Transaction_Trace_Datas
                    .Where(p => p.Part_Trace_Name!=null && p.Part_Trace_Name.CommandIndex < commandIndexRelated && p.Part_Trace_Name.CommandIndex != null)
                    .Select(p => p.Part_Trace_Name.CommandIndex)
                    .OrderBy(p => p).LastOrDefault();
            if (maxCommandIndex == null) return null;
            int traceIndex = (int)maxCommandIndex;
            var trace = ts.Transaction_Trace_Datas
             .Where(p => p.Part_Trace_Name != null && p.Part_Trace_Name.CommandIndex == (traceIndex - index + 1) && p.Part_Trace_Name.CommandIndex != null)
             .FirstOrDefault();
            if (trace == null||trace.Trace_Value==null) return null;
            return trace.Trace_Value.Trace_Value1;
        }

        #endregion

        #region Transform相关
        /// <summary>
        /// Matches a stored point within 1e-7 on each coordinate, null coordinates counting as 0;
        /// returns the first match or null.
        /// </summary>
        public global::DBHandler.Point3D GetPoint3D(double x, double y, double z)
        {
            var ret = Point3Ds.Where(p => Math.Abs((p.X??0.0) - x)<0.0000001 && Math.Abs((p.Y??0.0) - y) < 0.0000001 && Math.Abs((p.Z??0.0) - z) < 0.0000001);
            return ret.FirstOrDefault();
        }
        public global::DBHandler.Point3D GetPoint3D(global::DBHandler.Point3D r)
        {
            return GetPoint3D(r.X??0.0, r.Y??0.0, r.Z??0.0);
        }
        /// <summary>
        /// Same tolerance lookup for direction vectors.
        /// </summary>
        public global::DBHandler.Vector3D GetVector3D(double i, double j, double k)
        {
            var ret = Vector3Ds.Where(p => Math.Abs((p.I??0.0) - i) < 0.0000001 && Math.Abs((p.J??0.0) - j) < 0.0000001 && Math.Abs((p.K??0.0) - k) < 0.0000001);
            return ret.FirstOrDefault();
        }
        public global::DBHandler.Vector3D GetVector3D(global::DBHandler.Vector3D r)
        {
            return GetVector3D(r.I??0.0, r.J??0.0, r.K??0.0);
        }
        #endregion

        //获取指定的Transaction
        public Transaction GetTransaction(int nPart_SID, DateTime transactionDate)
        {
            // Exact date equality, so the value must match the stored date to its full precision.
            var ret = Transactions.Where(p => p.Part_SID == nPart_SID && p.Transaction_Date == transactionDate);
            return ret.FirstOrDefault();
        }

        #region 记录浏览相关

        //获取所有满足要求的Transaction(未设置查询时，可以使用该方法)
        public IEnumerable<Transaction> GetAllTransactions(int nPart_SID)
        {
            return GetAllTransactions(nPart_SID, null);
        }
        //获取所有满足要求的Transaction
        public IEnumerable<Transaction> GetAllTransactions(int nPart_SID, Query qr)
        {
            // Columns are every Transaction column plus one correlated subquery per trace name of
            // the part, named TraceValue followed by the trace SID. Example: trace SID 12 adds
            // "(select top(1) ... Part_Trace_Name_SID=12 ...) as TraceValue12". With a query its
            // SID filter and ORDER BY are added; without one, rows are ordered by
            // Transaction_Date. The part SID is a command parameter.
            string sqlCmds = qr != null?qr.GetTransactionSIDSQL():null;
            if (sqlCmds != null)
                sqlCmds = string.Format(" and ts.SID in ({0})", sqlCmds);
            string sqlTrace = null;
            // At most sixteen trace names, the first ones in the order the database returns them;
            // with none, sqlTrace stays null and adds nothing to the text.
            var ptn = GetAllTrace(nPart_SID).Take(16);
            foreach (var p in ptn)
                sqlTrace += string.Format(@",(select top(1) tv.Trace_value from Trace_Value tv,Transaction_Trace_Data ttd where " +
                    @"ttd.Trace_Value_SID=tv.SID and ttd.Part_Trace_Name_SID={0} and ttd.Transaction_SID=ts.SID) as TraceValue{0} ", p.SID);
            string cmdText = "select ts.* " + sqlTrace + "from [Transaction] ts where Part_SID={0} "+ sqlCmds+
                (qr!=null?qr.GetTransactionOrderBy(this, nPart_SID):"Order by Transaction_Date");
            return this.ExecuteQuery<Transaction>(cmdText, nPart_SID);
        }
       
        //获取所有满足要求的Transaction
        public IEnumerable<Transaction> GetAllTransactions(Query qr)
        {
            // Query-selected transactions across all parts, in no set order; null SQL becomes -1.
            string sqlCmds = qr.GetTransactionSIDSQL();
            if (sqlCmds == null)
                sqlCmds = "-1";
            string cmdText = string.Format(@"select * from [Transaction] ts where ts.SID in ({0})",sqlCmds);
            return this.ExecuteQuery<Transaction>(cmdText);
        }

        //获取所有满足要求的Transaction
        public IEnumerable<Transaction> GetAllTransactions(string traceName, string Operator, string traceValue1, string traceValue2)
        {
            // The SID subquery comes from a single trace condition;
            // Query.GetTransactionSIDSQLByTrace decides how Operator and the two values are used.
            string sqlCmds = Query.GetTransactionSIDSQLByTrace(traceName,Operator,traceValue1,traceValue2);
            if (sqlCmds == null)
                sqlCmds = "-1";
            string cmdText = string.Format(@"select * from [Transaction] ts where ts.SID in ({0})", sqlCmds);
            return this.ExecuteQuery<Transaction>(cmdText);
        }

        //获取所有满足要求的Part
        public IEnumerable<Part> GetAllParts(string traceName, string Operator, string traceValue1, string traceValue2)
        {
            string sqlCmds = Query.GetTransactionSIDSQLByTrace(traceName, Operator, traceValue1, traceValue2);
            if (sqlCmds == null)
                sqlCmds = "-1";
            // Parts not soft-deleted that own at least one transaction meeting the trace
            // condition.
            string partCmd = string.Format(@"(select distinct part_SID from [Transaction] ts where ts.SID in ({0}))",sqlCmds);
            string cmdText = string.Format(@"select pt.* from Part pt where pt.Part_Deleted=0 and pt.SID in ({0})", partCmd);
            return this.ExecuteQuery<Part>(cmdText);
        }

        #endregion

        #region 未使用方法

        /// <summary>
        /// 获取部分特征的Trace数据
        /// </summary>
        public IEnumerable<Transaction_Trace_Value> GetAllTransactionTraceValues(int nPart_SID)
        {
            // Flat rows joining trace data with its names and values for the part; the overload
            // below narrows them to one transaction.
            string cmdText = @"SELECT ptn.Part_SID,ttd.Transaction_SID,ttd.Part_Trace_Name_SID,ptn.Trace_Name,ttd.Trace_Value_SID,tv.Trace_Value " +
                            "FROM Transaction_Trace_Data ttd,Part_Trace_Name ptn, Trace_Value tv " +
                            "where ptn.SID=ttd.Part_Trace_Name_SID and tv.SID=ttd.Trace_Value_SID and ptn.Part_SID={0}";
            return this.ExecuteQuery<Transaction_Trace_Value>(cmdText, nPart_SID);
        }

        public IEnumerable<Transaction_Trace_Value> GetAllTransactionTraceValues(int nPart_SID,Transaction ts)
        {
            string cmdText = @"SELECT ptn.Part_SID,ttd.Transaction_SID,ttd.Part_Trace_Name_SID,ptn.Trace_Name,ttd.Trace_Value_SID,tv.Trace_Value " +
                           "FROM Transaction_Trace_Data ttd,Part_Trace_Name ptn, Trace_Value tv " +
                           "where ptn.SID=ttd.Part_Trace_Name_SID and tv.SID=ttd.Trace_Value_SID and ptn.Part_SID={0} and ttd.Transaction_SID={1}";
            return this.ExecuteQuery<Transaction_Trace_Value>(cmdText, nPart_SID, ts.SID);
        }
        #endregion

        #region table methods

        //合并记录
        public void TransactionsMerge(IEnumerable<Transaction> delTransactions,Transaction TargetTransaction)
        {
            try
            {
                // LockAllTables only opens a notification batch; the finally block closes it and
                // submits whatever was queued, whether or not an exception reached
                // ExceptionHandler.
                if(LockAllTables("Merge Transaction")==false)return;

                //based on existed data.
                foreach (Transaction ts in delTransactions)
                {
                    //merge Part_Macros
                    foreach (Part_Macro_Transaction pmt in ts.Part_Macro_Transactions)
                    {
                        // Each source macro link is copied to the target unless the target already
                        // has one for that macro, checked against the database.
                        Part_Macro_Transaction ptTarget = Part_Macro_Transactions.Where(p => p.Transaction == TargetTransaction && p.Part_Macro == pmt.Part_Macro).FirstOrDefault();
                        if (ptTarget == null)
                        {
                            ptTarget = new Part_Macro_Transaction();
                            ptTarget.Transaction = TargetTransaction;
                            ptTarget.Macro_SID = pmt.Macro_SID;
                            Part_Macro_Transactions.InsertOnSubmit(ptTarget);
                        }
                    }
                    //merge Transaction_Datas
                    foreach (Transaction_Data td in ts.Transaction_Datas)
                    {
                        // For each variable of a source, the target's data row is found or created
                        // empty, and its value is filled only while still null, so existing target
                        // measurements are kept. Example: target null and source 5.2 gives 5.2;
                        // target 4.9 keeps 4.9.
                        Transaction_Data tdTarget = Transaction_Datas.Where(p => p.Transaction == TargetTransaction && p.Variable == td.Variable).FirstOrDefault();
                        if (tdTarget == null)
                        {
                            tdTarget = new Transaction_Data();
                            tdTarget.Transaction = TargetTransaction;
                            tdTarget.Variable = td.Variable;
                            tdTarget.Data_Value = null;
                            Transaction_Datas.InsertOnSubmit(tdTarget);
                        }
                        //填充空缺的数值
                        if (!tdTarget.Data_Value.HasValue)
                            tdTarget.Data_Value = td.Data_Value;
                    }
                }

                //delete
                foreach (Transaction ts in delTransactions)
                {
                    //Remove Part_Macros
                    Part_Macro_Transactions.DeleteAllOnSubmit(ts.Part_Macro_Transactions);
                    //Remove Transaction_Datas
                    Transaction_Datas.DeleteAllOnSubmit(ts.Transaction_Datas);

                    Transaction_Trace_Datas.DeleteAllOnSubmit(ts.Transaction_Trace_Datas);
                    Part_Feature_Hits.DeleteAllOnSubmit(ts.Part_Feature_Hits);   
                    Part_Dim_Feat_Profiles.DeleteAllOnSubmit(ts.Part_Dim_Feat_Profiles);
                }
                // Sources are queued for deletion after their child rows, all committed by the
                // single submit in finally.
                Transactions.DeleteAllOnSubmit(delTransactions);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            finally
            {
                UnlockAllTables();
                this.SubmitChanges();
            }
        }

        //创建一个新的Transaction
        public Transaction CreateTransaction(Part part, DateTime date)
        {
            // A null part gives null without touching the database.
            if (part == null) return null;
            Transaction ts = new Transaction();
            ts.Transaction_Date = date;
            //必须放在前面，不然实体的Transaction由SID自动赋值
            ts.Part = part;
            Transactions.InsertOnSubmit(ts);

            //根据Part的变量列表填充Datas
            foreach (Variable vr in part.Variables)
            {
                // One empty Transaction_Data per variable of the part, so the new transaction has
                // a slot for every measurement.
                Transaction_Data td = new Transaction_Data();
                td.Variable = vr;
                td.Transaction = ts;
                td.Data_Value = null;
                Transaction_Datas.InsertOnSubmit(td);
            }

            // One submit inserts the transaction and its data rows before the log entry;
            // "Transactions" is raised afterwards.
            SubmitChangesAndAddLog(string.Format("New Transaction : {0} | {1}", ts.Part.DisplayName, ts.DisplayName));
            SendPropertyChanged("Transactions");
            return ts;
        }
        //在确认和用户权限之后的删除
        public void DeleteTransactions(List<Transaction> transactions)
        {
            // Deletes in bundles of 100, each with its child rows and its own submit. Example: 250
            // transactions give submits of 100, 100 and 50. A single log entry with the total
            // count follows; an empty list submits nothing and logs "0 Records".
            const int bundle = 100;
            for (int i = 0; i < transactions.Count; i += bundle)
            {
                int count = Math.Min(bundle, transactions.Count - i);
                List<Transaction> tempTransactions = transactions.GetRange(i, count);
                foreach (Transaction ts in tempTransactions)
                {
                    //Remove Part_Macros
                    Part_Macro_Transactions.DeleteAllOnSubmit(ts.Part_Macro_Transactions);
                    //Remove Transaction_Datas
                    Transaction_Datas.DeleteAllOnSubmit(ts.Transaction_Datas);

                    Transaction_Trace_Datas.DeleteAllOnSubmit(ts.Transaction_Trace_Datas);
                    Part_Feature_Hits.DeleteAllOnSubmit(ts.Part_Feature_Hits);
                    Part_Dim_Feat_Profiles.DeleteAllOnSubmit(ts.Part_Dim_Feat_Profiles);

                }
                Transactions.DeleteAllOnSubmit(tempTransactions);
                SubmitChanges();
            }
            AddLog(string.Format("Delete Transaction : {0} Records", transactions.Count));
        }
        #endregion

        /// <summary>
        /// Shared by every instance; reads the mapping from the attributes on the context and
        /// entity classes.
        /// </summary>
        private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
    }
}
