/*
 * Window where the user moves names from the statistic parameters list into a chosen list and
 * confirms with OK or Cancel. The chosen names live in one List<string> that the lower list box
 * displays; a caller can hand in its own list through CurrentStasticSelect, and the add and remove
 * buttons then change that same list.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Dialog to select statistic variables
    /// </summary>
    public partial class StasticVaribleSelect : Window
    {
        private List<string> m_CurrentStasticSelect = new List<string>();
        public StasticVaribleSelect()
        {
            InitializeComponent();

            StatisticsValuesListBox.ItemsSource = DPExpressionEnum.StatisticParameter;
            lstBSelSti.ItemsSource = m_CurrentStasticSelect;
        }

        public List<string> CurrentStasticSelect
        {
            get { return m_CurrentStasticSelect; }
            // Stores the caller's list itself, so edits made in the dialog stay in it even when
            // the user cancels.
            set
            {
                m_CurrentStasticSelect = value;
                lstBSelSti.ItemsSource = m_CurrentStasticSelect;
            }
        }

        private void btnAddParams_Clicked(object sender, RoutedEventArgs e)
        {
            foreach (string name in StatisticsValuesListBox.SelectedItems)
            {
                // Skips names already chosen, so adding the same selection twice leaves one copy.
                if (!m_CurrentStasticSelect.Contains(name))
                    m_CurrentStasticSelect.Add(name);
            }
            // List<string> raises no change notifications, so clearing and resetting ItemsSource
            // is what makes the list box show the new contents.
            lstBSelSti.ItemsSource = null;
            lstBSelSti.ItemsSource = m_CurrentStasticSelect;
        }

        private void btnRemoveParams_Clicked(object sender, RoutedEventArgs e)
        {
            // Removing from the plain list does not notify the list box, so its SelectedItems
            // stays unchanged while being looped over.
            foreach (string name in lstBSelSti.SelectedItems)
            {
                m_CurrentStasticSelect.Remove(name);
            }
            lstBSelSti.ItemsSource = null;
            lstBSelSti.ItemsSource = m_CurrentStasticSelect;
        }

        private void btnOK_Clicked(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and becomes the return value of ShowDialog.
            DialogResult = true;
        }

        private void btnCancel_Clicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
