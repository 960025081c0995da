/*
 * Exposes a single cell of the owner's parsed lines, chosen by Row and Column, as Value. It
 * listens to the owner's PropertyChanged and raises a Value notification when the owner reports a
 * LineObjects change. Changing Row or Column does the same. The two coordinates are stored in XML.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class CFHeaderData: INotifyPropertyChanged, IImportDataClass
    {
        private ImportDataFromColumnFile _owner;
        public ImportDataFromColumnFile Owner
        {
            get { return _owner; }
            set
            {
                // The reference check keeps the handler from being attached twice when the same
                // owner is assigned again.
                if (!object.ReferenceEquals(_owner, value))
                {
                    if(_owner != null)
                    {
                        // Detaching from the previous owner means events from an owner that was
                        // replaced no longer reach this instance.
                        _owner.PropertyChanged -= CFImp_PropertyChanged;
                    }
                    _owner = value;
                    if(_owner != null)
                    {
                        _owner.PropertyChanged += CFImp_PropertyChanged;
                        
                    }
                    // A notification is raised under the name "QuindosTextFileImp", not "Owner".
                    SendPropertyChanged("QuindosTextFileImp");
                }
            }
        }

        /// <summary>
        /// Row and Column are zero-based indices into LineObjects and Datas, so the default of 1
        /// points at the second row and second column.
        /// </summary>
        private int _row = 1;
        public int Row
        {
            get { return _row; }
            set { _row = value;
                SendPropertyChanged("Row");
                SendPropertyChanged("Value");
            }
        }
        private int _column = 1;
        public int Column
        {
            get { return _column; }
            set { _column = value;
                SendPropertyChanged("Column");
                SendPropertyChanged("Value");
            }
        }

        public string Value
        {
            get {
                if (Owner == null) { return null; }

                // Any missing owner, negative index or index past the end yields null instead of
                // an exception.
                if (Row < 0 || Row >= Owner.LineObjects.Count())
                {
                    return null;
                }
                LineObject lo = Owner.LineObjects[Row];
                if (Column < 0 || Column >= lo.Datas.Count())
                {
                    return null;
                }
                return lo.Datas[Column];
            }
        }

        
        private void CFImp_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a LineObjects change affects Value; other owner properties are ignored.
            if (e.PropertyName == "LineObjects")
            {
                SendPropertyChanged("Value");
            }
        }

        #region Interface INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion INotifyPropertyChanged

        #region IImportDataClass
        public void SaveProperties(System.Xml.Linq.XElement ele)
        {
            XMLFile.WriteAttributeValue(ele, "Row", Row);
            XMLFile.WriteAttributeValue(ele, "Column", Column);
        }

        public void LoadProperties(System.Xml.Linq.XElement ele)
        {
            // The current values act as fallbacks, so missing attributes leave Row and Column
            // unchanged, though notifications are still raised.
            Row = XMLFile.ReadAttributeValueAsInt(ele, "Row", Row);
            Column = XMLFile.ReadAttributeValueAsInt(ele, "Column", Column);
        }
        #endregion IImportDataClass
    }
}
