/*
 * Writes a part's variables and transactions as an XML document with an IDEF root element of type
 * MDI. The root holds a header that lists each variable as a characteristic, then one RowData
 * element per transaction with its measurements. The short Export overload takes the part's own
 * Variables and Transactions as lists and passes them to the full overload. Characteristics and
 * measurements are linked by the variable's 1-based position in the variable list. Exceptions go
 * to ExceptionHandler.ThrowException and the method returns false; otherwise the file is saved and
 * true is returned.
 */
namespace DBHandler
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;

    using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

    public class ExportToIdefMdi
    {
        public bool Export(Part pt, DateTime dt, string fileName)
        {
            var vbList = pt.Variables.ToList();
            var tsList = pt.Transactions.ToList();

            return this.Export(pt, vbList, tsList, dt, fileName);
        }

        public bool Export(Part pt, List<Variable> vbList, List<Transaction> tsList, DateTime dt, string fileName)
        {
            try
            {
                // Create a document if necessay
                var doc = System.IO.File.Exists(fileName) ? System.Xml.Linq.XDocument.Load(fileName) : new System.Xml.Linq.XDocument();

                // Reset the root element content
                var ele = doc.RetrieveElement("IDEF");
                // RemoveAll clears the IDEF element's attributes and children, so exporting again
                // to the same file replaces the earlier export instead of appending to it.
                ele.RemoveAll();
                ele.WriteAttributeValue("Version", 1d);
                ele.WriteAttributeValue("Type", "MDI");
                // The time is converted to UTC and formatted with the invariant culture and a
                // literal Z, so the text has the fixed form yyyy-MM-ddTHH:mm:ssZ whatever the
                // current culture is.
                ele.WriteElementValue("DateTime", dt.ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'", DateTimeFormatInfo.InvariantInfo));

                // Write the header
                var header = ele.RetrieveElement("Header");
                // Size is the transaction count, which matches the number of RowData elements
                // written below.
                header.WriteElementValue("Size", tsList.Count);
                
                // .. Write part name
                var parts = header.RetrieveElement("Part");
                // Only the first category of the part is used; a part with no category gets the
                // literal group "Null Category".
                var cat = pt.Category_Parts.Select(p => p.Category).FirstOrDefault();
                parts.WriteElementValue("Group", cat != null ? cat.Name : "Null Category");
                parts.WriteElementValue("Item", pt.Part_Name);

                // .. Write process
                var process = header.RetrieveElement("Process");
                var pn = pt.Part_Trace_Names
                    .Where(p => string.Equals(p.Trace_Name, "Process"))
                    .FirstOrDefault();
                // The process is the first trace value under the "Process" trace name whose
                // transaction is among those exported; with no trace name, no match or no trace
                // value, the item is "Default".
                var vp = pn != null ? pn.Transaction_Trace_Datas.Where(p => tsList.Contains(p.Transaction)).FirstOrDefault() : null;
                var value = vp != null && vp.Trace_Value != null ? vp.Trace_Value.Trace_Value1 : "Default";
                process.WriteElementValue("Group", "Default");
                process.WriteElementValue("Item", value);

                // .. Write characteristics
                var chars = header.RetrieveElement("Characteristics");
                for (int i = 0; i < vbList.Count(); i++)
                {
                    var vb = vbList[i];

                    var ch = new System.Xml.Linq.XElement("Characteristic");
                    chars.Add(ch);
                    // Index is 1-based, so the first variable gets 1. The measurement loop uses j
                    // + 1 over the same list, so both loops must walk vbList in the same order.
                    ch.WriteAttributeValue("Index", i + 1);
                    ch.WriteElementValue("TestGroup", vb.Feature_Name);
                    ch.WriteElementValue("Test", vb.Variable_Name);
                    ch.WriteElementValue("TestType", "variable");
                }

                // Write rows
                foreach (var ts in tsList)
                {
                    var row = new System.Xml.Linq.XElement("RowData");
                    ele.Add(row);

                    // The SerialNumber element is filled with the transaction date.
                    row.WriteElementValue("SerialNumber", ts.Transaction_Date);

                    var meas = row.RetrieveElement("Measurements");
                    for (int j = 0; j < vbList.Count(); j++)
                    {
                        var vb = vbList[j];

                        // Data is matched to the variable by SID, and only the first match counts.
                        // A variable with no data, or with data that has no Data_Value, gets no
                        // Measurement, so a row can hold fewer measurements than there are
                        // characteristics.
                        var datas = ts.Transaction_Datas.FirstOrDefault(p => p.Variable != null && p.Variable.SID == vb.SID);
                        if (datas != null)
                        {
                            // Write value
                            if (datas.Data_Value.HasValue)
                            {
                                var m = new System.Xml.Linq.XElement("Measurement");
                                meas.Add(m);
                                m.WriteAttributeValue("CharacteristicIndex", j + 1);
                                m.WriteElementValue("Value", datas.Data_Value.Value);
                            }
                        }
                    }
                }

                // Write to file
                doc.Save(fileName);
            }
            catch (Exception e)
            {
                // False is returned only if ThrowException returns instead of throwing.
                ExceptionHandler.ThrowException(e);
                return false;
            }

            return true;
        }
    }
}
