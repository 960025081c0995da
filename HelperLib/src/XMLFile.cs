/*
 * Gives null-tolerant reading and writing of XML settings. Lookups chain through FindElement, so a
 * missing element anywhere in the chain makes later reads fall back to their defaults instead of
 * failing. The typed readers build on the string reader and parse with the invariant culture where
 * a culture applies. The writers go through SetAttributeValue and SetElementValue, so writing null
 * removes the attribute or the child element.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Element and attribute helpers over LINQ to XML. Finders return null for a missing element
    /// or a null parent; readers return the given default for a missing or unreadable attribute.
    /// </summary>
    public static class XMLFile
    {
        /// <summary>
        /// Returns the named child element, adding it when missing.
        /// </summary>
        public static XElement RetrieveElement(this XContainer parent, string name)
        {
            // The parent must not be null. Only the first child with that name is used; a new
            // child is appended at the end.
            XElement element = parent.Element(name);
            if (element == null)
            {
                element = new XElement(name);
                parent.Add(element);
            }
            return element;
        }

        public static XElement FindElement(this XContainer parent, string name)
        {
            return parent == null ? null : parent.Element(name);
        }

        /// <summary>
        /// The index-th child element of that name, counted from 0.
        /// </summary>
        public static XElement FindElement(this XContainer parent, string name, int index)
        {
            // An index past the end, or below zero, gives null.
            return parent == null ? null : parent.Elements(name).ElementAtOrDefault(index);
        }

        /// <summary>
        /// The index-th child element having any of the names, counted from 0.
        /// </summary>
        public static XElement FindElement(this XContainer parent, string[] names, int index)
        {
            // Names are matched on the local name only, so elements in any namespace count, and
            // children are counted in document order.
            return parent == null ? null : parent.Elements().Where(p => names.Contains(p.Name.LocalName)).ElementAtOrDefault(index);
        }

        public static List<XElement> FindElements(this XContainer parent, string name)
        {
            // Returns a new list that is never null, so callers can loop over it without a check.
            return parent == null ? new List<XElement>() : parent.Elements(name).ToList();
        }

        public static string GetElementValue(this XElement element)
        {
            // Value joins the text of all descendants, not just the element's direct text.
            return element == null ? null : element.Value;
        }

        public static string ReadAttributeValue(this XElement element, string attribute)
        {
            return ReadAttributeValue(element, attribute, null);
        }

        public static string ReadAttributeValue(this XElement element, string attribute, string defaultValue)
        {
            XAttribute xa = element == null ? null : element.Attribute(attribute);
            return xa == null ? defaultValue : xa.Value;
        }

        /// <summary>
        /// Reads an attribute of the named child element.
        /// </summary>
        public static string ReadAttributeValue(this XElement element, string childElement, string attribute, string defaultValue)
        {
            return ReadAttributeValue(FindElement(element, childElement), attribute, defaultValue);
        }

        public static T ReadAttributeValue<T>(this XElement element, string attribute, T defaultValue)
        {
            string text = ReadAttributeValue(element, attribute, null);
            // Converts the invariant text with the type's TypeDescriptor converter; for example,
            // with T = double, "1.5" reads as 1.5 whatever the current culture. Only a missing
            // attribute gives the default.
            return text == null ? defaultValue : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
        }

        public static int? ReadAttributeValueAsInt(this XElement element, string attribute)
        {
            int value;
            // Parsing uses invariant integer style: "12" gives 12 and " -3 " gives -3, while
            // "1.5", "" or a missing attribute give null.
            return int.TryParse(ReadAttributeValue(element, attribute), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (int?)null;
        }

        public static int ReadAttributeValueAsInt(this XElement element, string attribute, int defaultValue)
        {
            return ReadAttributeValueAsInt(element, attribute) ?? defaultValue;
        }

        public static int? ReadAttributeValueAsInt(this XElement element, string childElement, string attribute)
        {
            return ReadAttributeValueAsInt(FindElement(element, childElement), attribute);
        }

        public static int ReadAttributeValueAsInt(this XElement element, string childElement, string attribute, int defaultValue)
        {
            return ReadAttributeValueAsInt(FindElement(element, childElement), attribute) ?? defaultValue;
        }

        public static double ReadAttributeValueAsDouble(this XElement element, XName attribute, double defaultValue)
        {
            XAttribute xa = element == null ? null : element.Attribute(attribute);
            double value;
            // Float style allows a sign, a decimal point and an exponent: "2.5E-3" reads as
            // 0.0025, but "2,5" fails and gives the default.
            return xa != null && double.TryParse(xa.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static bool ReadAttributeValueAsBool(this XElement element, string attribute, bool defaultValue)
        {
            bool value;
            // bool.TryParse accepts "true" or "false" in any letter case and with surrounding
            // spaces; "1" or "yes" give the default.
            return bool.TryParse(ReadAttributeValue(element, attribute), out value) ? value : defaultValue;
        }

        public static bool ReadAttributeValueAsBool(this XElement element, string childElement, string attribute, bool defaultValue)
        {
            return ReadAttributeValueAsBool(FindElement(element, childElement), attribute, defaultValue);
        }

        /// <summary>
        /// Writes the value as invariant text; a null value removes the attribute.
        /// </summary>
        public static void WriteAttributeValue(this XElement element, string attribute, object value)
        {
            // The element must not be null.
            element.SetAttributeValue(attribute, value);
        }

        /// <summary>
        /// As above, but a value equal to the default removes the attribute.
        /// </summary>
        public static void WriteAttributeValue(this XElement element, string attribute, object value, object defaultValue)
        {
            // Equals compares the boxed values, so an int 3 matches a default of 3 but not a
            // default of 3.0. With a null default, a null value also removes the attribute.
            element.SetAttributeValue(attribute, Equals(value, defaultValue) ? null : value);
        }

        public static void WriteElementValue(this XElement element, string name, object value)
        {
            // Sets the first child with that name, adding one when it is missing; a null value
            // removes that child.
            element.SetElementValue(name, value);
        }
    }
}
