/*
 * Selects one text cell, by Line and Column index, from the Mitutoyo text import held by the
 * owning MitutoyoProduct. MitutoyoHeaderData subscribes to its owner and to the owner's importer,
 * so Value change notices follow when the owner swaps importers or the importer's LineObjects
 * change. MitutoyoHeaderDataMap compares that cell with an expected string and reports IsMapped.
 * MitutoyoTraceMap adds a TraceName. LoadProperties and SaveProperties keep the settings as XML
 * attributes, and derived classes extend them.
 */
namespace DBHandler
{
    using System;
    using System.Linq;
    using System.ComponentModel;
    using System.Xml.Linq;

    using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
    using System.Windows;

    public class MitutoyoHeaderData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name; derived classes call it for their own
        /// properties.
        /// </summary>
        protected void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private MitutoyoProduct _owner;

        /// <summary>
        /// The importer this object is subscribed to, kept so its handler can be detached when the
        /// owner or the owner's importer changes.
        /// </summary>
        private ImportDataFromMitutoyoTextFile _mitutoyoTextFileImp;

        public MitutoyoHeaderData()
        {
        }

        public MitutoyoProduct Owner
        {
            get { return this._owner; }
            set
            {
                // The reference check keeps a repeated assignment from subscribing twice. The
                // handler is detached from the old owner first, so it no longer calls back.
                if (!object.ReferenceEquals(this._owner, value))
                {
                    if (this._owner != null)
                    {
                        this._owner.PropertyChanged -= Owner_PropertyChanged;
                    }

                    this._owner = value;

                    if (this._owner != null)
                    {
                        this._owner.PropertyChanged += Owner_PropertyChanged;
                    }

                    // The importer is refreshed after every owner change; its setter also raises
                    // Value.
                    this.MitutoyoTextFileImp = this._owner == null ? null : this._owner.MitutoyoTextFileImp;

                    this.SendPropertyChanged("Owner");
                }
            }
        }

        /// <summary>
        /// Moves the LineObjects subscription from the old importer to the new one, and raises
        /// Value because the data source has changed.
        /// </summary>
        private ImportDataFromMitutoyoTextFile MitutoyoTextFileImp
        {
            get { return this._mitutoyoTextFileImp; }
            set
            {
                if (!object.ReferenceEquals(this._mitutoyoTextFileImp, value))
                {
                    if (this._mitutoyoTextFileImp != null)
                    {
                        this._mitutoyoTextFileImp.PropertyChanged -= MitutoyoTextFileImp_PropertyChanged;
                    }

                    this._mitutoyoTextFileImp = value;

                    if (this._mitutoyoTextFileImp != null)
                    {
                        this._mitutoyoTextFileImp.PropertyChanged += MitutoyoTextFileImp_PropertyChanged;
                    }

                    this.SendPropertyChanged("MitutoyoTextFileImp");
                    this.SendPropertyChanged("Value");
                }
            }
        }

