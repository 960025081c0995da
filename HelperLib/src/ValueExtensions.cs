using System;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public static class ValueExtensions
    {
        public static double? ToDouble(this string value)
        {
            return DPApplication.ToDouble(value);
        }

        public static double RoundDataValueByDecimalPlace(this double value, int decimals)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        public static bool IsNotZero(this double? value)
        {
            return DPApplication.IsNotZero(value);
        }

        /// <summary>
        /// Nominal plus factor times the upper tolerance; null when either is missing.
        /// </summary>
        public static double? GetUSL(this double? nominal, double? upperTolerance, double? lowerTolerance, double factor)
        {
            return nominal + factor * upperTolerance;
        }

        /// <summary>
        /// Nominal plus factor times the (signed) lower tolerance; null when either is missing.
        /// </summary>
        public static double? GetLSL(this double? nominal, double? upperTolerance, double? lowerTolerance, double factor)
        {
            return nominal + factor * lowerTolerance;
        }
    }
}
