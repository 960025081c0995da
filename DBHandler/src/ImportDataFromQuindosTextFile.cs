/*
 * Reads .txt files whose lines are cut into seven fixed-width fields and passes the import on to a
 * product object that maps them. The constructor sets the split widths and creates that product
 * with a link back to this importer. Settings round-trip through one XML element that the product
 * shares. In the import dialog, step 3 shows the parsed lines in a grid and checks the column-name
 * row, and step 4 requires a product. Import then fails early without a product or hands the work
 * to it and writes a log entry.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using System.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Collections.ObjectModel;
using System.IO;

namespace DBHandler
{
	#region Quindos Text File
	/// <summary>
    /// Imports Quindos text files.
	/// </summary>
    public class ImportDataFromQuindosTextFile: ImportDataBasic
    {

        #region New variables and properities
        QuindosProduct _currentProduct=null;
        public int ColumnNameRow
        {
            get { return _columnNameRow; }
            set
            {
                if (_columnNameRow != value)
                {
                    _columnNameRow = value;
                    this.SendPropertyChanged("ColumnNameRow");
                }
            }
        }

        /// <summary>
        /// Zero-based index into LineObjects of the line holding the column names. ValidateData
        /// requires it to be at least 0 and below LineObjects.Count(), so the default of 16 needs
        /// at least 17 lines.
        /// </summary>
        int _columnNameRow = 16;

        public ObservableCollection<QuindosProduct> QuindosProducts
        {
            get
            {
                return _QuindosProducts;
            }
        }

        public QuindosProduct CurrentProduct
        {
            get { return _currentProduct; }
            set
            {
                // The comparison is by reference, so assigning an equal but distinct product still
                // notifies. The null, first and last flags are raised together with it because all
                // three are computed from CurrentProduct.
                if (!object.ReferenceEquals(_currentProduct, value))
                {
                    _currentProduct = value;

                    this.SendPropertyChanged("CurrentProduct");
                    this.SendPropertyChanged("CurrentProductIsNull");

                    this.SendPropertyChanged("CurrentProductIsTheFirst");
                    this.SendPropertyChanged("CurrentProductIsTheLast");
                }
            }
        }


        ObservableCollection<QuindosProduct> _QuindosProducts = new ObservableCollection<QuindosProduct>();
        /// <summary>
        /// If the product is not defined.
        /// </summary>
        public bool CurrentProductIsNull
        {
            get { return CurrentProduct == null; }
        }

        public bool CurrentProductIsTheFirst
        {
            get
            {
                // On an empty list FirstOrDefault gives null, and the non-null check keeps the
                // result false in that case.
                return (this.CurrentProduct != null && object.ReferenceEquals(this.CurrentProduct, this.QuindosProducts.FirstOrDefault()));
            }
        }

        public bool CurrentProductIsTheLast
        {
            get
            {
                return (this.CurrentProduct != null && object.ReferenceEquals(this.CurrentProduct,this.QuindosProducts.LastOrDefault()));
            }
        }
        /// <summary>
        /// Loads properties of this object from specific xml element.
        /// </summary>
        /// <param name="ele"></param>
        public override void LoadProperties(XElement ele)
        {
            base.LoadProperties(ele);

            this.ColumnNameRow = XMLFile.ReadAttributeValueAsInt(ele, "ColumnNameRow", "Value", this.ColumnNameRow);

            // The product reads its own settings from the same element, so CurrentProduct must be
            // set before loading. The constructor assigns one.
            this.CurrentProduct.LoadProperties(ele);
        }
        /// <summary>
        /// Saves properties of this object to specific xml element
        /// </summary>
        /// <param name="ele"></param>
        public override void SaveProperties(XElement ele)
        {
            base.SaveProperties(ele);


            //ColumnNameRow
            XMLFile.WriteAttributeValue(XMLFile.RetrieveElement(ele, "ColumnNameRow"), "Value", this.ColumnNameRow);

            // The product writes into the same element as this importer, so the two sets of
            // attributes share one XML node.
            this.CurrentProduct.SaveProperties(ele);
        }
        #endregion

        #region Event Handlers
        private void QuindosProducts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The first and last flags depend on the collection's ends as well as on
            // CurrentProduct, so adding or removing items can change them.
            this.SendPropertyChanged("CurrentProductIsTheFirst");
            this.SendPropertyChanged("CurrentProductIsTheLast");
        }
        #endregion

        #region Overrided Methods
        /// <summary>
        /// Whether is kind of file to be imported.
        /// </summary>
        /// <param name="szFile"></param>
        /// <returns></returns>
        public override bool IsThisKindofFile(string szFile)
        {
            // The comparison ignores case, so ".TXT" also matches. A path with no extension yields
            // an empty extension and returns false.
            if (string.Compare(Path.GetExtension(szFile), ".txt", true) != 0)
                return false;

            return true;
        }
        /// <summary>
        /// Validates setting.
        /// </summary>
        /// <param name="dlg"></param>
        /// <returns></returns>
        public override ValidateDataResults ValidateData(ImportDataDlg dlg)
        {
            ValidateDataResults ret = base.ValidateData(dlg);

            // Any failure from the base checks is returned as is, and the step-specific checks
            // below are skipped.
            if (ret != ValidateDataResults.OK)
                return ret;


            if (dlg.CurrentStep == 3)
            {
                if (this.ColumnNameRow < 0 ||
                    this.ColumnNameRow >= this.LineObjects.Count())
                {
                    ExceptionHandler.ThrowException(string.Format("ColumnName Rows has not been specified."), true);
                    ret = ValidateDataResults.Fail;
                }
            }
            else if (dlg.CurrentStep == 4)
            {
                if (this.CurrentProduct == null)
                {
                    ExceptionHandler.ThrowException("There is not defined product map to this file.", true);
                    ret = ValidateDataResults.Fail;
                }
            }
            return ret;
        }
        /// <summary>
        /// Initializes data.
        /// </summary>
        /// <param name="dlg"></param>
        /// <returns></returns>
        public override bool InitializeData(ImportDataDlg dlg)
        {
            bool ret = base.InitializeData(dlg);

            if (ret == false)
                return false;


            if (dlg.CurrentStep == 3)
            {

                // The source is detached here and attached again once the columns are rebuilt, so
                // the list binds to the new column set.
                dlg.lstvQuindosFileDetails.ItemsSource = null;

                dlg.grdviewQuindosFileDetails.Columns.Clear();

                //Line No.
                GridViewColumn column = new GridViewColumn();
                // The first column has a blank header and shows each line's Row value.
                column.Header = "";
                Binding bind = new Binding("Row");
                column.DisplayMemberBinding = bind;
                dlg.grdviewQuindosFileDetails.Columns.Add(column);

                // This adds one column per index below MaxColumns, headed by the name that
                // ConvertIntToColumnName gives for c. Each column is bound to the indexer path
                // Datas[c]; for example, c = 2 binds "Datas[2]".
                for (int c = 0; c < this.MaxColumns; c++)
                {
                    column = new GridViewColumn();
                    column.Header = DPApplication.ConvertIntToColumnName(c);
                    bind = new Binding(String.Format("Datas[{0}]", c));
                    column.DisplayMemberBinding = bind;

                    dlg.grdviewQuindosFileDetails.Columns.Add(column);
                }

                dlg.lstvQuindosFileDetails.ItemsSource = this.LineObjects;
            }

            return true;
        }
        /// <summary>
        /// Creates the instance of LineObject.
        /// </summary>
        /// <param name="lineText"></param>
        /// <returns></returns>
        protected override LineObject CreateLineObject(string lineText)
        {
            if (lineText == null)
                return null;

            LineObjectQuindosTextFile line = new LineObjectQuindosTextFile(this, lineText);

            // Trailing empty fields are trimmed only once LineObjects already holds more than
            // ColumnNameRow entries, so the lines up to the column-name row keep every field.
            if (this.LineObjects.Count() > this.ColumnNameRow)
            {
                // This scans from the end and stops at the first non-empty field, so empty fields
                // in the middle stay. For example, "A","","B","","" becomes "A","","B".
                for (int i = line.Datas.Count() - 1; i >= 0; i--)
                {
                    if (string.IsNullOrEmpty(line.Datas[i]) == false)
                        break;

                    line.Datas.Datas.RemoveAt(i);
                }
            }

            return line;
        }
        /// <summary>
        /// Ends loads from.
        /// </summary>
        public override void EndLoadFrom()
        {
            base.EndLoadFrom();
        }
        /// <summary>
        /// Imports  datas.
        /// </summary>
        public override void Import()
        {
            base.Import();

            // With no product, an error is reported and the end-importing event fires with State
            // Error, Max 1 and Current 0. The method then returns before any log entry is written.
            if (this.CurrentProduct == null)
            {
                ExceptionHandler.ThrowException("There is not defined product map to this file.", true);

                ImpEventArgs ev = new ImpEventArgs();
                ev.Description = "Import Quindos file...";
                ev.Max = 1;
                ev.Current = 0;
                ev.State = ImpEventStates.Error;

                this.FireEndImportingEvent(ev, true);

                return;
            }

            // The product performs the actual import, and the log entry with this importer's Title
            // follows it.
            this.CurrentProduct.Import();

            DB.AddLog(String.Format("Import Data : {0}", this.Title));
        }
        #endregion

        public ImportDataFromQuindosTextFile(): base(3)
        {
            this.WordSplitMode = WordSplitModes.FixedCount;

            // The widths total 20+11+11+9+9+10+10 = 80 characters across seven fields.
            this.ColumnFixedCounts = new int[] { 20, 11, 11, 9, 9, 10, 10 };

            this.KeyName = "QuindosTxtFile";
            //Quindos File
            this.Title = "Quindos " + DPApplication.GetAppResource("strTextfile");
            this.FileFilter = "Quindos Text File(*.txt)|*.txt";

            // The back-reference gives the product access to this importer for its loading, saving
            // and import.
            this.CurrentProduct = new QuindosProduct() { QuindosTextFileImp = this };
            
        }
    }
	#endregion
}
