/*
 * Imports Mitutoyo text files: lines are cut into fields by fixed counts, lines up to the header
 * limit are kept whole, and later lines with an empty keyword field are merged into the previous
 * row. The column chosen by KeyWordNo feeds the sorted AllKeywords list, which is rebuilt lazily
 * after RefreshAllKeywords. The import dialog drives the class step by step: step 3 shows a grid
 * of the parsed rows and checks the header and keyword settings, and step 4 requires a chosen
 * product. Products are saved and loaded with the importer's XML settings; after a file is read,
 * the first mapped product becomes CurrentProduct, and Import hands the work to that product.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Collections.ObjectModel;

namespace DBHandler
{
    public class ImportDataFromMitutoyoTextFile : ImportDataBasic
    {
        public ImportDataFromMitutoyoTextFile() : base(2)
        {
            // Fields are cut by fixed counts per column rather than by separators, nine counts in
            // all.
            this.WordSplitMode = WordSplitModes.FixedCount;
            this.ColumnFixedCounts = new int[] { 3, 6,12, 1, 11, 11, 11, 11, 12 };
            base.KeyName = "MitutoyoTxtFile";
            this.Title = "Mitutoyo " + DPApplication.GetAppResource("strTextfile");
            this.FileFilter = "Mitutoyo Text File(*.txt)|*.txt";
            // Adding or removing products can change which one is first or last, so the handler
            // re-announces both flags even though CurrentProduct itself is unchanged.
            _mitutoyoProducts.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(MitutoyoProducts_CollectionChanged);
        }

        private void MitutoyoProducts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.SendPropertyChanged("CurrentProductIsTheFirst");
            this.SendPropertyChanged("CurrentProductIsTheLast");
        }
        /// <summary>
        /// Number of leading lines that CreateLineObject stores as they are, without trimming or
        /// merging.
        /// </summary>
        private int _headerLineCount = 5;
        public int HeaderLineCount
        {
            get { return _headerLineCount; }
            set
            {
                if (_headerLineCount != value)
                {
                    _headerLineCount = value;
                    this.SendPropertyChanged("HeaderLineCount");
                }
            }
        }
        
        /// <summary>
        /// Zero-based column whose text identifies a measurement row; changing it marks AllKeywords
        /// stale.
        /// </summary>
        private int _keyWordNo = 1;        
        public int KeyWordNo
        {
            get { return _keyWordNo; }
            set
            {
                if (_keyWordNo != value)
                {
                    _keyWordNo = value;
                    this.RefreshAllKeywords();
                    this.SendPropertyChanged("KeyWordNo");
                }
            }
        }
        private ObservableCollection<string> _allKeywords = new ObservableCollection<string>();
        /// <summary>
        /// False when AllKeywords must be recomputed from LineObjects on its next read.
        /// </summary>
        private bool _allKeywordsIsAvariable = false;
        public ObservableCollection<string> AllKeywords
        {
            get {
                // Updates the existing collection in place instead of replacing it, so bound
                // controls keep the same instance: matching positions are kept, differing ones
                // overwritten, new ones appended and extra ones removed from the end. Example: [A,
                // B, C] becoming [A, C] overwrites B with C and then removes the last C. Every
                // line object must be a LineObjectMitutoyoTextFile, or Cast throws.
                if (!_allKeywordsIsAvariable)
                {
                    int i = 0;
                    foreach (var ss in (from p in this.LineObjects.Cast<LineObjectMitutoyoTextFile>() where (!string.IsNullOrEmpty(p.Keyword)) select p.Keyword).Distinct().OrderBy(p=>p))
                    {
                        if (_allKeywords.Count() > i)
                        {
                            if (_allKeywords[i] != ss)
                                _allKeywords[i] = ss;
                        }
                        else
                        {
                            _allKeywords.Add(ss);
                        }
                        i++;
                    }
                    while (_allKeywords.Count() > i)
                    {
                        _allKeywords.RemoveAt(_allKeywords.Count() - 1);
                    }
                    _allKeywordsIsAvariable = true;
                }
                return _allKeywords;
            }
        }
        /// <summary>
        /// Does not rebuild the list itself; the PropertyChanged makes bindings read AllKeywords
        /// again, and that read does the rebuild.
        /// </summary>
        public void RefreshAllKeywords()
        {
            _allKeywordsIsAvariable = false;
            this.SendPropertyChanged("AllKeywords");
        }
        private ObservableCollection<MitutoyoProduct> _mitutoyoProducts = new ObservableCollection<MitutoyoProduct>();

        public ObservableCollection<MitutoyoProduct> MitutoyoProducts
        {
            get { return _mitutoyoProducts; }
        }
        private MitutoyoProduct _currentProduct;

        public MitutoyoProduct CurrentProduct
        {
            get { return _currentProduct; }
            set
            {
                // Compares by reference, so an equal but distinct product still counts as a
                // change.
                if (!object.ReferenceEquals(_currentProduct, value))
                {
                    _currentProduct = value;
                    SendPropertyChanged("CurrentProduct");
                    this.SendPropertyChanged("CurrentProductIsNull");
                    this.SendPropertyChanged("CurrentProductIsTheFirst");
                    this.SendPropertyChanged("CurrentProductIsTheLast");
                }
            }
        }

        public bool CurrentProductIsNull
        {
            get 
            {
                return CurrentProduct == null;
            }
        }
        /// <summary>
        /// False with no current product; when there is only one product it counts as both first
        /// and last.
        /// </summary>
        public bool CurrentProductIsTheFirst
        {
            get
            {
                return CurrentProduct != null && object.ReferenceEquals(CurrentProduct, MitutoyoProducts.FirstOrDefault());
            }
        }
        public bool CurrentProductIsTheLast
        {
            get
            {
                return CurrentProduct != null && object.ReferenceEquals(CurrentProduct, MitutoyoProducts.LastOrDefault());
            }
        }

        public override void LoadProperties(XElement ele)
        {
            base.LoadProperties(ele);
            // Header count and keyword column come from the Value attribute of child elements,
            // with the current values as fallback; setting KeyWordNo here can mark the keywords
            // stale.
            this.HeaderLineCount = XMLFile.ReadAttributeValueAsInt(ele, "HeaderLineCount", "Value", this.HeaderLineCount);
            this.KeyWordNo = XMLFile.ReadAttributeValueAsInt(ele, "KeyWordNo", "Value", this.KeyWordNo);
            if (ele != null)
            {
                var ele1 = XMLFile.FindElement(ele, "MitutoyoProducts");
                // Products are replaced only when a MitutoyoProducts element exists; each one gets
                // its back reference before it loads its own settings.
                if (ele1 != null)
                {
                    MitutoyoProducts.Clear();
                    var ss1 = ele1.Elements("MitutoyoProduct").ToList();
                    for (int i = 0; i < ss1.Count(); i++)
                    {
                        MitutoyoProduct product = new MitutoyoProduct() { MitutoyoTextFileImp = this };
                        product.LoadProperties(ss1[i]);
                        MitutoyoProducts.Add(product);
                    }
                }
            }
        }

        public override void SaveProperties(XElement ele)
        {
            base.SaveProperties(ele);
            XMLFile.WriteAttributeValue(XMLFile.RetrieveElement(ele, "HeaderLineCount"), "Value", this.HeaderLineCount);
            XMLFile.WriteAttributeValue(XMLFile.RetrieveElement(ele, "KeyWordNo"), "Value", this.KeyWordNo);
          
            var eleProducts = XMLFile.RetrieveElement(ele, "MitutoyoProducts");
            // Clears children and attributes first, so saving again does not append duplicate
            // products.
            eleProducts.RemoveAll();
            foreach (var product in MitutoyoProducts)
            {
                var ele2 = new XElement("MitutoyoProduct");
                product.SaveProperties(ele2);
                eleProducts.Add(ele2);
            }
        }

        public override bool IsThisKindofFile(string szFile)
        {
            // Decides by the extension alone, ignoring case; the content is not inspected.
            if (string.Compare(Path.GetExtension(szFile), ".txt", true) != 0)
            {
                return false;
            }
            return true;
        }

        public override ValidateDataResults ValidateData(ImportDataDlg dlg)
        {
            ValidateDataResults ret = base.ValidateData(dlg);
            if (ret != ValidateDataResults.OK)
            {
                return ret;
            }
            if (dlg.CurrentStep == 3)
            {
                // Both step 3 checks run, so both messages can appear in one pass; the header
                // count must leave at least one line after it, e.g. with 10 lines it must lie
                // between 0 and 9.
                if (HeaderLineCount < 0 || HeaderLineCount >= this.LineObjects.Count())
                {
                    ExceptionHandler.ThrowException("Header Lines has not been specified.", true);
                    ret = ValidateDataResults.Fail;
                }
                 if (KeyWordNo < 0 || KeyWordNo >= MaxColumns)
                {
                    ExceptionHandler.ThrowException("Keyword Column has not been specified.", true);
                    ret = ValidateDataResults.Fail;
                }
            }
            else if (dlg.CurrentStep == 4)     //Edit Product Type Mapping
            {
                if (CurrentProduct == null)
                {
                    ExceptionHandler.ThrowException("There is not defined product map to this file.", true);
                    ret = ValidateDataResults.Fail;
                }
            }
            return ret;
        }

        public override bool InitializeData(ImportDataDlg dlg)
        {
            bool Successed = base.InitializeData(dlg);
            if (!Successed)
            {
                return false;
            }

            if (dlg.CurrentStep == 3)
            {
                // Rebuilds the preview grid: the source is detached while the columns are replaced
                // and attached again last. The first column shows each line's Row value, followed
                // by one column per MaxColumns bound to Datas[i], read through the Datas indexer.
                dlg.lstvMitutoyoFileDetails.ItemsSource = null;

                dlg.grdviewMitutoyoFileDetails.Columns.Clear();
                GridViewColumn viewcolumn = new GridViewColumn();
                viewcolumn.Header = "";
                System.Windows.Data.Binding b = new System.Windows.Data.Binding("Row");
                viewcolumn.DisplayMemberBinding = b;
                dlg.grdviewMitutoyoFileDetails.Columns.Add(viewcolumn);
                for (int i = 0; i < this.MaxColumns; i++)
                {
                    viewcolumn = new GridViewColumn();
                    viewcolumn.Header = DPApplication.ConvertIntToColumnName(i);
                    string ss = string.Format("Datas[{0}]", i);
                    b = new System.Windows.Data.Binding(ss);
                    viewcolumn.DisplayMemberBinding = b;
                    dlg.grdviewMitutoyoFileDetails.Columns.Add(viewcolumn);
                }
                dlg.lstvMitutoyoFileDetails.ItemsSource = this.LineObjects;
            }
            return Successed;
        }

        protected override LineObject CreateLineObject(string lineText)
        {
            if (lineText == null)
            {
                return null;
            }
            LineObjectMitutoyoTextFile lo = new LineObjectMitutoyoTextFile(this,lineText);
            // Header lines are kept untouched; only once LineObjects holds more than
            // HeaderLineCount entries are trailing empty fields cut and continuation lines merged.
            if (this.LineObjects.Count() > HeaderLineCount)
            {
                // Removes empty fields from the end back to the last filled one, so a fully empty
                // line ends up with no fields.
                for (int i = lo.Datas.Count() - 1; i >= 0; i--)
                {
                    if (!string.IsNullOrEmpty(lo.Datas[i]))
                    {
                        break;
                    }
                    lo.Datas.Datas.RemoveAt(i);
                }
                // A line whose keyword field exists but is empty continues the previous row: its
                // fields are appended there and null is returned, so no row is added. Example with
                // KeyWordNo 1: fields "", "", "", "5.2" join the previous row, while an all-empty
                // line, trimmed to no fields, fails the range test and stays a row of its own, as
                // does any line when no row exists yet.
                if (KeyWordNo >= 0 && KeyWordNo < lo.Datas.Count() && string.IsNullOrEmpty(lo.Datas[KeyWordNo]))
                {
                    LineObject ss1 = this.LineObjects.LastOrDefault();
                    if (ss1 != null)
                    {
                        ss1.Datas.Union(lo.Datas);
                        return null;
                    }
                }

            }
            return lo;
        }

        /// <summary>
        /// Runs after a file is read: the keywords are marked stale for the new lines, and
        /// CurrentProduct becomes the first product whose type map is mapped, or stays null if
        /// there is none.
        /// </summary>
        public override void EndLoadFrom()
        {
            base.EndLoadFrom();
            this.RefreshAllKeywords();
            this.CurrentProduct = null;
            foreach (var p in this.MitutoyoProducts)
            {
                if (p.ProductTypeMap.IsMapped)
                {
                    this.CurrentProduct = p;
                    break;
                }
            }
        }

        public override void Import()
        {
            // Without a current product the error is reported, an end event with the Error state
            // is fired and nothing is imported; otherwise the product does the import and a log
            // entry names this importer's Title.
            base.Import();
            if (this.CurrentProduct == null)
            {
                ExceptionHandler.ThrowException("There is not defined product map to this file.", true);
                ImpEventArgs ea = new ImpEventArgs() { Description = "Import mitutoyo file...", Max = 1, Current = 0, State = ImpEventStates.Error };
                this.FireEndImportingEvent(ea, true);
                return;
            }
            this.CurrentProduct.Import();
            DB.AddLog(string.Format("Import Data : {0}", Title));
        }
    }

}
