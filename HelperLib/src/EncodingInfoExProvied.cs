/*
 * Builds, once, a list of every encoding the runtime reports, with each label formed as "code page
 * : name - display name". A first entry labelled "(Auto-Detect)" carries a null EncodingInfo.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public static class EncodingInfoExProvied
    {
        private static readonly ICollection<EncodingInfoEx> _defaultEncodingInfoEx = GetDefaultEncodingInfoEx();

        public static ICollection<EncodingInfoEx> DefaultEncodingInfoEx
        {
            get
            {
                return _defaultEncodingInfoEx;
            }
        }

        private static ICollection<EncodingInfoEx> GetDefaultEncodingInfoEx()
        {
            var encodings = Encoding.GetEncodings().Select(p => new EncodingInfoEx
                {
                    DisplayName = string.Format("{0} : {1} - {2}", p.CodePage, p.Name, p.DisplayName),
                    EncodingInfo = p
                }).ToList();

            // Callers must treat a null EncodingInfo as the auto-detect choice.
            encodings.Insert(0, new EncodingInfoEx { DisplayName = "(Auto-Detect)", EncodingInfo = null });

            // As an array the collection has a fixed size, so Add or Remove through ICollection
            // throws NotSupportedException.
            return encodings.ToArray();
        }
    }
}
