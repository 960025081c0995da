/*
 * Exercises text helper extensions: quote-aware character search, array search with optional case
 * folding, RTF word and braced-element reading, and the encoding list offered for import.
 */
using System.IO;
using System.Linq;
using System.Text;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using Xunit;

namespace Tests.HelperLib
{
    public class TextHelpersTests
    {
        /// <summary>
        /// In "a,b",c the comma inside double quotes is skipped, giving 5. Single quotes also
        /// group, even around a double quote. An unclosed quote hides every comma, giving -1.
        /// </summary>
        [Theory]
        [InlineData("a,b", 1)]
        [InlineData("\"a,b\",c", 5)]
        [InlineData("'a\",b',c", 6)]
        [InlineData("\"a,b", -1)]
        public void IndexOfAnyExSkipsQuotedText(string text, int expected)
        {
            Assert.Equal(expected, text.IndexOfAnyEx(new[] { ',' }));
        }

        [Fact]
        public void IndexOfAnyFindsFirstMatchingEntry()
        {
            Assert.Equal(1, new[] { "x", "NOMINAL", "y" }.IndexOfAny(new[] { "nominal" }, true));
            Assert.Equal(-1, new[] { "x", "NOMINAL" }.IndexOfAny(new[] { "nominal" }, false));
        }

        [Fact]
        public void RtfWordsAndElementsAreRead()
        {
            // The single Read skips the space after \par. The CR LF inside the word is dropped, so
            // the next read joins the parts with the space that followed. ReadRTFElement returns
            // null once no brace is left.
            StreamReader reader = new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes("\\par hello\r\n world{\\b x}")));
            Assert.Equal("\\par", reader.ReadRTFWord());
            reader.Read();
            Assert.Equal("hello world", reader.ReadRTFWord());
            Assert.Equal("{\\b x}", reader.ReadRTFElement("{", "}"));
            Assert.Null(reader.ReadRTFElement("{", "}"));
        }

        [Fact]
        public void EncodingListStartsWithAutoDetect()
        {
            EncodingInfoEx first = EncodingInfoExProvied.DefaultEncodingInfoEx.First();
            Assert.Equal("(Auto-Detect)", first.DisplayName);
            Assert.Null(first.EncodingInfo);
            // 65001 is the UTF-8 code page, so real encodings follow the auto-detect entry.
            Assert.Contains(EncodingInfoExProvied.DefaultEncodingInfoEx, p => p.EncodingInfo != null && p.EncodingInfo.CodePage == 65001);
        }
    }
}
