/*
 * Scans RTF text from a StreamReader one character at a time. ReadRTFWord returns the next token,
 * and SeekRTFWord moves the reader past the next occurrence of a word. ReadRTFElement uses both
 * forms of SeekRTFWord to return the text from a begin word through the following end word.
 */
using System.IO;
namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public static class StreamReaderExtensions
    {
        public static string ReadRTFWord(this StreamReader sr)
        {
            string readStr = null;
            int i = sr.Peek();
            // The first character is always taken, even a backslash or brace; after that, reading
            // stops before the next backslash or brace. For the input "\b hello" the result is
            // "\b", and the space is left unread.
            while (i != '\\' && i != '{' && i != '}' || readStr == null)
            {
                // At the end of the stream, the text read so far is returned, or null if nothing
                // was read.
                if (i < 0) break;
                if (i == ' '
                    || i == '\r' || i == '\n')
                {
                    // A space or line break ends a control word, one that starts with a backslash.
                    // Elsewhere a line break is consumed and dropped, while a space is kept.
                    if (readStr != null && readStr[0] == '\\') break;
                    if (i == '\r' || i == '\n')
                    {
                        sr.Read();
                        i = sr.Peek();
                        continue;
                    }
                }
                readStr += (char)sr.Read();
                i = sr.Peek();
            }

            return readStr;            
        }
        public static bool SeekRTFWord(this StreamReader sr, string word)
        {
            int j = 0;
            while (j < word.Length)
            {
                // On a mismatch, matching starts over from the first letter. On success the reader
                // sits just after the word; false means the stream ended first.
                int i = sr.Read();
                if (i < 0) break;
                if (i != word[j])
                {
                    j = 0;
                }
                else
                {
                    j++;
                }
            }
            return (j == word.Length);
        }

        public static bool SeekRTFWord(this StreamReader sr, string word, ref string buff)
        {
            int j = 0;
            while (j < word.Length)
            {
                int i = sr.Read();
                if (i < 0) break;
                if (i != word[j])
                {
                    j = 0;
                }
                else
                {
                    j++;
                }
                // Every character read is appended to buff, the matched word included.
                buff += (char)i;
            }
            return (j == word.Length);
        }

        /// <summary>
        /// 读取一个RTF元素。其语法格式为：
        /// beginWord ... endWord
        /// </summary>
        /// <param name="beginWord"></param>
        /// <param name="endWord"></param>
        /// <returns></returns>
        public static string ReadRTFElement(this StreamReader sr, string beginWord, string endWord)
        {
            string result = null;
            if (SeekRTFWord(sr, beginWord))
            {
                result = beginWord;
                // The result starts with beginWord and gathers all text up to and including the
                // first endWord after it. It is null when either word is not found.
                if (!SeekRTFWord(sr, endWord, ref result))
                {
                    result = null;
                }
            }

            return result;
        }
    }
}
