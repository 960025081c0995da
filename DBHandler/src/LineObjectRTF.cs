/*
 * Turns RTF text into row values for the importer. LineObjectRTF tokenizes a table row into
 * control words and text, and emits one value per \cell marker. LineObjectRTFDimLineType takes
 * lines that ImportDataFromRTF has already built from DIM blocks and splits them with
 * DPApplication.ConvertStringToList. Both wrap their values in CFColumnFileLineObjectData owned by
 * the row.
 */
using System;
using System.Collections.Generic;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class LineObjectRTF : LineObjectColumnFile
    {
        public LineObjectRTF(ImportDataBasic owner, string text)
            : base(owner, text) 
        {
        }

        /// <summary>
        /// Each \cell token, in any case, yields the word just before it, or null when that word is
        /// a control word or there is none. For example, the tokens \intbl, 12.5, \cell, \cell give
        /// 12.5 and null.
        /// </summary>
        public override LineObjectData SplitText(string text)
        {
            List<string> datas = new List<string>();

            try
            {
                string[] words = SplitTextIntoRTFWords(text);
                string preWord = null;
                foreach (string word in words)
                {
                    if (String.Equals(word, @"\cell", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (preWord != null && preWord.StartsWith(@"\") == false)
                            datas.Add(preWord);
                        else
                            datas.Add(null);
                    }
                    preWord = word;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            CFColumnFileLineObjectData columnData = new CFColumnFileLineObjectData { Owner = this, Datas = datas };
            return columnData;
        }

        /// <summary>
        /// Cuts at backslash, space, brace, CR and LF. A backslash, space or brace starts the next
        /// token, so control words keep their backslash, while CR and LF are dropped; braces and
        /// spaces are trimmed from each piece. No tokens are returned when Owner or
        /// Owner.Separators is null. The untrimmed tail is added only if at least two characters
        /// remain after the last cut.
        /// </summary>
        protected string[] SplitTextIntoRTFWords(string text)
        {
            List<string> texts = new List<string>();
            
            if (Owner != null && Owner.Separators != null)
            {
                int iStart = 0;
                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    if (c == '\\' || c == ' ' || c == '\r' || c == '\n' || c == '{' || c == '}')
                    {
                        if (i > iStart)
                        {
                            string str = text.Substring(iStart, i - iStart).Trim('{', '}').Trim();
                            if (string.IsNullOrEmpty(str) == false)
                                texts.Add(str);
                        }
                        iStart = (c == '\r' || c == '\n') ? i + 1 : i;
                    }
                }

                if ((text.Length - 1) > iStart)
                    texts.Add(text.Substring(iStart, text.Length - iStart));
            }

            return texts.ToArray();
        }
    }

    public class LineObjectRTFDimLineType : LineObjectRTF
    {
        public LineObjectRTFDimLineType(ImportDataBasic owner, string text)
            : base(owner, text) 
        {
        }

        /// <summary>
        /// The text is already a built value line, so it is split directly without RTF tokenizing.
        /// </summary>
        public override LineObjectData SplitText(string text)
        {
            List<string> texts = DPApplication.ConvertStringToList(text);     
            CFColumnFileLineObjectData columnData = new CFColumnFileLineObjectData { Owner = this, Datas = texts };
            return columnData;
        }
    }
}
