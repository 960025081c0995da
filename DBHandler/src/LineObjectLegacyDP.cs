/*
 * Wraps one line of a legacy datapage import file and exposes typed views of its fields. The
 * line's first field is a numeric record type. Lines form a chain through the base Prev/Next
 * links. When Prev is assigned, each line copies from its predecessor the part, variable set,
 * transaction, variable or query header it belongs to, so lines have to be linked front to back. A
 * transaction line (type 31) also reaches back to earlier value lines (type 25) that carry the
 * same timestamp and attaches itself to them. Variable lines (type 21) read their description,
 * nominal, tolerances and control limits from the few record lines that follow them.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;

using System.Data.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;


namespace DBHandler
{
    public class LineObjectLegacyDP : LineObject  
    {
        /// <summary>
        /// Part header (type 1) this line belongs to. A type 1 line sets it to itself; every other
        /// type copies it from Prev once Prev is assigned. Until then it is null, so the Part_*
        /// properties return "", -1 or false.
        /// </summary>
        LineObjectLegacyDP FPartMetaData;

        /// <summary>
        /// Variable set header (type 11); only type 12 lines inherit it from Prev, and other types
        /// leave it null.
        /// </summary>
        LineObjectLegacyDP FVariableSetMetaData;

        /// <summary>
        /// Timestamp parsed from Transaction_Date_s for types 31 and 25. It stays DateTime.MinValue
        /// when the text is missing or does not split into six parts.
        /// </summary>
        DateTime FTransaction_Date = DateTime.MinValue;
        /// <summary>
        /// Transaction header. A type 31 line holds itself here and type 34 lines inherit it from
        /// Prev. Type 25 lines get it pushed onto them later by the matching 31 line.
        /// </summary>
        LineObjectLegacyDP FTransactionMetaData;


        /// <summary>
        /// Variable header (type 21), inherited from Prev by types 22 to 25.
        /// </summary>
        LineObjectLegacyDP FVariableMetaData;

        /// <summary>
        /// Query header (type 41), inherited from Prev by type 42.
        /// </summary>
        LineObjectLegacyDP FQueryMetaData;

        /// <summary>
        /// Record type. When the first field is not an integer, int.TryParse leaves it at 0.
        /// </summary>
        int FTypeID;



    

        
        /// <summary>
        /// Indexes Datas[0] directly, so the text must yield at least one field. The handler is
        /// attached here because Prev changes raised before subscribing would never resolve this
        /// line's headers.
        /// </summary>
        public LineObjectLegacyDP(ImportDataBasic owner, String text)
            : base(owner, text)
        {
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(LineObjectLegacyDP_PropertyChanged);

            // If the first field does not parse, FTypeID is 0 and the date parsing in
            // InitializeData is skipped.
            if (int.TryParse(Datas[0],out FTypeID))
            {
                InitializeData();
            }
        }

        /// <summary>
        /// Takes the record type from the caller instead of from Datas[0], and always runs
        /// InitializeData.
        /// </summary>
        public LineObjectLegacyDP(ImportDataBasic owner,int typeID, String text)
            : base(owner, text)
        {
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(LineObjectLegacyDP_PropertyChanged);
            FTypeID = typeID;

            InitializeData();
        }

        private void InitializeData()
        {
            if (Datas != null && Datas.Count() > 0)
            {
                // Only transaction (31) and value (25) lines carry a timestamp.
                if (FTypeID == 31 || FTypeID == 25)
                {
                    // Example: "98-03-14-10-05-00" splits into six parts, and empty pieces from
                    // doubled '-' are dropped. Any other count leaves the date at MinValue.
                    var values = (Transaction_Date_s ?? "").Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (values.Count() == 6)
                    {
                        int year = int.Parse(values[0]);
                        // Two-digit year window: 0–49 maps to 2000–2049 and 50–99 maps to
                        // 1950–1999, so "07" becomes 2007 and "98" becomes 1998.
                        if (year < 50)
                        {
                            year += 2000;
                        }
                        else
                        {
                            year += 1900;
                        }
                        // int.Parse throws on a non-numeric part, and the DateTime constructor
                        // throws on an out-of-range month, day or time.
                        FTransaction_Date = new DateTime(year, int.Parse(values[1]), int.Parse(values[2]), int.Parse(values[3]), int.Parse(values[4]), int.Parse(values[5]));
                    }
                }
            }
        }

        void LineObjectLegacyDP_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Prev")
            {
                // A header line becomes its own header before anything is inherited, so the lines
                // after it can copy the reference from it.
                if (TypeID == 1) FPartMetaData = this;
                if (TypeID == 11) FVariableSetMetaData = this;
                if (TypeID == 31) FTransactionMetaData = this;
                if (TypeID == 21) FVariableMetaData = this;
                if (TypeID == 41) FQueryMetaData = this;

                // Inheritance copies whatever Prev holds at this moment. A header resolved on Prev
                // later is not passed on, which is why the chain must be built in file order.
                if (Prev != null && Prev is LineObjectLegacyDP)
                {
                    if (TypeID != 1) FPartMetaData = (Prev as LineObjectLegacyDP).FPartMetaData;
                    if (TypeID == 12) FVariableSetMetaData = (Prev as LineObjectLegacyDP).FVariableSetMetaData;
                    if (TypeID == 34) FTransactionMetaData = (Prev as LineObjectLegacyDP).FTransactionMetaData;
                    if (TypeID == 22 || TypeID == 23 || TypeID == 24 || TypeID == 25) FVariableMetaData = (Prev as LineObjectLegacyDP).FVariableMetaData;
                    // Value lines come before their type 31 line, so they cannot inherit it;
                    // instead the 31 line walks backwards and attaches itself.
                    if (TypeID == 31)
                    {
                        //For trace, we need to find previous variables ourselves.
                        for (LineObject line = Prev; line != null; line = line.Prev)
                        {
                            // The walk stops at this line's part header, or runs to the first line
                            // when no part header was resolved.
                            if (line == FPartMetaData) break; //This is the limit

                            // Dates are compared exactly. Two lines whose dates both failed to
                            // parse hold MinValue and therefore also match.
                            if ((line as LineObjectLegacyDP).TypeID == 25 && (line as LineObjectLegacyDP).Transaction_Date == Transaction_Date)
                            {
                                (line as LineObjectLegacyDP).TransactionMetaData = this;
                            }
                        }
                    }
                    if (TypeID == 42) FQueryMetaData = (Prev as LineObjectLegacyDP).FQueryMetaData;
                }
            }           
        }

        /// <summary>
        /// Settable so that a type 31 line can attach itself to earlier type 25 lines.
        /// </summary>
        public LineObjectLegacyDP TransactionMetaData
        {
            set
            {
                FTransactionMetaData = value;
            }
            get { return FTransactionMetaData; }
        }


        public int TypeID { get { return FTypeID; } }

        /// <summary>
        /// Reflects the base IsSelected of the part header; false when no header was resolved.
        /// </summary>
        public bool Part_IsSelected { get { return FPartMetaData != null && FPartMetaData.IsSelected; } }

        public int Part_Index { get { return FPartMetaData != null ? FPartMetaData.Index : -1; } }
        /// <summary>
        /// A type 1 line reads its own field 1. Other types ask their part header, which answers
        /// from its own field, so the recursion goes only one level deep.
        /// </summary>
        public String Part_Name { get { return TypeID == 1 ? (Datas.Count() > 1 ? Datas[1] : "") :
                                     (FPartMetaData != null ? FPartMetaData.Part_Name : ""); } }
        /// <summary>
        /// The description sits on a type 2 line right after the part line. A type 1 line reads it
        /// from Next, a type 2 line from itself, and every other type gets "".
        /// </summary>
        public String Part_Description { get { return TypeID == 1 ? ((Next != null && (Next as LineObjectLegacyDP).TypeID == 2 ? (Next.Datas.Count() < 2 ? "" : Next.Datas[1]) :"")) :
                                                (TypeID == 2 ? (Datas.Count() < 2 ? "" : Datas[1]) : ""); } }

        /// <summary>
        /// The field position differs by type: type 31 keeps the date in field 1, while type 25
        /// keeps it in field 2 after its value. Other types get null, which InitializeData treats
        /// as "".
        /// </summary>
        public String Transaction_Date_s { get { return TypeID == 31 && Datas.Count() >= 2 ? Datas[1] :
                                                         TypeID == 25 && Datas.Count() >= 3 ? Datas[2] : null; } }
        public DateTime Transaction_Date { get { return FTransaction_Date; } }

        public String VariableSet_Name { get { return TypeID == 11 ? (Datas.Count() > 1 ? Datas[1] : "") : ""; } }

        public LineObjectLegacyDP VariableMetaData { get { return FVariableMetaData; } }
        /// <summary>
        /// Splits field 1 at the last '.': "A.B.C" gives "A.B", and text with no dot is returned
        /// whole. Variable_Name returns the remainder.
        /// </summary>
        public String FeatureOrDimension_Name { get
        {
            if(TypeID == 21 || TypeID == 12) 
                if (Datas.Count() >= 2)
                {
                    int index = Datas[1].LastIndexOf('.');
                    if (index == -1)
                        return Datas[1];
                    else
                        return Datas[1].Substring(0, index);            
                }
                return "";
        }}
        /// <summary>
        /// "A.B.C" gives "C"; with no dot the variable part is "*".
        /// </summary>
        public String Variable_Name { get { if(TypeID == 21 || TypeID == 12) 
                                                if (Datas.Count() >= 2)
                                                {
                                                    int index = Datas[1].LastIndexOf('.');
                                                    if (index == -1) return "*";
                                                    return Datas[1].Substring(index + 1);
                                                }
                                                else
                                                    return "";
                                                else
                                                    return ""; 
            }}
        public String Variable_FullName
        {
            get
            {
                if (TypeID == 21 || TypeID == 12)
                    if (Datas.Count() >= 2)
                        return Datas[1];
                    else
                        return "";
                else
                    return "";
            }
        }

        /// <summary>
        /// A type 21 line checks only the line directly after it; if that line is not type 22, the
        /// description is "".
        /// </summary>
        public String Variable_Description
        {
            get
            {
                if (TypeID == 22 && Datas.Count() >= 2) return Datas[1];
                if (TypeID == 21)
                {
                    LineObject next = this.Next;
                    if (next != null && (next as LineObjectLegacyDP).TypeID == 22)
                        return (next as LineObjectLegacyDP).Variable_Description;
                }

                return "";
            }
        }

        /// <summary>
        /// Type 23 holds nominal, upper and lower tolerance in fields 1 to 3. double.Parse follows
        /// the current culture and throws on non-numeric text. A type 21 line searches forward for
        /// its type 23 line, returning 0 if none is found.
        /// </summary>
        public double Variable_Nominal
        {
            get
            {
                if (TypeID == 23 && Datas.Count() >= 2) return double.Parse(Datas[1]);
                if (TypeID == 21)
                {
                    //Dimension variable
                    LineObject next = this.Next;
                    // The two loop steps plus the check after the loop examine at most three
                    // following lines. Trace for 21, 22, 23: step 0 moves past the 22, step 1
                    // breaks on the 23, and the value is read from it.
                    for (int loop = 0; loop < 2; loop++)
                    {
                        if (next == null || (next as LineObjectLegacyDP).TypeID == 23)
                        {
                            break;
                        }
                        next = next.Next;
                    }

                    if (next != null && (next as LineObjectLegacyDP).TypeID == 23)
                    {
                        return (next as LineObjectLegacyDP).Variable_Nominal;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Same forward lookup as Variable_Nominal, reading field 2 of the type 23 line.
        /// </summary>
        public double Variable_Upper_Tolerance
        {
            get
            {
                if (TypeID == 23 && Datas.Count() >= 3) return double.Parse(Datas[2]);
                if (TypeID == 21)
                {
                    //Dimension variable
                    LineObject next = this.Next;
                    for (int loop = 0; loop < 2; loop++)
                    {
                        if (next == null || (next as LineObjectLegacyDP).TypeID == 23)
                        {
                            break;
                        }
                        next = next.Next;
                    }

                    if (next != null && (next as LineObjectLegacyDP).TypeID == 23)
                    {
                        return (next as LineObjectLegacyDP).Variable_Upper_Tolerance;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Same forward lookup as Variable_Nominal, reading field 3 of the type 23 line.
        /// </summary>
        public double Variable_Lower_Tolerance
        {
            get
            {
                if (TypeID == 23 && Datas.Count() >= 4) return double.Parse(Datas[3]);
                if (TypeID == 21)
                {
                    //Dimension variable
                    LineObject next = this.Next;
                    for (int loop = 0; loop < 2; loop++)
                    {
                        if (next == null || (next as LineObjectLegacyDP).TypeID == 23)
                        {
                            break;
                        }
                        next = next.Next;
                    }

                    if (next != null && (next as LineObjectLegacyDP).TypeID == 23)
                    {
                        return (next as LineObjectLegacyDP).Variable_Lower_Tolerance;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// A type 24 line holds the control limits in fields 1 to 10; this one is field 1. From a
        /// type 21 line the lookup examines up to four following lines and also stops at the next
        /// type 21 line. Limits are therefore never borrowed from the next variable; stopping there
        /// returns 0.
        /// </summary>
        public double Variable_IXUCL
        {
            get
            {
                if (TypeID == 24 && Datas.Count() >= 2) return double.Parse(Datas[1]);
                if (TypeID == 21)
                {
                    //Dimension variable
                    LineObject next = this.Next;
                    // Trace for 21, 22, 23, 24: step 0 skips the 22, step 1 skips the 23, and step
                    // 2 breaks on the 24.
                    for (int loop = 0; loop < 3; loop++)
                    {
                        if (next == null || (next as LineObjectLegacyDP).TypeID == 24 || (next as LineObjectLegacyDP).TypeID == 21)
                        {
                            break;
                        }
                        next = next.Next;
                    }

                    if (next != null && (next as LineObjectLegacyDP).TypeID == 24)
                    {
                        return (next as LineObjectLegacyDP).Variable_IXUCL;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Same lookup as Variable_IXUCL, reading field 2.
        /// </summary>
        public double Variable_IXLCL
        {
            get
            {
                if (TypeID == 24 && Datas.Count() >= 3) return double.Parse(Datas[2]);
                if (TypeID == 21)
                {
                    //Dimension variable
                    LineObject next = this.Next;
                    for (int loop = 0; loop < 3; loop++)
                    {
                        if (next == null || (next as LineObjectLegacyDP).TypeID == 24 || (next as LineObjectLegacyDP).TypeID == 21)
                        {
                            break;
                        }
                        next = next.Next;
                    }

                    if (next != null && (next as LineObjectLegacyDP).TypeID == 24)
                    {
                        return (next as LineObjectLegacyDP).Variable_IXLCL;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Same lookup, reading field 3.
        /// </summary>
        public double Variable_IRUCL
        {
            get
            {
                if (TypeID == 24 && Datas.Count() >= 4) return double.Parse(Datas[3]);
                if (TypeID == 21)
                {
                    //Dimension variable
                    LineObject next = this.Next;
                    for (int loop = 0; loop < 3; loop++)
                    {
                        if (next == null || (next as LineObjectLegacyDP).TypeID == 24 || (next as LineObjectLegacyDP).TypeID == 21)
                        {
                            break;
                        }
                        next = next.Next;
                    }

                    if (next != null && (next as LineObjectLegacyDP).TypeID == 24)
                    {
                        return (next as LineObjectLegacyDP).Variable_IRUCL;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Same lookup, reading field 4.
        /// </summary>
        public double Variable_IRLCL
        {
            get
            {
                if (TypeID == 24 && Datas.Count() >= 5) return double.Parse(Datas[4]);
                if (TypeID == 21)
                {
                    //Dimension variable
                    LineObject next = this.Next;
                    for (int loop = 0; loop < 3; loop++)
                    {
                        if (next == null || (next as LineObjectLegacyDP).TypeID == 24 || (next as LineObjectLegacyDP).TypeID == 21)
                        {
                            break;
                        }
                        next = next.Next;
                    }

                    if (next != null && (next as LineObjectLegacyDP).TypeID == 24)
                    {
                        return (next as LineObjectLegacyDP).Variable_IRLCL;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Same lookup, reading field 5.
        /// </summary>
        public double Variable_IRCL
        {
            get
            {
                if (TypeID == 24 && Datas.Count() >= 6) return double.Parse(Datas[5]);
                if (TypeID == 21)
                {
                    //Dimension variable
                    LineObject next = this.Next;
                    for (int loop = 0; loop < 3; loop++)
                    {
                        if (next == null || (next as LineObjectLegacyDP).TypeID == 24 || (next as LineObjectLegacyDP).TypeID == 21)
                        {
                            break;
                        }
                        next = next.Next;
                    }

                    if (next != null && (next as LineObjectLegacyDP).TypeID == 24)
                    {
                        return (next as LineObjectLegacyDP).Variable_IRCL;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Same lookup, reading field 6.
        /// </summary>
        public double Variable_SXUCL
        {
            get
            {
                if (TypeID == 24 && Datas.Count() >= 7) return double.Parse(Datas[6]);
                if (TypeID == 21)
                {
                    //Dimension variable
                    LineObject next = this.Next;
                    for (int loop = 0; loop < 3; loop++)
                    {
                        if (next == null || (next as LineObjectLegacyDP).TypeID == 24 || (next as LineObjectLegacyDP).TypeID == 21)
                        {
                            break;
                        }
                        next = next.Next;
                    }

                    if (next != null && (next as LineObjectLegacyDP).TypeID == 24)
                    {
                        return (next as LineObjectLegacyDP).Variable_SXUCL;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Same lookup, reading field 7.
        /// </summary>
        public double Variable_SXLCL
        {
            get
            {
                if (TypeID == 24 && Datas.Count() >= 8) return double.Parse(Datas[7]);
                if (TypeID == 21)
                {
                    //Dimension variable
                    LineObject next = this.Next;
                    for (int loop = 0; loop < 3; loop++)
                    {
                        if (next == null || (next as LineObjectLegacyDP).TypeID == 24 || (next as LineObjectLegacyDP).TypeID == 21)
                        {
                            break;
                        }
                        next = next.Next;
                    }

                    if (next != null && (next as LineObjectLegacyDP).TypeID == 24)
                    {
                        return (next as LineObjectLegacyDP).Variable_SXLCL;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Field 8. SRLCL comes before SRUCL in the record, the reverse of the IRUCL/IRLCL order.
        /// </summary>
        public double Variable_SRLCL
        {
            get
            {
                if (TypeID == 24 && Datas.Count() >= 9) return double.Parse(Datas[8]);
                if (TypeID == 21)
                {
                    //Dimension variable
                    LineObject next = this.Next;
                    for (int loop = 0; loop < 3; loop++)
                    {
                        if (next == null || (next as LineObjectLegacyDP).TypeID == 24 || (next as LineObjectLegacyDP).TypeID == 21)
                        {
                            break;
                        }
                        next = next.Next;
                    }

                    if (next != null && (next as LineObjectLegacyDP).TypeID == 24)
                    {
                        return (next as LineObjectLegacyDP).Variable_SRLCL;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Same lookup, reading field 9.
        /// </summary>
        public double Variable_SRUCL
        {
            get
            {
                if (TypeID == 24 && Datas.Count() >= 10) return double.Parse(Datas[9]);
                if (TypeID == 21)
                {
                    //Dimension variable
                    LineObject next = this.Next;
                    for (int loop = 0; loop < 3; loop++)
                    {
                        if (next == null || (next as LineObjectLegacyDP).TypeID == 24 || (next as LineObjectLegacyDP).TypeID == 21)
                        {
                            break;
                        }
                        next = next.Next;
                    }

                    if (next != null && (next as LineObjectLegacyDP).TypeID == 24)
                    {
                        return (next as LineObjectLegacyDP).Variable_SRUCL;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Same lookup, reading field 10, the last control-limit field.
        /// </summary>
        public double Variable_SRCL
        {
            get
            {
                if (TypeID == 24 && Datas.Count() >= 11) return double.Parse(Datas[10]);
                if (TypeID == 21)
                {
                    //Dimension variable
                    LineObject next = this.Next;
                    for (int loop = 0; loop < 3; loop++)
                    {
                        if (next == null || (next as LineObjectLegacyDP).TypeID == 24 || (next as LineObjectLegacyDP).TypeID == 21)
                        {
                            break;
                        }
                        next = next.Next;
                    }

                    if (next != null && (next as LineObjectLegacyDP).TypeID == 24)
                    {
                        return (next as LineObjectLegacyDP).Variable_SRCL;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// The measured value of a type 25 line is field 1; its timestamp is field 2.
        /// </summary>
        public double Variable_Data_Value { get { return TypeID == 25 && Datas.Count() >= 2 ? double.Parse(Datas[1]) :
            0; } }

        /// <summary>
        /// For type 25 lines this stays false until a later type 31 line with the same date has
        /// attached itself.
        /// </summary>
        public bool Transaction_IsSelected { get { return FTransactionMetaData != null && FTransactionMetaData.IsSelected; } }
        /// <summary>
        /// Types 34 and 42 both keep the name in field 1, but their value fields differ: 34 uses
        /// field 2, and 42 uses fields 3 and 4 around the operator in field 2.
        /// </summary>
        public String Trace_Name { get { return TypeID == 34 || TypeID == 42 ? (Datas.Count() >= 2 ? Datas[1] : "") : ""; } }
        public String Trace_Value { get { return TypeID == 34 && Datas.Count() >= 3 ? Datas[2] : ""; } }
        /// <summary>
        /// The query name is field 2 of a type 41 line, not field 1.
        /// </summary>
        public String Query_Name { get { return TypeID == 41 ? (Datas.Count() > 2 ? Datas[2] : "") : ""; } }
        public String Trace_Value1 { get { return TypeID == 42 && Datas.Count() >= 4 ? Datas[3] : ""; } }
        public String Trace_Value2 { get { return TypeID == 42 && Datas.Count() >= 5 ? Datas[4] : ""; } }
        public Int32 OperatorIndex
        {
            get
            {
                // DPApplication.IsIntValue is checked first so that int.Parse is only reached for
                // accepted text; otherwise the result is -1.
                if (TypeID == 42 && Datas.Count() >= 3 && DPApplication.IsIntValue(Datas[2]))
                {
                    return int.Parse(Datas[2]);
                }
                return -1;
            }
        }
    }
}
