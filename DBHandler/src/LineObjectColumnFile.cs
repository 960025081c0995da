/*
 * Writes one parsed row of a column file to the database through the owning importer's column
 * mapping. Import runs four steps in order (part, transactions, trace values, then the variable
 * record), and each step finds an existing entity or queues a new insert. Import stops at the
 * first step that returns false. The part and the transaction list are cached on the row object,
 * so later steps and repeated calls reuse them. The transaction list holds one entry per measured
 * column, which Import_VariablesRecord relies on to pair each measured value with its transaction
 * by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class LineObjectColumnFile : LineObject
    {
        /// <summary>
        /// Null when the owner isn't an ImportDataFromColumnFile; every import step reads columns
        /// through it.
        /// </summary>
        private ImportDataFromColumnFile _importDataFromColumnFile;
        private Part                     _part;
        /// <summary>
        /// One transaction per measured column, in column order, filled once by Import_Transaction.
        /// </summary>
        private IList<Transaction>       _transactionList = new List<Transaction>();

        public LineObjectColumnFile(ImportDataBasic owner, string text)
            : base(owner, text)
        {
            _importDataFromColumnFile = owner as ImportDataFromColumnFile;
        }

        /// <summary>
        /// For rows that are already split, the data's Owner is pointed at this row, as SplitText
        /// does for text rows.
        /// </summary>
        public LineObjectColumnFile(ImportDataBasic owner, CFColumnFileLineObjectData datas)
            : base(owner, datas)
        {
            datas.Owner     = this;
            _importDataFromColumnFile = owner as ImportDataFromColumnFile;
        }

        /// <summary>
        /// Keeps the base split values but wraps them in CFColumnFileLineObjectData owned by this
        /// row.
        /// </summary>
        public override LineObjectData SplitText(string text)
        {
            LineObjectData datas = base.SplitText(text);
            CFColumnFileLineObjectData columnData = new CFColumnFileLineObjectData { Owner = this, Datas = datas.Datas };
            return columnData;
        }

        public bool Import() 
        {
            // The || chain short-circuits, so a failed step skips every later one.
            // Import_Transaction needs _part, and Import_TraceValues and Import_VariablesRecord
            // both need _transactionList.
            if (!Import_Part() || !Import_Transaction() || !Import_TraceValues() || !Import_VariablesRecord())
                return false;

            // Every insert from the steps above is queued and written here in one submit; a step
            // that returned false stops the row before this submit.
            DB.SubmitChanges();

            return true;
        }

        private bool Import_Part()
        {
            try
            {
                // A part already resolved for this row is reused, so calling Import again does no
                // second lookup.
                if (_part != null)
                    return true;

                string partName = _importDataFromColumnFile.GetPartName(this);
                if (string.IsNullOrEmpty(partName))
                    return false;

                // The query and the new Part are made inside Owner.Invoke. Only non-deleted parts
                // with the exact name match, so a deleted part of the same name leads to a new
                // Part being queued.
                Owner.Invoke(
                    (Action)delegate
                        {
                            _part =
                                DB.Parts.Where(p => p.Part_Deleted == false && p.Part_Name == partName).
                                    FirstOrDefault();
                        }
                    );

                if (_part == null)
                {
                    Owner.Invoke((Action)delegate
                                              {
                                                  _part = new Part();
                                              });

                    _part.Part_Name = partName;
                    _part.Description = null;
                    DB.Parts.InsertOnSubmit(_part);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Adds the row's Index and Text to the message, as every step's handler does; the
                // step then reports failure.
                ExceptionHandler.ThrowException(String.Format("{0}(line:{1}\"{2}\")", ex.Message, Index, Text), true);
                return false;
            }
        }

        private bool Import_Transaction() 
        {
            try
            {
                if (_transactionList.Count != 0)
                    return true;

                DateTime dt = _importDataFromColumnFile.GetDateTime(this);

                // Each measured column gets a transaction stamped dt plus its column index in
                // seconds: three measured columns give dt, dt+1 s and dt+2 s. An existing
                // transaction of the part at that exact time is reused instead of creating a new
                // one.
                for (int i = 0; i < _importDataFromColumnFile.MEASUREDColumnList.Count; i++)
                {
                    Transaction transaction 
                        = _part.Transactions.Where(p => p.Transaction_Date == dt.AddSeconds(i)).FirstOrDefault();
                    if (transaction == null)
                    {
                        transaction = new Transaction();
                        transaction.Part = _part;
                        transaction.Transaction_Date = dt.AddSeconds(i);
                        DB.Transactions.InsertOnSubmit(transaction);
                        // Only newly created transactions are added to the importer's
                        // TransactionImported list.
                        _importDataFromColumnFile.TransactionImported.Add(transaction);
                    }
                    _transactionList.Add(transaction);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(String.Format("{0}(line:{1}\"{2}\")", ex.Message, Index, Text), true);
                return false;
            }
        }

        private bool Import_TraceValues()
        {
            try
            {
                // Only columns mapped as MapStyles.Free are trace columns. Each gets a
                // Part_Trace_Name keyed by its mapped field name, created even when this row's
                // value is not valid.
                foreach (CFColumnInfo col in
                    _importDataFromColumnFile.Columns.Where(p => p.Type == MapStyles.Free))
                {
                    
                    Part_Trace_Name pttn = 
                        _part.Part_Trace_Names.Where(p => p.Trace_Name == col.MappedFieldName).FirstOrDefault();
                    if (pttn == null)
                    {
                        pttn = new Part_Trace_Name();
                        pttn.Part = _part;
                        pttn.Trace_Name = col.MappedFieldName;
                        DB.Part_Trace_Names.InsertOnSubmit(pttn);
                    }

                    if (col.DataIsValid(this))
                    {
                        // Trace values are looked up per part by their text, so rows with the same
                        // value link to the same Trace_Value.
                        Trace_Value tv = 
                            _part.Trace_Values.Where(p => p.Trace_Value1 == col.GetData(this)).FirstOrDefault();
                        if (tv == null)
                        {
                            tv = new Trace_Value();
                            tv.Part = _part;
                            tv.Trace_Value1 = col.GetData(this);
                            DB.Trace_Values.InsertOnSubmit(tv);
                        }

                        // Every transaction of the row is linked to the name/value pair, skipping
                        // any link already present.
                        foreach (Transaction transaction in _transactionList)
                        {
                            Transaction_Trace_Data ttd = 
                                
                                transaction.Transaction_Trace_Datas.Where(
                                p => p.Part_Trace_Name == pttn && p.Trace_Value == tv).FirstOrDefault();

                            if (ttd == null)
                            {
                                ttd = new Transaction_Trace_Data();
                                ttd.Transaction = transaction;
                                ttd.Part_Trace_Name = pttn;
                                ttd.Trace_Value = tv;
                                DB.Transaction_Trace_Datas.InsertOnSubmit(ttd);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(String.Format("{0}(line:{1}\"{2}\")", ex.Message, Index, Text), true);
                return false;
            }
        }

        private bool Import_VariablesRecord()
        {
            try
            {
                // The row is rejected without an error when the AXIS column is missing or invalid,
                // when no measured column exists, or when any measured value fails IsDoubleValue.
                if (
                    _importDataFromColumnFile.AXISColumn == null ||
                    _importDataFromColumnFile.AXISColumn.DataIsValid(this) == false)
                    return false;

                if (_importDataFromColumnFile.MEASUREDColumnList.Count == 0)
                    return false;

                foreach (CFColumnInfo measuredCol in _importDataFromColumnFile.MEASUREDColumnList)
                {
                    if (DPApplication.IsDoubleValue(measuredCol.GetData(this)) == false)
                        return false;
                }

                CFColumnInfo featureNameCol   = _importDataFromColumnFile.FeatureNameColumn;
                CFColumnInfo dimensionNameCol = _importDataFromColumnFile.DimensionNameColumn;
                // At least one of the feature and dimension name columns must be mapped; the
                // lookup below matches on whichever of them are present.
                if (featureNameCol == null && dimensionNameCol == null)
                    return false;

                Part_Dim_Feat pdf;
                if (featureNameCol != null && dimensionNameCol != null)
                {
                    pdf =
                        _part.Part_Dim_Feats.Where(
                            p =>
                            p.Feature_Name == featureNameCol.GetData(this) &&
                            p.Dimension_Name == dimensionNameCol.GetData(this)).FirstOrDefault();
                }
                else if (_importDataFromColumnFile.FeatureNameColumn != null)
                {
                    pdf =
                        _part.Part_Dim_Feats.Where(p => p.Feature_Name == featureNameCol.GetData(this)).
                            FirstOrDefault();
                }
                else
                {
                    pdf =
                        _part.Part_Dim_Feats.Where(p => p.Dimension_Name == dimensionNameCol.GetData(this)).
                            FirstOrDefault();
                }

                if (pdf == null)
                {
                    pdf = new Part_Dim_Feat();
                    pdf.Part = _part;
                }

                if (featureNameCol != null)
                {
                    pdf.Feature_Name = featureNameCol.GetData(this);
                }

                if (dimensionNameCol != null)
                {
                    pdf.Dimension_Name = dimensionNameCol.GetData(this);
                }


                // The variable is keyed by the AXIS value within its Part_Dim_Feat, so two rows
                // with the same feature and axis share one Variable.
                Variable v = pdf.Variables.
                                Where(p => p.Variable_Name == _importDataFromColumnFile.AXISColumn.GetData(this)).
                                FirstOrDefault();
                if (v == null)
                {
                    v = new Variable();
                    v.Part_Dim_Feat = pdf;
                    v.Variable_Name = _importDataFromColumnFile.AXISColumn.GetData(this);
                    v.Description = null;
                }
                
                // Only the nominal entry with a null Name is used. Nominal and tolerances are
                // overwritten only when their column is mapped and holds a number; otherwise
                // earlier values stay.
                Variable_Nominal vn
                    = v.Variable_Nominals.Where(p => p.Name == null).FirstOrDefault();
                if (vn == null)
                {
                    vn = new Variable_Nominal();
                    vn.Variable = v;
                }
                
                if (_importDataFromColumnFile.NOMINALColumn != null &&
                    DPApplication.IsDoubleValue(_importDataFromColumnFile.NOMINALColumn.GetData(this)))
                    vn.Nominal = double.Parse(_importDataFromColumnFile.NOMINALColumn.GetData(this));

                if (_importDataFromColumnFile.UPPERColumn != null &&
                    DPApplication.IsDoubleValue(_importDataFromColumnFile.UPPERColumn.GetData(this)))
                    vn.Upper_Tolerance = double.Parse(_importDataFromColumnFile.UPPERColumn.GetData(this));

                if (_importDataFromColumnFile.LOWERColumn != null &&
                    DPApplication.IsDoubleValue(_importDataFromColumnFile.LOWERColumn.GetData(this)))
                    vn.Lower_Tolerance = double.Parse(_importDataFromColumnFile.LOWERColumn.GetData(this));


                // Measured column i pairs with _transactionList[i], which Import_Transaction built
                // in the same order. An existing Transaction_Data for this variable keeps its
                // value; only new entries take the measured value.
                for (int i = 0; i < _importDataFromColumnFile.MEASUREDColumnList.Count; i++)
                {
                    double measure = double.Parse(_importDataFromColumnFile.MEASUREDColumnList[i].GetData(this));

                    Transaction_Data transaction_data 
                        = _transactionList[i].Transaction_Datas.Where(p => p.Variable == v).FirstOrDefault();
                    if (transaction_data == null)
                    {
                        transaction_data = new Transaction_Data();
                        transaction_data.Transaction = _transactionList[i];
                        transaction_data.Variable = v;
                        transaction_data.Data_Value = measure;

                        if (DB.Transaction_Datas.Contains(transaction_data) == false)
                            DB.Transaction_Datas.InsertOnSubmit(transaction_data);
                    }
                }

                // The parents are queued only when not already in their tables, so entities found
                // by the lookups above are not inserted again.
                if (DB.Part_Dim_Feats.Contains(pdf) == false)
                    DB.Part_Dim_Feats.InsertOnSubmit(pdf);
                
                if (DB.Variables.Contains(v) == false)
                    DB.Variables.InsertOnSubmit(v);
                
                if (DB.Variable_Nominals.Contains(vn) == false)
                    DB.Variable_Nominals.InsertOnSubmit(vn);

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(String.Format("{0}(line:{1}\"{2}\")", ex.Message, Index, Text), true);
                return false;
            }
        }
    }
}
