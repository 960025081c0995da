using System.Text.RegularExpressions;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public static class StringRegexOperation
    {
        public static string[] RegexSplit(string input, string pattern)
        {
            return Regex.Split(input, pattern);
        }

        /// <summary>
        /// The first match of the pattern, or an empty string when there is none.
        /// </summary>
        public static string RegexAcquireMatchObject(string input, string pattern)
        {
            return Regex.Match(input, pattern).Value;
        }

        public static string RegexReplace(string input, string pattern, string replacement)
        {
            return Regex.Replace(input, pattern, replacement);
        }
    }
}
