/*
 * Shows the variables of a part in a list box. When OK is pressed it copies the selected ones into
 * SelectedVariables and closes with DialogResult true; Cancel closes with false. The caller reads
 * SelectedVariables and IsRemoveFromDB after the dialog returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DBHandler
{
    public partial class DeleteTransDlg : Window
    {
        /// <summary>
        /// SelectedVariables参数，记录当前用户选中的要被删除的Variable
        /// </summary>
        private List<Variable> _selectedVariables = new List<Variable>();

        /// <summary>
        /// 被删除的part
        /// </summary>
        private Part _selectedPart;

        /// <summary>
        /// 是否需要把对应变量从DB里删除
        /// </summary>
        private bool _bRemoveFromDB;

        public DeleteTransDlg(Part selectedPart)
        {
            InitializeComponent();

            _selectedPart = selectedPart;
            // With no variable list, ItemsSource stays unset and the list box is empty, so OK
            // yields an empty selection.
            if (_selectedPart.Variables != null)
            {
                VariableListBox.ItemsSource = _selectedPart.Variables;
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // With "Remove from database" checked, the dialog closes right after reading the list
            // selection.
            if (IsRemoveFromDB)
            {
                _selectedVariables.Clear();
                _selectedVariables.AddRange(VariableListBox.SelectedItems.Cast<Variable>().ToList());
                DialogResult = true;
                return;
            }

            // Clearing first makes the result hold only the current selection, not items added
            // earlier.
            _selectedVariables.Clear();
            _selectedVariables.AddRange(VariableListBox.SelectedItems.Cast<Variable>().ToList());
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// The setter replaces the list object; OK then clears and refills whichever list is held
        /// here.
        /// </summary>
        public List<Variable> SelectedVariables
        {
            get { return _selectedVariables; }
            set { _selectedVariables = value; }
        }

        public bool IsRemoveFromDB
        {
            get
            {
                return _bRemoveFromDB;
            }
            set
            {
                _bRemoveFromDB = value;
            }
        }
    }
}
