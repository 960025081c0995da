/*
 * Edits a list of Variable records one at a time in a WPF dialog: the nominal and tolerances of
 * the selected nominal set, and the constant individual and subgroup control limits stored per CNC
 * trace value. The constructor fills the CNC and distribution lists and calls Initial, which loads
 * the current variable into the text boxes. Assigning CurrentVariable, as the Previous and Next
 * buttons do, reloads the form the same way. Saving runs UpdateSource, which compares each box
 * with the stored value and logs and writes each difference; the logs are then added and
 * DB.SubmitChanges is called. SaveToAllVariables copies chosen kinds of change from the current
 * variable to the others in the list, while adding, selecting, deleting or renaming a nominal set
 * acts on every variable of the part by name and submits at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// EditVariableDlg.xaml 的互動邏輯
    /// </summary>
    public partial class EditVariableDlg : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Data context taken from DataPageDataContext.Current; the edits, inserts, deletes and
        /// logs of the save paths go through it.
        /// </summary>
        DataPageDataContext DB = DataPageDataContext.Current;
        /// <summary>
        /// Copy of the variables passed in, so navigation indexes into the dialog's own list and
        /// the caller's list can change without moving its position.
        /// </summary>
        List<Variable> _variableList = new List<Variable>();
        /// <summary>
        /// Variable whose values the form shows; null when the dialog receives an empty list.
        /// </summary>
        Variable _currentVariable = null;
        /// <summary>
        /// Nominal set whose values fill the nominal and tolerance boxes; UpdateSource writes those
        /// boxes back into it.
        /// </summary>
        Variable_Nominal _currentVariableNominal = null;

        List<TextBox> _tbValidationList = new List<TextBox>();
        /// <summary>
        /// Tracks validity of the text boxes registered in the constructor; CheckValid reads
        /// IsAllValid from it to enable Save and To All.
        /// </summary>
        DialogButtonsStatusManager _inputManager = null;       

        /// <summary>
        /// transList limits the CNC choices to trace values recorded on those transactions.
        /// </summary>
        public EditVariableDlg(List<Variable> vars, List<Transaction> transList)
        {
            _variableList.AddRange(vars);
            // Set through the field, not the CurrentVariable property, because the property setter
            // calls Initial, which reads controls that InitializeComponent has not created yet.
            _currentVariable = _variableList.FirstOrDefault();
            InitializeComponent();
            // With a single variable there is nothing to step to.
            if (_variableList.Count == 1) btnNext.IsEnabled = false;
            // Setup form data
            cbDistributionType.ItemsSource = Enum.GetValues(typeof(SPCDistType));
            var CNCs = new List<string>();
            // The leading empty entry means no specific CNC; at index 0 cmbCNC_SelectionChanged
            // shows the variable's default Variable_Statistic.
            CNCs.Add(String.Empty);
            // Finds the selected part's trace name matching the registered CNC trace name; when
            // the part has none, only the empty entry is offered.
            var currentTNT = DataPageDataContext.Current.SelectedPart.Part_Trace_Names.Where(p => p.Trace_Name == TraceDefinitions.Current.RegTraceNameOfCNC.Value).FirstOrDefault();
            if (currentTNT != null)
                CNCs.AddRange(currentTNT.Transaction_Trace_Datas.Where(p => transList.Contains(p.Transaction)).Select(p=>p.Trace_Value.Trace_Value1).Distinct().OrderBy(p=>p));
            cmbCNC.ItemsSource = CNCs;
            // Must follow the ItemsSource assignment above, since Initial selects index 0 of
            // cmbCNC and reads SelectedCNCString.
            Initial();

            // Save is the button whose state the manager controls; the fifteen boxes below are the
            // ones it validates.
            _inputManager = new DialogButtonsStatusManager(
                new DialogButtonsStatusManager.DialogButton(btnSave, DialogButtonsStatusManager.FunctionName.Save));
            _inputManager.SetToBeValidatedTextBoxObjects(tbNominal, tbUpperTol, tbLowerTol, 
                tbIXUCL, tbIXCL, tbIXLCL, tbIRUCL, tbIRCL, tbIRLCL,
                tbSXUCL, tbSXCL, tbSXLCL, tbSRUCL, tbSRCL, tbSRLCL);
        }

        /// <summary>
        /// Loads the current variable into the form: the nominal set combo and its values, the CNC
        /// combo reset to the empty entry, then the control limits. A null nominal or tolerance
        /// shows as an empty box, which GetTextBoxValue reads back as null.
        /// </summary>
        void Initial()
        {
            InitialCmbVariableNonimal();
            tbNominal.Text = CurrentVariableNominal.Nominal != null ? CurrentVariableNominal.Nominal.ToString() : String.Empty;
            tbUpperTol.Text = CurrentVariableNominal.Upper_Tolerance != null ? CurrentVariableNominal.Upper_Tolerance.ToString() : String.Empty;
            tbLowerTol.Text = CurrentVariableNominal.Lower_Tolerance != null ? CurrentVariableNominal.Lower_Tolerance.ToString() : String.Empty;
            // If the index is already 0 no SelectionChanged is raised, so the next line loads the
            // limits explicitly.
            cmbCNC.SelectedIndex = 0;
            InitialControlLimits(CurrentVariable.Variable_Statistic);
        }

        /// <summary>
        /// Rebinds the nominal set combo to the current variable's sets and selects its default.
        /// Clearing ItemsSource first drops the old selection, so selecting a non-null default
        /// counts as a change and runs cmbVariableNominal_SelectionChanged, which marks that name
        /// as default on every variable of the part and submits.
        /// </summary>
        void InitialCmbVariableNonimal()
        {
            cmbVariableNominal.ItemsSource = null;
            cmbVariableNominal.ItemsSource = CurrentVariable.Variable_Nominals.ToList();
            cmbVariableNominal.SelectedItem = CurrentVariable.DefaultVariableNominal;
            // Assigned here as well, so it holds the default even when the selection handler did
            // not run.
            CurrentVariableNominal = CurrentVariable.DefaultVariableNominal;
        }

        /// <summary>
        /// Fills both control-limit groups from vs, or clears all twelve boxes and both checkboxes
        /// when vs is null. The checkboxes come from the variable's frozen state for the selected
        /// CNC, not from vs.
        /// </summary>
        void InitialControlLimits(Variable_Statistic vs)
        {
            if (vs == null)
            {
                cbIndConst.IsChecked = false;
                tbIXUCL.Text = string.Empty;
                tbIXCL.Text = string.Empty;
                tbIXLCL.Text = string.Empty;
                tbIRUCL.Text = string.Empty;
                tbIRCL.Text = string.Empty;
                tbIRLCL.Text = string.Empty;

                cbSubConst.IsChecked = false;
                tbSXUCL.Text = string.Empty;
                tbSXCL.Text = string.Empty;
                tbSXLCL.Text = string.Empty;
                tbSRUCL.Text = string.Empty;
                tbSRCL.Text = string.Empty;
                tbSRLCL.Text = string.Empty;
            }
            else
            {
                // Frozen state is looked up per CNC string, so the checkbox can differ between CNC
                // entries of the same variable.
                cbIndConst.IsChecked = CurrentVariable.IsIndFrozen(SelectedCNCString);
                // GetValueString formats each nullable limit for display, the same helper used to
                // format values in the log messages.
                tbIXUCL.Text = DPApplication.GetValueString(vs.IXUCL);
                tbIXCL.Text = DPApplication.GetValueString(vs.IXCL);
                tbIXLCL.Text = DPApplication.GetValueString(vs.IXLCL);
                tbIRUCL.Text = DPApplication.GetValueString(vs.IRUCL);
                tbIRCL.Text = DPApplication.GetValueString(vs.IRCL);
                tbIRLCL.Text = DPApplication.GetValueString(vs.IRLCL);

                cbSubConst.IsChecked = CurrentVariable.IsSubFrozen(SelectedCNCString);
                tbSXUCL.Text = DPApplication.GetValueString(vs.SXUCL);
                tbSXCL.Text = DPApplication.GetValueString(vs.SXCL);
                tbSXLCL.Text = DPApplication.GetValueString(vs.SXLCL);
                tbSRUCL.Text = DPApplication.GetValueString(vs.SRUCL);
                tbSRCL.Text = DPApplication.GetValueString(vs.SRCL);
                tbSRLCL.Text = DPApplication.GetValueString(vs.SRLCL);
            }
        }

        #region btnNext and btnPrevious Event
        /// <summary>
        /// Steps back one entry; the property setter reloads the form, replacing text box edits not
        /// yet saved. The button states keep the index in range.
        /// </summary>
        private void btnPrevious_Clicked(object sender, RoutedEventArgs e)
        {
            CurrentVariable = _variableList[_variableList.IndexOf(CurrentVariable) - 1];
            SetPreviousNextButtonStatus();
        }

        /// <summary>
        /// Steps forward one entry, with the same reload through the property setter.
        /// </summary>
        private void btnNext_Clicked(object sender, RoutedEventArgs e)
        {
            CurrentVariable = _variableList[_variableList.IndexOf(CurrentVariable) + 1];
            SetPreviousNextButtonStatus();
        }

        #endregion

        /// <summary>
        /// Copies every VarChangs kind from the current variable to all others.
        /// </summary>
        private void btnToAll_Click(object sender, RoutedEventArgs e)
        {
            SaveToAllVariables(Enum.GetValues(typeof(VarChangs)).Cast<VarChangs>().ToList());
        }

        /// <summary>
        /// Lets the user choose which kinds of change to copy; the dialog is told whether each
        /// limit group is checked. Nothing is copied when it is cancelled.
        /// </summary>
        private void mnuCustomizeChange_Clicked(object sender, RoutedEventArgs e)
        {
            EditVariableChangesDlg _dlg = new EditVariableChangesDlg(cbIndConst.IsChecked ?? false, cbSubConst.IsChecked ?? false);
            if (DPApplication.ShowDialog(_dlg) ?? false)
            {
                SaveToAllVariables(_dlg.Changes);
            }
        }

        /// <summary>
        /// Writes the current variable only. Save stays disabled afterwards until CheckValid runs
        /// again after an edit.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            IList<string> variableLogs = new List<string>();
            this.UpdateSource(ref variableLogs);
            foreach (var log in variableLogs) DB.AddLog(log);
            DB.SubmitChanges();
            Mouse.OverrideCursor = null;
            btnSave.IsEnabled = false;
        }

        /// <summary>
        /// Setting DialogResult closes the modal window and reports true; it does not save
        /// anything.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Index 0 (the empty entry) or -1 shows the default statistic; any other entry shows the
        /// statistic whose Name equals the CNC value, and when none exists the limit boxes and
        /// checkboxes are cleared.
        /// </summary>
        private void cmbCNC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns when no variable is loaded, as with an empty input list.
            if (CurrentVariable == null) return;
            if (cmbCNC.SelectedIndex < 1) InitialControlLimits(CurrentVariable.Variable_Statistic);
            else
            {
                InitialControlLimits(CurrentVariable.Variable_Statistics.FirstOrDefault(p => p.Name == SelectedCNCString));
            }
        }

        #region Private Function
        /// <summary>
        /// First writes the current variable's form through UpdateSource, then copies the kinds in
        /// _lstChanges to every other variable in VariableList, adds all logs and submits once.
        /// Limit groups are copied for the selected CNC: when the current variable is not frozen in
        /// a group, the target's six limits of that group are set to null instead.
        /// </summary>
        void SaveToAllVariables(List<VarChangs> _lstChanges)
        {
            this.Cursor = Cursors.Wait;

            IList<string> variableLogs = new List<string>();
            this.UpdateSource(ref variableLogs);
            foreach (Variable _var in VariableList)
            {
                // Skips the current variable by SID, since UpdateSource has already written it.
                if (_var != null && _var.SID != CurrentVariable.SID)
                {
                    // Target variable's statistic row for the same CNC, obtained from
                    // CreateVarStat; all limit copies below write into it.
                    Variable_Statistic _varStat = _var.CreateVarStat(SelectedCNCString);
                    if (_lstChanges.Contains(VarChangs.SubFrozen))
                    {
                        if (!CurrentVariable.IsSubFrozen(SelectedCNCString))
                        {
                            _varStat.SXUCL = null;
                            _varStat.SXCL = null;
                            _varStat.SXLCL = null;
                            _varStat.SRUCL = null;
                            _varStat.SRCL = null;
                            _varStat.SRLCL = null;
                        }
                        else
                        {
                            // Copied values come from the current variable's own limit properties,
                            // not from the form boxes.
                            _varStat.SXUCL = CurrentVariable.SXUCL;
                            _varStat.SXCL = CurrentVariable.SXCL;
                            _varStat.SXLCL = CurrentVariable.SXLCL;
                            _varStat.SRUCL = CurrentVariable.SRUCL;
                            _varStat.SRCL = CurrentVariable.SRCL;
                            _varStat.SRLCL = CurrentVariable.SRLCL;
                        }
                    }

                    if (_lstChanges.Contains(VarChangs.IndFrozen))
                    {
                        if (!CurrentVariable.IsIndFrozen(SelectedCNCString))
                        {
                            _varStat.IXUCL = null;
                            _varStat.IXCL = null;
                            _varStat.IXLCL = null;
                            _varStat.IRUCL = null;
                            _varStat.IRCL = null;
                            _varStat.IRLCL = null;
                        }
                        else
                        {
                            _varStat.IXUCL = CurrentVariable.IXUCL;
                            _varStat.IXCL = CurrentVariable.IXCL;
                            _varStat.IXLCL = CurrentVariable.IXLCL;
                            _varStat.IRUCL = CurrentVariable.IRUCL;
                            _varStat.IRCL = CurrentVariable.IRCL;
                            _varStat.IRLCL = CurrentVariable.IRLCL;
                        }
                    }

                    string sVariableName = string.Format("Part {0} Variable {1} ", DataPageDataContext.Current.SelectedPart.Part_Name, _var.Feature_Variable_Name);
                    // Nominal and tolerances are logged and written only when they differ; lifted
                    // comparison treats null and null as equal, so that is no change. The
                    // tolerances below go into the target's default nominal set.
                    if (_lstChanges.Contains(VarChangs.Nominal) && _var.Nominal != CurrentVariableNominal.Nominal)
                    {
                        variableLogs.Add(sVariableName + string.Format("Variable Nominal Edit Nominal From {0} To {1} ", DPApplication.GetValueString(_var.Nominal), DPApplication.GetValueString(CurrentVariableNominal.Nominal)));
                        _var.Nominal = CurrentVariableNominal.Nominal;
                    }
                    if (_lstChanges.Contains(VarChangs.LowerTol) && _var.DefaultVariableNominal.Lower_Tolerance != CurrentVariableNominal.Lower_Tolerance)
                    {
                        variableLogs.Add(string.Format("Variable Nominal Edit Lower Tolerance From {0} To {1} ", DPApplication.GetValueString(_var.DefaultVariableNominal.Lower_Tolerance), DPApplication.GetValueString(CurrentVariableNominal.Lower_Tolerance)));
                        _var.DefaultVariableNominal.Lower_Tolerance = CurrentVariableNominal.Lower_Tolerance;
                    }
                    if (_lstChanges.Contains(VarChangs.UpperTol) && _var.DefaultVariableNominal.Upper_Tolerance != CurrentVariableNominal.Upper_Tolerance)
                    {
                        variableLogs.Add(string.Format("Variable Nominal Edit Upper Tolerance From {0} To {1} ", DPApplication.GetValueString(_var.DefaultVariableNominal.Upper_Tolerance), DPApplication.GetValueString(CurrentVariableNominal.Upper_Tolerance)));
                        _var.DefaultVariableNominal.Upper_Tolerance = CurrentVariableNominal.Upper_Tolerance;
                    }
                    // Description and distribution type are copied with no difference check and no
                    // log entry.
                    if (_lstChanges.Contains(VarChangs.Description))
                    {
                        _var.Description = CurrentVariable.Description;
                    }
                    if (_lstChanges.Contains(VarChangs.DistributionType))
                    {
                        _var.DistributionType = CurrentVariable.DistributionType;
                    }              
                }
            }

            // Logs from UpdateSource and from the loop are added together ahead of the single
            // submit.
            foreach (var log in variableLogs) DB.AddLog(log);
            DB.SubmitChanges();

            this.Cursor = null;
        }

        /// <summary>
        /// Writes the form into the current variable without submitting; the caller adds the
        /// collected logs and submits. Each field is compared with its stored value and only
        /// differences are logged and assigned, e.g. stored 10 with box text 10.5 adds one log line
        /// and stores 10.5, while stored null with an empty box adds nothing.
        /// </summary>
        void UpdateSource(ref IList<string> variableLogs)
        {
            #region Check Update Source
            // No variable: nothing is written and no logs are added.
            if (CurrentVariable == null) return;
            string sVariableName = string.Format("Part {0} Variable {1} ", DataPageDataContext.Current.SelectedPart.Part_Name, CurrentVariable.Feature_Variable_Name);

            if (CurrentVariableNominal.Nominal != GetTextBoxValue(tbNominal))
            {
                variableLogs.Add(sVariableName + string.Format("Variable Nominal {0} Edit Nominal From {1} To {2} ", CurrentVariableNominal.Name, DPApplication.GetValueString(CurrentVariableNominal.Nominal), DPApplication.GetValueString(GetTextBoxValue(tbNominal))));
                CurrentVariableNominal.Nominal = GetTextBoxValue(tbNominal);
            }
            if (CurrentVariableNominal.Upper_Tolerance != GetTextBoxValue(tbUpperTol))
            {
                variableLogs.Add(sVariableName + string.Format("Variable Nominal {0} Edit Upper Tolerance From {1} To {2} ", CurrentVariableNominal.Name, DPApplication.GetValueString(CurrentVariableNominal.Upper_Tolerance), DPApplication.GetValueString(GetTextBoxValue(tbUpperTol))));
                CurrentVariableNominal.Upper_Tolerance = GetTextBoxValue(tbUpperTol);
            }
            if (CurrentVariableNominal.Lower_Tolerance != GetTextBoxValue(tbLowerTol))
            {
                variableLogs.Add(sVariableName + string.Format("Variable Nominal {0} Edit Lower Tolerance From {1} To {2} ", CurrentVariableNominal.Name, DPApplication.GetValueString(CurrentVariableNominal.Lower_Tolerance), DPApplication.GetValueString(GetTextBoxValue(tbLowerTol))));
                CurrentVariableNominal.Lower_Tolerance = GetTextBoxValue(tbLowerTol);
            }
            if (cbIndConst.IsChecked == false)	//CheckBox is unchecked, we have to remove these values even if they are not modified.
            {
                tbIXUCL.Text = null;
                tbIXCL.Text = null;
                tbIXLCL.Text = null;
                tbIRUCL.Text = null;
                tbIRCL.Text = null;
                tbIRLCL.Text = null;
            }
            if (cbSubConst.IsChecked == false)
            {
                tbSXUCL.Text = null;
                tbSXCL.Text = null;
                tbSXLCL.Text = null;
                tbSRUCL.Text = null;
                tbSRCL.Text = null;
                tbSRLCL.Text = null;
            }
            // IsChecked is nullable, so an indeterminate box does not count as unchecked here.
            // With both groups off the CNC's statistic row is deleted; with either on, the boxes
            // cleared above make the comparisons below set that group's six limits to null.
            if (cbIndConst.IsChecked == false && cbSubConst.IsChecked == false)
            {
                CurrentVariable.DeleteVarStat(SelectedCNCString);
            }
            else
            {
                // Statistic row for the selected CNC from CreateVarStat; each limit below is
                // compared with its box and written when it differs.
                Variable_Statistic _vs = CurrentVariable.CreateVarStat(SelectedCNCString);

                #region Log
                if (_vs.IXUCL != GetTextBoxValue(tbIXUCL))
                {
                    variableLogs.Add(sVariableName + string.Format("Edit Variable Constant Individual Control Limits X Upper From {0} To {1} ",
                        DPApplication.GetValueString(_vs.IXUCL), DPApplication.GetValueString(GetTextBoxValue(tbIXUCL))));
                    _vs.IXUCL = GetTextBoxValue(tbIXUCL);
                }
                if (_vs.IXCL != GetTextBoxValue(tbIXCL))
                {
                    variableLogs.Add(sVariableName + string.Format("Edit Variable Constant Individual Control Limits: X Center From {0} To {1} ",
                        DPApplication.GetValueString(_vs.IXCL), DPApplication.GetValueString(GetTextBoxValue(tbIXCL))));
                    _vs.IXCL = GetTextBoxValue(tbIXCL);
                }
                if (_vs.IXLCL != GetTextBoxValue(tbIXLCL))
                {
                    variableLogs.Add(sVariableName + string.Format("Edit Variable Constant Individual Control Limits: X Lower From {0} To {1} ",
                        DPApplication.GetValueString(_vs.IXLCL), DPApplication.GetValueString(GetTextBoxValue(tbIXLCL))));
                    _vs.IXLCL = GetTextBoxValue(tbIXLCL);
                }
                if (_vs.IRUCL != GetTextBoxValue(tbIRUCL))
                {
                    variableLogs.Add(sVariableName + string.Format("Edit Variable Constant Individual Control Limits: R Upper From {0} To {1} ",
                        DPApplication.GetValueString(_vs.IRUCL), DPApplication.GetValueString(GetTextBoxValue(tbIRUCL))));
                    _vs.IRUCL = GetTextBoxValue(tbIRUCL);
                }
                if (_vs.IRCL != GetTextBoxValue(tbIRCL))
                {
                    variableLogs.Add(sVariableName + string.Format("Edit Variable Constant Individual Control Limits: R Center From {0} To {1} ",
                        DPApplication.GetValueString(_vs.IRCL), DPApplication.GetValueString(GetTextBoxValue(tbIRCL))));
                    _vs.IRCL = GetTextBoxValue(tbIRCL);
                }
                if (_vs.IRLCL != GetTextBoxValue(tbIRLCL))
                {
                    variableLogs.Add(sVariableName + string.Format("Edit Variable Constant Individual Control Limits: R Lower From {0} To {1} ",
                        DPApplication.GetValueString(_vs.IRLCL), DPApplication.GetValueString(GetTextBoxValue(tbIRLCL))));
                    _vs.IRLCL = GetTextBoxValue(tbIRLCL);
                }
                if (_vs.SXUCL != GetTextBoxValue(tbSXUCL))
                {
                    variableLogs.Add(sVariableName + string.Format("Edit Variable Constant Subgroup Control Limits: X Upper From {0} To {1} ",
                        DPApplication.GetValueString(_vs.SXUCL), DPApplication.GetValueString(GetTextBoxValue(tbSXUCL))));
                    _vs.SXUCL = GetTextBoxValue(tbSXUCL);
                }
                if (_vs.SXCL != GetTextBoxValue(tbSXCL))
                {
                    variableLogs.Add(sVariableName + string.Format("Edit Variable Constant Subgroup Control Limits: X Center From {0} To {1} ",
                        DPApplication.GetValueString(_vs.SXCL), DPApplication.GetValueString(GetTextBoxValue(tbSXCL))));
                    _vs.SXCL = GetTextBoxValue(tbSXCL);
                }
                if (_vs.SXLCL != GetTextBoxValue(tbSXLCL))
                {
                    variableLogs.Add(sVariableName + string.Format("Edit Variable Constant Subgroup Control Limits: X Lower From {0} To {1} ",
                        DPApplication.GetValueString(_vs.SXLCL), DPApplication.GetValueString(GetTextBoxValue(tbSXLCL))));
                    _vs.SXLCL = GetTextBoxValue(tbSXLCL);
                }
                if (_vs.SRUCL != GetTextBoxValue(tbSRUCL))
                {
                    variableLogs.Add(sVariableName + string.Format("Edit Variable Constant Subgroup Control Limits: R Upper From {0} To {1} ",
                        DPApplication.GetValueString(_vs.SRUCL), DPApplication.GetValueString(GetTextBoxValue(tbSRUCL))));
                    _vs.SRUCL = GetTextBoxValue(tbSRUCL);
                }
                if (_vs.SRCL != GetTextBoxValue(tbSRCL))
                {
                    variableLogs.Add(sVariableName + string.Format("Edit Variable Constant Subgroup Control Limits: R Center From {0} To {1} ",
                        DPApplication.GetValueString(_vs.SRCL), DPApplication.GetValueString(GetTextBoxValue(tbSRCL))));
                    _vs.SRCL = GetTextBoxValue(tbSRCL);
                }
                if (_vs.SRLCL != GetTextBoxValue(tbSRLCL))
                {
                    variableLogs.Add(sVariableName + string.Format("Edit Variable Constant Subgroup Control Limits: R Lower From {0} To {1} ",
                        DPApplication.GetValueString(_vs.SRLCL), DPApplication.GetValueString(GetTextBoxValue(tbSRLCL))));
                    _vs.SRLCL = GetTextBoxValue(tbSRLCL);
                }
                #endregion
            }
            #region Update
            // Pushes the name and description boxes into their bound sources so those values go
            // out with the same submit.
            tbVarName.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            tbDescription.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            // Marks as default only the set of this variable whose name matches the combo
            // selection and clears the flag on the rest.
            foreach (Variable_Nominal vn in CurrentVariable.Variable_Nominals)
            {
                if (vn.Name == ((Variable_Nominal)cmbVariableNominal.SelectedValue).Name)
                    vn.IsDefault = true;
                else vn.IsDefault = false;
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// Reads a box as a nullable double: empty text or NULL in any letter case gives null,
        /// parsable text gives the number and other text also gives null, e.g. 12.5 gives 12.5 and
        /// abc gives null. Parsing follows the current culture.
        /// </summary>
        double? GetTextBoxValue(TextBox textbox)
        {
            if (string.IsNullOrEmpty(textbox.Text) || string.Compare(textbox.Text, "NULL", true) == 0) return null;
            double dblEntered = -1;
            if (double.TryParse(textbox.Text, out dblEntered)) return dblEntered; else return null;
        }

        /// <summary>
        /// Enables Previous and Next from the 1-based position, e.g. with 3 variables position 1
        /// disables Previous, position 3 disables Next and position 2 enables both; then notifies
        /// bindings of the position.
        /// </summary>
        void SetPreviousNextButtonStatus()
        {
            if (CurrentVariableIndexBasedOn1 == 1)
            {
                btnPrevious.IsEnabled = false;
                btnNext.IsEnabled = true;
            }
            else if (CurrentVariableIndexBasedOn1 == _variableList.Count)
            {
                btnPrevious.IsEnabled = true;
                btnNext.IsEnabled = false;
            }
            else
            {
                btnPrevious.IsEnabled = true;
                btnNext.IsEnabled = true;
            }
            SendPropertyChanged("CurrentVariableIndexBasedOn1");
        }
        #endregion

        private void tbInput_LostFocus(object sender, RoutedEventArgs e)
        { 
            CheckValid(sender);
        }

        /// <summary>
        /// Validates on Enter or Tab as well as on losing focus.
        /// </summary>
        private void tbInput_PreviousKeyDown(object sender, KeyEventArgs e)   
        { 
            if(e.Key == Key.Return  || e.Key == Key.Tab) 
             CheckValid(sender);
        }

        /// <summary>
        /// Validates the sender as a double with no range limit, then enables To All and Save only
        /// while every registered box is valid.
        /// </summary>
        private void CheckValid(object sender)
        { 
             _inputManager.Validate(sender as TextBox, typeof(double), true, double.NegativeInfinity ,double.PositiveInfinity, null); 
             btnToAll.IsEnabled = (_inputManager.IsAllValid);
             btnSave.IsEnabled = (_inputManager.IsAllValid);
        }      

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        private void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region properties
        public List<Variable> VariableList
        {
            get { return _variableList; }
        }
        /// <summary>
        /// Setting reloads the whole form through Initial before notifying bindings, so text box
        /// edits not yet saved are replaced.
        /// </summary>
        public Variable CurrentVariable
        {
            get { return _currentVariable; }
            set
            {
                _currentVariable = value;
                Initial();
                SendPropertyChanged("CurrentVariable");
            }
        }
        /// <summary>
        /// No change notification is raised when it is set.
        /// </summary>
        public Variable_Nominal CurrentVariableNominal 
        {
            get { return _currentVariableNominal; }
            set { _currentVariableNominal = value; }
        }
        /// <summary>
        /// Position of CurrentVariable counted from 1, e.g. the first entry gives 1; gives 0 when
        /// it is not in the list.
        /// </summary>
        public int CurrentVariableIndexBasedOn1
        {
            get
            {
                return _variableList.IndexOf(CurrentVariable) + 1;
            }
        }
        /// <summary>
        /// Text of the selected CNC entry, used as the key for frozen checks and statistic rows;
        /// the first entry gives an empty string and no selection gives null.
        /// </summary>
        string SelectedCNCString
        {
            get
            {
                return cmbCNC.SelectedItem != null ? cmbCNC.SelectedItem.ToString() : null;
            }
        }
        #endregion

        /// <summary>
        /// Creates a set under the entered name on every variable of the part, starting from each
        /// variable's original nominal and tolerances, and makes it the default on each. Then
        /// submits with a log entry, reloads the form and refreshes the part's nominal list.
        /// </summary>
        private void btnAddVariableNominal_Click(object sender, RoutedEventArgs e)
        {
            if (_currentVariable == null) return;
            InputDialog _dlg = new InputDialog();
            _dlg.Title = DPApplication.GetAppResource("strCreateVariableTolerance");
            _dlg.Prompt = DPApplication.GetAppResource("strVariableToleranceName");
            _dlg.CheckInputWithSameNameEvent += VariableNominalName_Validating;
            if (DPApplication.ShowDialog(_dlg) ?? false)
            {
                foreach (Variable _var in _currentVariable.Part_Dim_Feat.Part.Variables)
                {
                    // Clears every existing default of this variable first, so the new set is its
                    // only default.
                    foreach (Variable_Nominal _varNominal in _var.Variable_Nominals) _varNominal.IsDefault = false;
                    var _vn = new Variable_Nominal();
                    _vn.Name = _dlg.Text;
                    _vn.IsDefault = true;
                    _vn.Variable = _var;
                    _vn.Nominal = _var.OriginalVariableNominal.Nominal;
                    _vn.Upper_Tolerance = _var.OriginalUpperTolerance;
                    _vn.Lower_Tolerance = _var.OriginalLowerTolerance;
                    DB.Variable_Nominals.InsertOnSubmit(_vn);
                }
                DB.SubmitChangesAndAddLog(string.Format("New Variable Nominal:{0}", _dlg.Text));
                Initial();
                DataPageDataContext.Current.SelectedPart.RefreshVariableNominalList();
            }
        }

        /// <summary>
        /// Rejects a blank name, the reserved name Temp in any letter case, and a name already used
        /// by a set of the current variable with exact case; each rejection sets Message and Cancel
        /// and returns false. Duplicates are checked only on the current variable, although callers
        /// apply the name across the part.
        /// </summary>
        private bool VariableNominalName_Validating(object sender, InputBoxValidatingArgs e)
        {
            if (e.Text.Trim().Length == 0)
            {
                e.Message = DPApplication.GetAppResource("strCannotbeEmpty");
            }
            else if (string.Equals(e.Text, "Temp", StringComparison.InvariantCultureIgnoreCase))
            {
                e.Message = string.Format(DPApplication.GetAppResource("strReserveNameWarning"), e.Text);
            }
            else if (_currentVariable.Variable_Nominals.Where(p => p.Name == e.Text).Count() > 0)
            {
                e.Message = string.Format(DPApplication.GetAppResource("strAlreadyExistedWarning"), e.Text);
            }
            else
            {
                return true;
            }
            e.Cancel = true;
            return false;
        }

        /// <summary>
        /// Shows the chosen set's values and makes a set of that name the default on every variable
        /// of the part, building one from the variable's original values where none exists, then
        /// submits. It also runs when the selection is set in code, as in
        /// InitialCmbVariableNonimal; a null selection only clears CurrentVariableNominal.
        /// </summary>
        private void cmbVariableNominal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CurrentVariableNominal = cmbVariableNominal.SelectedItem as Variable_Nominal;
            if (CurrentVariableNominal != null)
            {
                tbNominal.Text = CurrentVariableNominal.Nominal != null ? CurrentVariableNominal.Nominal.ToString() : String.Empty;
                tbUpperTol.Text = CurrentVariableNominal.Upper_Tolerance != null ? CurrentVariableNominal.Upper_Tolerance.ToString() : String.Empty;
                tbLowerTol.Text = CurrentVariableNominal.Lower_Tolerance != null ? CurrentVariableNominal.Lower_Tolerance.ToString() : String.Empty;

                Variable_Nominal _varNominal = null;
                foreach (Variable _var in _currentVariable.Part_Dim_Feat.Part.Variables)
                {
                    if (_var.DefaultVariableNominal != null)
                        _var.DefaultVariableNominal.IsDefault = false;
                    _varNominal = _var.Variable_Nominals.Where(p => p.Name == _currentVariableNominal.Name).FirstOrDefault();
                    if (_varNominal == null)
                    {
                        _varNominal = new Variable_Nominal();
                        _varNominal.Name = _currentVariableNominal.Name;
                        _varNominal.Variable = _var;
                        _varNominal.Nominal = _var.OriginalVariableNominal.Nominal;
                        _varNominal.Upper_Tolerance = _var.OriginalUpperTolerance;
                        _varNominal.Lower_Tolerance = _var.OriginalLowerTolerance;
                    }
                    _varNominal.IsDefault = true;
                }
                DataPageDataContext.Current.SubmitChanges();
            }
        }

        /// <summary>
        /// After a Yes confirmation, deletes the set named as the combo selection from every
        /// variable of the part, reassigns the default where it was the default, submits, rebinds
        /// the combo and refreshes the part's nominal list.
        /// </summary>
        private void btnDelVariableNominal_Click(object sender, RoutedEventArgs e)
        {
            if (_currentVariable == null) return;
            string strWarningMessage = DPApplication.GetAppResource("strVariableToleranceDeleteWarning");
            string strWarningTitle = DPApplication.GetAppResource("strWarning");
            MessageBoxResult rst = MessageBox.Show(strWarningMessage, strWarningTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (rst == MessageBoxResult.Yes)
            {
                Variable_Nominal _varNominal = null;
                foreach (Variable _var in _currentVariable.Part_Dim_Feat.Part.Variables)
                {
                    _varNominal = _var.Variable_Nominals.Where(p => p.Name == (cmbVariableNominal.SelectedValue as Variable_Nominal).Name).FirstOrDefault();
                    if (_varNominal != null)
                    { 
                        DB.Variable_Nominals.DeleteOnSubmit(_varNominal);
                    }
                    // If the deleted set was the default, that variable falls back to a
                    // nominal with a null or empty name, or else to its first nominal.
                    if (_varNominal != null && _varNominal.IsDefault)
                    {
                        foreach (Variable_Nominal _vn in _var.Variable_Nominals)
                        {
                            if (_vn.IsDefault) 
                                _vn.IsDefault = false;
                            if (String.IsNullOrEmpty(_vn.Name)) 
                                _vn.IsDefault = true;
                        }
                        if (_var.DefaultVariableNominal == null && _var.Variable_Nominals.Count > 0)
                            _var.Variable_Nominals.FirstOrDefault().IsDefault = true;                        
                    }
                }
                DB.SubmitChanges();
                InitialCmbVariableNonimal();
                DataPageDataContext.Current.SelectedPart.RefreshVariableNominalList();
            }
        }

        /// <summary>
        /// Renames the set matching the combo selection on every variable of the part to the
        /// entered name, which must pass the same checks as a new name; then submits, reloads the
        /// form and refreshes the part's nominal list.
        /// </summary>
        private void btnRenameVariableNominal_Click(object sender, RoutedEventArgs e)
        {
            if (_currentVariable == null) return;
            InputDialog _dlg = new InputDialog();
            _dlg.Title = DPApplication.GetAppResource("strRenameVariableToleranceName");
            _dlg.Prompt = DPApplication.GetAppResource("strVariableToleranceName");
            _dlg.CheckInputWithSameNameEvent += VariableNominalName_Validating;
            if (DPApplication.ShowDialog(_dlg) ?? false)
            {
                Variable_Nominal _varNominal = null;
                foreach (Variable _var in _currentVariable.Part_Dim_Feat.Part.Variables)
                {
                    _varNominal = _var.Variable_Nominals.Where(p => p.Name == (cmbVariableNominal.SelectedValue as Variable_Nominal).Name).FirstOrDefault();
                    if (_varNominal != null)
                    {
                        _varNominal.Name = _dlg.Text;
                    }
                }
                DB.SubmitChanges();
                Initial();
                DataPageDataContext.Current.SelectedPart.RefreshVariableNominalList();
            }
        }
    }
}
