/*
 * Shows a tolerance value as text, replacing null or an empty string with "Default" and otherwise
 * returning the value's ToString.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class ToleranceToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || String.IsNullOrEmpty(value.ToString()))
                return "Default";
            else
                return value.ToString();
            
        }

        /// <summary>
        /// Always returns null, so text edited through this converter never produces a source
        /// value.
        /// </summary>
        object IValueConverter.ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

       
        #endregion
    }
}
