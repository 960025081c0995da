/*
 * Lets the user pick a part that is not deleted by typing or selecting its name. The constructor
 * loads every part whose Part_Deleted is false into Parts and copies them into PartsShow. Typing
 * in tbPartName narrows PartsShow, and picking a list entry writes its name back into the box. OK
 * looks the typed name up in Parts and exposes the match as SelectedPart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// Open Part Dlg
    /// </summary>
    public partial class OpenPartDlg : Window, INotifyPropertyChanged
    {
        #region property

        public event PropertyChangedEventHandler PropertyChanged;
        private void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        private List<Part> parts;
        public Part SelectedPart { get; set; }

        public List<Part> Parts
        {
            get { return parts; }
        }

        private List<Part> partsShow = new List<Part>();
        public List<Part> PartsShow
        {
            get { return partsShow; }
        }

        #endregion

        #region constructor

        public OpenPartDlg()
        {

            InitializeComponent();

            this.tbPartName.Focus();

            // Parts is fetched once here. All later filtering works on this snapshot, not on the
            // data context.
            this.parts = DataPageDataContext.Current.Parts.Where(p => p.Part_Deleted == false).ToList();
            partsShow.AddRange(parts);
            SendPropertyChanged("PartsShow");
        }

        #endregion

        #region event handlers

        /// <summary>
        /// ok button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Both sides are lowered, so "abc" finds a part named "ABC". Parts with a null name
            // are skipped, and when several names match, the first is taken.
            var list = Parts.Where(p => p.Part_Name != null && p.Part_Name.ToLower() == tbPartName.Text.ToLower());
            string strPart = DPApplication.GetAppResource("strPart");
            string strCannotFount = DPApplication.GetAppResource("strCannotFount");
            if (list.Count() == 0)
            {
                // With no match, DialogResult stays unset and the message shown is the strPart
                // text followed by strCannotFount formatted with the typed name.
                MessageBox.Show(strPart+ string.Format(strCannotFount, tbPartName.Text));
                return;
            }

            SelectedPart = list.FirstOrDefault();

            this.DialogResult = true;
        }


        /// <summary>
        /// cancel button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        #endregion

        private void tbPartName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The same list instance is refilled in place, so Items.Refresh makes the list box
            // re-read it. Contains here is case-sensitive, unlike the OK check, and empty text
            // keeps every part that has a name.
            PartsShow.Clear();
            PartsShow.AddRange(Parts.Where(p => p.Part_Name != null && p.Part_Name.Contains(tbPartName.Text)).ToList());
            SendPropertyChanged("PartsShow");
            lsbParts.Items.Refresh();
        }

        private void lsbParts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Part selected = lsbParts.SelectedItem as Part;
            if (selected == null)
                return;
            // Setting the text raises tbPartName_TextChanged, which refilters the list to the
            // names that contain the chosen one.
            tbPartName.Text = selected.Part_Name;
        }
    }
}
