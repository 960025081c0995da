/*
 * Keeps a list of T as one comma-separated string in a RegistryValue<string>, and exposes both the
 * value and the binding value as parsed lists. Each list is parsed on first read and cached. A
 * change event for Value or BindingValue clears the matching cache and raises ValueList or
 * BindingValueList, so the next read parses the new text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public class RegistryValueList<T> : RegistryValue<string>
    {
        private List<T> _bindingValueList;
        public List<T> BindingValueList
        {
            get
            {
                // Editing the returned list does not change the stored text; only assigning the
                // property converts the list and stores it.
                if (_bindingValueList == null)
                {
                    _bindingValueList = ConvertStringToList(this.BindingValue);
                }
                return _bindingValueList;
            }
            set
            {
                // The base setter raises BindingValue, which the handler below turns into a
                // cleared cache.
                this.BindingValue = this.ConvertListToString(value);
            }
        }

        private List<T> _valueList;
        public List<T> ValueList
        {
            get
            {
                if (_valueList == null)
                {
                    _valueList = ConvertStringToList(this.Value);
                }
                return _valueList;                
            }
            set
            {                
                this.Value = this.ConvertListToString(value);
            }
        }

        public RegistryValueList(DPRegister owner, string name, string defaultValue)
            : base(owner, name, defaultValue)
        {
            // This subscription to its own event is what keeps the two cached lists in step with
            // the string values.
            this.PropertyChanged += new PropertyChangedEventHandler(RegistryValueList_PropertyChanged);
        }

        void RegistryValueList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BindingValue")
            {
                _bindingValueList = null;
                this.SendPropertyChanged("BindingValueList");
            }

            if (e.PropertyName == "Value")
            {
                _valueList = null;
                this.SendPropertyChanged("ValueList");
            }
        }

        public string ConvertListToString(List<T> items)
        {
            string str = string.Empty;
            if (items != null)
            {
                // Items are joined with commas, so 1, 2 and 3 give "1,2,3", and an empty or null
                // list gives an empty string. Invariant culture writes a double such as 1.5 as
                // "1.5", so a decimal separator never clashes with the comma.
                foreach (T item in items)
                {
                    // Written with invariant culture, as ConvertStringToList reads it.
                    string text = TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(item);
                    if (string.IsNullOrEmpty(str))
                    {
                        str = text;
                    }
                    else
                    {
                        str = str + "," + text;
                    }
                }
            }
            return str;
        }

        public List<T> ConvertStringToList(string str)
        {
            List<T> items = new List<T>();
            // Null or empty text gives an empty list.
            if (string.IsNullOrEmpty(str))
            {
                return items;
            }
            // Splitting on every comma means an item whose text contains a comma comes back as two
            // items.
            string[] strItems = str.Split(',');
            foreach (string strItem in strItems)
            {
                items.Add((T)(TypeDescriptor.GetConverter(typeof(T))).ConvertFromInvariantString(strItem));
            }
            return items;
        }
    }
}
