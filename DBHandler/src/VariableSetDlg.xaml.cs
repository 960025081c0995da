/*
 * A WPF dialog that edits the variable sets of the part currently selected in the shared data
 * context, and hands back the set chosen when OK is clicked. The constructor binds the set combo
 * box to the part's observable set list, fills four source lists and picks a starting set. The
 * new, delete, copy, add, remove and alias handlers queue inserts or deletes on DB, submit with a
 * log message, and then reset the combo selection or rebuild the entries list.
 * CurrentDatasourceType decides which source list the add button reads from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{ 
    /// <summary>
    /// VariableSetDlg.xaml 的交互逻辑
    /// </summary>
    public partial class VariableSetDlg : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged so bindings on the Is* flags and CurrentDatasourceType re-read
        /// their values; the null check covers the case where nothing has subscribed yet.
        /// </summary>
        private void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Both DB and SelectedPart read DataPageDataContext.Current on every access, so queued
        /// inserts, deletes and submits all go through that one shared context.
        /// </summary>
        private DataPageDataContext DB
        {
            get { return DataPageDataContext.Current; }
        }
        public Part SelectedPart
        {
            get { return DataPageDataContext.Current.SelectedPart; }
        }
        /// <summary>
        /// Stays null until OK is clicked, so after Cancel, or OK with nothing selected,
        /// CurrentVariableSet returns null.
        /// </summary>
        VariableSet _currentVariableSet;
        DatasourceTypes _currentDatasourceType;
        public VariableSetDlg(VariableSet defaultVariableSet, DatasourceTypes datasourceType)
        {
            InitializeComponent();
            // The field starts at the enum default, so if datasourceType equals that default the
            // setter sees no change and raises no notifications; the field already holds the right
            // value in that case.
            this.CurrentDatasourceType = datasourceType;
            // The binding source is the dialog itself, so the combo follows
            // SelectedPart.VariableSets_Observable; the selection logic below reads Items straight
            // after this call.
            cmbVariableSet.SetBinding(ItemsControl.ItemsSourceProperty, new Binding() { Source = this, Path = new PropertyPath("SelectedPart.VariableSets_Observable") });
            // The requested default is kept only if it is in the bound list; otherwise the first
            // set is selected, and an empty list leaves no selection and no entries shown.
            if (defaultVariableSet != null && cmbVariableSet.Items.IndexOf(defaultVariableSet) != -1)
                cmbVariableSet.SelectedItem = defaultVariableSet;
            else if (cmbVariableSet.Items.Count > 0)
                cmbVariableSet.SelectedIndex = 0;

            // Both variable lists show every variable of the part; the add handler picks one of
            // them according to CurrentDatasourceType.
            lstFeatureVariables.ItemsSource = SelectedPart.Variables;
            lstDimensionVariables.ItemsSource = SelectedPart.Variables;

            VariableFeatureNameComparer feaComparer = new VariableFeatureNameComparer();
            // Deferred LINQ query: variables with an empty feature name are dropped, duplicates
            // are removed by VariableFeatureNameComparer, and each survivor becomes one feature
            // item. Object_Type falls back to 0 when any link in Part_Dim_Feat → Part_Dim_Feat_Ext
            // → Part_Feature is null or Feature_Type is null.
            lstFeatures.ItemsSource = SelectedPart.Variables.Where(p => !string.IsNullOrEmpty(p.Feature_Name)).Distinct(feaComparer).Select(p => new FeatureOrDimensionItem()
            {
                FDType = FDTypes.Feature,
                Name = p.Feature_Name,
                DisplayName = p.Feature_Name_Full,
                Object_Type = p.Part_Dim_Feat != null && p.Part_Dim_Feat.Part_Dim_Feat_Ext != null && p.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature != null ? p.Part_Dim_Feat.Part_Dim_Feat_Ext.Part_Feature.Feature_Type ?? 0 : 0
            });

            VariableDimensionNameComparer dimComparer = new VariableDimensionNameComparer();
            // Same shape as the feature list, but Object_Type is read one level down from
            // Part_Dim_Feat.Feature_Type, with 0 when either is null.
            lstDimension.ItemsSource = SelectedPart.Variables.Where(p => !string.IsNullOrEmpty(p.Dimemsion_Name)).Distinct(dimComparer).Select(p => new FeatureOrDimensionItem()
            {
                FDType = FDTypes.Dimension,
                Name = p.Dimemsion_Name,
                DisplayName = p.Dimemsion_Name_Full,
                Object_Type = p.Part_Dim_Feat != null ? p.Part_Dim_Feat.Feature_Type ?? 0 : 0
            });
        }


        /// <summary>
        /// The selection is captured only here, at click time, not from the combo's later state.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            _currentVariableSet = cmbVariableSet.SelectedItem as VariableSet;
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        public VariableSet CurrentVariableSet
        {
            get { return _currentVariableSet; }
        }

        /// <summary>
        /// Variable.CurrentDatasourceType is written before any check, so a value this dialog
        /// rejects still changes that static. The dialog's own value changes only when it differs,
        /// a part is selected and the part lists the type as available. All four Is* flags are then
        /// re-announced because each depends on it.
        /// </summary>
        public DatasourceTypes CurrentDatasourceType
        {
            get { return _currentDatasourceType; }
            set
            {
                //Current Datasource Type will effect the behavior of Variable
                Variable.CurrentDatasourceType = value;
                if (_currentDatasourceType != value
                    && SelectedPart != null
                    && SelectedPart.AvailableDatasourceTypes.Contains(value))
                {
                    _currentDatasourceType = value;
                    SendPropertyChanged("CurrentDatasourceType");
                    SendPropertyChanged("CurrentDatasourceTypeIsFeatureVariable");
                    SendPropertyChanged("CurrentDatasourceTypeIsFeature");
                    SendPropertyChanged("CurrentDatasourceTypeIsDimensionVariable");
                    SendPropertyChanged("CurrentDatasourceTypeIsDimension");
                }
            }
        }
        /// <summary>
        /// The four flags compare against one value, so at most one is true at a time.
        /// </summary>
        public bool CurrentDatasourceTypeIsFeatureVariable
        {
            get { return this.CurrentDatasourceType == DatasourceTypes.FeatureVariables; }
        }
        public bool CurrentDatasourceTypeIsDimensionVariable
        {
            get { return this.CurrentDatasourceType == DatasourceTypes.DimensionVariables; }
        }
        public bool CurrentDatasourceTypeIsFeature
        {
            get { return this.CurrentDatasourceType == DatasourceTypes.Features; }
        }
        public bool CurrentDatasourceTypeIsDimension
        {
            get { return this.CurrentDatasourceType == DatasourceTypes.Dimensions; }
        }

        #region Events
        /// <summary>
        /// ToList takes a snapshot, so the entries list does not track later changes to the set;
        /// every edit handler reassigns ItemsSource after submitting.
        /// </summary>
        private void cmbVariableSet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            VariableSet varSet = cmbVariableSet.SelectedItem != null ? cmbVariableSet.SelectedItem as VariableSet : null;
            if (varSet != null)
                lstVariableSetEntries.ItemsSource = varSet.VariableSet_Variables.ToList();
            else
                lstVariableSetEntries.ItemsSource = null;
        }
        #endregion
        #region add and remove
        /// <summary>
        /// Exceptions are handed to ExceptionHandler.ThrowException; ShowErrorMessageBox then runs
        /// after the try on both the success and failure paths, but an early return inside the try
        /// skips it.
        /// </summary>
        private void btnNewVariableSet_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedPart == null)
                    return;

                InputDialog dlg = new InputDialog();
                dlg.Title = DPApplication.GetAppResource("strNewVariableSet");
                dlg.Prompt = DPApplication.GetAppResource("strInputVariableSetName");
                // The validator below rejects blank names and names the part already uses before
                // the dialog can close with true.
                dlg.CheckInputWithSameNameEvent += new InputDialog.CheckInputWithSameName(dlg_CheckInputWithSameVarNameEvent);
                bool? rr = DPApplication.ShowDialog(dlg);
                if (rr != null && rr == true)
                {
                    VariableSet item = new VariableSet();
                    item.VariableSet_Name = dlg.Text;
                    item.Part = this.SelectedPart;
                    // The new set gets an empty entry collection before it is queued, so the
                    // entries list can read it right away.
                    item.VariableSet_Variables = new System.Data.Linq.EntitySet<VariableSet_Variable>();
                    DB.VariableSets.InsertOnSubmit(item);

                    DB.SubmitChangesAndAddLog("New VariableSet : " + item.VariableSet_Name);
                    // Selecting the new set fires cmbVariableSet_SelectionChanged, which shows its
                    // empty entry list.
                    cmbVariableSet.SelectedItem = item;
                }
            }
            catch (Exception ex) { ExceptionHandler.ThrowException(ex); }
            ExceptionHandler.ShowErrorMessageBox();
        }
        /// <summary>
        /// Returns false and fills Cancel and Message on rejection. Only the blank test trims: the
        /// duplicate test compares the untrimmed text with case-sensitive Equals against
        /// SelectedPart.VariableSets. For example, " Set1" is accepted when "Set1" exists, and so
        /// is "set1".
        /// </summary>
        private bool dlg_CheckInputWithSameVarNameEvent(object sender, InputBoxValidatingArgs e)
        {
            if (e.Text.Trim().Length == 0)
            {
                e.Cancel = true;
                e.Message = DPApplication.GetAppResource("strCannotbeEmpty");
                return false;
            }
            if (SelectedPart.VariableSets.Where(p => p.VariableSet_Name.Equals(e.Text)).Count() > 0)
            {
                e.Cancel = true;
                e.Message = string.Format(DPApplication.GetAppResource("strAlreadyExistedWarning"), e.Text);
                return false;
            }
            return true;
        }
        /// <summary>
        /// After a Yes answer, the set's entries and then the set itself are queued for deletion
        /// and written in one submit.
        /// </summary>
        private void btnDeleteVariableSet_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VariableSet item = cmbVariableSet.SelectedItem as VariableSet;
                if (item != null && SelectedPart != null)
                {
                    string text = DPApplication.GetAppResource("strDeleteVariableSet");
                    string caption = DPApplication.GetAppResource("strDeleteVariableSetCaption");
                    string msg = string.Format(text, item.VariableSet_Name);
                    if (MessageBoxResult.Yes != MessageBox.Show(msg, caption, MessageBoxButton.YesNo))
                        return;
                    // The old index is kept so a neighbouring set can be selected afterwards.
                    // Deleting index 2 of three sets leaves two, so the index is clamped to 1.
                    // Deleting the only set gives -1, which clears the selection.
                    int selectedIndex = cmbVariableSet.SelectedIndex;
                    DB.VariableSet_Variables.DeleteAllOnSubmit(item.VariableSet_Variables);
                    DB.VariableSets.DeleteOnSubmit(item);

                    DB.SubmitChangesAndAddLog("Delete VariableSet : " + item.VariableSet_Name);
                    if (selectedIndex >= cmbVariableSet.Items.Count)
                        selectedIndex = cmbVariableSet.Items.Count - 1;
                    cmbVariableSet.SelectedIndex = selectedIndex;
                }
            }
            catch (Exception ex) { ExceptionHandler.ThrowException(ex); }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// The chosen source set may belong to another part, as the log message reads its own Part.
        /// The name box starts with the source's name, which the validator rejects if this part
        /// already has it, so a copy within one part needs a new name.
        /// </summary>
        private void btnCopyFromVariableSet_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedPart == null)
                    return;

                VariableSetSelectionDlg dlg = new VariableSetSelectionDlg();
                dlg.SelectedPart = SelectedPart;
                if (DPApplication.ShowDialog(dlg) == true)
                {
                    VariableSet sourceFromVarSet = dlg.SelectedVariableSet;
                    if (sourceFromVarSet == null)
                        return;

                    InputDialog inputDlg = new InputDialog();
                    inputDlg.Title = DPApplication.GetAppResource("strNewVariableSet");
                    inputDlg.Prompt = DPApplication.GetAppResource("strInputVariableSetName");
                    inputDlg.Text = sourceFromVarSet.VariableSet_Name;
                    inputDlg.CheckInputWithSameNameEvent += dlg_CheckInputWithSameVarNameEvent;
                    bool? rr = DPApplication.ShowDialog(inputDlg);
                    if (rr != null && rr == true)
                    {
                        VariableSet newItem = new VariableSet();
                        newItem.VariableSet_Name = inputDlg.Text;
                        newItem.Part = SelectedPart;
                        newItem.VariableSet_Variables = new System.Data.Linq.EntitySet<VariableSet_Variable>();
                        DB.VariableSets.InsertOnSubmit(newItem);

                        // Only Feature_Name and Variable_Name are copied. Each entry is added to
                        // the new set's collection and queued, so the set and all its entries are
                        // written by the single submit below.
                        foreach (VariableSet_Variable eachFromEntry in sourceFromVarSet.VariableSet_Variables)
                        {
                            VariableSet_Variable newEntry = new VariableSet_Variable();
                            newEntry.Feature_Name = eachFromEntry.Feature_Name;
                            newEntry.Variable_Name = eachFromEntry.Variable_Name;
                            newItem.VariableSet_Variables.Add(newEntry);

                            DB.VariableSet_Variables.InsertOnSubmit(newEntry);
                        }
                        DB.SubmitChangesAndAddLog(string.Format("New VariableSet {0}.{1} from {2}.{3}",
                            SelectedPart.Part_Name, newItem.VariableSet_Name,
                            sourceFromVarSet.Part.Part_Name, sourceFromVarSet.VariableSet_Name
                            ));
                        cmbVariableSet.SelectedItem = newItem;
                    }
                }
            }
            catch (Exception ex) { ExceptionHandler.ThrowException(ex); }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// No try/catch here, so failures propagate to the caller. Entries are not checked for
        /// duplicates: adding the same variable twice gives two entries. The submit and log run
        /// even when no list item is selected.
        /// </summary>
        private void btnAddVariableToVariableSet_Click(object sender, RoutedEventArgs e)
        {
            VariableSet varSet = cmbVariableSet.SelectedItem as VariableSet;
            if (varSet != null && SelectedPart != null)
            {
                // The two if/else chains are independent, but since the Is* flags are exclusive,
                // only one branch adds anything.
                if (CurrentDatasourceTypeIsFeatureVariable)
                {
                    foreach (Variable var in lstFeatureVariables.SelectedItems)
                    {
                        VariableSet_Variable t = new VariableSet_Variable();
                        t.Feature_Name = var.Feature_Name;
                        t.Variable_Name = var.Variable_Name;
                        varSet.VariableSet_Variables.Add(t);
                        DB.VariableSet_Variables.InsertOnSubmit(t);
                    }
                }
                else if (CurrentDatasourceTypeIsFeature)
                {
                    foreach (FeatureOrDimensionItem var in lstFeatures.SelectedItems)
                    {
                        VariableSet_Variable t = new VariableSet_Variable();
                        t.Feature_Name = var.Name;
                        // "*" as the variable name marks an entry that stands for the whole
                        // feature rather than one of its variables.
                        t.Variable_Name = "*";
                        varSet.VariableSet_Variables.Add(t);
                        DB.VariableSet_Variables.InsertOnSubmit(t);
                    }
                }

                if (CurrentDatasourceTypeIsDimensionVariable)
                {
                    foreach (Variable var in lstDimensionVariables.SelectedItems)
                    {
                        VariableSet_Variable t = new VariableSet_Variable();
                        // Dimension entries store the dimension name in Feature_Name, so entries
                        // do not record which kind they came from.
                        t.Feature_Name = var.Dimemsion_Name;
                        t.Variable_Name = var.Variable_Name;
                        varSet.VariableSet_Variables.Add(t);
                        DB.VariableSet_Variables.InsertOnSubmit(t);
                    }
                }
                else if (CurrentDatasourceTypeIsDimension)
                {
                    foreach (FeatureOrDimensionItem var in lstDimension.SelectedItems)
                    {
                        VariableSet_Variable t = new VariableSet_Variable();
                        t.Feature_Name = var.Name;
                        t.Variable_Name = "*";
                        varSet.VariableSet_Variables.Add(t);
                        DB.VariableSet_Variables.InsertOnSubmit(t);
                    }
                }
                DB.SubmitChangesAndAddLog("Edit VariableSet : " + varSet.VariableSet_Name);
                lstVariableSetEntries.ItemsSource = varSet.VariableSet_Variables.ToList();
            }
        }

        private void btnRemoveVariableFromVariableSet_Click(object sender, RoutedEventArgs e)
        {
            VariableSet varSet = cmbVariableSet.SelectedItem as VariableSet;
            if (varSet != null && SelectedPart != null)
            {
                // The selection is copied into a list first, so the loop does not enumerate the
                // ListBox selection while entries are being removed and deleted.
                List<VariableSet_Variable> tobeDel = lstVariableSetEntries.SelectedItems.Cast<VariableSet_Variable>().ToList();
                foreach (VariableSet_Variable t in tobeDel)
                {
                    varSet.VariableSet_Variables.Remove(t);
                    DB.VariableSet_Variables.DeleteOnSubmit(t);
                }
                DB.SubmitChangesAndAddLog("Edit VariableSet : " + varSet.VariableSet_Name);
                lstVariableSetEntries.ItemsSource = varSet.VariableSet_Variables.ToList();
            }
        }

        /// <summary>
        /// Splits the typed text at its last dot. "Hole1.Diameter" gives feature "Hole1" and
        /// variable "Diameter"; "A.B.C" gives "A.B" and "C"; "Hole1" has no dot and gives "Hole1"
        /// with "*".
        /// </summary>
        private void btnAddAliaToVariableSet_Click(object sender, RoutedEventArgs e)
        {
            VariableSet varSet = cmbVariableSet.SelectedItem as VariableSet;
            if (varSet != null && SelectedPart != null && txtVariableType.Text.Length > 0)
            {
                VariableSet_Variable t = new VariableSet_Variable();
                int index = txtVariableType.Text.LastIndexOf('.');
                if (index != -1)
                {
                    t.Feature_Name = txtVariableType.Text.Substring(0, index);
                    t.Variable_Name = txtVariableType.Text.Substring(index + 1);
                }
                else
                {
                    t.Feature_Name = txtVariableType.Text;
                    t.Variable_Name = "*";
                }
                // Writes the normalized form back to the box; for example, "Hole1" becomes
                // "Hole1.*".
                txtVariableType.Text = t.Feature_Name + "." + t.Variable_Name;
                // Attached by setting the entry's VariableSet reference, not by adding it to the
                // set's collection as the other handlers do; the refresh below reads that
                // collection.
                t.VariableSet = varSet;
                DB.VariableSet_Variables.InsertOnSubmit(t);
                DB.SubmitChangesAndAddLog("Edit VariableSet : " + varSet.VariableSet_Name);
                lstVariableSetEntries.ItemsSource = varSet.VariableSet_Variables.ToList();
            }
        }
        #endregion
    }
}
