/*
 * Drives one editable row of query conditions: four combo boxes and a delete button bound to one
 * QueryWhere of one Query, with each user change written to that QueryWhere and submitted at once.
 * Rows are chained through Prev and Next. A row's trace name box is enabled only when it is the
 * first row or its previous row holds a valid condition. Setting CurrentQuery or CurrentQueryWhere
 * runs Initialize, which loads the combos from the condition while _isInitializing keeps the
 * resulting SelectionChanged events from writing back. The first user edit on an empty row creates
 * and inserts a new QueryWhere.
 */
using System;
using System.Linq;
using System.Data.Common;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Windows.Controls;
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class QueryWhereDef
    {
        private DataPageDataContext DB;
        /// <summary>
        /// Holds the extra trace fields followed by the database's trace names, with duplicates
        /// dropped by Union; it serves as ItemsSource of the trace name box.
        /// </summary>
        private List<string> _partTraceNameList;
        /// <summary>
        /// Holds the existing values for the selected trace name and is bound to both value boxes.
        /// </summary>
        private List<string> _traceValueList;

        private Query _currentQuery;
        private QueryWhere _currentQueryWhere;
        private ComboBox _traceNameComboBox;
        private ComboBox _operatorComboBox;
        private ComboBox _traceValue1ComboBox;
        private ComboBox _traceValue2ComboBox;
        private Button _deleteButton;
        private QueryWhereDef _next;
        private QueryWhereDef _prev;
        /// <summary>
        /// Position in the row chain. Row 0 may start a condition whenever a query is set; later
        /// rows also need a valid condition in Prev.
        /// </summary>
        private int _index;
        /// <summary>
        /// True while the code itself sets combo selections, so the change handlers neither write
        /// those values back nor create a QueryWhere.
        /// </summary>
        private bool _isInitializing = false;
        public QueryWhereDef(int nIndex, DataPageDataContext db)
        {
            _index = nIndex;
            DB = db;
            _partTraceNameList = QueryWhere.ExtraTraceFields.Union(DB.GetAllTraceNames()).ToList<string>();
            _traceNameComboBox = new ComboBox();
            _traceNameComboBox.ItemsSource = _partTraceNameList;
            _traceNameComboBox.IsEnabled = false;
            // Tag points back to this row so UpdateQueryWhereValue can reject events raised by
            // another row's controls.
            _traceNameComboBox.Tag = this;
            _traceNameComboBox.SelectionChanged += new SelectionChangedEventHandler(QueryWhereValue_SelectionChanged);
            
            _operatorComboBox = new ComboBox();
            _operatorComboBox.ItemsSource = QueryWhere.QueryOperators;
            _operatorComboBox.IsEnabled = false;
            _operatorComboBox.Tag = this;
            _operatorComboBox.SelectionChanged += new SelectionChangedEventHandler(QueryWhereValue_SelectionChanged);

            _traceValue1ComboBox = new ComboBox();
            _traceValue1ComboBox.IsEnabled = false;
            _traceValue1ComboBox.IsEditable = true;
            _traceValue1ComboBox.IsReadOnly = false;
            _traceValue1ComboBox.Tag = this;
            _traceValue1ComboBox.SelectionChanged += new SelectionChangedEventHandler(QueryWhereValue_SelectionChanged);
            // The value boxes are editable, and typed text raises no SelectionChanged, so
            // LostFocus also routes to UpdateQueryWhereValue.
            _traceValue1ComboBox.LostFocus += new RoutedEventHandler(QueryWhereValue_LostFocus);
            
            _traceValue2ComboBox = new ComboBox();
            _traceValue2ComboBox.IsEnabled = false;
            _traceValue2ComboBox.IsEditable = true;
            _traceValue2ComboBox.IsReadOnly = false;
            _traceValue2ComboBox.Tag = this;
            _traceValue2ComboBox.SelectionChanged += new SelectionChangedEventHandler(QueryWhereValue_SelectionChanged);
            _traceValue2ComboBox.LostFocus += new RoutedEventHandler(QueryWhereValue_LostFocus);

            // Both current values are null here, so this clears the row and leaves it disabled;
            // the short-circuit on _currentQuery keeps the still-null Prev from being read.
            Initialize();
        }

        public Query CurrentQuery
        {
            get { return _currentQuery; }
            set
            {
                // Assigning the same query again does nothing, so the row keeps its state while
                // its query is unchanged.
                if (_currentQuery != value)
                {
                    _currentQuery = value;
                    Initialize();
                }
            }
        }

        public QueryWhere CurrentQueryWhere
        {
            get { return _currentQueryWhere; }
            set
            {
                if (_currentQueryWhere != value)
                {
                    _currentQueryWhere = value;
                    Initialize();
                }
            }
        }

        private void Initialize()
        {
            // Setting SelectedItem raises SelectionChanged, which runs UpdateQueryWhereValue with
            // _isInitializing set. The trace name event fills the value lists and enables the
            // operator box, and the operator event enables the value boxes; neither writes to the
            // QueryWhere or submits.
            if (_currentQueryWhere != null)
            {
                _isInitializing = true;
                TraceNameComboBox.SelectedItem = _currentQueryWhere.TraceName;
                OperatorComboBox.SelectedItem = _currentQueryWhere.Operator;
                if (TraceValue2ComboBox.Items.Contains(_currentQueryWhere.TraceValue1))
                {
                    TraceValue1ComboBox.SelectedItem = _currentQueryWhere.TraceValue1;
                }
                else
                {
                    TraceValue1ComboBox.Text = _currentQueryWhere.TraceValue1;
                }

                if (TraceValue2ComboBox.Items.Contains(_currentQueryWhere.TraceValue2))
                {
                    TraceValue2ComboBox.SelectedItem = _currentQueryWhere.TraceValue2;
                }
                else
                {
                    TraceValue2ComboBox.Text = _currentQueryWhere.TraceValue2;
                }
                if (_deleteButton != null)
                {
                    _deleteButton.IsEnabled = true;
                }
                _isInitializing = false;
            }
            else
            {
                // An empty row may start a condition only if a query is set and it is either the
                // first row or the previous row has a valid condition; && binds tighter than ||,
                // so the Prev check counts as one unit.
                TraceNameComboBox.IsEnabled = _currentQuery != null &&
                    (_index == 0 || Prev.CurrentQueryWhere != null && Prev.CurrentQueryWhere.IsValid());
                OperatorComboBox.IsEnabled = false;
                TraceValue1ComboBox.IsEnabled = false;
                TraceValue2ComboBox.IsEnabled = false;
                if (_deleteButton != null)
                {
                    _deleteButton.IsEnabled = false;
                }

                // Clearing the boxes raises SelectionChanged with no condition set, which
                // UpdateQueryWhereValue ignores while _isInitializing is true.
                _isInitializing = true;
                TraceNameComboBox.SelectedItem = null;
                OperatorComboBox.SelectedItem = null;
                TraceValue1ComboBox.Text = null;
                TraceValue2ComboBox.Text = null;
                TraceValue1ComboBox.SelectedItem = null;
                TraceValue2ComboBox.SelectedItem = null;
                _isInitializing = false;
            }
        }

        public ComboBox TraceNameComboBox
        {
            get { return _traceNameComboBox; }
        }

        public ComboBox OperatorComboBox
        {
            get { return _operatorComboBox; }
        }

        public ComboBox TraceValue1ComboBox
        {
            get { return _traceValue1ComboBox; }
        }

        public ComboBox TraceValue2ComboBox
        {
            get { return _traceValue2ComboBox; }
        }

        public Button DeleteButton
        {
            get { return _deleteButton; }
            set { _deleteButton = value; }
        }

        public QueryWhereDef Next
        {
            get { return _next; }
            set { _next = value; }
        }

        public QueryWhereDef Prev
        {
            get { return _prev; }
            set { _prev = value; }
        }

        public void QueryWhereValue_LostFocus(object sender, RoutedEventArgs e)
        {
            ComboBox senderComboBox = sender as ComboBox;
            if (senderComboBox == null)
            {
                return;
            }
            // Only editable boxes are handled here, so typed text is captured when focus leaves.
            if (!senderComboBox.IsEditable)
            {
                return;
            }
            UpdateQueryWhereValue(sender);
            ExceptionHandler.ShowErrorMessageBox();
        }
        public void QueryWhereValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateQueryWhereValue(sender);
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// Updates the row's QueryWhere from the control that raised the event and enables the
        /// dependent boxes. It submits unless the change came from Initialize.
        /// </summary>
        public void UpdateQueryWhereValue(object sender)
        {
            ComboBox senderComboBox = sender as ComboBox;
            if (senderComboBox == null)
            {
                return;
            }
            QueryWhereDef qd = senderComboBox.Tag as QueryWhereDef;
            if (qd == null || (!this.Equals(qd)))
            {
                return;
            }

            // Without a query there is nothing to attach to, and an Initialize pass on an empty
            // row must not create a condition.
            if (CurrentQuery == null || (_isInitializing && _currentQueryWhere == null))
            {
                return;
            }

            if (_currentQueryWhere == null)
            {
                // On the first user edit of an empty row, a new QueryWhere is added to the query
                // and queued for insertion; the submit at the end stores it.
                _currentQueryWhere = new QueryWhere();
                _currentQuery.QueryWheres.Add(_currentQueryWhere);
                DB.QueryWheres.InsertOnSubmit(_currentQueryWhere);
            }

            if (sender.Equals(TraceNameComboBox))
            {
                string strTraceName = TraceNameComboBox.SelectedItem as string;
                if (strTraceName != null)
                {
                    if (!_isInitializing)
                    {
                        _currentQueryWhere.TraceName = strTraceName;
                    }
                    OperatorComboBox.IsEnabled = true;
                    _traceValueList = QueryWhere.GetAllExistingTraceValues(strTraceName).ToList<string>();
                    // The current texts are read before ItemsSource is replaced and restored
                    // afterwards, selecting the matching list item when one exists, so entered
                    // values survive a trace name change.
                    string strTraceValue1 = TraceValue1ComboBox.Text;
                    string strTraceValue2 = TraceValue2ComboBox.Text;
                    TraceValue1ComboBox.ItemsSource = _traceValueList;
                    TraceValue2ComboBox.ItemsSource = _traceValueList;
                    if (_traceValueList.Contains(strTraceValue1))
                    {
                        TraceValue1ComboBox.SelectedItem = strTraceValue1;
                    }
                    else
                    {
                        TraceValue1ComboBox.Text = strTraceValue1;
                    }
                    if (_traceValueList.Contains(strTraceValue2))
                    {
                        TraceValue2ComboBox.SelectedItem = strTraceValue2;
                    }
                    else
                    {
                        TraceValue2ComboBox.Text = strTraceValue2;
                    }
                }
            }
            else if (sender.Equals(OperatorComboBox))
            {
                if (!_isInitializing)
                {
                    _currentQueryWhere.Operator = OperatorComboBox.SelectedItem as string;
                }
                // OperatorIndex 0 to 7 enables the first value box, and only 7 enables the second:
                // index 3 enables one box, 7 enables both, and -1 or 8 enables neither.
                TraceValue1ComboBox.IsEnabled = _currentQueryWhere.OperatorIndex >= 0
                    && _currentQueryWhere.OperatorIndex <= 7;
                TraceValue2ComboBox.IsEnabled = _currentQueryWhere.OperatorIndex == 7;
                // A complete condition unlocks the next row's trace name box.
                if (_currentQueryWhere.IsValid() && Next != null)
                {
                    Next.TraceNameComboBox.IsEnabled = true;
                }
            }
                
            _deleteButton.IsEnabled = (_currentQueryWhere != null);

            if (!_isInitializing)
            {
                // Both value texts are copied on every user change, whichever box raised it, and
                // the change is submitted with an edit log entry naming the query.
                _currentQueryWhere.TraceValue1 = TraceValue1ComboBox.Text;
                _currentQueryWhere.TraceValue2 = TraceValue2ComboBox.Text;
                DB.SubmitChangesAndAddLog(string.Format("Edit Query : {0}", qd.CurrentQuery.Query_Name));
            }
        }
    }
}
