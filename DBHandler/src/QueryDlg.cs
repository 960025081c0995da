/*
 * Lets the user pick, create, rename and delete saved queries and edit each query's
 * where-conditions in a grid, storing every change at once through DataPageDataContext.Current.
 * When the body grid loads, one QueryWhereDef is built for each grid row after the first, and the
 * rows are chained through Prev and Next. InitializeQueryWhereDefs then hands the selected query
 * and its QueryWheres to those rows in order. Changing the selection in cmbQueries reruns
 * RefreshForm and InitializeQueryWhereDefs, so the rows follow the selected query. OK returns the
 * chosen query through MyQuery, while Save and Default write a query SID to a RegistryValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Linq;

namespace DBHandler
{
    public partial class QueryDlg : Window
    {
        /// <summary>
        /// Registry-backed query SID. The parameterless constructor uses key "PartQuery" with -2 as
        /// the default, and the other constructor replaces it with the caller's instance.
        /// </summary>
        private RegistryValue<int> regDefaultQuerySID;

        /// <summary>
        /// Every database call in the dialog goes through this shared context, so all edits go into
        /// the change set that SubmitChangesAndAddLog submits.
        /// </summary>
        public DataPageDataContext DB { get { return DataPageDataContext.Current; } }

        public QueryDlg()
        {
            InitializeComponent();
            regDefaultQuerySID = new RegistryValue<int>(null, "PartQuery", -2);
            RefreshForm();
        }

        /// <summary>
        /// Runs the parameterless constructor first, so the form is built and a default registry
        /// value is created before this one replaces it; RefreshForm therefore runs twice.
        /// </summary>
        public QueryDlg(RegistryValue<int> regDefaultQuerySIDIn)
            : this()
        {
            regDefaultQuerySID = regDefaultQuerySIDIn;
            RefreshForm();
        }

        public Query CurrentItem
        {
            get
            {
                return cmbQueries.SelectedItem as Query;
            }

            // Assigning null is ignored rather than clearing the selection.
            set
            {
                if (value != null)
                {
                    cmbQueries.SelectedItem = value;
                }
            }
        }

        /// <summary>
        /// Holds one entry per editable grid row, in row order; entry 0 is the head of the
        /// Prev/Next chain that InitializeQueryWhereDefs walks.
        /// </summary>
        List<QueryWhereDef> FQueryWhereDefList = new List<QueryWhereDef>();

        private void QueryBody_Loaded(object sender, RoutedEventArgs e)
        {
            Grid grdMain = sender as Grid;
            if (grdMain != null)
            {
                QueryWhereDef PrevQueryWhereDef = null;
                // Grid row 0 is skipped, so grid row i gets the definition with index i-1; a grid
                // with 6 row definitions yields 5 definitions indexed 0 to 4.
                for (int i=1; i<grdMain.RowDefinitions.Count(); i++)
                {
                    QueryWhereDef qd = new QueryWhereDef(i-1, DB);
                    FQueryWhereDefList.Add(qd);
                    // Linking happens as each definition is created, so every row's Prev is set
                    // before CurrentQuery is first assigned, which is when Initialize can read
                    // Prev.
                    if (PrevQueryWhereDef != null)
                    {
                        PrevQueryWhereDef.Next = qd;
                    }
                    qd.Prev = PrevQueryWhereDef;
                    PrevQueryWhereDef = qd;
                    //Add Trace Name
                    Grid.SetColumn(qd.TraceNameComboBox, 0);
                    Grid.SetRow(qd.TraceNameComboBox, i);
                    qd.TraceNameComboBox.Margin = new Thickness(0, 2, 2, 2);
                    grdMain.Children.Add(qd.TraceNameComboBox);
                    //Add Operator
                    Grid.SetColumn(qd.OperatorComboBox, 1);
                    Grid.SetRow(qd.OperatorComboBox, i);
                    qd.OperatorComboBox.Margin = new Thickness(2, 2, 2, 2);
                    grdMain.Children.Add(qd.OperatorComboBox);
                    //Add Trace Value 1
                    Grid.SetColumn(qd.TraceValue1ComboBox, 2);
                    Grid.SetRow(qd.TraceValue1ComboBox, i);
                    qd.TraceValue1ComboBox.Margin = new Thickness(2, 2, 2, 2);
                    grdMain.Children.Add(qd.TraceValue1ComboBox);
                    //Add Trace Value 2
                    Grid.SetColumn(qd.TraceValue2ComboBox, 3);
                    Grid.SetRow(qd.TraceValue2ComboBox, i);
                    qd.TraceValue2ComboBox.Margin = new Thickness(2, 2, 2, 2);
                    grdMain.Children.Add(qd.TraceValue2ComboBox);
                    //Add Delete Button
                    Button btnDel = new Button();
                    btnDel.Style = null;
                    Image img = new Image();
                    BitmapImage bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.UriSource = new Uri("/Net.DalbeTor.SOLLETIX.Datapage.HelperLib;Component/Resources/Images/Delete.png", UriKind.Relative);
                    bmp.EndInit();
                    img.Source = bmp;
                    btnDel.Content = img;
                    Grid.SetColumn(btnDel, 4);
                    Grid.SetRow(btnDel, i);
                    btnDel.Margin = new Thickness(2, 2, 0, 2);
                    btnDel.IsEnabled = false;
                    btnDel.Click += new RoutedEventHandler(DeleteQueryWhereButton_Click);
                    grdMain.Children.Add(btnDel);
                    btnDel.Tag = qd;
                    // DeleteButton is set after the QueryWhereDef constructor has already run
                    // Initialize, which is why Initialize checks it for null.
                    qd.DeleteButton = btnDel;
                }
            }
            // Fills the newly built rows from whatever query is selected at load time.
            InitializeQueryWhereDefs();
        }

        private void DeleteQueryWhereButton_Click(object sender, RoutedEventArgs e)
        {
            Button btnSender = sender as Button;
            if (btnSender == null)
            {
                return;
            }
            QueryWhereDef qd = btnSender.Tag as QueryWhereDef;
            if (qd == null)
            {
                return;
            }
            // A row with no stored condition has nothing to delete.
            if (qd.CurrentQuery == null || qd.CurrentQueryWhere == null)
            {
                return;
            }
            // The condition is detached and marked for deletion before a single submit. Rebuilding
            // the rows then shifts later conditions up: deleting the second of three conditions
            // moves the third into row 1 and empties row 2.
            qd.CurrentQuery.QueryWheres.Remove(qd.CurrentQueryWhere);
            DB.QueryWheres.DeleteOnSubmit(qd.CurrentQueryWhere);
            DB.SubmitChangesAndAddLog(string.Format("Edit Query : {0}", qd.CurrentQuery.Query_Name));
            InitializeQueryWhereDefs();
        }

        private void cmbQueries_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while InitializeComponent is still building the window,
            // before btnDeleteQuery is assigned; the null check skips that early call.
            if (btnDeleteQuery != null)
            {
                RefreshForm();
                InitializeQueryWhereDefs();
            }
        }

        private Query _myQuery;
        public Query MyQuery
        {
            get { return _myQuery; }
            set { _myQuery = value; }
        }


        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // MyQuery is null if nothing is selected; setting DialogResult closes a window shown
            // with ShowDialog.
            _myQuery = cmbQueries.SelectedItem as Query;
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        
        private void btnDeleteQuery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Query qCurrent = cmbQueries.SelectedItem as Query;
                if (qCurrent == null)
                {
                    return;
                }
                // The index is captured before removal so that a neighbouring entry can be
                // selected afterwards.
                int index = cmbQueries.SelectedIndex;
                string strFormat = DPApplication.GetAppResource("strDeleteQuery");
                string strCaption= DPApplication.GetAppResource("strDeleteQueryCaption");
                string strMessage = string.Format(strFormat, qCurrent.Query_Name);
                if (MessageBoxResult.Yes != MessageBox.Show(strMessage, strCaption, MessageBoxButton.YesNo))
                {
                    return;
                }
                DB.RemoveQuery(qCurrent);
                // Steps the selection back one place where possible: deleting index 3 selects
                // index 2, and deleting index 0 keeps index 0. When Items.Count is 0 here the
                // index becomes -1, which clears the selection.
                if ((index > 0) || (index >= cmbQueries.Items.Count))
                {
                    index--;
                }
                cmbQueries.SelectedIndex = index;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            // Runs only after the deletion completes or an exception was caught; the early returns
            // inside the try skip it.
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void btnRenameQuery_Click(object sender, RoutedEventArgs e)
        {
            Query qCurrent = cmbQueries.SelectedItem as Query;
            if (qCurrent == null)
            {
                return;
            }
            InputDialog InputDlg = new InputDialog();
            InputDlg.Title = DPApplication.GetAppResource("strRenameQuery");
            InputDlg.Prompt = DPApplication.GetAppResource("strInputQueryName");
            // Uses the same validator as new queries, which refuses blank names and any name
            // already in use, so renaming a query to its own current name is refused as well.
            InputDlg.CheckInputWithSameNameEvent += new InputDialog.CheckInputWithSameName(dlg_CheckInputWithSameNameEvent);

            if (DPApplication.ShowDialog(InputDlg) == true)
            {
                // Only the name changes, and it is submitted right away with an edit log entry.
                qCurrent.Query_Name = InputDlg.Text;
                DB.SubmitChangesAndAddLog("Edit Query : " + qCurrent.Query_Name);
            }
        }
        private void btnNewQuery_Click(object sender, RoutedEventArgs e)
        {
            InputDialog InputDlg = new InputDialog();
            InputDlg.Title = DPApplication.GetAppResource("strNewQuery");
            InputDlg.Prompt = DPApplication.GetAppResource("strInputQueryName");
            InputDlg.CheckInputWithSameNameEvent += new InputDialog.CheckInputWithSameName(dlg_CheckInputWithSameNameEvent);

            if (DPApplication.ShowDialog(InputDlg) == true)
            {
                Query query = new Query();
                query.Query_Name = InputDlg.Text;
                DB.Queries.InsertOnSubmit(query);
                DB.SubmitChangesAndAddLog("New Query : " + query.Query_Name);
                // Selecting the query after the submit lets the selection handler reset the
                // condition rows for it.
                cmbQueries.SelectedItem = query;
            }
        }

        /// <summary>
        /// Sets Cancel and a message and returns false for whitespace-only input or for a name
        /// equal, by case-sensitive comparison, to an existing Query_Name; otherwise returns true.
        /// Queries whose name is null are skipped in the comparison.
        /// </summary>
        private bool dlg_CheckInputWithSameNameEvent(object sender, InputBoxValidatingArgs e)
        {
            if (e.Text.Trim().Length == 0)
            {
                e.Cancel = true;
                e.Message = DPApplication.GetAppResource("strCannotbeEmpty");
                return false;
            }

            var v = from p in DB.Queries_Observable where p.Query_Name != null && p.Query_Name.Equals(e.Text) select p;
            if (v.Count<Query>() > 0)
            {
                e.Cancel = true;
                e.Message = string.Format(DPApplication.GetAppResource("strAlreadyExistedWarning"), e.Text);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete, rename and the And/Or buttons are usable only while a query is selected.
        /// </summary>
        private void RefreshForm()
        {
            Query qCurrent = cmbQueries.SelectedItem as Query;
            btnDeleteQuery.IsEnabled = qCurrent != null;
            btnRenameQuery.IsEnabled = qCurrent != null;
            rbtnAnd.IsEnabled = qCurrent != null;
            rbtnOr.IsEnabled = qCurrent != null;
        }
        /// <summary>
        /// Walks query.QueryWheres and the row chain together, giving each condition to the next
        /// row; conditions beyond the last row get no row. For example, with 2 conditions and 5
        /// rows, rows 0 and 1 are filled. Row 2's trace name box is enabled only if row 1's
        /// condition is valid, and rows 3 and 4 stay disabled because their previous row has no
        /// condition.
        /// </summary>
        private void InitializeQueryWhereDefs()
        {
            QueryWhereDef qw = FQueryWhereDefList.FirstOrDefault();
            Query query = cmbQueries.SelectedItem as Query;
            if (query != null)
            {
                foreach (QueryWhere q in query.QueryWheres)
                {
                    if (qw != null)
                    {
                        // CurrentQuery is assigned before CurrentQueryWhere, and each setter
                        // reruns Initialize only when its value changes.
                        qw.CurrentQuery = query;
                        qw.CurrentQueryWhere = q;
                        qw = qw.Next;
                    }
                }
                // With no query selected, the radio buttons keep their last state and RefreshForm
                // disables them.
                rbtnAnd.IsChecked = query.BindAnd;
                rbtnOr.IsChecked = !query.BindAnd;
            }

            // Rows are reset in forward order, so each row's Initialize sees its Prev already
            // updated.
            while (qw != null)
            {
                // With no query selected, query is null here and every remaining row ends up with
                // nothing enabled.
                qw.CurrentQuery = query;
                qw.CurrentQueryWhere = null;
                qw = qw.Next;
            }
        }

        private void rbtnAnd_Click(object sender, RoutedEventArgs e)
        {
            Query query = cmbQueries.SelectedItem as Query;
            if (query == null)
            {
                return;
            }
            // BindAnd is written and submitted immediately, without waiting for OK.
            query.BindAnd = true;
            DB.SubmitChangesAndAddLog(string.Format("Edit Query : {0}", query.Query_Name));
        }

        private void rbtnOr_Click(object sender, RoutedEventArgs e)
        {
            Query query = cmbQueries.SelectedItem as Query;
            if (query == null)
            {
                return;
            }
            query.BindAnd = false;
            DB.SubmitChangesAndAddLog(string.Format("Edit Query : {0}", query.Query_Name));
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            Query query = cmbQueries.SelectedItem as Query;
            if (query == null)
            {
                return;
            }
            // Stores the selected query's SID in the registry value and persists it.
            regDefaultQuerySID.Value = query.SID;
            regDefaultQuerySID.Save();
        }

        private void btnDefault_Click(object sender, RoutedEventArgs e)
        {
            // Resets the registry value through Default() and then persists it.
            regDefaultQuerySID.Default();
            regDefaultQuerySID.Save();
        }
    }
}
