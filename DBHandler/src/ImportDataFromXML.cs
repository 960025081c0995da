/*
 * Reads the vertex attributes into one line per vertex. Import then writes them to the database in
 * one submit, under a table lock. The part is found by name or created, and one new transaction is
 * always added. For each line, the feature, its X, Y and Z variables and their unnamed nominals
 * are reused when present and created otherwise, so importing the same file again adds
 * measurements without duplicating features.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// Imports a Coreview XML file (root "Coreview", see CoreviewXmlConverter). Each "Vertex"
    /// becomes one line whose Datas hold X, Y, Z, NX, NY, NZ, CX, CY, CZ and Area; the import
    /// makes vertex n the feature "P(n)" of the part named after the file, with variables X, Y and
    /// Z whose nominal is the vertex point and whose measured value, in one new transaction, is
    /// its check point.
    /// </summary>
    public class ImportDataFromXML : ImportDataBasic
    {
        /// <summary>
        /// Import relies on this order: indices 0 to 2 are the point, taken as nominals, and
        /// indices 6 to 8 are the check point, taken as measured values.
        /// </summary>
        static readonly string[] VertexAttributes = new string[] { "X", "Y", "Z", "NX", "NY", "NZ", "CX", "CY", "CZ", "Area" };

        public ImportDataFromXML()
            : base(1)
        {
            KeyName = "XML";
            Title = "XML (Coreview)";
            FileFilter = "Coreview XML Files(*.xml)|*.xml";
        }

        public override bool IsThisKindofFile(string szFile)
        {
            // Any file ending in .xml passes; the root element is not checked here.
            if (string.Compare(Path.GetExtension(szFile), ".xml", true) != 0)
            {
                return false;
            }
            return true;
        }

        public override void LoadFrom(object szFile)
        {
            try
            {
                // Clearing first makes a second load replace the earlier lines rather than extend
                // them.
                LineObjects.Clear();
                MaxColumns = 0;
                CurrentFileNameImporting = szFile.ToString();
                XDocument doc = XDocument.Load(CurrentFileNameImporting);

                ImpEventArgs eArg = new ImpEventArgs { Description = "Load file...", Max = 1, Current = 0 };
                FireBeginImportingEvent(eArg);
                foreach (XElement vertex in doc.Root.Elements("Vertex"))
                {
                    // A missing attribute gives null through the XAttribute cast, so every line
                    // still has 10 entries, in VertexAttributes order.
                    LineObject line = new LineObject(this, new LineObjectData { Datas = VertexAttributes.Select(p => (string)vertex.Attribute(p)).ToList() });
                    // Index is zero-based; Import turns Index 0 into the feature P1.
                    line.Index = LineObjects.Count;
                    LineObjects.Add(line);
                }
                EndLoadFrom();
                FireEndImportingEvent(eArg, false);
                SendPropertyChanged("LineObjects");
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                ImpEventArgs eError = new ImpEventArgs { Description = "Load file...", Max = 1, Current = 0, State = ImpEventStates.Error };
                FireEndImportingEvent(eError, false);
            }
        }

        public override void Import()
        {
            base.Import();
            // The loop advances Current once per vertex. With 100 vertices, Max is 101 and the
            // loop leaves Current at 100 at most.
            ImpEventArgs impArgs = new ImpEventArgs { Description = "Import Coreview file", Max = LineObjects.Count + 1, Current = 0 };
            try
            {
                // When the lock fails, the method returns before the begin event is fired; the
                // finally block still calls UnlockAllTables.
                if (!DB.LockAllTables("Import Tool"))
                {
                    return;
                }
                FireBeginImportingEvent(impArgs);

                // A file named Housing.xml is imported into the part Housing.
                string partName = Path.GetFileNameWithoutExtension(CurrentFileNameImporting);
                Part part = null;
                // Parts flagged Part_Deleted are skipped, so if the only part with this name is
                // deleted, a new part is created.
                Invoke(new Action(() => { part = DB.Parts.FirstOrDefault(p => !p.Part_Deleted && p.Part_Name == partName); }));
                if (part == null)
                {
                    Invoke(new Action(() => { part = new Part(); }));
                    part.Part_Name = partName;
                    DB.Parts.InsertOnSubmit(part);
                }
                // Each import adds a transaction dated now, even when the part already exists.
                Transaction ts = new Transaction();
                ts.Part = part;
                ts.Transaction_Date = DateTime.Now;
                DB.Transactions.InsertOnSubmit(ts);
                TransactionImported.Add(ts);

                foreach (LineObject lo in LineObjects)
                {
                    string featureName = string.Format("P{0}", lo.Index + 1);
                    Part_Dim_Feat pdf = part.Part_Dim_Feats.FirstOrDefault(p => p.Feature_Name == featureName);
                    if (pdf == null)
                    {
                        pdf = new Part_Dim_Feat();
                        pdf.Part = part;
                        pdf.Feature_Name = featureName;
                        pdf.Dimension_Name = featureName;
                        DB.Part_Dim_Feats.InsertOnSubmit(pdf);
                    }
                    for (int i = 0; i < 3; i++)
                    {
                        string axis = VertexAttributes[i];
                        Variable v = pdf.Variables.FirstOrDefault(p => p.Variable_Name == axis);
                        if (v == null)
                        {
                            v = new Variable();
                            v.Part_Dim_Feat = pdf;
                            v.Variable_Name = axis;
                            DB.Variables.InsertOnSubmit(v);
                        }
                        // Only the nominal whose Name is null is reused and overwritten; named
                        // nominals are left as they are.
                        Variable_Nominal vn = v.Variable_Nominals.FirstOrDefault(p => p.Name == null);
                        if (vn == null)
                        {
                            vn = new Variable_Nominal();
                            vn.Variable = v;
                            DB.Variable_Nominals.InsertOnSubmit(vn);
                        }
                        // XmlConvert parses with the invariant culture, which matches how the
                        // converter writes. Text that isn't a number throws into the catch before
                        // SubmitChanges runs.
                        vn.Nominal = XmlConvert.ToDouble(lo.Datas[i]);

                        Transaction_Data td = new Transaction_Data();
                        td.Transaction = ts;
                        td.Variable = v;
                        // i + 6 picks CX, CY or CZ: for i = 1 this is Datas[7], which is CY.
                        td.Data_Value = XmlConvert.ToDouble(lo.Datas[i + 6]);
                        DB.Transaction_Datas.InsertOnSubmit(td);
                    }
                    impArgs.Current += 1;
                    FireImportingEvent(impArgs);
                    // A listener that sets any state other than Running stops the loop. Lines
                    // already queued are still submitted below.
                    if (impArgs.State != ImpEventStates.Running)
                    {
                        break;
                    }
                }
                DB.SubmitChanges();
                FireEndImportingEvent(impArgs, true);
                DB.AddLog(string.Format("Import Data : {0}", Title));
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                impArgs.State = ImpEventStates.Error;
                FireEndImportingEvent(impArgs, true);
            }
            finally
            {
                DB.UnlockAllTables();
            }
        }
    }
}
