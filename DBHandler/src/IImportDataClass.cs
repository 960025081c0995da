using System.Xml.Linq;

namespace DBHandler
{
    /// <summary>
    /// An object whose settings are kept as attributes of an XML element.
    /// </summary>
    public interface IImportDataClass
    {
        void SaveProperties(XElement ele);
        void LoadProperties(XElement ele);
    }
}
