/*
 * Holds one keyword of a MitutoyoVariableMap and reads a number for it from the import that
 * belongs to the map's owner. The number is taken from the first line object whose Keyword equals
 * this keyword, at the data position given by the map's MeasureNo. The keyword subscribes to its
 * owning map, so a MeasureNo change raises Value; setting Keyword raises Value too.
 */
namespace DBHandler
{
    using System;
    using System.Linq;
    using System.ComponentModel;

    using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
    using System.Windows;

    public class MitutoyoVariableMapKeyword : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private MitutoyoVariableMap _owner;

        public MitutoyoVariableMap Owner
        {
            get { return this._owner; }
            set
            {
                if (!object.ReferenceEquals(this._owner, value))
                {
                    if (this._owner != null)
                    {
                        // The handler is moved from the old map to the new one, so only the
                        // current map's MeasureNo changes are seen.
                        this._owner.PropertyChanged -= Owner_PropertyChanged;
                    }

                    this._owner = value;

                    if (this._owner != null)
                    {
                        this._owner.PropertyChanged += Owner_PropertyChanged;
                    }

                    this.SendPropertyChanged("Owner");
                }
            }
        }

        private void Owner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // MeasureNo picks the data column, so a change to it can change Value.
            if (e.PropertyName == "MeasureNo")
            {
                this.SendPropertyChanged("Value");
            }
        }

        /// <summary>
        /// The 1-based position in the owning map's Keywords, set when the keyword is created.
        /// </summary>
        private int _index;

        public int Index
        {
            get { return this._index; }
            set
            {
                if (this._index != value)
                {
                    this._index = value;
                    this.SendPropertyChanged("Index");
                }
            }
        }

        private string _keyword;

        public string Keyword
        {
            get { return this._keyword; }
            set
            {
                if (this._keyword != value)
                {
                    this._keyword = value;
                    this.SendPropertyChanged("Keyword");
                    this.SendPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Needs the full chain of map, product and importer, or it returns null. Example: with
        /// MeasureNo 6, a matching line with 7 data entries yields Datas[6] if
        /// DPApplication.IsDoubleValue accepts it, while a line with 6 entries yields null.
        /// </summary>
        public double? Value
        {
            get
            {
                // Get the value
                if (this.Owner == null || this.Owner.Owner == null || this.Owner.Owner.MitutoyoTextFileImp == null)
                {
                    return null;
                }

                var imp = this.Owner.Owner.MitutoyoTextFileImp;

                // Keywords are compared with ordinal string equality, and only the first matching
                // line is used.
                LineObjectMitutoyoTextFile lo = imp.LineObjects
                    .Cast<LineObjectMitutoyoTextFile>()
                    .FirstOrDefault(p => p.Keyword == this.Keyword);
                if (lo != null && lo.Datas.Count() > this.Owner.MeasureNo && DPApplication.IsDoubleValue(lo.Datas[this.Owner.MeasureNo]))
                {
                    // double.Parse uses the current culture.
                    return double.Parse(lo.Datas[this.Owner.MeasureNo]);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
