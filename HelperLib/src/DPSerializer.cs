/*
 * Stores data as XML. DPSerializer owns an XDocument whose root is wrapped as RootNode, and each
 * DPSerializerNode wraps one element; callers add attributes through the typed writers and child
 * elements through CreateSubSerializeNode. Values are written as invariant text, and a value equal
 * to its given default is left out, while the readers return the caller's default for a missing
 * attribute, so both sides must pass the same defaults. Save(ISerializableObject) records the
 * runtime type so the parameterless Load can rebuild the object by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public interface ISerializableObject
    {
        string ObjectID { get; set; }
        void Save(DPSerializerNode serializerNode);
        void Load(DPSerializerNode serializerNode);
    }

    /// <summary>
    /// An XML document of nested nodes; objects write themselves into nodes as attributes and
    /// child nodes.
    /// </summary>
    public class DPSerializer
    {
        public const int g_CurrentVersion = 1;

        private XDocument _document;

        public DPSerializer()
        {
            _document = new XDocument(new XElement("DPSerializer"));
            RootNode = new DPSerializerNode(this, _document.Root);
        }

        public DPSerializerNode RootNode { get; private set; }

        public bool Load(Stream stream)
        {
            try
            {
                // Any exception while reading or parsing the stream gives false, and the current
                // document and RootNode stay as they were.
                return Load(XDocument.Load(stream).Root);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Load(XElement element)
        {
            if (element == null)
            {
                return false;
            }
            // The element is copied into a fresh document, so later edits do not touch the
            // caller's tree; the root keeps the loaded element's name.
            _document = new XDocument(new XElement(element));
            RootNode = new DPSerializerNode(this, _document.Root);
            return true;
        }

        public void SaveToFile(string file)
        {
            _document.Save(file);
        }

        public IEnumerable<XNamespace> Namespaces
        {
            get { return _document.Root.Attributes().Where(p => p.IsNamespaceDeclaration).Select(p => XNamespace.Get(p.Value)).ToList(); }
        }

        public void ClearNamespace()
        {
            _document.Root.Attributes().Where(p => p.IsNamespaceDeclaration).Remove();
        }

        public void AddNamespace(string ns)
        {
            if (!Namespaces.Any(p => p.NamespaceName == ns))
            {
                // Prefixes are numbered by how many declarations the root already has, so the
                // first namespace gets ns0 and the next ns1; a namespace already declared is not
                // added again.
                _document.Root.SetAttributeValue(XNamespace.Xmlns + ("ns" + Namespaces.Count()), ns);
            }
        }
    }

    public class DPSerializerNode : IDisposable
    {
        private const string ATTR_TYPE = "Type";
        private const string ATTR_OBJECTID = "ObjectID";

        public DPSerializerNode(DPSerializer serializer, XElement element)
        {
            Serializer = serializer;
            CurrentElement = element;
        }

        public DPSerializer Serializer { get; private set; }

        public XElement CurrentElement { get; private set; }

        public string NodeName
        {
            get { return CurrentElement.Name.LocalName; }
        }

        public List<DPSerializerNode> SubSerializerNodes
        {
            get { return CurrentElement.Elements().Select(p => new DPSerializerNode(Serializer, p)).ToList(); }
        }

        public DPSerializerNode CreateSubSerializeNode(string name)
        {
            // The name must be a valid XML name or XElement throws, so register Keys and type
            // names passed here must be valid too.
            XElement element = new XElement(name);
            CurrentElement.Add(element);
            return new DPSerializerNode(Serializer, element);
        }

        /// <summary>
        /// Writes the object into a new child node that records its type, so Load can rebuild it.
        /// </summary>
        public void Save(ISerializableObject obj)
        {
            using (DPSerializerNode node = CreateSubSerializeNode(obj.GetType().Name))
            {
                // Full type name plus assembly name is a form Type.GetType can resolve. The object
                // writes its own attributes into this same node, so it must not use Type or
                // ObjectID as names.
                node.SaveData_String(ATTR_TYPE, obj.GetType().FullName + ", " + obj.GetType().Assembly.GetName().Name);
                node.SaveData_String(ATTR_OBJECTID, obj.ObjectID);
                obj.Save(node);
            }
        }

        /// <summary>
        /// Rebuilds the object written by Save; null when its type is not known.
        /// </summary>
        public object Load()
        {
            Type type = Type.GetType(LoadData_String(ATTR_TYPE, string.Empty));
            if (type == null)
            {
                return null;
            }
            // The type needs a public parameterless constructor and must implement
            // ISerializableObject, or this throws; Load must be called on the child node Save
            // created, not on its parent.
            ISerializableObject obj = (ISerializableObject)Activator.CreateInstance(type);
            obj.ObjectID = LoadData_String(ATTR_OBJECTID, null);
            obj.Load(this);
            return obj;
        }

        #region Writers: a value equal to the given default is not written

        public void SaveData_String(string name, string value)
        {
            CurrentElement.SetAttributeValue(name, value);
        }

        public void SaveData_String(string name, string value, string defaultValue)
        {
            // A null attribute value removes the attribute, so a value equal to its default leaves
            // nothing behind, and a reader given the same default returns it.
            CurrentElement.SetAttributeValue(name, value == defaultValue ? null : value);
        }

        public void SaveData_Int(string name, int value)
        {
            CurrentElement.SetAttributeValue(name, value);
        }

        public void SaveData_Int(string name, int value, int defaultValue)
        {
            SaveData(name, value, defaultValue);
        }

        public void SaveData_Boolean(string name, bool value)
        {
            CurrentElement.SetAttributeValue(name, value);
        }

        public void SaveData_Boolean(string name, bool value, bool defaultValue)
        {
            SaveData(name, value, defaultValue);
        }

        /// <summary>
        /// Writes the value as invariant text; a list is written as its items joined by commas.
        /// </summary>
        public void SaveData(string name, object value, object defaultValue)
        {
            string text = ToText(value);
            // Compares text, not objects: SaveData("Width", 10, 10) gives "10" twice and removes
            // the attribute, and two lists with equal items count as equal.
            CurrentElement.SetAttributeValue(name, text == ToText(defaultValue) ? null : text);
        }

        private static string ToText(object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is IList)
            {
                // Items are joined without escaping, so item text containing a comma comes back as
                // more items; an empty list gives an empty string, which is still written.
                return string.Join(",", ((IList)value).Cast<object>().Select(ToText));
            }
            return TypeDescriptor.GetConverter(value).ConvertToInvariantString(value);
        }

        #endregion

        #region Readers: a missing value gives the given default

        public string LoadData_String(string name, string defaultValue)
        {
            XAttribute attribute = CurrentElement.Attribute(name);
            // An attribute that is present but empty returns an empty string, not the default.
            return attribute == null ? defaultValue : attribute.Value;
        }

        public int LoadData_Int(string name, int defaultValue)
        {
            return (int)LoadData(name, defaultValue, typeof(int));
        }

        public bool LoadData_Boolean(string name, bool defaultValue)
        {
            return (bool)LoadData(name, defaultValue, typeof(bool));
        }

        public object LoadData(string name, object defaultValue, Type type)
        {
            string text = LoadData_String(name, null);
            if (text == null)
            {
                return defaultValue;
            }
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
            {
                Type itemType = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                // Empty text gives an empty list instead of one empty item; for List<int>, "1,2"
                // gives 1 and 2, each converted by the item type's invariant converter.
                foreach (string item in text.Length == 0 ? new string[0] : text.Split(','))
                {
                    list.Add(TypeDescriptor.GetConverter(itemType).ConvertFromInvariantString(item));
                }
                return list;
            }
            // Arrays are not generic types, so they, like any other type, reach this single-value
            // converter, which throws on text it cannot convert.
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
