/*
 * Imports an HTML tube inspection report into the part database through LINQ to SQL entities.
 * LoadFrom reads the file, strips short hex character references, rewrites the markup into XML
 * with ConvertHtmlToXml and parses it into _XMLDoc, which Import then walks. The report time comes
 * from a table in body, and each direct p child of body is handled as one section by five steps in
 * fixed order: part, transaction, point features with their XYZ deviations, then LRA and ALRA
 * dimensions. The steps pass state through the _part, _transaction and _prefixFeatureName fields,
 * and the first step that returns false ends the whole import.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Xml.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
namespace DBHandler
{
    /// <summary>
    /// Tables are found by their index within a section rather than by caption, so the table order
    /// is part of the input format: 0 points, 1 and 2 LRA and ALRA nominals, 5 point deviations, 6
    /// tolerances, 7 and 8 LRA and ALRA deviations.
    /// </summary>
    public class ImportDataFromDravatiaMeasurementReport : ImportDataBasic
    {
        #region Import

        /// <summary>
        /// Only LoadFrom sets this field and Import reads it, so LoadFrom must run first; a load
        /// whose parse fails leaves the previous value in place.
        /// </summary>
        private XDocument _XMLDoc = null;
        /// <summary>
        /// Part of the section being imported, set by ImportPart and used by every later step of
        /// that section.
        /// </summary>
        private Part _part = null;
        /// <summary>
        /// Transaction created by ImportTransaction for the current section; every measured value
        /// of the section is attached to it.
        /// </summary>
        private Transaction _transaction = null;
        /// <summary>
        /// Report time shared by every section of one import; ImportTransaction rejects a part that
        /// already has a transaction with exactly this time.
        /// </summary>
        private DateTime _transactionTime = DateTime.Now;
        /// <summary>
        /// Header text of the point table, set by ImportFeatures; feature names are this prefix
        /// plus a row number, and ImportDimensions rebuilds the same names to link dimensions to
        /// features.
        /// </summary>
        private string _prefixFeatureName = null;
        /// <summary>
        /// Registers the importer under its key and title and limits file selection to .html files.
        /// </summary>
        public ImportDataFromDravatiaMeasurementReport() : base(0)
        {
            this.KeyName = "TubeInspectionReport";
            Title = "Tube Inspection Report";

            FileFilter = "Tube Inspection Report(*.html)|*.html";
        }
        /// <summary>
        /// Rewrites markup into XML with regular expressions rather than a parser. Each element
        /// with a matching closing tag is emitted with its content converted recursively, and text
        /// without tags comes back unchanged, which ends the recursion. Only matched elements are
        /// emitted, so text lying beside them at the same level is not copied. For example
        /// "&lt;td&gt;5&lt;/td&gt;" becomes "&lt;td &gt;", "5" and "&lt;/td&gt;" on three lines.
        /// </summary>
        public static String ConvertHtmlToXml(String html)
        {
            // Group 1 is the tag name, group 4 the quote that opened an attribute value, and group
            // 5 the content, matched lazily up to the first closing tag with the same name.
            Match m = Regex.Match(html, "<(\\w+)\\s*(\\w+(=('|\").*?\\4)?\\s*)*>([\\d\\D]*?)</\\1>", RegexOptions.IgnoreCase);
            if (m.Success == false)
            {
                // With no closed element found, an opening tag alone, such as one for a line break
                // or meta element, is turned into a self-closing element, which XML requires for
                // tags without a closing partner.
                m = Regex.Match(html, "<(\\w+)\\s*(.+(=('|\").*?\\4)?\\s*)*>", RegexOptions.IgnoreCase);
                if (m.Success == false)
                {
                    return html;
                }
                // Group 2 is a repeated group, so its Value holds only its last capture.
                return String.Format("<{0} {1}/>", m.Groups[1].Value, m.Groups[2].Value);
            }
            String result = "";
            while (m.Success == true)
            {
                if (m.Groups.Count == 6)
                {
                    // Content is converted before the parent is written, so children are already
                    // in XML form when they are embedded.
                    String rl = ConvertHtmlToXml(m.Groups[5].Captures[0].Value);
                    // An element whose converted content is empty is kept as a self-closed element.
                    if (String.IsNullOrEmpty(rl) == false)
                    {
                        result += String.Format("<{0} {1}>\r\n{2}\r\n</{0}>\r\n", m.Groups[1].Value, m.Groups[2].Value, rl);
                    }
                    else
                    {
                        result += String.Format("<{0} {1}/>\r\n", m.Groups[1].Value, m.Groups[2].Value);
                    }
                }
                else
                {
                    result += m.Value;
                }
                m = m.NextMatch();
            }
            return result;
        }
        /// <summary>
        /// Matches on the extension alone, ignoring case: "report.HTML" is accepted while ".htm" is
        /// not, and the content is never inspected.
        /// </summary>
        public override bool IsThisKindofFile(string szFile)
        {
            String fileExt = Path.GetExtension(szFile);
            if (String.Compare(fileExt, ".html", true) != 0)
            {
                return false;
            }
            return true;
        }
        public override void LoadFrom(object szFile)
        {
            try
            {
                // Uses the encoding chosen in FileEncodingInfo when one is set, otherwise the
                // default of ReadAllText.
                string html = (this.FileEncodingInfo.EncodingInfo != null) ? System.IO.File.ReadAllText(szFile.ToString(), this.FileEncodingInfo.EncodingInfo.GetEncoding()) : System.IO.File.ReadAllText(szFile.ToString());
                if (String.IsNullOrEmpty(html) == false)
                {
                    // Removes each hex character reference with exactly two characters between
                    // "&#x" and ";", such as "&#xA0;"; longer ones such as "&#x2019;" remain.
                    html = Regex.Replace(html, "&#x..;", "");
                    html = ConvertHtmlToXml(html);
                }
                // Also runs for empty text, where Parse throws and the catch below reports the
                // failure.
                this._XMLDoc = XDocument.Parse(html);

                ImpEventArgs iea = new ImpEventArgs()
                {
                    Description = "Load file...",
                    Max = 1,
                    Current = 0,
                };
                this.FireEndImportingEvent(iea, false);
            }
            catch (System.Exception ex)
            {
                // The Error event below is raised only if ThrowException returns instead of
                // throwing.
                ExceptionHandler.ThrowException(ex);
                ImpEventArgs iea = new ImpEventArgs()
                {
                    Description = "Load file...",
                    Max = 1,
                    Current = 0,
                    State = ImpEventStates.Error
                };
                this.FireEndImportingEvent(iea, false);
            }
        }
        /// <summary>
        /// Order matters: ImportPart sets _part, ImportTransaction needs it and sets _transaction,
        /// and ImportFeatures sets the name prefix and creates the features that the two dimension
        /// steps link to. A false from any step returns at once, so later sections are skipped and
        /// no log entry is written.
        /// </summary>
        public override void Import()
        {
            base.Import();

            this._part = null;
            XElement xeBody = XMLFile.FindElement(_XMLDoc.Root, "body");
            // A document without a body element ends the import quietly, with no event and no log
            // entry.
            if (xeBody == null)
            {
                return;
            }

            this._transactionTime = DateTime.Now;
            // Read from cell index 1 of row index 1 of body's table; DateTime.TryParse uses the
            // current culture, so the same text can parse differently on machines with other
            // settings.
            XElement xeTransactionTime = XMLFile.FindElement(XMLFile.FindElement(XMLFile.FindElement(xeBody, "table"), "tr", 1), "td", 1);
            if (xeTransactionTime != null)
            {
                // The field is only overwritten when the cell parses, keeping the DateTime.Now
                // assigned above otherwise.
                DateTime parsedTime;
                if (DateTime.TryParse(xeTransactionTime.Value, out parsedTime))
                {
                    this._transactionTime = parsedTime;
                }
            }
            foreach (XElement self in xeBody.Elements("p"))
            {
                if (this.ImportPart(self) == false)
                {
                    return;
                }
                if (this.ImportTransaction(self) == false)
                {
                    return;
                }
                if (this.ImportFeatures(self) == false)
                {
                    return;
                }
                if (this.ImportLRADimensions(self) == false)
                {
                    return;
                }
                if (this.ImportALRADimensions(self) == false)
                {
                    return;
                }
            }
            // Reached only when every section finished all five steps.
            this.DB.AddLog(string.Format("Import Data : {0}", this.Title));
        }
        /// <summary>
        /// Finds the part named by the section's first h3 heading, ignoring parts marked deleted,
        /// or creates one with only that name; a missing or empty heading returns false and so ends
        /// the whole import.
        /// </summary>
        private bool ImportPart(XElement node)
        {
            XElement xeHeader3 = XMLFile.FindElement(node, "h3", 0);
            if (xeHeader3 == null)
            {
                return false;
            }
            string partName = XMLFile.GetElementValue(xeHeader3);
            if (String.IsNullOrEmpty(partName) == true)
            {
                return false;
            }

            ImpEventArgs iea = new ImpEventArgs()
            {
                Description = string.Format("Import Part ({0})", partName),
                Max = 2,
                Current = 0,
            };
            this.FireBeginImportingEvent(iea);
            try
            {
                base.Invoke(new Action(() =>
                {
                    this._part = this.DB.Parts.Where(p => p.Part_Deleted == false && string.Equals(p.Part_Name, partName) == true).FirstOrDefault();
                }));
                if (this._part == null)
                {
                    base.Invoke(new Action(() =>
                    {
                        this._part = new Part();
                    }));
                    this._part.Part_Name = partName;
                    this.DB.Parts.InsertOnSubmit(this._part);
                }
                iea.Current++;
                this.FireImportingEvent(iea);

                this.DB.SubmitChanges();
                this.FireEndImportingEvent(iea, false);
                // The step counts as done only when the state is Finished after the end event; the
                // catch returns false without raising an end event.
                return iea.State == ImpEventStates.Finished;
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                iea.State = ImpEventStates.Error;
                return false;
            }
        }
        /// <summary>
        /// Creates one transaction for the part and report time and saves it at once, so later
        /// steps can attach data to it. An existing transaction with the same date on the part
        /// raises an exception that the catch turns into false, so importing the same report twice
        /// stops at this step.
        /// </summary>
        private bool ImportTransaction(XElement node)
        {
            ImpEventArgs iea = new ImpEventArgs()
            {
                Description = "Import Transaction",
                Max = 2,
                Current = 0,
            };
            this.FireBeginImportingEvent(iea);
            try
            {
                this._transaction = this._part.Transactions.FirstOrDefault(p => p.Transaction_Date == this._transactionTime);
                if (this._transaction != null)
                {
                    throw new Exception(string.Format("This Transaction({0}) exist.", this._transactionTime));
                }
                this._transaction = new Transaction();
                this._transaction.Transaction_Date = this._transactionTime;
                this._transaction.Part = this._part;
                DB.Transactions.InsertOnSubmit(this._transaction);
                DB.SubmitChanges();
                // Added to the base class list of transactions created by this import.
                base.TransactionImported.Add(this._transaction);

                iea.Current++;
                this.FireImportingEvent(iea);

                this.DB.SubmitChanges();
                this.FireEndImportingEvent(iea, false);
                return iea.State == ImpEventStates.Finished;
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                iea.State = ImpEventStates.Error;
                return false;
            }
        }
        /// <summary>
        /// Reads nominal points from table 0, per-point deviations from table 5 and one tolerance
        /// pair from table 6, then stores a feature with its point and X, Y and Z dimensions for
        /// each row. Rows of tables 0 and 5 are paired by index and row 0 of each is skipped as a
        /// header; a deviation table with fewer rows throws inside the try, and the catch returns
        /// false.
        /// </summary>
        private bool ImportFeatures(XElement node)
        {
            List<XElement> xesRows = XMLFile.FindElements(XMLFile.FindElement(node, "table", 0), "tr");
            if (xesRows == null || xesRows.Count == 0)
            {
                return false;
            }
            List<XElement> xesWorkRows = XMLFile.FindElements(XMLFile.FindElement(node, "table", 5), "tr");
            if (xesWorkRows == null || xesWorkRows.Count == 0)
            {
                return false;
            }
            XElement xeThresholdRows = XMLFile.FindElement(node, "table", 6);
            if (xeThresholdRows == null)
            {
                return false;
            }
            // Both tolerances come from row 1 of table 6, cell 0 upper and cell 1 lower, and are
            // shared by every point and axis. Invariant culture needs a dot as decimal mark:
            // "0.05" parses, while "0,05" throws here, before the try, so the exception leaves
            // this method.
            double upperTol = Double.Parse(XMLFile.GetElementValue(XMLFile.FindElement(XMLFile.FindElement(xeThresholdRows, "tr", 1), "td", 0)), CultureInfo.InvariantCulture);
            double lowerTol = Double.Parse(XMLFile.GetElementValue(XMLFile.FindElement(XMLFile.FindElement(xeThresholdRows, "tr", 1), "td", 1)), CultureInfo.InvariantCulture);
            // The first header cell of the header row gives the name prefix; with prefix "P", row
            // 3 becomes feature "P3".
            this._prefixFeatureName = XMLFile.GetElementValue(XMLFile.FindElement(xesRows.FirstOrDefault(), "th", 0));
            // Max counts the header row too, while Current advances once per data row only.
            ImpEventArgs iea = new ImpEventArgs()
            {
                Description = "Import Features",
                Max = xesRows.Count,
                Current = 0,
            };
            this.FireBeginImportingEvent(iea);
            try
            {
                for (int i = 1; i < xesRows.Count; i++)
                {
                    XElement pointRow = xesRows[i];
                    string featureName = string.Format("{0}{1}", this._prefixFeatureName, i);
                    Point3D xyz = new Point3D();
                    // Cells are counted across th and td together; index 0 is skipped and indexes
                    // 1 to 3 are read as X, Y and Z.
                    xyz.X = Double.Parse(XMLFile.GetElementValue(XMLFile.FindElement(pointRow, new string[] { "th", "td" }, 1)), CultureInfo.InvariantCulture);
                    xyz.Y = Double.Parse(XMLFile.GetElementValue(XMLFile.FindElement(pointRow, new string[] { "th", "td" }, 2)), CultureInfo.InvariantCulture);
                    xyz.Z = Double.Parse(XMLFile.GetElementValue(XMLFile.FindElement(pointRow, new string[] { "th", "td" }, 3)), CultureInfo.InvariantCulture);

                    // Features are reused by name, so a later import of the same part updates them
                    // instead of adding new ones.
                    Part_Feature part_Feature = this._part.Part_Features.FirstOrDefault(p => p.Feature_Name == featureName);
                    if (part_Feature == null)
                    {
                        part_Feature = new Part_Feature();
                        part_Feature.Part = this._part;
                        part_Feature.Feature_Name = featureName;
                        DB.Part_Features.InsertOnSubmit(part_Feature);
                    }
                    Part_Feature_Ext part_Feature_Ext = part_Feature.Part_Feature_Ext;
                    if (part_Feature_Ext == null)
                    {
                        part_Feature_Ext = new Part_Feature_Ext();
                        part_Feature.Part_Feature_Ext = part_Feature_Ext;
                        this.DB.Part_Feature_Exts.InsertOnSubmit(part_Feature_Ext);
                    }
                    // A point is set only when the feature has none, so a feature keeps the point
                    // from its first import even if a later report lists other coordinates;
                    // GetPoint3D is asked first for a stored point to reuse, and the parsed one is
                    // inserted only when it returns null.
                    if (part_Feature_Ext.Point3D == null && xyz != null)
                    {
                        part_Feature_Ext.Point3D = DB.GetPoint3D(xyz);
                        if (part_Feature_Ext.Point3D == null)
                        {
                            DB.Point3Ds.InsertOnSubmit(xyz);
                            part_Feature_Ext.Point3D = xyz;
                        }
                    }

                    // Row i of table 5 holds the deviation for row i of table 0.
                    XElement xesWorkRow = xesWorkRows[i];
                    Point3D xyzError = new Point3D();
                    xyzError.X = Double.Parse(XMLFile.GetElementValue(XMLFile.FindElement(xesWorkRow, new string[] { "th", "td" }, 1)), CultureInfo.InvariantCulture);
                    xyzError.Y = Double.Parse(XMLFile.GetElementValue(XMLFile.FindElement(xesWorkRow, new string[] { "th", "td" }, 2)), CultureInfo.InvariantCulture);
                    xyzError.Z = Double.Parse(XMLFile.GetElementValue(XMLFile.FindElement(xesWorkRow, new string[] { "th", "td" }, 3)), CultureInfo.InvariantCulture);
                    this.AddFeatureXYZDimensions(part_Feature, upperTol, lowerTol, xyzError);

                    iea.Current++;
                    this.FireImportingEvent(iea);
                    // Any state other than Running, as a cancel set by an event handler, stops the
                    // loop; the rows done so far are still submitted below.
                    if (iea.State != ImpEventStates.Running)
                    {
                        break;
                    }
                }
                this.DB.SubmitChanges();
                this.FireEndImportingEvent(iea, false);
                return iea.State == ImpEventStates.Finished;
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                iea.State = ImpEventStates.Error;
                return false;
            }
        }
        /// <summary>
        /// Creates or reuses a dimension that has the feature's own name and is linked to it, then
        /// adds X, Y and Z variables. Nominals come from the feature's stored point, which can
        /// differ from this report when an earlier import set it; each measured value is nominal
        /// plus deviation, so X 10.0 with deviation -0.02 gives 9.98.
        /// </summary>
        private void AddFeatureXYZDimensions(Part_Feature feature, double? upperTol, double? lowerTol, Point3D xyzError)
        {
            Part_Dim_Feat part_Dimension = this._part.Part_Dim_Feats.FirstOrDefault(p => p.Dimension_Name == feature.Feature_Name);
            if (part_Dimension == null)
            {
                part_Dimension = new Part_Dim_Feat();
                part_Dimension.Part = this._part;
                part_Dimension.Dimension_Name = feature.Feature_Name;
                part_Dimension.Feature_Name = feature.Feature_Name;
                this.DB.Part_Dim_Feats.InsertOnSubmit(part_Dimension);
            }
            Part_Dim_Feat_Ext part_Dim_Feat_Ext = part_Dimension.Part_Dim_Feat_Ext;
            if (part_Dim_Feat_Ext == null)
            {
                part_Dim_Feat_Ext = new Part_Dim_Feat_Ext();
                part_Dimension.Part_Dim_Feat_Ext = part_Dim_Feat_Ext;
                this.DB.Part_Dim_Feat_Exts.InsertOnSubmit(part_Dim_Feat_Ext);
            }
            part_Dim_Feat_Ext.Part_Feature = feature;
            Point3D xyz = feature.Part_Feature_Ext.Point3D;

            this.AddAxis(part_Dimension, "X", xyz.X, upperTol, lowerTol, (xyz.X + xyzError.X));
            this.AddAxis(part_Dimension, "Y", xyz.Y, upperTol, lowerTol, (xyz.Y + xyzError.Y));
            this.AddAxis(part_Dimension, "Z", xyz.Z, upperTol, lowerTol, (xyz.Z + xyzError.Z));
        }
        /// <summary>
        /// Keeps one variable per axis name on the dimension and one nominal with a null Name,
        /// whose nominal and both tolerances are overwritten on every call. A measured value is
        /// added only when the current transaction has none for this variable, so an existing value
        /// is kept.
        /// </summary>
        private void AddAxis(Part_Dim_Feat part_Dimension, string axisName, double? axisNominal, double? axisUpperTol, double? axisLowerTol, double? axisValue)
        {
            Variable variable = part_Dimension.Variables.FirstOrDefault(p => p.Variable_Name == axisName);
            if (variable == null)
            {
                variable = new Variable();
                variable.Part_Dim_Feat = part_Dimension;
                variable.Variable_Name = axisName;
                DB.Variables.InsertOnSubmit(variable);
            }

            Variable_Nominal variable_Nominal = variable.Variable_Nominals.Where(p => p.Name == null).FirstOrDefault();
            if (variable_Nominal == null)
            {
                variable_Nominal = new Variable_Nominal();
                variable_Nominal.Variable = variable;
                this.DB.Variable_Nominals.InsertOnSubmit(variable_Nominal);
            }
            variable_Nominal.Nominal = axisNominal;
            variable_Nominal.Upper_Tolerance = axisUpperTol;
            variable_Nominal.Lower_Tolerance = axisLowerTol;

            Transaction_Data transaction_Data = this._transaction.Transaction_Datas.FirstOrDefault(p => p.Variable == variable);
            if (transaction_Data == null)
            {
                transaction_Data = new Transaction_Data();
                transaction_Data.Transaction = this._transaction;
                transaction_Data.Variable = variable;
                transaction_Data.Data_Value = axisValue;
                this.DB.Transaction_Datas.InsertOnSubmit(transaction_Data);
            }
        }
        /// <summary>
        /// Shared by the LRA and ALRA steps: table dimensionTableIndex holds nominals and table
        /// actualDataTableIndex holds deviations, paired row by row from row 1, with axis names
        /// read from the th cells of the deviation table's header row from index 1 on. Each data
        /// row i becomes a dimension named prefix plus i whose variables get the nominal and
        /// nominal plus deviation; tolerances are not set here.
        /// </summary>
        private bool ImportDimensions(XElement node, string prefixDimensionName, int dimensionTableIndex, int actualDataTableIndex, bool isLastStep)
        {
            List<XElement> xesRowSources = XMLFile.FindElements(XMLFile.FindElement(node, "table", dimensionTableIndex), "tr");
            if (xesRowSources == null || xesRowSources.Count == 0)
            {
                return false;
            }
            List<XElement> xesRowTargets = XMLFile.FindElements(XMLFile.FindElement(node, "table", actualDataTableIndex), "tr");
            if (xesRowTargets == null || xesRowTargets.Count == 0)
            {
                return false;
            }
            List<XElement> xesRowAxises = XMLFile.FindElements(xesRowTargets.FirstOrDefault(), "th");
            ImpEventArgs iea = new ImpEventArgs()
            {
                Description = string.Format("Import {0}s", prefixDimensionName),
                Max = xesRowSources.Count,
                Current = 0,
            };
            this.FireBeginImportingEvent(iea);
            try
            {
                for (int i = 1; i < xesRowSources.Count; i++)
                {
                    XElement xesRow = xesRowSources[i];
                    // Row i of the deviation table pairs with row i of the nominal table; a
                    // deviation table with fewer rows throws and the catch returns false.
                    XElement xesTargeRow = xesRowTargets[i];
                    string dimensionName = string.Format("{0}{1}", prefixDimensionName, i);
                    for (int j = 1; j < xesRowAxises.Count; j++)
                    {
                        string dimensionAxisName = XMLFile.GetElementValue(xesRowAxises[j]);
                        double axisNominal = Double.Parse(XMLFile.GetElementValue(XMLFile.FindElement(xesRow, new string[] { "th", "td" }, j)), CultureInfo.InvariantCulture);
                        // The measured value is the nominal plus the deviation cell, so 90.0 and
                        // 0.5 give 90.5.
                        double axisValue = (axisNominal + Double.Parse(XMLFile.GetElementValue(XMLFile.FindElement(xesTargeRow, new string[] { "th", "td" }, j)), CultureInfo.InvariantCulture));
                        Part_Dim_Feat part_Dimension = this._part.Part_Dim_Feats.FirstOrDefault(p => p.Dimension_Name == dimensionName);
                        if (part_Dimension == null)
                        {
                            part_Dimension = new Part_Dim_Feat();
                            part_Dimension.Part = this._part;
                            part_Dimension.Dimension_Name = dimensionName;
                            // A new dimension is linked to two consecutive features: with prefix
                            // "P", LRA2 spans P2 and P3. These names are set only when the
                            // dimension is created.
                            part_Dimension.Feature_Name = string.Format("{0}{1}", _prefixFeatureName, i);
                            part_Dimension.Feature_Name2 = string.Format("{0}{1}", _prefixFeatureName, (i + 1));
                            DB.Part_Dim_Feats.InsertOnSubmit(part_Dimension);
                        }
                        Part_Dim_Feat_Ext part_Dim_Feat_Ext = part_Dimension.Part_Dim_Feat_Ext;
                        if (part_Dim_Feat_Ext == null)
                        {
                            part_Dim_Feat_Ext = new Part_Dim_Feat_Ext();
                            part_Dimension.Part_Dim_Feat_Ext = part_Dim_Feat_Ext;
                            this.DB.Part_Dim_Feat_Exts.InsertOnSubmit(part_Dim_Feat_Ext);
                        }
                        // The links are looked up again on every pass from the part's features by
                        // name; when no feature has the name, FirstOrDefault leaves the link null.
                        part_Dim_Feat_Ext.Part_Feature = this._part.Part_Features.FirstOrDefault(p => p.Feature_Name == part_Dimension.Feature_Name);
                        part_Dim_Feat_Ext.Part_Feature1 = this._part.Part_Features.FirstOrDefault(p => p.Feature_Name == part_Dimension.Feature_Name2);

                        Variable variable = part_Dimension.Variables.FirstOrDefault(p => p.Variable_Name == dimensionAxisName);
                        if (variable == null)
                        {
                            variable = new Variable();
                            variable.Part_Dim_Feat = part_Dimension;
                            variable.Variable_Name = dimensionAxisName;
                            DB.Variables.InsertOnSubmit(variable);
                        }

                        Variable_Nominal variable_Nominal = variable.Variable_Nominals.Where(p => p.Name == null).FirstOrDefault();
                        if (variable_Nominal == null)
                        {
                            variable_Nominal = new Variable_Nominal();
                            variable_Nominal.Variable = variable;
                            this.DB.Variable_Nominals.InsertOnSubmit(variable_Nominal);
                        }
                        // Unlike AddAxis, only the nominal is written here; tolerances already
                        // stored on the nominal stay unchanged.
                        variable_Nominal.Nominal = axisNominal;

                        Transaction_Data transaction_Data = this._transaction.Transaction_Datas.FirstOrDefault(p => p.Variable == variable);
                        if (transaction_Data == null)
                        {
                            transaction_Data = new Transaction_Data();
                            transaction_Data.Transaction = this._transaction;
                            transaction_Data.Variable = variable;
                            transaction_Data.Data_Value = axisValue;
                            this.DB.Transaction_Datas.InsertOnSubmit(transaction_Data);
                        }
                    }
                    iea.Current++;
                    this.FireImportingEvent(iea);
                    if (iea.State != ImpEventStates.Running)
                    {
                        break;
                    }
                }
                this.DB.SubmitChanges();
                // isLastStep tells the end event whether this is the section's final step, which
                // is true only for the ALRA call.
                this.FireEndImportingEvent(iea, isLastStep);
                return iea.State == ImpEventStates.Finished;
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                iea.State = ImpEventStates.Error;
                return false;
            }
        }
        private bool ImportLRADimensions(XElement node)
        {
            // LRA dimensions take nominals from table 1 and deviations from table 7, and are not
            // the last step of a section.
            return this.ImportDimensions(node, "LRA", 1, 7, false);
        }
        private bool ImportALRADimensions(XElement node)
        {
            // ALRA dimensions take nominals from table 2 and deviations from table 8, and close
            // the section as its last step.
            return this.ImportDimensions(node, "ALRA", 2, 8, true);
        }
        #endregion Import
    }
}
