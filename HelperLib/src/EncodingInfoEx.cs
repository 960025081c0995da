using System.Text;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// An encoding with the label shown for it; a null EncodingInfo stands for auto-detection.
    /// </summary>
    public class EncodingInfoEx
    {
        public string DisplayName { get; set; }

        public EncodingInfo EncodingInfo { get; set; }
    }
}
