/*
 * Binding converter from text to SPCDistType: null maps to Normal, and other values are parsed by
 * name ignoring case, so an unknown name makes Enum.Parse throw.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class StringToEnumConverter : IValueConverter
    {
        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return SPCDistType.Normal;
            else
                return Enum.Parse(typeof(SPCDistType), value.ToString(), true);
        }

        object IValueConverter.ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxes to int, so o must be a boxed int or an int-based enum value; null or any
            // other type throws.
            return (int)o;
        }
        #endregion
    }
}
