/*
 * Collects a feature name, a variable name, a nominal value and tolerances for a new variable,
 * seeding them from the last entry of the supplied list. The OK handler checks the typed names
 * against that same list and sets DialogResult to true only when no entry has both names. The
 * caller then reads the public properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// New variable dialog
    /// </summary>
    public partial class NewVarDlg : Window
    {
        #region constructor

        /// <summary>
        /// A null or empty list leaves the defaults "Test" and "X", with zero for the nominal and
        /// both tolerances. Otherwise, null nullable values become 0; for example, an
        /// UpperTolerance of null gives an UpperTol of 0.
        /// </summary>
        public NewVarDlg(List<Variable> varList)
        {
            this._varList = varList;
            if (varList != null && varList.Count > 0)
            {
                Variable var = varList.Last();
                this.FeatName = var.Feature_Name;
                this.VarName = var.Variable_Name;
                this.Nominal = var.Nominal == null ? 0 : (double)var.Nominal;
                this.UpperTol = var.UpperTolerance == null ? 0 : (double)var.UpperTolerance;
                this.LowerTol = var.LowerTolerance == null ? 0 : (double)var.LowerTolerance;
            }
            // The properties are filled before InitializeComponent. They raise no change
            // notification, so bindings see only values that were set before the bindings first
            // read them.
            InitializeComponent();
        }

        #endregion

        #region binding fields

        private string _featname = "Test";

        public string FeatName
        {
            get { return _featname; }
            set { _featname = value; }
        }

        private string _varname = "X";

        public string VarName
        {
            get { return _varname; }
            set { _varname = value; }
        }

        #endregion
        private List<Variable> _varList;

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // A null list is treated as empty, so the check passes. Matching uses the feature name
            // reached through Part_Dim_Feat and exact, case-sensitive string equality.
            List<Variable> varsList = 
                (_varList ?? new List<Variable>()).Where(var => var.Part_Dim_Feat.Feature_Name == FeatName && var.Variable_Name == VarName).
                ToList();
            if (varsList.Count > 0)
            {
                // When a duplicate is found, DialogResult is left unset and the resource message
                // is passed to ExceptionHandler.
                string strDuplicateFeatVarName = DPApplication.GetAppResource("strDuplicateFeatVarName");
                ExceptionHandler.ThrowException(strDuplicateFeatVarName, true);
            }
            else this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private double _nominal;

        public double Nominal
        {
            get { return _nominal; }
            set { _nominal = value; }
        }


        private double _upperTol;

        public double UpperTol
        {
            get { return _upperTol; }
            set { _upperTol = value; }
        }

        private double _lowerTol;

        public double LowerTol
        {
            get { return _lowerTol; }
            set { _lowerTol = value; }
        }
    }
}
