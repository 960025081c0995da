/*
 * Browses the [log] table. The user picks a field, an operator and one or two values, and GetWhere
 * turns them into a WHERE clause that CurrentPageLogs puts into a raw SELECT on the shared
 * DataPageDataContext. Sorting is held in OrderFieldName and OrderMode, which clicks on list
 * headers change. Each change raises CurrentPageLogs, so the bound list queries again with the
 * current filter, while filter edits take effect only when Query raises it. Setters raise change
 * events for the properties derived from them, so QueryOperators and AllValues are rebuilt when
 * the field changes. Print sends a fresh result of the same query to DBHandlerPrint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;

namespace DBHandler
{
    public partial class LogTracerDlg : Window, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Shared data context; each read of AllValues or CurrentPageLogs runs a new query through
        /// it.
        /// </summary>
        DataPageDataContext DB = DataPageDataContext.Current;

        /// <summary>
        /// 排序栏位
        /// </summary>
        private string _orderFieldName = "DT";

        /// <summary>
        /// Its value goes straight into the ORDER BY clause of CurrentPageLogs, and header Tag
        /// values supply it.
        /// </summary>
        public string OrderFieldName
        {
            get { return _orderFieldName; }
            set
            {
                if (_orderFieldName != value)
                {
                    _orderFieldName = value;
                    SendPropertyChanged("OrderFieldName");
                    // Raising CurrentPageLogs makes the bound list read that property again, so
                    // the new sort runs at once.
                    SendPropertyChanged("CurrentPageLogs");
                    SendPropertyChanged("OrderKeyword");
                }
            }
        }

        /// <summary>
        /// 排序方式，desc表示降序，asc表示升序
        /// </summary>
        private string _orderMode = "desc";

        public string OrderMode
        {
            get { return _orderMode; }
            set
            {
                if (_orderMode != value)
                {
                    _orderMode = value;
                    SendPropertyChanged("OrderMode");
                    SendPropertyChanged("CurrentPageLogs");
                    SendPropertyChanged("OrderKeyword");
                }
            }
        }

        /// <summary>
        /// 把当前的排序栏位及排序方式拼成一个字段
        /// </summary>
        public string OrderKeyword
        {
            get
            {
                // For example, DT and desc give DT:desc, and the text changes whenever either part
                // does.
                return string.Format("{0}:{1}", OrderFieldName, OrderMode);
            }
        }

        /// <summary>
        /// 查询可选的栏位列表
        /// </summary>
        private List<LogField> _availableFields = new List<LogField>
        {
            new LogField(),
            new LogField{FieldName="DT", FieldCaption="Date"},
            new LogField{FieldName="PC", FieldCaption="Computer"},
            new LogField{FieldName="User_Code", FieldCaption="User"},
            new LogField{FieldName="Operation", FieldCaption="Operation"}
        };

        /// <summary>
        /// The first entry has no FieldName; choosing it makes QueryOperators, AllValues and
        /// GetWhere return null, which removes the filter at the next query.
        /// </summary>
        public List<LogField> AvailableFields
        {
            get
            {
                return _availableFields;
            }
        }

        /// <summary>
        /// 用户当前选中的查询栏位
        /// </summary>
        LogField _selectedField;

        public LogField SelectedField
        {
            get
            {
                return _selectedField;
            }
            set
            {
                // The operator and value lists are rebuilt for the new field, but SelectedOperator
                // and the chosen values keep their old contents.
                if (_selectedField != value)
                {
                    _selectedField = value;
                    SendPropertyChanged("SelectedField");
                    SendPropertyChanged("QueryOperators");
                    SendPropertyChanged("AllValues");
                }
            }
        }

        /// <summary>
        /// 可选用的查询操作符
        /// </summary>
        public List<string> QueryOperators
        {
            get
            {
                // A new list is built on each read. DT is offered only ordering comparisons and
                // BETWEEN, while other fields also get =, != and CONTAINS.
                if (SelectedField == null || string.IsNullOrEmpty(SelectedField.FieldName))
                {
                    return null;
                }

                if (SelectedField.FieldName == "DT")
                {
                    return new List<string> { "<", ">", "<=", ">=", "BETWEEN" };
                }
                else
                {
                    return new List<string> { "=", "!=", "<", ">", "<=", ">=", "CONTAINS", "BETWEEN" };
                }
            }
        }

        /// <summary>
        /// 用户当前选中的查询操作符
        /// </summary>
        string _selectedOperator;

        public string SelectedOperator
        {
            get
            {
                return _selectedOperator;
            }
            set
            {
                if (_selectedOperator != value)
                {
                    _selectedOperator = value;
                    SendPropertyChanged("SelectedOperator");
                    // NeedValue2 depends on the operator, so it is raised here as well.
                    SendPropertyChanged("NeedValue2");
                }
            }
        }

        /// <summary>
        /// 当前选中的栏位能取得的值列表
        /// </summary>
        public List<string> AllValues
        {
            get
            {
                if (SelectedField == null || string.IsNullOrEmpty(SelectedField.FieldName))
                {
                    return null;
                }

                // 如果当前栏位是DT，需要先转换成CONVERT(varchar(100), DT, 23)
                if (SelectedField.FieldName == "DT")
                {
                    string strSRC1 = string.Format("select distinct CONVERT(varchar(100), {0}, 23) as f1 from [log] order by f1 desc",
                        SelectedField.FieldName);

                    // CONVERT style 23 gives the date alone as yyyy-mm-dd text, so distinct yields
                    // one entry per day, newest first; other fields are listed in ascending order.
                    return DB.ExecuteQuery<string>(strSRC1).ToList();
                }

                // The field name is put into the SQL text as it stands; it comes from the
                // AvailableFields entries.
                string strSRC = string.Format("select distinct {0} as f1 from [log] order by f1",
                    SelectedField.FieldName);

                return DB.ExecuteQuery<string>(strSRC).ToList();
            }
        }

        /// <summary>
        /// True only for the exact text BETWEEN, which makes GetWhere require and use
        /// SelectedValue2.
        /// </summary>
        public bool NeedValue2 { get { return SelectedOperator == "BETWEEN"; } }

        string _selectedValue1;

        public string SelectedValue1
        {
            get
            {
                return _selectedValue1;
            }
            set
            {
                if (_selectedValue1 != value)
                {
                    _selectedValue1 = value;
                    SendPropertyChanged("SelectedValue1");
                }
            }
        }

        string _selectedValue2;

        public string SelectedValue2
        {
            get
            {
                return _selectedValue2;
            }
            set
            {
                if (_selectedValue2 != value)
                {
                    _selectedValue2 = value;
                    SendPropertyChanged("SelectedValue2");
                }
            }
        }

        public LogTracerDlg()
        {
            InitializeComponent();
        }

        public IEnumerable<Log> CurrentPageLogs
        {
            get
            {
                // When GetWhere returns null, string.Format writes nothing in its place, so the
                // query selects every row in the chosen order, e.g. select * from [log]  order by
                // DT desc.
                string strSRC = string.Format("select * from [log] {2} order by {0} {1}",
                    OrderFieldName, OrderMode, GetWhere());

                return DB.ExecuteQuery<Log>(strSRC);
            }
        }

        /// <summary>
        /// 利用用户设置的查询条件，拼出一个where子句
        /// </summary>
        /// <returns></returns>
        public string GetWhere()
        {
            // A missing field, operator or first value returns null, meaning no filter rather than
            // a partial clause.
            if (SelectedField == null || string.IsNullOrEmpty(SelectedField.FieldName))
            {
                return null;
            }

            if (string.IsNullOrEmpty(SelectedOperator))
            {
                return null;
            }

            if (string.IsNullOrEmpty(SelectedValue1))
            {
                return null;
            }

            // Example: DT with BETWEEN and values A and B gives Where DT BETWEEN 'A' and 'B
            // 23:59:59', so the whole last day is included; a missing second value returns null.
            if (SelectedField.FieldName == "DT" && NeedValue2)
            {
                // Date字段，且用户选择了两个值，查询上限需要把Value2设置为23:59:59
                if (string.IsNullOrEmpty(SelectedValue2))
                {
                    return null;
                }

                return string.Format("Where {0} {1} '{2}' and '{3} 23:59:59'", SelectedField.FieldName, SelectedOperator, EscapeSqlValue(SelectedValue1), EscapeSqlValue(SelectedValue2));
            }
            else if (SelectedField.FieldName == "DT")
            {
                // Date字段且只有一个查询值，如果操作符是>或<=，需要把Value1设置为23:59:59
                if (SelectedOperator == ">" || SelectedOperator == "<=")
                {
                    // Moving the bound to the end of the day makes > skip the whole chosen day and
                    // <= include all of it. The operators < and >= fall through and compare with
                    // the day's start, so < excludes that day and >= includes it.
                    return string.Format("Where {0} {1} '{2} 23:59:59'", SelectedField.FieldName, SelectedOperator, EscapeSqlValue(SelectedValue1));
                }
            }

            // Reached for BETWEEN on fields other than DT; both values are quoted as text with no
            // time added.
            if (NeedValue2)
            {
                if (string.IsNullOrEmpty(SelectedValue2))
                {
                    return null;
                }

                return string.Format("Where {0} {1} '{2}' and '{3}'", SelectedField.FieldName, SelectedOperator, EscapeSqlValue(SelectedValue1), EscapeSqlValue(SelectedValue2));
            }

            if (SelectedOperator == "CONTAINS")
            {
                // The value is wrapped in % on both sides, so it matches anywhere in the field's
                // text.
                return string.Format("Where {0} like '%{1}%'", SelectedField.FieldName, EscapeSqlValue(SelectedValue1));
            }

            // Takes the remaining operators, including < and >= on DT; e.g. field PC, operator !=
            // and value X give Where PC != 'X'.
            return string.Format("Where {0} {1} '{2}'", SelectedField.FieldName, SelectedOperator, EscapeSqlValue(SelectedValue1));
        }

        /// <summary>
        /// 把查询值中的单引号转义，避免破坏SQL语句
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 用户点击栏位名时的响应函数
        /// </summary>
        private void ListViewHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender == null)
            {
                return;
            }

            FrameworkElement fe = sender as FrameworkElement;
            if (fe == null)
            {
                return;
            }

            // The header's Tag holds the column's field name, the same name that goes into ORDER
            // BY.
            string selectedFieldName = fe.Tag.ToString();

            // The comparison ignores case, so a Tag of dt still counts as the current DT column
            // and toggles its direction.
            if (!string.Equals(selectedFieldName, OrderFieldName, StringComparison.CurrentCultureIgnoreCase))
            {
                // 点击的栏位名和当前排序的栏位名不一样，设置排序栏位
                OrderFieldName = selectedFieldName;

                // A new column keeps the current OrderMode: after DT desc, clicking the PC header
                // sorts by PC desc, and a second click switches it to asc.
                return;
            }

            // 点击当前排序栏位，切换排序方式
            OrderMode = OrderMode == "desc" ? "asc" : "desc";
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Only this raise applies filter edits, because changing the field, operator or values
            // alone does not re-query.
            SendPropertyChanged("CurrentPageLogs");
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            DBHandlerPrint dbHandlerPrint = new DBHandlerPrint();
            // Reads CurrentPageLogs again, so the printout follows the current sort and filter
            // through a query of its own.
            dbHandlerPrint.Print(CurrentPageLogs);
        }
    }

    /// <summary>
    /// 可供选择的栏位
    /// </summary>
    public class LogField
    {
        string _fieldName;

        /// <summary>
        /// FieldName is the column name used in the SQL text and FieldCaption the text shown for
        /// it; both are null in the first AvailableFields entry.
        /// </summary>
        public string FieldName
        {
            get
            {
                return _fieldName;
            }
            set
            {
                _fieldName = value;
            }
        }

        string _fieldCaption;

        public string FieldCaption
        {
            get
            {
                return _fieldCaption;
            }
            set
            {
                _fieldCaption = value;
            }
        }
    }

    /// <summary>
    /// Compares the string forms of the bound value and the converter parameter without regard to
    /// case, giving Visible when they match and Collapsed otherwise.
    /// </summary>
    public class StringEqualToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null && parameter == null)
            {
                return true;
            }

            if (object.ReferenceEquals(value, parameter))
            {
                return true;
            }

            string valueString = value.ToString();
            string parameterString = parameter.ToString();

            if (string.Equals(valueString, parameterString, StringComparison.CurrentCultureIgnoreCase))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back gives null for every input, so bindings can use this converter in
            // one direction only.
            return null;
        }
    }
}
