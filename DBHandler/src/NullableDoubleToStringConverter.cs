/*
 * Formats a nullable double for WPF bindings by rounding it to the system-wide decimal count, and
 * turns edited text back into a nullable double.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public sealed class NullableDoubleToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value as double? != null)
            {
                // Returns a rounded double, not text; Math.Round rounds midpoints to even, so 2.5
                // at 0 decimals gives 2. Null, a boxed int or a string all yield an empty string.
                return Math.Round((value as double?).Value, SystemOptions.Current.SystemGeneralParams.RegDecimals.Value);
            }
            else
            {
                return String.Empty;
            }

        }

        object IValueConverter.ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            double? tmpDouble = default(double?);
            // Null, empty text or the literal "null" give null; any other text goes to
            // double.Parse, which throws on non-numeric input.
            if (o != null && !String.IsNullOrEmpty(o.ToString()) && o.ToString() != "null")
            {
                tmpDouble = double.Parse(o.ToString());
            }
            return tmpDouble;
        }
        #endregion
    }
}
