namespace DBHandler {
 using System;
 using System.Collections.Generic;
 using System.Linq;
 using System.Windows.Data;
 using System.Windows.Media;

 using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
 /// <summary>
 /// The converter.
 /// </summary>
 public class LevelToBrushCvt : IValueConverter {
  /// <summary>
  /// Convert a level to brush.
  /// </summary>
  /// <param name="obj">
  /// The value to convert
  /// </param>
  /// <param name="type">
  /// The type to convert to
  /// </param>
  /// <param name="parameter">
  /// Not used
  /// </param>
  /// <param name="culture">
  /// Not used
  /// </param>
  /// <returns>
  /// A value corresponding to the level.
  /// </returns>
  object IValueConverter.Convert(object obj, Type type, object parameter, System.Globalization.CultureInfo culture) {
   // A null level falls back to the last entry of User.AvailableUserLevels. The enum is cast to
   // Int32 for the switch below.
   var level = (Int32) (obj != null?(UserLevels) obj:User.AvailableUserLevels.Last());
   var res = Brushes.Red;
   switch(level) {
    case (int)UserLevels.Administrator:
     res = Brushes.Red;
     break;
    case (int)UserLevels.FullAccess:
     res = Brushes.Green;
     break;
    case (int)UserLevels.DataCollector:
     res = Brushes.Blue;
     break;
    case (int)UserLevels.ReportViewer:
     res = Brushes.LightBlue;
     break;
    case (int)UserLevels.Offline:
     res = Brushes.Black;
     break;
    case (int)UserLevels.WaitingforApproval:
     res = Brushes.Gray;
     break;
    // Any level not listed, for example 5, gets a transparent brush and so draws nothing.
    default:
     res = Brushes.Transparent;
     break;
   }
   return res;
  }

  /// <summary>
  /// Not used.
  /// </summary>
  /// <param name="obj">
  /// Not used.
  /// </param>
  /// <param name="type">
  /// Not used.
  /// </param>
  /// <param name="parameter">
  /// Not used.
  /// </param>
  /// <param name="culture">
  /// Not used.
  /// </param>
  /// <returns>
  /// Nothing;
  /// </returns>
  object IValueConverter.ConvertBack(object obj, Type type, object parameter, System.Globalization.CultureInfo culture) {
   // There is no reverse mapping, because a brush cannot be turned back into a level.
   return null;
  }
 }

 public class DateTimeToStringCvt : IValueConverter {
  /// <summary>
  /// Convert a DateTime to a string in the configured display format.
  /// </summary>
  /// <param name="obj">
  /// The value to convert
  /// </param>
  /// <param name="type">
  /// Not used.
  /// </param>
  /// <param name="parameter">
  /// Not used.
  /// </param>
  /// <param name="culture">
  /// Not used.
  /// </param>
  /// <returns>
  /// The DateTime in the configured display format, or "Unknown".
  /// </returns>
  object IValueConverter.Convert(object obj, Type type, object parameter, System.Globalization.CultureInfo culture) {
   // Null shows the literal "Unknown". Any other value must be a DateTime, or the cast throws.
   if(obj == null)
    return "Unknown";
   else
    return ((DateTime) obj).ToString(SystemOptions.Current.SystemGeneralParams.DateTimeDisplayFormat);
  }

  /// <summary>
  /// Convert a string back to DateTime.
  /// </summary>
  /// <param name="obj">
  /// The DateTime string.
  /// </param>
  /// <param name="type">
  /// Not used.
  /// </param>
  /// <param name="parameter">
  /// Not used.
  /// </param>
  /// <param name="culture">
  /// Not used.
  /// </param>
  /// <returns>
  /// DateTime.
  /// </returns>
  object IValueConverter.ConvertBack(object obj, Type type, object parameter, System.Globalization.CultureInfo culture) {
   // A null string or text that does not parse throws instead of returning a value.
   return DateTime.Parse((string) obj);
  }
 }

 public sealed class UnacknowledgeEnableConverter : IValueConverter {
  #region IValueConverter Implementation
  public object Convert(object value,
                 Type targetType,
                 object parameter,
                 System.Globalization.CultureInfo culture) {
   var isEnabled = false;

   if(value is System.Collections.IList) {
    // Enabled when at least one element has an acknowledge time. Every element must be a Variable,
    // or Cast throws during enumeration. An empty list or a value that is not a list gives false.
    isEnabled = ((value as System.Collections.IList).Cast<Variable>()).Any(p => p.AcknowledgeTime.HasValue);
   }
   return isEnabled;
  }

  object IValueConverter.ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture) {
   return null;
  }
  #endregion
 }

 public sealed class ViewFrozenEnableConverter : IValueConverter {
  #region IValueConverter Implementation
  public object Convert(object value,
                 Type targetType,
                 object parameter,
                 System.Globalization.CultureInfo culture) {
   var isEnabled = false;
   if(value is System.Collections.IList) {
    // Enabled when any element is frozen, with the same element-type rule and the same false
    // result for an empty list or a value that is not a list.
    isEnabled = ((value as System.Collections.IList).Cast<Variable>()).Any(p => p.IsAnyFrozen);
   }
   return isEnabled;
  }

  object IValueConverter.ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture) {
   return null;
  }
  #endregion
 }
}
