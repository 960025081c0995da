/*
 * Holds fixed lists of date and time format patterns paired with tooltips. The lists are built
 * once by the static field initializers and exposed through getter-only properties. Each call
 * returns the same shared List, so a change made through one caller is seen by all of them.
 */
using System.Collections.Generic;


namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public class DateTimeDisplayFormatEnum
    {
        /// <summary>
        /// Both values are stored as given, and the format string is not checked as a valid
        /// pattern.
        /// </summary>
        public DateTimeDisplayFormatEnum(string format, string tooltip)
        {
            Format = format;
            Tooltip = tooltip;
        }

        public string Format { get; set; }
        public string Tooltip { get; set; }
        /// <summary>
        /// Returning the pattern, for example "yyyy/MM/dd", makes a bound list show the format text
        /// itself.
        /// </summary>
        public override string ToString()
        {
            return Format;
        }
    }

    public static class DateTimeProvide
    {
        /// <summary>
        /// Both fields are filled when the class is first used, before either property can be read.
        /// </summary>
        private static readonly ICollection<DateTimeDisplayFormatEnum> _defaultDateFormates = GetDefaultDateFormate();
        private static readonly ICollection<DateTimeDisplayFormatEnum> _defaultTimeFormates = GetDefaultTimeFormate();
        public static ICollection<DateTimeDisplayFormatEnum> DefaultDataFormates
        {
            get
            {
                return _defaultDateFormates;
            }
        }
        private static ICollection<DateTimeDisplayFormatEnum> GetDefaultDateFormate()
        {
            // The six entries give three field orders, each with a slash and a dash separator.
            // Every tooltip is empty.
            return new List<DateTimeDisplayFormatEnum>
            {
                new DateTimeDisplayFormatEnum("yyyy/MM/dd", ""),     
                new DateTimeDisplayFormatEnum("MM/dd/yyyy", ""),
                new DateTimeDisplayFormatEnum("dd/MM/yyyy", ""), 
                    
                new DateTimeDisplayFormatEnum("yyyy-MM-dd", ""),
                new DateTimeDisplayFormatEnum("MM-dd-yyyy", ""),
                new DateTimeDisplayFormatEnum("dd-MM-yyyy", "")
            };
        }

        public static ICollection<DateTimeDisplayFormatEnum> DefaultTimeFormates
        {
            get
            {
                return _defaultTimeFormates;
            }
        }
        private static ICollection<DateTimeDisplayFormatEnum> GetDefaultTimeFormate()
        {
            // HH is a 24-hour clock, so 14:05:09 shows as "14:05", "14:05:09" or "14-05-09".
            return new List<DateTimeDisplayFormatEnum>
            {
                new DateTimeDisplayFormatEnum("HH:mm", ""),
                new DateTimeDisplayFormatEnum("HH:mm:ss", ""),
                new DateTimeDisplayFormatEnum("HH-mm-ss", "")
            };
        }
    }
}
