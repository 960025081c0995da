/*
 * Reads variable definitions, their statistics and their timestamped measurements from an XML
 * export into VariableData objects, and separately reads part identification. GetVariables walks
 * every child of each Features element under the root, copying tolerance and capability attributes
 * onto the object and into its named statistic list. It then collects the measurement transactions
 * with their trace key/value pairs. Trace names found along the way are appended to the caller's
 * list, which ends up holding each distinct name across all variables. The result lists variables
 * with a positive VariableSetID first in ascending order, then the others in file order. Each
 * method loads the file itself, so every call reads it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    public class XMLParser
    {
        /// <summary>
        /// traceNames is used as an output. It is not cleared, so names already in it are kept and
        /// only new ones are appended.
        /// </summary>
        public static List<VariableData> GetVariables(string xmlName, List<string> traceNames)
        {
            var variableData = new List<VariableData>();

            // Only Features elements directly under the root are read, and if there are several
            // they are all processed in document order.
            IEnumerable<XElement> features =
               from c in XElement.Load(xmlName).Elements("Features")
               select c;

            foreach (var feature in features)
            {
                // Every child element of a Features element is treated as one variable, whatever
                // its element name.
                foreach (XElement variable in feature.Elements())
                {
                    var var = new VariableData();
                    // If any read in this block throws, the remaining properties keep their
                    // defaults, but the finally block still attaches the transactions and adds the
                    // variable to the result.
                    try
                    {
                            var.Dim_Feature_Variable_Name = XMLFile.ReadAttributeValue(variable, "DimensionFeatureVariableName", string.Empty);
                            // VariableSetID later decides the output order of the variables.
                            var.VariableSetID = XMLFile.ReadAttributeValueAsInt(variable, "VariableSetID");
                            var.ValueType = XMLFile.ReadAttributeValueAsInt(variable, "ValueTypeEx");
                            var.GaugeID = XMLFile.ReadAttributeValue(variable, "GaugeID", string.Empty);
                            var.Nominal = XMLFile.ReadAttributeValueAsDouble(variable, "Nominal", 0);
                            // Each value is stored twice: on its property, and under a display
                            // label through AddStatisticValue. The labels differ from the XML
                            // attribute names; for example, attribute "PpPercent" is listed as
                            // "PP%".
                            var.AddStatisticValue("Nominal", var.Nominal);
                            var.LSL = XMLFile.ReadAttributeValueAsDouble(variable, "LSL", 0);
                            var.AddStatisticValue("LSL", var.LSL);
                            var.OriginalLSL = XMLFile.ReadAttributeValueAsDouble(variable, "OriginalLSL", 0);
                            var.AddStatisticValue("Original LSL", var.OriginalLSL);
                            var.USL = XMLFile.ReadAttributeValueAsDouble(variable, "USL", 0);
                            var.AddStatisticValue("USL", var.USL);
                            var.OriginalUSL = XMLFile.ReadAttributeValueAsDouble(variable, "OriginalUSL", 0);
                            var.AddStatisticValue("Original USL", var.OriginalUSL);
                            var.LowerTolerance = XMLFile.ReadAttributeValueAsDouble(variable, "LowerTolerance", 0);
                            var.AddStatisticValue("Lower Tol", var.LowerTolerance);
                            var.OriginalLowerTolerance = XMLFile.ReadAttributeValueAsDouble(variable, "OriginalLowerTolerance", 0);
                            var.AddStatisticValue("Original Lower Tol", var.OriginalLowerTolerance);
                            var.UpperTolerance = XMLFile.ReadAttributeValueAsDouble(variable, "UpperTolerance", 0);
                            var.AddStatisticValue("Upper Tol", var.UpperTolerance);
                            var.OriginalUpperTolerance = XMLFile.ReadAttributeValueAsDouble(variable, "OriginalUpperTolerance", 0);
                            var.AddStatisticValue("Original Upper Tol", var.OriginalUpperTolerance);
                            // Description is read directly rather than through XMLFile. A variable
                            // without this attribute gets a NullReferenceException from .Value,
                            // which skips every property after this line.
                            var.Description = variable.Attribute("Description").Value;
                            var.Pr = XMLFile.ReadAttributeValueAsDouble(variable, "Pr", 0);
                            var.AddStatisticValue("Pr", var.Pr);
                            var.Pp = XMLFile.ReadAttributeValueAsDouble(variable, "Pp", 0);
                            var.AddStatisticValue("Pp", var.Pp);
                            var.PpPercent = XMLFile.ReadAttributeValueAsDouble(variable, "PpPercent", 0);
                            var.AddStatisticValue("PP%", var.PpPercent);
                            var.Ppk = XMLFile.ReadAttributeValueAsDouble(variable, "Ppk", 0);
                            var.AddStatisticValue("Ppk", var.Ppk);
                            var.Cp = XMLFile.ReadAttributeValueAsDouble(variable, "Cp", 0);
                            var.AddStatisticValue("Cp", var.Cp);
                            var.Cpk = XMLFile.ReadAttributeValueAsDouble(variable, "Cpk", 0);
                            var.AddStatisticValue("Cpk", var.Cpk);
                            var.PcPercent = XMLFile.ReadAttributeValueAsDouble(variable, "PcPercent", 0);
                            var.AddStatisticValue("PC%", var.PcPercent);
                            var.Cr = XMLFile.ReadAttributeValueAsDouble(variable, "Cr", 0);
                            var.AddStatisticValue("Cr", var.Cr);
                            var.MeanDev = XMLFile.ReadAttributeValueAsDouble(variable, "MeanDev", 0);
                            var.AddStatisticValue("Mean Deviation", var.MeanDev);
                            var.Mean = XMLFile.ReadAttributeValueAsDouble(variable, "Mean", 0);
                            var.AddStatisticValue("Mean", var.Mean);
                            var.SigmaEst = XMLFile.ReadAttributeValueAsDouble(variable, "SigmaEst", 0);
                            var.AddStatisticValue("Est Sigma", var.SigmaEst);
                            var.Sigma = XMLFile.ReadAttributeValueAsDouble(variable, "Sigma", 0);
                            var.AddStatisticValue("Sigma", var.Sigma);
                            var.Sigma3 = XMLFile.ReadAttributeValueAsDouble(variable, "Sigma3", 0);
                            var.AddStatisticValue("3 Sigma", var.Sigma3);
                            var.Sigma6 = XMLFile.ReadAttributeValueAsDouble(variable, "Sigma6", 0);
                            var.AddStatisticValue("6 Sigma", var.Sigma6);
                            var.UCL = XMLFile.ReadAttributeValueAsDouble(variable, "UCL", 0);
                            var.AddStatisticValue("UCL", var.UCL);
                            var.LCL = XMLFile.ReadAttributeValueAsDouble(variable, "LCL", 0);
                            var.AddStatisticValue("LCL", var.LCL);
                            var.ActualLow = XMLFile.ReadAttributeValueAsDouble(variable, "ActualLow", 0);
                            var.AddStatisticValue("Actual Low", var.ActualLow);
                            var.ActualHigh = XMLFile.ReadAttributeValueAsDouble(variable, "ActualHigh", 0);
                            var.AddStatisticValue("Actual High", var.ActualHigh);
                            var.EstLow = XMLFile.ReadAttributeValueAsDouble(variable, "EstLow", 0);
                            var.AddStatisticValue("Est Low", var.EstLow);
                            var.EstHigh = XMLFile.ReadAttributeValueAsDouble(variable, "EstHigh", 0);
                            var.AddStatisticValue("Est High", var.EstHigh);
                            var.OutPercent = XMLFile.ReadAttributeValueAsDouble(variable, "OutPercent", 0);
                            var.AddStatisticValue("% Out Spec", var.OutPercent);
                            var.EstOutSpec = XMLFile.ReadAttributeValueAsDouble(variable, "EstOutSpec", 0);
                            var.AddStatisticValue("% Est Out Spec", var.EstOutSpec);
                            var.Samples = XMLFile.ReadAttributeValueAsDouble(variable, "Samples", 0);
                            var.AddStatisticValue("Samples", var.Samples);
                            var.Quart25 = XMLFile.ReadAttributeValueAsDouble(variable, "Quart25", 0);
                            var.AddStatisticValue("25th Quartile", var.Quart25);
                            var.Median = XMLFile.ReadAttributeValueAsDouble(variable, "Median", 0);
                            var.AddStatisticValue("Median", var.Median);
                            var.Quart75 = XMLFile.ReadAttributeValueAsDouble(variable, "Quart75", 0);
                            var.AddStatisticValue("75th Quartile", var.Quart75);
                            var.Range = XMLFile.ReadAttributeValueAsDouble(variable, "Range", 0);
                            var.AddStatisticValue("Range", var.Range);
                            var.Skewness = XMLFile.ReadAttributeValueAsDouble(variable, "Skewness", 0);
                            var.AddStatisticValue("Skewness", var.Skewness);
                            var.Kurtosis = XMLFile.ReadAttributeValueAsDouble(variable, "Kurtosis", 0);
                            var.AddStatisticValue("Kurtosis", var.Kurtosis);
                            var.HighDev = XMLFile.ReadAttributeValueAsDouble(variable, "HighDev", 0);
                            var.AddStatisticValue("High Deviation", var.HighDev);
                            var.LowDev = XMLFile.ReadAttributeValueAsDouble(variable, "LowDev", 0);
                            var.AddStatisticValue("Low Deviation", var.LowDev);
                            var.Cg = XMLFile.ReadAttributeValueAsDouble(variable, "Cg", 0);
                            var.AddStatisticValue("Cg", var.Cg);
                            var.Cgk = XMLFile.ReadAttributeValueAsDouble(variable, "Cgk", 0);
                            var.AddStatisticValue("Cgk", var.Cgk);
                            // The three flags are entered into the statistic list as 1 for true
                            // and 0 for false.
                            var.PpkCapable = XMLFile.ReadAttributeValueAsBool(variable, "PpkCapable", false);
                            var.AddStatisticValue("Ppk Capable", var.PpkCapable ? 1 : 0);
                            var.CpkCapable = XMLFile.ReadAttributeValueAsBool(variable, "CpkCapable", false);
                            var.AddStatisticValue("Cpk Capable", var.CpkCapable ? 1 : 0);
                            var.InControl = XMLFile.ReadAttributeValueAsBool(variable, "InControl", false);
                            var.AddStatisticValue("In Control", var.InControl ? 1 : 0);
                            // PartName is also read directly, so a missing attribute throws here
                            // and leaves the control limits below at their defaults.
                            var.PartName = variable.Attribute("PartName").Value.ToString();

                            // These chart limits pass NaN instead of 0 as the default value.
                            var.IXUCL = XMLFile.ReadAttributeValueAsDouble(variable, "IXUCL", Double.NaN);
                            var.AddStatisticValue("XUCL", var.IXUCL);
                            var.IXCL = XMLFile.ReadAttributeValueAsDouble(variable, "IXCL", Double.NaN);
                            var.AddStatisticValue("XCL", var.IXCL);
                            var.IXLCL = XMLFile.ReadAttributeValueAsDouble(variable, "IXLCL", Double.NaN);
                            var.AddStatisticValue("XLCL", var.IXLCL);
                            var.IRUCL = XMLFile.ReadAttributeValueAsDouble(variable, "IRUCL", Double.NaN);
                            var.AddStatisticValue("RUCL", var.IRUCL);
                            var.IRCL = XMLFile.ReadAttributeValueAsDouble(variable, "IRCL", Double.NaN);
                            var.AddStatisticValue("RCL", var.IRCL);
                            var.IRLCL = XMLFile.ReadAttributeValueAsDouble(variable, "IRLCL", Double.NaN);
                            var.AddStatisticValue("RLCL", var.IRLCL);
                            // The S-prefixed limits are stored only on the variable and are not
                            // added to the statistic list.
                            var.SXUCL = XMLFile.ReadAttributeValueAsDouble(variable, "SXUCL", Double.NaN);
                            var.SXCL = XMLFile.ReadAttributeValueAsDouble(variable, "SXCL", Double.NaN);
                            var.SXLCL = XMLFile.ReadAttributeValueAsDouble(variable, "SXLCL", Double.NaN);
                            var.SRUCL = XMLFile.ReadAttributeValueAsDouble(variable, "SRUCL", Double.NaN);
                            var.SRCL = XMLFile.ReadAttributeValueAsDouble(variable, "SRCL", Double.NaN);
                            var.SRLCL = XMLFile.ReadAttributeValueAsDouble(variable, "SRLCL", Double.NaN);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // The transaction list is built in finally, so a variable whose attribute
                        // reads failed still carries its measurements.
                        var transList = new List<TransData>();  
                        // The expected nesting is variable, then run elements, then one element
                        // per transaction; element names are not checked.
                        foreach (var transRun in variable.Elements())
                        {
                            foreach (var trans in transRun.Elements())
                            {
                                // Transaction attributes are read by position, not by name: first
                                // the date, then the value, name, display value and gauge operator
                                // name. Fields whose position is absent keep their defaults.
                                var attrs = trans.Attributes().ToList();
                                var tran = new TransData();
                                // DateTime.Parse uses the current culture. A missing or
                                // unparseable first attribute throws out of GetVariables, because
                                // this code runs outside the try.
                                tran.MeasDate = DateTime.Parse(attrs[0].Value);
                                if (attrs.Count >= 2)
                                {
                                    // The value is looked up by the second attribute's own name,
                                    // with NaN as the default.
                                    tran.DataValue = XMLFile.ReadAttributeValueAsDouble(trans, attrs[1].Name, Double.NaN);
                                }
                                if (attrs.Count >= 3)
                                {
                                    tran.TransDataName = attrs[2].Value;
                                }
                                if (attrs.Count >= 4)
                                {
                                    tran.DisplayValue = attrs[3].Value;
                                }
                                if (attrs.Count >= 5)
                                {
                                    tran.GaugeOperatorName = attrs[4].Value;
                                }                              
                                // Traces sit two levels below a transaction. Each trace
                                // contributes its first attribute as the key and its second as the
                                // value.
                                foreach (var traces in trans.Elements())
                                {
                                    foreach (var trace in traces.Elements())
                                    {
                                        var traceAttrs = trace.Attributes().ToList();

                                        // A repeated trace key on the same transaction is ignored,
                                        // so the first value wins. A trace with fewer than two
                                        // attributes throws an out-of-range exception.
                                        if (!tran.TraceData.ContainsKey(traceAttrs[0].Value))
                                        {
                                            tran.TraceData.Add(traceAttrs[0].Value, traceAttrs[1].Value);
                                            // traceNames gets each key once across all variables,
                                            // in the order first seen.
                                            if (!traceNames.Contains(traceAttrs[0].Value))
                                            {
                                                traceNames.Add(traceAttrs[0].Value);
                                            }
                                        }
                                    }
                                }
                                transList.Add(tran);
                            }
                        }
                        // The variable is added even when its attribute reads failed, so a
                        // completed call yields one entry per child of every Features element.
                        var.TransDataList = transList;
                        variableData.Add(var);
                    }
                }
            }
            // Variables with a positive VariableSetID come first, sorted ascending. OrderBy is
            // stable, so equal IDs keep file order; for example, IDs 3, 0, 1, 3 come out as 1, 3,
            // 3, 0.
            var variableOrderedData = variableData.Where(p => p.VariableSetID > 0 && p.VariableSetID != null)
                .OrderBy(var => var.VariableSetID).ToList();
            // The remaining variables, with IDs of zero or below, are appended in their original
            // order.
            variableOrderedData.AddRange(variableData.Where(p => p.VariableSetID <= 0 || p.VariableSetID == null).ToList());
            return variableOrderedData;
        }

        public static void GetPartInfo(string xmlName, out string partName, out string partRevision, out string serialNumber)
        {
            IEnumerable<XElement> partInfo =
                from c in XElement.Load(xmlName).Elements("PartInfo")
                select c;
            // Each out value is the text of the single element with that name under the root's
            // PartInfo elements. SingleOrDefault throws if there are two or more such elements,
            // and a missing element yields null, whose .Value throws a NullReferenceException.
            partName = partInfo.Elements("PartName").SingleOrDefault().Value;
            partRevision = partInfo.Elements("PartRevision").SingleOrDefault().Value;
            serialNumber = partInfo.Elements("SerialNumber").SingleOrDefault().Value;
        }
    }
}
