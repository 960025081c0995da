/*
 * A validation rule for WPF bindings whose text must be a count of at least one.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Accepts text that is a whole number greater than zero.
    /// </summary>
    public class StringToPosIntValidationRule : ValidationRule
    {
        public static bool isPosNum(string text)
        {
            int value;
            // Parsing uses the current culture and integer style, so " 7" and "+7" pass, while
            // "0", "-3", "1.5" and values above int.MaxValue fail.
            return int.TryParse(text, out value) && value > 0;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A value that is not a string becomes null and fails, and the failure carries no
            // message.
            return isPosNum(value as string) ? ValidationResult.ValidResult : new ValidationResult(false, null);
        }
    }
}
