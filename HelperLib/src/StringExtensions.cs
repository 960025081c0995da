/*
 * Search helpers for strings: one finds the first of several characters outside quoted text, the
 * other finds the first array element equal to any of several strings.
 */
using System.Linq;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public static class StringExtensions
    {
        /// <summary>
        /// 取text中anyof中的任意一个字符最先出现的位置，忽略'"'中的字符
        /// </summary>
        /// <param name="text"></param>
        /// <param name="anyof"></param>
        /// <returns></returns>
        public static int IndexOfAnyEx(this string text, char[] anyof)
        {
            char? quoteChar = null;
            for (int i = 0; i < text.Length; i++)
            {
                // Matching is tested before quotes, so a quote character listed in anyof is found
                // rather than opening a quoted section.
                if (!quoteChar.HasValue && anyof.Contains(text[i]))
                {
                    return i;
                }
                else if (!quoteChar.HasValue && (text[i] == '"' || text[i] == '\''))
                {
                    // Either quote character opens a quoted section, and only the same character
                    // closes it. In a "b,c",d with a comma sought, the result is 7, the comma
                    // after the closing quote.
                    quoteChar = text[i];
                }
                else if (quoteChar.HasValue && text[i] == quoteChar.Value)
                {
                    quoteChar = null;
                }
            }
            // With no match outside quotes, including an unclosed quote before any match, the
            // result is -1.
            return -1;
        }

        /// <summary>
        /// 检查字符数组中是否包含anyof中的任意一个字符串，由ignoreCase决定是否区分大小写。
        /// </summary>
        /// <param name="strArray"></param>
        /// <param name="anyof"></param>
        /// <param name="ignoreCase"></param>
        /// <returns></returns>
        public static int IndexOfAny(this string[] strArray, string[] anyof, bool ignoreCase)
        {
            // A null array on either side gives -1.
            if (strArray == null || anyof == null)
            {
                return -1;
            }

            for (int i = 0; i < strArray.Count(); i++)
            {
                foreach (string s in anyof)
                {
                    // The comparison uses the current culture, ignoring case when ignoreCase is
                    // set. The first matching element in strArray order wins, not the first string
                    // in anyof.
                    if (string.Equals(strArray[i], s, ignoreCase ? System.StringComparison.CurrentCultureIgnoreCase : System.StringComparison.CurrentCulture))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }
    }
}
