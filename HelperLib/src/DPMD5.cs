using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public static class DPMD5
    {
        /// <summary>
        /// MD5 of the string's UTF-8 bytes.
        /// </summary>
        public static byte[] GetMD5HashFromString(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                // A null text throws before any hashing is done.
                return md5.ComputeHash(Encoding.UTF8.GetBytes(text));
            }
        }

        public static byte[] GetMD5HashFromFile(string file)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                return GetMD5HashFromStream(stream);
            }
        }

        public static byte[] GetMD5HashFromStream(Stream stream)
        {
            using (MD5 md5 = MD5.Create())
            {
                // ComputeHash reads from the stream's current position to its end; this method
                // neither rewinds nor closes the stream.
                return md5.ComputeHash(stream);
            }
        }

        /// <summary>
        /// Lower-case hex, two digits a byte: 32 characters for an MD5 hash.
        /// </summary>
        public static string ConvertByteArrayToString(byte[] bytes)
        {
            // Each byte becomes two digits, e.g. 0x0A gives "0a" and 0xFF gives "ff".
            return string.Concat(bytes.Select(p => p.ToString("x2")));
        }
    }
}
