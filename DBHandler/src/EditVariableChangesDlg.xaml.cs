using System;
using System.Data.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data.Linq.Mapping;
using System.Collections.Generic;

namespace DBHandler
{
    public partial class EditVariableChangesDlg : Window
    {
        #region Public block

        public List<VarChangs> Changes { get { return changes; } }

        #endregion
        
        #region Private block

        List<VarChangs> changes = new List<VarChangs>();
        #endregion
        
        #region Public Block

        public EditVariableChangesDlg(bool ind, bool sub)
        {
            InitializeComponent();
            // The order matters: on OK, each entry's position is matched to the VarChangs value at
            // the same position it would have if every entry were shown. The optional entries are
            // appended after the five fixed ones.
            List<string> strs = new List<string>() { "Nominal", "Upper tolerance", "Lower tolerance", "Description", "Distribution" };
            if (ind) { strs.Add("Constant individual control limits"); }
            if (sub) { strs.Add("Constant subgroup control limits"); }
            lsbChanges.ItemsSource = strs;
        }

        #endregion
        
        #region Private Block
        
        #region Events block
        
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            foreach (string item in lsbChanges.SelectedItems)
            {
                // Enum.GetValues orders by underlying value, so the value picked is the one at the
                // item's index in the list, not one matched by name; the subgroup entry moves one
                // place on when the individual entry is not shown.
                int index = lsbChanges.Items.IndexOf(item);
                if (item == "Constant subgroup control limits" && !lsbChanges.Items.Contains("Constant individual control limits")) { index++; }
                Changes.Add((VarChangs)Enum.GetValues(typeof(VarChangs)).GetValue(index));
            }
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion

        #endregion

    }
}