        private void Owner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The owner swapped its importer, so the subscription follows the new one.
            if (e.PropertyName == "MitutoyoTextFileImp")
            {
                this.MitutoyoTextFileImp = this._owner == null ? null : this._owner.MitutoyoTextFileImp;
            }
        }

        private void MitutoyoTextFileImp_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any cell may differ once LineObjects changes, so only Value is re-announced.
            if (e.PropertyName == "LineObjects")
            {
                this.SendPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Line and Column start at 1. Value uses them directly as zero-based indexes, so by
        /// default it reads the second line object and its second data entry.
        /// </summary>
        private int _line = 1;

        public int Line
        {
            get { return this._line; }
            set
            {
                if (this._line != value)
                {
                    this._line = value;
                    this.SendPropertyChanged("Line");
                    this.SendPropertyChanged("Value");
                }
            }
        }

        private int _column = 1;

        public int Column
        {
            get { return this._column; }
            set
            {
                if (this._column != value)
                {
                    this._column = value;
                    this.SendPropertyChanged("Column");
                    // ColumnName is computed from Column, so it is announced with it.
                    this.SendPropertyChanged("ColumnName");
                    this.SendPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Setting ColumnName goes through Column, so the same change notices fire.
        /// </summary>
        public string ColumnName
        {
            get { return Net.DalbeTor.SOLLETIX.Datapage.HelperLib.DPApplication.ConvertIntToColumnName(this.Column); }
            set { this.Column = Net.DalbeTor.SOLLETIX.Datapage.HelperLib.DPApplication.ConvertColumnNameToInt(value); }
        }

        public string Value
        {
            get
            {
                var owner = this.Owner;
                if (owner == null)
                {
                    return null;
                }

                var imp = owner.MitutoyoTextFileImp;
                if (imp == null)
                {
                    return null;
                }

                if (this.Line < 0 || this.Line >= imp.LineObjects.Count())
                {
                    return null;
                }

                var lineObj = imp.LineObjects[this.Line];
                if (this.Column < 0 || this.Column >= lineObj.Datas.Count())
                {
                    return null;
                }

                return lineObj.Datas[this.Column];
            }
        }

        public virtual void LoadProperties(XElement ele)
        {
            // The current values are passed as fallbacks; Line is set before Column, and each
            // setter raises Value.
            this.Line = ele.ReadAttributeValueAsInt("Line", this.Line);
            this.Column = ele.ReadAttributeValueAsInt("Column", this.Column);
        }

        public virtual void SaveProperties(XElement ele)
        {
            ele.WriteAttributeValue("Line", this.Line);
            ele.WriteAttributeValue("Column", this.Column);
        }
    }

    public class MitutoyoHeaderDataMap : MitutoyoHeaderData
    {
        public MitutoyoHeaderDataMap()
        {
            // Subscribing to its own event makes every Value notice also raise IsMapped.
            this.PropertyChanged += OnPropertyChanged;
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                SendPropertyChanged("IsMapped");
            }
        }

        private string _valueToMap;

        public string ValueToMap
        {
            get { return this._valueToMap; }
            set
            {
                if (!string.Equals(this._valueToMap, value))
                {
                    this._valueToMap = value;
                    this.SendPropertyChanged("ValueToMap");
                    this.SendPropertyChanged("IsMapped");
                }
            }
        }

        public bool IsMapped
        {
            // The comparison ignores case under the current culture, and two nulls count as equal,
            // so an unset ValueToMap matches an empty cell lookup.
            get { return string.Equals(this.Value, this.ValueToMap, StringComparison.CurrentCultureIgnoreCase); }
        }

        public override void LoadProperties(XElement ele)
        {
            base.LoadProperties(ele);
            // Base attributes are read first, then ValueToMap with its current value as fallback.
            this.ValueToMap = ele.ReadAttributeValue("ValueToMap", this.ValueToMap);
        }

        public override void SaveProperties(XElement ele)
        {
            base.SaveProperties(ele);
            ele.WriteAttributeValue("ValueToMap", this.ValueToMap);
        }
    }

    public class MitutoyoTraceMap : MitutoyoHeaderData, IImportDataClass
    {
        private string _traceName;

        public string TraceName
        {
            get { return this._traceName; }
            set
            {
                if (!string.Equals(this._traceName, value))
                {
                    this._traceName = value;
                    this.SendPropertyChanged("TraceName");
                }
            }
        }

        public override void LoadProperties(XElement ele)
        {
            // TraceName is read before the base Line and Column, the reverse of
            // MitutoyoHeaderDataMap's order.
            this.TraceName = ele.ReadAttributeValue("TraceName", this.TraceName);
            base.LoadProperties(ele);
        }

        public override void SaveProperties(XElement ele)
        {
            ele.WriteAttributeValue("TraceName", this.TraceName);
            base.SaveProperties(ele);
        }
    }
}
