/*
 * Maps one measured variable to a product's Mitutoyo text import through a feature name,
 * dimension, axis, nominal value and limits, plus a list of keywords. The number of keywords
 * follows the owner product's MeasureCount. Setting Owner subscribes to the owner and resizes
 * Keywords, and the list is resized again whenever MeasureCount changes. MeasureNo is read by each
 * keyword to choose the data column it takes its value from. SaveProperties and LoadProperties
 * store the map as attributes with a child Keywords element, and loading also accepts the legacy
 * attribute name Norminal.
 */
namespace DBHandler
{
    using System;
    using System.Linq;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using System.Xml.Linq;

    using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
    using System.Windows;

    public class MitutoyoVariableMap : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private MitutoyoProduct _owner;

        public MitutoyoProduct Owner
        {
            get { return this._owner; }
            set
            {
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

                    // The keyword count is brought in line with the new owner's MeasureCount; a
                    // null owner leaves the list as it is.
                    this.NormalizeKeywords();

                    this.SendPropertyChanged("Owner");
                }
            }
        }

        private void Owner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only MeasureCount affects this object, so other owner changes are ignored.
            if (e.PropertyName == "MeasureCount")
            {
                this.NormalizeKeywords();
            }
        }

        /// <summary>
        /// Pads or trims Keywords from the end while keeping existing entries. Example:
        /// MeasureCount 3 with one keyword adds keywords at Index 2 and 3 with a null Keyword and
        /// this map as Owner; MeasureCount 1 with three keywords removes the last two.
        /// </summary>
        private void NormalizeKeywords()
        {
            if (this.Owner == null)
            {
                return;
            }

            while (this.Keywords.Count() < this.Owner.MeasureCount)
            {
                this.Keywords.Add(new MitutoyoVariableMapKeyword()
                {
                    Owner = this,
                    Index = this.Keywords.Count() + 1,
                    Keyword = null
                });
            }
            while (this.Keywords.Count() > this.Owner.MeasureCount)
            {
                this.Keywords.RemoveAt(this.Keywords.Count() - 1);
            }
        }

        /// <summary>
        /// The collection is never replaced, only changed in place, so bindings to Keywords see
        /// every add and remove.
        /// </summary>
        private ObservableCollection<MitutoyoVariableMapKeyword> _keywords = new ObservableCollection<MitutoyoVariableMapKeyword>();

        public ObservableCollection<MitutoyoVariableMapKeyword> Keywords
        {
            get { return this._keywords; }
        }

        private string _featureName;

        public string FeatureName
        {
            get { return this._featureName; }
            set
            {
                if (this._featureName != value)
                {
                    this._featureName = value;
                    this.SendPropertyChanged("FeatureName");
                }
            }
        }

        private string _dimensionName;

        public string DimensionName
        {
            get { return this._dimensionName; }
            set
            {
                if (this._dimensionName != value)
                {
                    this._dimensionName = value;
                    this.SendPropertyChanged("DimensionName");
                }
            }
        }

        private string _axis;

        public string Axis
        {
            get { return this._axis; }
            set
            {
                if (this._axis != value)
                {
                    this._axis = value;
                    this.SendPropertyChanged("Axis");
                }
            }
        }

        private double _nominal;

        public double Nominal
        {
            get { return this._nominal; }
            set
            {
                if (this._nominal != value)
                {
                    this._nominal = value;
                    this.SendPropertyChanged("Nominal");
                }
            }
        }

        private double _upper;

        public double Upper
        {
            get { return this._upper; }
            set
            {
                if (this._upper != value)
                {
                    this._upper = value;
                    this.SendPropertyChanged("Upper");
                }
            }
        }

        private double _lower;

        public double Lower
        {
            get { return this._lower; }
            set
            {
                if (this._lower != value)
                {
                    this._lower = value;
                    this.SendPropertyChanged("Lower");
                }
            }
        }

        /// <summary>
        /// Defaults to 6; MitutoyoVariableMapKeyword.Value uses it as a zero-based index into a
        /// matched line's Datas.
        /// </summary>
        private int _measureNo = 6;

        public int MeasureNo
        {
            get { return this._measureNo; }
            set
            {
                if (this._measureNo != value)
                {
                    this._measureNo = value;
                    this.SendPropertyChanged("MeasureNo");
                }
            }
        }

        public void SaveProperties(XElement ele)
        {
            ele.WriteAttributeValue("FeatureName", this.FeatureName);
            ele.WriteAttributeValue("DimensionName", this.DimensionName);
            ele.WriteAttributeValue("Axis", this.Axis);
            ele.WriteAttributeValue("Nominal", this.Nominal);
            ele.WriteAttributeValue("Upper", this.Upper);
            ele.WriteAttributeValue("Lower", this.Lower);
            ele.WriteAttributeValue("MeasureNo", this.MeasureNo);

            var keys = ele.RetrieveElement("Keywords");
            // Old Keyword children are cleared so saving replaces them. One child is written per
            // keyword in list order; Index is not stored, and position implies it.
            keys.RemoveAll();
            foreach (var kw in this.Keywords)
            {
                var subEle = new XElement("Keyword");
                subEle.WriteAttributeValue("Value", kw.Keyword);
                keys.Add(subEle);
            }
        }

        public void LoadProperties(XElement ele)
        {
            this.FeatureName = ele.ReadAttributeValue("FeatureName", this.FeatureName);
            this.DimensionName = ele.ReadAttributeValue("DimensionName", this.DimensionName);
            this.Axis = ele.ReadAttributeValue("Axis", this.Axis);

            // Norminal is a misspell in older version.
            if (ele.Attribute("Norminal") != null)
            {
                this.Nominal = ele.ReadAttributeValueAsDouble("Norminal", this.Nominal);
            }
            else
            {
                this.Nominal = ele.ReadAttributeValueAsDouble("Nominal", this.Nominal);
            }
            this.Upper = ele.ReadAttributeValueAsDouble("Upper", this.Upper);
            this.Lower = ele.ReadAttributeValueAsDouble("Lower", this.Lower);
            // MeasureNo is restored, but the keyword count is left to follow the owner's
            // MeasureCount.
            this.MeasureNo = ele.ReadAttributeValueAsInt("MeasureNo", this.MeasureNo);

            var keys = ele.FindElement("Keywords");
            if (keys != null)
            {
                var keyEles = keys.Elements("Keyword").ToList();
                // Saved keywords overwrite existing entries by position, which keeps their Owner
                // and Index; if the file has fewer keywords, the remaining entries keep their
                // text.
                for (int i = 0; i < keyEles.Count && i < this.Keywords.Count; i++)
                {
                    this.Keywords[i].Keyword = keyEles[i].ReadAttributeValue("Value");
                }
                // Extra saved keywords are appended with a 1-based Index but without an Owner, so
                // their Value is null until an Owner is assigned; a later MeasureCount change may
                // trim them.
                for (int i = this.Keywords.Count; i < keyEles.Count; i++)
                {
                    this.Keywords.Add(new MitutoyoVariableMapKeyword()
                    {
                        Index = i + 1,
                        Keyword = keyEles[i].ReadAttributeValue("Value"),
                    });
                }
            }
        }
    }
}
