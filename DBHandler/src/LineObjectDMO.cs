namespace DBHandler
{
    using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Every parsed value is stored in ValuePairs under a string key, so readers must know which
    /// keys each keyword writes; the link fields tie together nominal, actual, OUTPUT and
    /// referenced feature lines that Initialize finds in the owner's list.
    /// </summary>
    public class LineObjectDMO : LineObject
    {
        #region Fields

        /// <summary>
        /// Set in the constructor with an 'as' cast, so it is null when the owner is some other
        /// ImportDataBasic; it gives access to LineObjects and to the separator set used to split
        /// tolerance names.
        /// </summary>
        private ImportDataFromDMO _importDataFromDMO;
        /// <summary>
        /// Emptied at the start of each Initialize and filled through Dictionary.Add, so within one
        /// run every key can be written only once unless the indexer is used.
        /// </summary>
        private Dictionary<string, object> _valuePairs = new Dictionary<string, object>();
        /// <summary>
        /// A first entry listed here skips trace parsing, so the line keeps no trace name or value
        /// and its type is left unchanged; "SA" is the only entry.
        /// </summary>
        private static string[] DMOStatementIgnored = new string[] { 
            "SA"
         };
        /// <summary>
        /// Both start as None, the enum value 0, and Initialize only ever writes them on the
        /// branches that recognize a keyword; it never resets them.
        /// </summary>
        private DMOStatementTypes _statementType;
        private DMOStatementModes _statementMode;
        /// <summary>
        /// Kept untruncated here; the public DMOTraceName and DMOTraceValue properties cut them to
        /// 40 characters.
        /// </summary>
        private string _dmoTraceName;
        private string _dmoTraceValue;
        /// <summary>
        /// On a nominal line this points to the line itself; on an actual line it points to the
        /// nominal partner found by name, or null.
        /// </summary>
        private LineObjectDMO _nominalLineObject;
        /// <summary>
        /// On an actual line this points to itself; on a nominal line it is written by the matching
        /// actual line, so it stays null until that line runs Initialize.
        /// </summary>
        private LineObjectDMO _actualLineObject;
        /// <summary>
        /// The most recent OUTPUT line at or above this one, copied down from line to line through
        /// Prev.
        /// </summary>
        private LineObjectDMO _outputLineObject;
        /// <summary>
        /// Filled only for tolerance lines, in reverse order of the OUTPUT line's listing;
        /// IsSelected and the ReferenceFeatureN properties read it.
        /// </summary>
        private List<LineObjectDMO> _referenceFeatureLineObjects = new List<LineObjectDMO>();
        #endregion


        #region Properties

        /// <summary>
        /// Keeps a typed owner reference; Initialize and the IsSelected setter need it to reach
        /// LineObjects.
        /// </summary>
        public LineObjectDMO(ImportDataBasic owner, string text)
            : base(owner, text)
        {
            this._importDataFromDMO = this.Owner as ImportDataFromDMO;
        }

        /// <summary>
        /// Selection is derived from links as well as the stored flag, so the getter can return
        /// false even when true was stored.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                // Base selection alone is not enough here: each referenced feature's own
                // IsSelected is asked, and for a nominal feature that in turn checks its actual
                // partner, so one unselected feature hides the tolerance. An empty reference list
                // leaves only the base flag.
                if (this.StatementType == DMOStatementTypes.Tolerance)
                {
                    // Tolerance is selected only if all referenced features are selected.
                    foreach (LineObjectDMO item in this._referenceFeatureLineObjects)
                    {
                        if (!item.IsSelected)
                        {
                            return false;
                        }
                    }
                }
                // Only nominal feature lines get the partner test; actual feature lines and all
                // other types go straight to the stored flag. A nominal feature with no FA partner
                // therefore always reads as unselected, whatever was stored for it.
                if (this.StatementType == DMOStatementTypes.Feature && this.StatementMode == DMOStatementModes.Nominal)
                {
                    // Feature is selected when his nominal line is selected and his actual line exists and is also selected.
                    if (this.ActualLineObject == null || !this.ActualLineObject.IsSelected)
                    {
                        return false;
                    }
                }
                // Reached for every type once the link checks above have passed; the stored flag
                // is the last gate.
                return base.IsSelected;
            }
            set
            {
                // The stored flag is written for every line type, even where the getter later
                // overrides it through links.
                base.IsSelected = value;
                // Only actual feature lines notify, because tolerance lines hold feature lines in
                // their reference lists and work out their selection from them; the owner check
                // keeps the query below from running without a list.
                if ((this.StatementType == DMOStatementTypes.Feature) && (this.StatementMode == DMOStatementModes.Actual) && (this._importDataFromDMO != null))
                {
                    // Scans the whole import for lines whose reference list contains this line;
                    // since only Initialize_Tol fills those lists, the matches are tolerance lines
                    // that named this feature on their OUTPUT line with the FA flag.
                    IEnumerable<LineObject> items = from p in this._importDataFromDMO.LineObjects
                                                    where (p is LineObjectDMO) && (p as LineObjectDMO)._referenceFeatureLineObjects.Contains(this)
                                                    select p;
                    foreach (LineObjectDMO item in items)
                    {
                        // Leaves their stored flags alone and only announces the property as
                        // changed, so anything listening re-reads the getter, which now sees this
                        // feature's new state.
                        item.SendPropertyChanged("IsSelected");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so edits made by callers persist until the next
        /// Initialize clears it.
        /// </summary>
        public Dictionary<string, object> ValuePairs
        {
            get
            {
                return this._valuePairs;
            }
        }
        /// <summary>
        /// Stays None unless a branch of Initialize sets it; PATERN features set it back to None on
        /// purpose.
        /// </summary>
        public DMOStatementTypes StatementType
        {
            get
            {
                return this._statementType;
            }
        }
        /// <summary>
        /// Nominal for D, F and T lines, Actual for DA, FA and TA lines, None for all others.
        /// </summary>
        public DMOStatementModes StatementMode
        {
            get
            {
                return this._statementMode;
            }
        }

        /// <summary>
        /// Returns true for an empty line and for every keyword that parsed, and false after an
        /// unsupported or malformed keyword is reported or when any exception escapes a parser.
        /// Only the value dictionary is reset here; type, mode and links from an earlier run stay
        /// in place.
        /// </summary>
        public override bool Initialize()
        {
            try
            {
                // Emptied first so the Add calls in the parsers cannot collide with keys from a
                // previous run, since Dictionary.Add throws on an existing key.
                this.ValuePairs.Clear();
                // A line with no entries has nothing to parse and returns before the OUTPUT link
                // is copied, so a line after it that copies from Prev receives null.
                if (Datas.Count() == 0)
                {
                    return true;
                }
                #region Set _outputLineObject
                // An OUTPUT line becomes its own OUTPUT link; later lines inherit it through Prev
                // until the next OUTPUT line, so each tolerance sees the OUTPUT line that most
                // recently precedes it.
                if (Datas[0] == "OUTPUT")
                {
                    this._statementType = DMOStatementTypes.Output;
                    // Type Output can still be replaced by Trace below, because OUTPUT is not one
                    // of the dispatched keywords and so reaches Initialize_Trace.
                    this._outputLineObject = this;
                }
                else if (this.Prev != null)
                {
                    // Copies the link from the previous line, which must already be initialized
                    // for the chain to carry; the first line, which has no Prev, gets none.
                    this._outputLineObject = (this.Prev as LineObjectDMO).OutputLineObject;
                }
                #endregion

                #region D, F, T, TA Statement
                // Nominal and actual forms share one parser per family; the trailing A only
                // matters for mode and pairing below, and for the T/TA branch inside
                // Initialize_Tol.
                if (Datas[0] == "D" || Datas[0] == "DA")
                {
                    // D and DA lines; a false result ends Initialize before mode and links are
                    // set.
                    if (!Initialize_Alignment())
                    {
                        return false;
                    }
                }
                else if (Datas[0] == "F" || Datas[0] == "FA")
                {
                    // F and FA lines; Initialize_Feat stores the name and keyword and then the
                    // geometry for the chosen layout.
                    if (!Initialize_Feat())
                    {
                        return false;
                    }
                }
                else if (Datas[0] == "T" || Datas[0] == "TA")
                {
                    // Tolerance parsing runs before the pairing section below, which needs
                    // Dimension_Name and Variable_Name already in ValuePairs to match TA lines.
                    if (!Initialize_Tol())
                    {
                        return false;
                    }
                }
                else if (Datas[0] == "TEXT")
                {
                    // TEXT lines become comments, and the text after the first ',' or ':' is kept
                    // as trace name and value.
                    if (!Initialize_Comment())
                    {
                        return false;
                    }
                }
                else if (!DMOStatementIgnored.Contains(Datas[0]))
                {
                    // Any other first entry, OUTPUT included, is tried as a name=value trace line;
                    // entries in DMOStatementIgnored skip this. Initialize_Trace only ever returns
                    // true, so this branch cannot fail the line.
                    if (!Initialize_Trace())
                    {
                        return false;
                    }
                }
                #endregion

                #region Set _nominalLineObject and _actualLineObject
                // Mode and partner links are set only for the six statement keywords; OUTPUT, TEXT
                // and trace lines keep mode None and get no partner.
                if (Datas[0] == "D" || Datas[0] == "F" || Datas[0] == "T")
                {
                    this._statementMode = DMOStatementModes.Nominal;
                    // A nominal line is its own nominal; its actual link is filled later by
                    // whichever actual line matches it.
                    this._nominalLineObject = this;
                }
                else if (Datas[0] == "DA" || Datas[0] == "FA" || Datas[0] == "TA")
                {
                    this._statementMode = DMOStatementModes.Actual;
                    // An actual line is its own actual and then looks up its nominal counterpart.
                    this._actualLineObject = this;
                    // Candidates have the keyword's first letter and the same name in Datas[1]:
                    // for "FA" named C1 the search is for lines starting "F","C1", anywhere in the
                    // list, before or after this line. The query is lazy and runs when it is
                    // enumerated below.
                    var result = from p in this._importDataFromDMO.LineObjects
                                 where (p is LineObjectDMO) && p.Datas.Count() >= 2 && p.Datas[0] == Datas[0].Substring(0, 1) && p.Datas[1] == Datas[1]
                                 select p as LineObjectDMO;
                    // Several TA lines can share one name in Datas[1], so the match also needs
                    // equal Dimension_Name and Variable_Name; object.Equals compares the stored
                    // strings by value. The nominal has these keys only if it was initialized
                    // before this line.
                    if (Datas[0] == "TA" && this.ValuePairs.ContainsKey("Dimension_Name") && this.ValuePairs.ContainsKey("Variable_Name"))
                    {
                        // Takes the first candidate whose two names agree, or null when none do,
                        // which leaves this actual line unpaired.
                        this._nominalLineObject = result.ToList().FirstOrDefault(p
                            => p.ValuePairs.ContainsKey("Dimension_Name") && p.ValuePairs.ContainsKey("Variable_Name") &&
                                object.Equals(p.ValuePairs["Dimension_Name"], this.ValuePairs["Dimension_Name"]) &&
                                object.Equals(p.ValuePairs["Variable_Name"], this.ValuePairs["Variable_Name"]));
                    }
                    else
                    {
                        // For D/DA and F/FA, and for TA lines lacking either name key, the first
                        // name match in list order wins.
                        this._nominalLineObject = result.FirstOrDefault();
                    }
                    if (this._nominalLineObject != null)
                    {
                        // Back link so the nominal's ActualLineObject, and with it a nominal
                        // feature's IsSelected, reflects this line; a later actual line with the
                        // same match overwrites it, so the last one initialized wins.
                        this._nominalLineObject._actualLineObject = this;
                    }
                }
                #endregion
                return true;
            }
            catch (Exception exp)
            {
                // Any exception from the parsers, such as an out-of-range Datas index on a short
                // line, is reported as the message followed by the line text; ValuePairs keeps
                // whatever was added before the failure.
                ExceptionHandler.ThrowException(string.Format("{0}(StateMement:{1}", exp.Message, Text), true);
                return false;
            }
        }


        #region Method: Initialize Alignment Static Statement
        /// <summary>
        /// D and DA lines: Datas[1] is the alignment name and Datas[3] the keyword that selects the
        /// layout. An unknown keyword is reported and yields false.
        /// </summary>
        private bool Initialize_Alignment()
        {
            this._statementType = DMOStatementTypes.Alignment;
            this.ValuePairs.Add("Alignment_Name", Datas[1]);
            this.ValuePairs.Add("AlignmentKeyword", Datas[3]);
            switch (Datas[3])
            {
                case "TRMATX":
                    // TRMATX carries an explicit matrix and offset in the following columns.
                    return Initialize_Alignment_TRMATX();
                case "MCS":
                    return Initialize_Alignment_MCS();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[3], Text), true);
                    return false;
            }
        }
        private bool Initialize_Alignment_TRMATX()
        {
            // Reads twelve numbers from Datas[4] to Datas[15]: three I,J,K axis triples, then an
            // X,Y,Z offset. The line needs at least 16 entries, otherwise the out-of-range read is
            // caught in Initialize.
            this.ValuePairs.Add("PrimaryAxis.I", Datas[4].ToDouble());
            this.ValuePairs.Add("PrimaryAxis.J", Datas[5].ToDouble());
            this.ValuePairs.Add("PrimaryAxis.K", Datas[6].ToDouble());
            this.ValuePairs.Add("SecondaryAxis.I", Datas[7].ToDouble());
            this.ValuePairs.Add("SecondaryAxis.J", Datas[8].ToDouble());
            this.ValuePairs.Add("SecondaryAxis.K", Datas[9].ToDouble());
            this.ValuePairs.Add("TertiaryAxis.I", Datas[10].ToDouble());
            this.ValuePairs.Add("TertiaryAxis.J", Datas[11].ToDouble());
            this.ValuePairs.Add("TertiaryAxis.K", Datas[12].ToDouble());
            this.ValuePairs.Add("Offset.X", Datas[13].ToDouble());
            this.ValuePairs.Add("Offset.Y", Datas[14].ToDouble());
            this.ValuePairs.Add("Offset.Z", Datas[15].ToDouble());
            return true;
        }
        private bool Initialize_Alignment_MCS()
        {
            // MCS carries no numbers, so the same twelve keys are filled with unit axes along X, Y
            // and Z and a zero offset, giving both keywords one key set.
            this.ValuePairs.Add("PrimaryAxis.I", 1.0);
            this.ValuePairs.Add("PrimaryAxis.J", 0.0);
            this.ValuePairs.Add("PrimaryAxis.K", 0.0);
            this.ValuePairs.Add("SecondaryAxis.I", 0.0);
            this.ValuePairs.Add("SecondaryAxis.J", 1.0);
            this.ValuePairs.Add("SecondaryAxis.K", 0.0);
            this.ValuePairs.Add("TertiaryAxis.I", 0.0);
            this.ValuePairs.Add("TertiaryAxis.J", 0.0);
            this.ValuePairs.Add("TertiaryAxis.K", 1.0);
            this.ValuePairs.Add("Offset.X", 0.0);
            this.ValuePairs.Add("Offset.Y", 0.0);
            this.ValuePairs.Add("Offset.Z", 0.0);
            return true;
        }
        #endregion

        #region Method: Initialize Feature Static Statement
        /// <summary>
        /// F and FA lines: Feature_Name and FeatureKeyword are stored before the keyword switch, so
        /// they stay in place even when the chosen sub-parser rejects the line or, for PATERN, adds
        /// nothing.
        /// </summary>
        private bool Initialize_Feat()
        {
            this._statementType = DMOStatementTypes.Feature;
            this.ValuePairs.Add("Feature_Name", Datas[1]);
            this.ValuePairs.Add("FeatureKeyword", Datas[3]);
            // Each supported keyword chooses a fixed column layout; several keywords are reported
            // as not implemented and return false.
            switch (Datas[3])
            {
                case "ARC":
                    return Initialize_Feat_ARC();
                case "CIRCLE":
                    return Initialize_Feat_CIRCLE();
                case "CPARLN":
                    return Initialize_Feat_CPARLN();
                case "CYLNDR":
                    return Initialize_Feat_CYLNDR();
                case "EDGEPT":
                    return Initialize_Feat_EDGEPT();
                case "ELLIPS":
                    return Initialize_Feat_ELLIPS();
                case "GCURVE":
                    return Initialize_Feat_GCURVE();
                case "GSURF":
                    return Initialize_Feat_GSURF();
                case "LINE":
                    return Initialize_Feat_LINE();
                case "OBJECT":
                    return Initialize_Feat_OBJECT();
                case "PARPLN":
                    return Initialize_Feat_PARPLN();
                case "PATERN":
                    return Initialize_Feat_PATERN();
                case "PLANE":
                    return Initialize_Feat_PLANE();
                case "POINT":
                    return Initialize_Feat_POINT();
                case "RCTNGL":
                    return Initialize_Feat_RCTNGL();
                case "SPHERE":
                    return Initialize_Feat_SPHERE();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[3], Text), true);
                    return false;
            }
        }
        #region Method: Initialize Feature ARC Static Statement
        private bool Initialize_Feat_ARC()
        {
            // Arcs get the same Feature_Type as circles, so Feature_Type alone cannot tell them
            // apart; FeatureKeyword still holds ARC.
            this.ValuePairs.Add("Feature_Type", (int)PcdMisObjectTypes.MEASURED_CIRCLE);

            // Var1 keeps the Datas[4] keyword; only INNER and OUTER lead on to parsed numbers.
            this.ValuePairs.Add("Var1", Datas[4]);
            switch (Datas[4])
            {
                case "INNER":
                    return Initialize_Feat_ARC_INNER();
                case "OUTER":
                    return Initialize_Feat_ARC_OUTER();
                case "RAWDAT":
                    return Initialize_Feat_ARC_RAWDAT();
                case "PTDATA":
                    return Initialize_Feat_ARC_PTDATA();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[4], Text), true);
                    return false;
            }
        }

        private bool Initialize_Feat_ARC_INNER()
        {
            // Var2 keeps the coordinate form in Datas[5]; only CART is parsed.
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "CART":
                    return Initialize_Feat_ARC_INNER_CART();
                case "POL":
                    return Initialize_Feat_ARC_INNER_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_ARC_INNER_CART()
        {
            // CART layout: X,Y,Z at Datas[6..8], I,J,K at Datas[9..11] and DIAM at Datas[12]. DIAM
            // is the key a DIAM tolerance reads back from its first reference feature.
            this.ValuePairs.Add("XAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("I", Datas[9].ToDouble());
            this.ValuePairs.Add("J", Datas[10].ToDouble());
            this.ValuePairs.Add("K", Datas[11].ToDouble());
            this.ValuePairs.Add("DIAM", Datas[12].ToDouble());
            return true;
        }
        private bool Initialize_Feat_ARC_INNER_POL()
        {
            // Polar form is reported as not implemented, and the false result fails Initialize for
            // this line.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/ARC,INNER,POL"), true);
            return false;
        }

        /// <summary>
        /// Same layout as INNER; the two differ only in the Var1 value kept.
        /// </summary>
        private bool Initialize_Feat_ARC_OUTER()
        {
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "CART":
                    return Initialize_Feat_ARC_OUTER_CART();
                case "POL":
                    return Initialize_Feat_ARC_OUTER_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_ARC_OUTER_CART()
        {
            // Uses the same column positions as the INNER CART parser.
            this.ValuePairs.Add("XAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("I", Datas[9].ToDouble());
            this.ValuePairs.Add("J", Datas[10].ToDouble());
            this.ValuePairs.Add("K", Datas[11].ToDouble());
            this.ValuePairs.Add("DIAM", Datas[12].ToDouble());
            return true;
        }
        private bool Initialize_Feat_ARC_OUTER_POL()
        {
            // Reported as not implemented; Var1 and Var2 were already stored before the failure.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/ARC,OUTER,POL"), true);
            return false;
        }

        private bool Initialize_Feat_ARC_RAWDAT()
        {
            // Raw-data arcs are rejected before any coordinate is read.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/ARC,RAWDAT"), true);
            return false;
        }

        private bool Initialize_Feat_ARC_PTDATA()
        {
            // Point-data arcs are rejected like raw data.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/ARC,PTDATA"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature CIRCLE Static Statement
        /// <summary>
        /// Circles follow the ARC parser branch for branch, with the same column layout and the
        /// same keys.
        /// </summary>
        private bool Initialize_Feat_CIRCLE()
        {
            this.ValuePairs.Add("Feature_Type", (int)PcdMisObjectTypes.MEASURED_CIRCLE);

            this.ValuePairs.Add("Var1", Datas[4]);
            switch (Datas[4])
            {
                case "INNER":
                    return Initialize_Feat_CIRCLE_INNER();
                case "OUTER":
                    return Initialize_Feat_CIRCLE_OUTER();
                case "RAWDAT":
                    return Initialize_Feat_CIRCLE_RAWDAT();
                case "PTDATA":
                    return Initialize_Feat_CIRCLE_PTDATA();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[4], Text), true);
                    return false;
            }
        }

        private bool Initialize_Feat_CIRCLE_INNER()
        {
            // Var2 holds CART or POL; anything else is reported and fails the line.
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "CART":
                    return Initialize_Feat_CIRCLE_INNER_CART();
                case "POL":
                    return Initialize_Feat_CIRCLE_INNER_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_CIRCLE_INNER_CART()
        {
            // Datas[12] supplies DIAM, the nominal a DIAM tolerance copies when this circle is its
            // first reference feature.
            this.ValuePairs.Add("XAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("I", Datas[9].ToDouble());
            this.ValuePairs.Add("J", Datas[10].ToDouble());
            this.ValuePairs.Add("K", Datas[11].ToDouble());
            this.ValuePairs.Add("DIAM", Datas[12].ToDouble());
            return true;
        }
        private bool Initialize_Feat_CIRCLE_INNER_POL()
        {
            // Polar circles are reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CIRCLE,INNER,POL"), true);
            return false;
        }

        private bool Initialize_Feat_CIRCLE_OUTER()
        {
            // OUTER differs from INNER only in the Var1 value recorded above.
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "CART":
                    return Initialize_Feat_CIRCLE_OUTER_CART();
                case "POL":
                    return Initialize_Feat_CIRCLE_OUTER_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_CIRCLE_OUTER_CART()
        {
            // Same seven columns as the INNER CART circle.
            this.ValuePairs.Add("XAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("I", Datas[9].ToDouble());
            this.ValuePairs.Add("J", Datas[10].ToDouble());
            this.ValuePairs.Add("K", Datas[11].ToDouble());
            this.ValuePairs.Add("DIAM", Datas[12].ToDouble());
            return true;
        }
        private bool Initialize_Feat_CIRCLE_OUTER_POL()
        {
            // Polar outer circles are reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CIRCLE,OUTER,POL"), true);
            return false;
        }

        private bool Initialize_Feat_CIRCLE_RAWDAT()
        {
            // Raw-data circles are rejected before any value is read.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CIRCLE,RAWDAT"), true);
            return false;
        }
        private bool Initialize_Feat_CIRCLE_PTDATA()
        {
            // Point-data circles are rejected like raw data.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CIRCLE,PTDATA"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature CPARLN Static Statement
        /// <summary>
        /// Stored under the line feature type; a third keyword level, Var3 in Datas[6], shifts the
        /// CART columns one place right compared with circles.
        /// </summary>
        private bool Initialize_Feat_CPARLN()
        {
            this.ValuePairs.Add("Feature_Type", (int)PcdMisObjectTypes.MEASURED_LINE);

            this.ValuePairs.Add("Var1", Datas[4]);
            switch (Datas[4])
            {
                case "INNER":
                    return Initialize_Feat_CPARLN_INNER();
                case "OUTER":
                    return Initialize_Feat_CPARLN_OUTER();
                case "RAWDAT":
                    return Initialize_Feat_CPARLN_RAWDAT();
                case "PTDATA":
                    return Initialize_Feat_CPARLN_PTDATA();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[4], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_CPARLN_INNER()
        {
            // Here Var2 is ROUND or FLAT rather than the coordinate form.
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "ROUND":
                    return Initialize_Feat_CPARLN_INNER_ROUND();
                case "FLAT":
                    return Initialize_Feat_CPARLN_INNER_FLAT();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_CPARLN_INNER_ROUND()
        {
            // Var3 holds the coordinate form; only CART is parsed.
            this.ValuePairs.Add("Var3", Datas[6]);
            switch (Datas[6])
            {
                case "CART":
                    return Initialize_Feat_CPARLN_INNER_ROUND_CART();
                case "POL":
                    return Initialize_Feat_CPARLN_INNER_ROUND_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[6], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_CPARLN_INNER_ROUND_CART()
        {
            // Reads X,Y,Z at Datas[7..9] and I,J,K at Datas[10..12], steps over Datas[13..15], and
            // takes LONG and SHORT from Datas[16] and Datas[17], so the line needs at least 18
            // entries.
            this.ValuePairs.Add("XAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[9].ToDouble());
            this.ValuePairs.Add("I", Datas[10].ToDouble());
            this.ValuePairs.Add("J", Datas[11].ToDouble());
            this.ValuePairs.Add("K", Datas[12].ToDouble());
            this.ValuePairs.Add("LONG", Datas[16].ToDouble());
            this.ValuePairs.Add("SHORT", Datas[17].ToDouble());
            return true;
        }
        private bool Initialize_Feat_CPARLN_INNER_ROUND_POL()
        {
            // Polar form is reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CPARLN,INNER,POL"), true);
            return false;
        }
        private bool Initialize_Feat_CPARLN_INNER_FLAT()
        {
            // FLAT branches the same way as ROUND, on Datas[6].
            this.ValuePairs.Add("Var3", Datas[6]);
            switch (Datas[6])
            {
                case "CART":
                    return Initialize_Feat_CPARLN_INNER_FLAT_CART();
                case "POL":
                    return Initialize_Feat_CPARLN_INNER_FLAT_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[6], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_CPARLN_INNER_FLAT_CART()
        {
            // FLAT uses the same columns as ROUND; only Var2 differs.
            this.ValuePairs.Add("XAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[9].ToDouble());
            this.ValuePairs.Add("I", Datas[10].ToDouble());
            this.ValuePairs.Add("J", Datas[11].ToDouble());
            this.ValuePairs.Add("K", Datas[12].ToDouble());
            this.ValuePairs.Add("LONG", Datas[16].ToDouble());
            this.ValuePairs.Add("SHORT", Datas[17].ToDouble());
            return true;
        }
        private bool Initialize_Feat_CPARLN_INNER_FLAT_POL()
        {
            // Reported as not implemented and fails the line.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CPARLN,INNER,POL"), true);
            return false;
        }

        private bool Initialize_Feat_CPARLN_OUTER()
        {
            // OUTER repeats the INNER structure with ROUND and FLAT below it.
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "ROUND":
                    return Initialize_Feat_CPARLN_OUTER_ROUND();
                case "FLAT":
                    return Initialize_Feat_CPARLN_OUTER_FLAT();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_CPARLN_OUTER_ROUND()
        {
            this.ValuePairs.Add("Var3", Datas[6]);
            switch (Datas[6])
            {
                case "CART":
                    return Initialize_Feat_CPARLN_OUTER_ROUND_CART();
                case "POL":
                    return Initialize_Feat_CPARLN_OUTER_ROUND_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[6], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_CPARLN_OUTER_ROUND_CART()
        {
            // Same columns as the INNER variants, LONG and SHORT again at Datas[16] and Datas[17].
            this.ValuePairs.Add("XAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[9].ToDouble());
            this.ValuePairs.Add("I", Datas[10].ToDouble());
            this.ValuePairs.Add("J", Datas[11].ToDouble());
            this.ValuePairs.Add("K", Datas[12].ToDouble());
            this.ValuePairs.Add("LONG", Datas[16].ToDouble());
            this.ValuePairs.Add("SHORT", Datas[17].ToDouble());
            return true;
        }
        private bool Initialize_Feat_CPARLN_OUTER_ROUND_POL()
        {
            // Reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CPARLN,OUTER,POL"), true);
            return false;
        }
        private bool Initialize_Feat_CPARLN_OUTER_FLAT()
        {
            this.ValuePairs.Add("Var3", Datas[6]);
            switch (Datas[6])
            {
                case "CART":
                    return Initialize_Feat_CPARLN_OUTER_FLAT_CART();
                case "POL":
                    return Initialize_Feat_CPARLN_OUTER_FLAT_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[6], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_CPARLN_OUTER_FLAT_CART()
        {
            // Identical column positions to the other three CPARLN CART parsers.
            this.ValuePairs.Add("XAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[9].ToDouble());
            this.ValuePairs.Add("I", Datas[10].ToDouble());
            this.ValuePairs.Add("J", Datas[11].ToDouble());
            this.ValuePairs.Add("K", Datas[12].ToDouble());
            this.ValuePairs.Add("LONG", Datas[16].ToDouble());
            this.ValuePairs.Add("SHORT", Datas[17].ToDouble());
            return true;
        }
        private bool Initialize_Feat_CPARLN_OUTER_FLAT_POL()
        {
            // Reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CPARLN,OUTER,POL"), true);
            return false;
        }

        private bool Initialize_Feat_CPARLN_RAWDAT()
        {
            // Raw-data forms are rejected for CPARLN as for other features.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CPARLN,RAWDAT"), true);
            return false;
        }

        private bool Initialize_Feat_CPARLN_PTDATA()
        {
            // Point-data forms are rejected as well.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CPARLN,PTDATA"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature CYLNDR Static Statement
        /// <summary>
        /// Cylinders write position and direction but no diameter key, so a DIAM tolerance that
        /// references a cylinder finds no Nominal.
        /// </summary>
        private bool Initialize_Feat_CYLNDR()
        {
            this.ValuePairs.Add("Feature_Type", (int)PcdMisObjectTypes.MEASURED_CYLINDER);

            this.ValuePairs.Add("Var1", Datas[4]);
            switch (Datas[4])
            {
                case "INNER":
                    return Initialize_Feat_CYLNDR_INNER();
                case "OUTER":
                    return Initialize_Feat_CYLNDR_OUTER();
                case "RAWDAT":
                    return Initialize_Feat_CYLNDR_RAWDAT();
                case "PTDATA":
                    return Initialize_Feat_CYLNDR_PTDATA();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[4], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_CYLNDR_INNER()
        {
            // Var2 holds CART or POL.
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "CART":
                    return Initialize_Feat_CYLNDR_INNER_CART();
                case "POL":
                    return Initialize_Feat_CYLNDR_INNER_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_CYLNDR_INNER_CART()
        {
            // X,Y,Z at Datas[6..8] and I,J,K at Datas[9..11]; columns from Datas[12] on are not
            // read.
            this.ValuePairs.Add("XAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("I", Datas[9].ToDouble());
            this.ValuePairs.Add("J", Datas[10].ToDouble());
            this.ValuePairs.Add("K", Datas[11].ToDouble());
            return true;
        }
        private bool Initialize_Feat_CYLNDR_INNER_POL()
        {
            // Polar cylinders are reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CYLNDR,INNER,POL"), true);
            return false;
        }

        private bool Initialize_Feat_CYLNDR_OUTER()
        {
            // OUTER differs from INNER only in Var1.
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "CART":
                    return Initialize_Feat_CYLNDR_OUTER_CART();
                case "POL":
                    return Initialize_Feat_CYLNDR_OUTER_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_CYLNDR_OUTER_CART()
        {
            // Same six columns as the INNER cylinder.
            this.ValuePairs.Add("XAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("I", Datas[9].ToDouble());
            this.ValuePairs.Add("J", Datas[10].ToDouble());
            this.ValuePairs.Add("K", Datas[11].ToDouble());
            return true;
        }
        private bool Initialize_Feat_CYLNDR_OUTER_POL()
        {
            // Reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CYLNDR,OUTER,POL"), true);
            return false;
        }

        private bool Initialize_Feat_CYLNDR_RAWDAT()
        {
            // Raw-data cylinders are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CYLNDR,RAWDAT"), true);
            return false;
        }

        private bool Initialize_Feat_CYLNDR_PTDATA()
        {
            // Point-data cylinders are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/CYLNDR,PTDATA"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature EDGEPT Static Statement
        /// <summary>
        /// Edge points have no INNER/OUTER level: Datas[4] is the coordinate form itself, so CART
        /// values start one column earlier, at Datas[5].
        /// </summary>
        private bool Initialize_Feat_EDGEPT()
        {
            this.ValuePairs.Add("Feature_Type", (int)PcdMisObjectTypes.MEASURED_POINT);

            this.ValuePairs.Add("Var1", Datas[4]);
            switch (Datas[4])
            {
                case "CART":
                    return Initialize_Feat_EDGEPT_CART();
                case "POL":
                    return Initialize_Feat_EDGEPT_POL();
                case "RAWDAT":
                    return Initialize_Feat_EDGEPT_RAWDAT();
                case "PTDATA":
                    return Initialize_Feat_EDGEPT_PTDATA();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[4], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_EDGEPT_CART()
        {
            // X,Y,Z at Datas[5..7] and I,J,K at Datas[8..10].
            this.ValuePairs.Add("XAXIS", Datas[5].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("I", Datas[8].ToDouble());
            this.ValuePairs.Add("J", Datas[9].ToDouble());
            this.ValuePairs.Add("K", Datas[10].ToDouble());
            return true;
        }
        private bool Initialize_Feat_EDGEPT_POL()
        {
            // Polar edge points are reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/EDGEPT,POL"), true);
            return false;
        }
        private bool Initialize_Feat_EDGEPT_RAWDAT()
        {
            // Raw-data edge points are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/EDGEPT,RAWDAT"), true);
            return false;
        }
        private bool Initialize_Feat_EDGEPT_PTDATA()
        {
            // Point-data edge points are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/EDGEPT,PTDATA"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature ELLIPS Static Statement
        /// <summary>
        /// Ellipses get the AUTO_ELLIPSE type, unlike the MEASURED types used for the other shapes.
        /// </summary>
        private bool Initialize_Feat_ELLIPS()
        {
            this.ValuePairs.Add("Feature_Type", (int)PcdMisObjectTypes.AUTO_ELLIPSE);

            this.ValuePairs.Add("Var1", Datas[4]);
            switch (Datas[4])
            {
                case "INNER":
                    return Initialize_Feat_ELLIPS_INNER();
                case "OUTER":
                    return Initialize_Feat_ELLIPS_OUTER();
                case "RAWDAT":
                    return Initialize_Feat_ELLIPS_RAWDAT();
                case "PTDATA":
                    return Initialize_Feat_ELLIPS_PTDATA();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[4], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_ELLIPS_INNER()
        {
            // Var2 holds CART or POL.
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "CART":
                    return Initialize_Feat_ELLIPS_INNER_CART();
                case "POL":
                    return Initialize_Feat_ELLIPS_INNER_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_ELLIPS_INNER_CART()
        {
            // X,Y,Z at Datas[6..8], the StartPoint triple at Datas[9..11], then I,J,K at
            // Datas[13..15] with Datas[12] passed over; at least 16 entries are needed.
            this.ValuePairs.Add("XAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("StartPointXAXIS", Datas[9].ToDouble());
            this.ValuePairs.Add("StartPointYAXIS", Datas[10].ToDouble());
            this.ValuePairs.Add("StartPointZAXIS", Datas[11].ToDouble());
            this.ValuePairs.Add("I", Datas[13].ToDouble());
            this.ValuePairs.Add("J", Datas[14].ToDouble());
            this.ValuePairs.Add("K", Datas[15].ToDouble());
            return true;
        }
        private bool Initialize_Feat_ELLIPS_INNER_POL()
        {
            // Polar ellipses are reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/ELLIPS,INNER,POL"), true);
            return false;
        }

        private bool Initialize_Feat_ELLIPS_OUTER()
        {
            // OUTER differs from INNER only in Var1.
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "CART":
                    return Initialize_Feat_ELLIPS_OUTER_CART();
                case "POL":
                    return Initialize_Feat_ELLIPS_OUTER_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_ELLIPS_OUTER_CART()
        {
            // Same column positions as the INNER ellipse, including the gap at Datas[12].
            this.ValuePairs.Add("XAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("StartPointXAXIS", Datas[9].ToDouble());
            this.ValuePairs.Add("StartPointYAXIS", Datas[10].ToDouble());
            this.ValuePairs.Add("StartPointZAXIS", Datas[11].ToDouble());
            this.ValuePairs.Add("I", Datas[13].ToDouble());
            this.ValuePairs.Add("J", Datas[14].ToDouble());
            this.ValuePairs.Add("K", Datas[15].ToDouble());
            return true;
        }
        private bool Initialize_Feat_ELLIPS_OUTER_POL()
        {
            // Reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/ELLIPS,OUTER,POL"), true);
            return false;
        }

        private bool Initialize_Feat_ELLIPS_RAWDAT()
        {
            // Raw-data ellipses are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/ELLIPS,RAWDAT"), true);
            return false;
        }

        private bool Initialize_Feat_ELLIPS_PTDATA()
        {
            // Point-data ellipses are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/ELLIPS,PTDATA"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature GCURVE Static Statement
        private bool Initialize_Feat_GCURVE()
        {
            // Rejected at the keyword level, so no Feature_Type or Var1 is stored, only the name
            // and keyword.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/GCURVE"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature GSURF Static Statement
        private bool Initialize_Feat_GSURF()
        {
            // Rejected at the keyword level like GCURVE.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/GSURF"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature LINE Static Statement
        private bool Initialize_Feat_LINE()
        {
            // Lines use UNBND and BND where round shapes use INNER and OUTER.
            this.ValuePairs.Add("Feature_Type", (int)PcdMisObjectTypes.MEASURED_LINE);

            this.ValuePairs.Add("Var1", Datas[4]);
            switch (Datas[4])
            {
                case "UNBND":
                    return Initialize_Feat_LINE_UNBND();
                case "BND":
                    return Initialize_Feat_LINE_BND();
                case "RAWDAT":
                    return Initialize_Feat_LINE_RAWDAT();
                case "PTDATA":
                    return Initialize_Feat_LINE_PTDATA();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[4], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_LINE_UNBND()
        {
            // Var2 holds CART or POL.
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "CART":
                    return Initialize_Feat_LINE_UNBND_CART();
                case "POL":
                    return Initialize_Feat_LINE_UNBND_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_LINE_UNBND_CART()
        {
            // Unbounded line: X,Y,Z and I,J,K at Datas[6..11].
            this.ValuePairs.Add("XAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("I", Datas[9].ToDouble());
            this.ValuePairs.Add("J", Datas[10].ToDouble());
            this.ValuePairs.Add("K", Datas[11].ToDouble());
            return true;
        }
        private bool Initialize_Feat_LINE_UNBND_POL()
        {
            // Reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/LINE,UNBND,POL"), true);
            return false;
        }

        private bool Initialize_Feat_LINE_BND()
        {
            // Var2 holds CART or POL for bounded lines too.
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "CART":
                    return Initialize_Feat_LINE_BND_CART();
                case "POL":
                    return Initialize_Feat_LINE_BND_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_LINE_BND_CART()
        {
            // Bounded line: the second triple is stored as StartPoint coordinates and no I,J,K is
            // written, so readers must check Var1 before asking for I.
            this.ValuePairs.Add("XAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("StartPointXAXIS", Datas[9].ToDouble());
            this.ValuePairs.Add("StartPointYAXIS", Datas[10].ToDouble());
            this.ValuePairs.Add("StartPointZAXIS", Datas[11].ToDouble());
            return true;
        }
        private bool Initialize_Feat_LINE_BND_POL()
        {
            // Reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/LINE,BND,POL"), true);
            return false;
        }

        private bool Initialize_Feat_LINE_RAWDAT()
        {
            // Raw-data lines are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/LINE,RAWDAT"), true);
            return false;
        }

        private bool Initialize_Feat_LINE_PTDATA()
        {
            // Point-data lines are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/LINE,PTDATA"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature OBJECT Static Statement
        private bool Initialize_Feat_OBJECT()
        {
            // Rejected at the keyword level; only Feature_Name and FeatureKeyword are stored.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/OBJECT"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature PARPLN Static Statement
        private bool Initialize_Feat_PARPLN()
        {
            // Rejected at the keyword level.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/PARPLN"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature PATRN Static Statement
        /// <summary>
        /// Accepted without parsing: the type goes back to None, so IsSelected skips the feature
        /// rules, yet the mode section of Initialize still marks F or FA patterns Nominal or Actual
        /// and pairs them.
        /// </summary>
        private bool Initialize_Feat_PATERN()
        {
            this._statementType = DMOStatementTypes.None;
            return true;
        }
        #endregion
        #region Method: Initialize Feature PLANE Static Statement
        /// <summary>
        /// Like points, planes read the form from Datas[4] and the numbers from Datas[5] on.
        /// </summary>
        private bool Initialize_Feat_PLANE()
        {
            this.ValuePairs.Add("Feature_Type", (int)PcdMisObjectTypes.MEASURED_PLANE);

            this.ValuePairs.Add("Var1", Datas[4]);
            switch (Datas[4])
            {
                case "CART":
                    return Initialize_Feat_PLANE_CART();
                case "POL":
                    return Initialize_Feat_PLANE_POL();
                case "RAWDAT":
                    return Initialize_Feat_PLANE_RAWDAT();
                case "PTDATA":
                    return Initialize_Feat_PLANE_PTDATA();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[4], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_PLANE_CART()
        {
            // X,Y,Z at Datas[5..7] and I,J,K at Datas[8..10].
            this.ValuePairs.Add("XAXIS", Datas[5].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("I", Datas[8].ToDouble());
            this.ValuePairs.Add("J", Datas[9].ToDouble());
            this.ValuePairs.Add("K", Datas[10].ToDouble());
            return true;
        }
        private bool Initialize_Feat_PLANE_POL()
        {
            // Polar planes are reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/PLANE,POL"), true);
            return false;
        }
        private bool Initialize_Feat_PLANE_RAWDAT()
        {
            // Raw-data planes are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/PLANE,RAWDAT"), true);
            return false;
        }
        private bool Initialize_Feat_PLANE_PTDATA()
        {
            // Point-data planes are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/PLANE,PTDATA"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature POINT Static Statement
        private bool Initialize_Feat_POINT()
        {
            // Stored with the same type as edge points; FeatureKeyword separates them.
            this.ValuePairs.Add("Feature_Type", (int)PcdMisObjectTypes.MEASURED_POINT);

            this.ValuePairs.Add("Var1", Datas[4]);
            switch (Datas[4])
            {
                case "CART":
                    return Initialize_Feat_POINT_CART();
                case "POL":
                    return Initialize_Feat_POINT_POL();
                case "RAWDAT":
                    return Initialize_Feat_POINT_RAWDAT();
                case "PTDATA":
                    return Initialize_Feat_POINT_PTDATA();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[4], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_POINT_CART()
        {
            // Same columns as EDGEPT CART: X,Y,Z at Datas[5..7], I,J,K at Datas[8..10].
            this.ValuePairs.Add("XAXIS", Datas[5].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("I", Datas[8].ToDouble());
            this.ValuePairs.Add("J", Datas[9].ToDouble());
            this.ValuePairs.Add("K", Datas[10].ToDouble());
            return true;
        }
        private bool Initialize_Feat_POINT_POL()
        {
            // Polar points are reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/POINT,POL"), true);
            return false;
        }
        private bool Initialize_Feat_POINT_RAWDAT()
        {
            // Raw-data points are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/POINT,RAWDAT"), true);
            return false;
        }
        private bool Initialize_Feat_POINT_PTDATA()
        {
            // Point-data points are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/POINT,PTDATA"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature RCTNGL Static Statement
        private bool Initialize_Feat_RCTNGL()
        {
            // Rejected at the keyword level.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/RCTNGL"), true);
            return false;
        }
        #endregion
        #region Method: Initialize Feature SPHERE Static Statement
        private bool Initialize_Feat_SPHERE()
        {
            // INNER spheres use the ellipse column layout, while OUTER spheres keep only a
            // position.
            this.ValuePairs.Add("Feature_Type", (int)PcdMisObjectTypes.MEASURED_SPHERE);

            this.ValuePairs.Add("Var1", Datas[4]);
            switch (Datas[4])
            {
                case "INNER":
                    return Initialize_Feat_SPHERE_INNER();
                case "OUTER":
                    return Initialize_Feat_SPHERE_OUTER();
                case "RAWDAT":
                    return Initialize_Feat_SPHERE_RAWDAT();
                case "PTDATA":
                    return Initialize_Feat_SPHERE_PTDATA();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[4], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_SPHERE_INNER()
        {
            // Var2 holds CART or POL.
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "CART":
                    return Initialize_Feat_SPHERE_INNER_CART();
                case "POL":
                    return Initialize_Feat_SPHERE_INNER_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_SPHERE_INNER_CART()
        {
            // X,Y,Z at Datas[6..8], StartPoint at Datas[9..11], I,J,K at Datas[13..15].
            this.ValuePairs.Add("XAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[8].ToDouble());
            this.ValuePairs.Add("StartPointXAXIS", Datas[9].ToDouble());
            this.ValuePairs.Add("StartPointYAXIS", Datas[10].ToDouble());
            this.ValuePairs.Add("StartPointZAXIS", Datas[11].ToDouble());
            this.ValuePairs.Add("I", Datas[13].ToDouble());
            this.ValuePairs.Add("J", Datas[14].ToDouble());
            this.ValuePairs.Add("K", Datas[15].ToDouble());
            return true;
        }
        private bool Initialize_Feat_SPHERE_INNER_POL()
        {
            // Reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/SPHERE,INNER,POL"), true);
            return false;
        }

        private bool Initialize_Feat_SPHERE_OUTER()
        {
            // Var2 holds CART or POL.
            this.ValuePairs.Add("Var2", Datas[5]);
            switch (Datas[5])
            {
                case "CART":
                    return Initialize_Feat_SPHERE_OUTER_CART();
                case "POL":
                    return Initialize_Feat_SPHERE_OUTER_POL();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_Feat_SPHERE_OUTER_CART()
        {
            // OUTER reads only X,Y,Z at Datas[6..8]; unlike INNER it writes no StartPoint or I,J,K
            // keys.
            this.ValuePairs.Add("XAXIS", Datas[6].ToDouble());
            this.ValuePairs.Add("YAXIS", Datas[7].ToDouble());
            this.ValuePairs.Add("ZAXIS", Datas[8].ToDouble());
            return true;
        }
        private bool Initialize_Feat_SPHERE_OUTER_POL()
        {
            // Reported as not implemented.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/SPHERE,OUTER,POL"), true);
            return false;
        }

        private bool Initialize_Feat_SPHERE_RAWDAT()
        {
            // Raw-data spheres are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/SPHERE,RAWDAT"), true);
            return false;
        }

        private bool Initialize_Feat_SPHERE_PTDATA()
        {
            // Point-data spheres are rejected.
            ExceptionHandler.ThrowException(string.Format("Not implement {0}", "Feat/SPHERE,PTDATA"), true);
            return false;
        }
        #endregion
        #endregion

        #region Method: Initialize Tol Static Statement
        /// <summary>
        /// T and TA lines: collects the referenced features from the current OUTPUT line, works out
        /// Dimension_Name and Variable_Name from the name in Datas[1], then hands off to the
        /// nominal or actual parser. The reference list comes first because both the name fallback
        /// and the CORTOL, WIDTH and DIAM parsers read ReferenceFeature1LineObject.
        /// </summary>
        private bool Initialize_Tol()
        {
            this._statementType = DMOStatementTypes.Tolerance;

            #region Set _referenceFeatureLineObjects
            // Without an OUTPUT line above, the list stays empty and every ReferenceFeatureN
            // property returns null.
            if (this.OutputLineObject != null)
            {
                // The OUTPUT line is read as (flag, name) pairs at Datas[1],Datas[2], then
                // Datas[3],Datas[4], and so on; i numbers the pair.
                int i = 1;
                while (true)
                {
                    // Pair i needs index 2i, so a count below 2i+1 ends the scan: with five
                    // entries, OUTPUT plus two pairs, i=3 needs seven and stops.
                    if (this.OutputLineObject.Datas.Count() < 1 + i * 2)
                    {
                        break;
                    }
                    else
                    {
                        string featFlag = this.OutputLineObject.Datas[i * 2 - 1];
                        string featName = this.OutputLineObject.Datas[i * 2];
                        // The scan stops at the first pair whose flag is not F or FA, so features
                        // listed after any other entry are not referenced.
                        if (featFlag != "F" && featFlag != "FA")
                        {
                            break;
                        }
                        // Only lines with a lower Index qualify, so a feature defined after the
                        // tolerance is never referenced; of several earlier lines with the same
                        // flag and name, the first in list order is taken.
                        LineObjectDMO featLineObject = this._importDataFromDMO.LineObjects.FirstOrDefault(p =>
                            p.Index < this.Index && p.Datas.Count() >= 2 && p.Datas[0] == featFlag && p.Datas[1] == featName) as LineObjectDMO;
                        if (featLineObject == null)
                        {
                            // A feature name with no earlier line ends the scan, and later pairs
                            // are not looked at.
                            break;
                        }
                        #region Insert to sequence
                        // Inserting at the front reverses the order: for OUTPUT,F,A,F,B the list
                        // becomes [B, A], so ReferenceFeature1 is B, the last feature named on the
                        // OUTPUT line.
                        this._referenceFeatureLineObjects.Insert(0, featLineObject);
                        #endregion
                        i++;
                    }
                }
            }

            #endregion

            #region Set Variable_Name, Dimension_Name
            // Splits the tolerance name at its last character from the owner's
            // SeparatorForVariableName set; a name without any such character serves as both
            // names.
            int lastIndexOfAny = this.Datas[1].LastIndexOfAny(this._importDataFromDMO.SeparatorForVariableName);
            if (lastIndexOfAny == -1)
            {
                this.ValuePairs.Add("Dimension_Name", this.Datas[1]);
                this.ValuePairs.Add("Variable_Name", this.Datas[1]);
            }
            else
            {
                // Example with '_' in the set: "POS_1__X" splits at the last '_' into "POS_1_" and
                // "X", and TrimEnd removes trailing separators, giving Dimension_Name "POS_1" and
                // Variable_Name "X".
                this.ValuePairs.Add("Dimension_Name", this.Datas[1].Substring(0, lastIndexOfAny).TrimEnd(this._importDataFromDMO.SeparatorForVariableName));
                this.ValuePairs.Add("Variable_Name", this.Datas[1].Substring(lastIndexOfAny + 1));
            }

            // Another line with the same keyword and name makes this one secondary; the check
            // covers every other line in LineObjects, earlier or later, so the first line of such
            // a group counts as secondary too.
            bool isSecondary = this._importDataFromDMO.LineObjects.Exists(p =>
                (p != this) && p.Datas.Count() >= 2 && p.Datas[0] == Datas[0] && p.Datas[1] == this.Datas[1]);
            if (isSecondary)
            {
                var x = this.Prev as LineObjectDMO;
                // A secondary line takes Dimension_Name from the line directly before it when that
                // line has the same keyword and a non-null Dimension_Name, so a run of such lines
                // carries one dimension name down.
                if (x != null && x.Datas.Count() > 0 && (x.Datas[0] == Datas[0]) && x.ValuePairs.ContainsKey("Dimension_Name") && x.ValuePairs["Dimension_Name"] != null)
                {
                    // The indexer replaces the value added above; Add would throw on the existing
                    // key.
                    this.ValuePairs["Dimension_Name"] = x.ValuePairs["Dimension_Name"];
                }
                else if (this.ReferenceFeature1LineObject != null && this.ReferenceFeature1LineObject.ValuePairs.ContainsKey("Feature_Name") && this.ReferenceFeature1LineObject.ValuePairs["Feature_Name"] != null)
                {
                    // Otherwise the first reference feature's name is used; with neither source,
                    // the name split above is kept.
                    this.ValuePairs["Dimension_Name"] = this.ReferenceFeature1LineObject.ValuePairs["Feature_Name"];
                }
            }
            #endregion

            // Only T and TA reach this method, so anything other than T takes the actual path.
            if (Datas[0] == "T")
            {
                return Initialize_T_Tol();
            }
            else
            {
                return Initialize_TA_Tol();
            }
        }

        /// <summary>
        /// Nominal side: TolKeyword is stored, then Nominal, Lower_Tolerance and Upper_Tolerance
        /// are read from positions that depend on the keyword.
        /// </summary>
        private bool Initialize_T_Tol()
        {
            this.ValuePairs.Add("TolKeyword", this.Datas[3]);
            switch (Datas[3])
            {
                case "CORTOL":
                    return Initialize_T_Tol_CORTOL();
                case "PROFP":
                    return Initialize_T_Tol_PROFP();
                case "PROFS":
                    return Initialize_T_Tol_PROFS();
                case "WIDTH":
                    return Initialize_T_Tol_WIDTH();
                case "DIAM":
                    return Initialize_T_Tol_DIAM();
                case "CYLCTY":
                    return Initialize_T_Tol_CYLCTY();
                case "FLAT":
                    return Initialize_T_Tol_FLAT();
                case "DISTB":
                    return Initialize_T_Tol_DISTB();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[3], Text), true);
                    return false;
            }
        }
        private bool Initialize_T_Tol_CORTOL()
        {
            // Datas[4] names a key of the first reference feature, such as XAXIS, and that
            // feature's stored value becomes Nominal; the limits follow in Datas[5] and Datas[6].
            // Without a reference feature or the key, Nominal is left out rather than set to zero.
            this.ValuePairs.Add("Var1", Datas[4]);
            if (this.ReferenceFeature1LineObject != null && this.ReferenceFeature1LineObject.ValuePairs.ContainsKey(Datas[4]))
            {
                // The cast unboxes the stored object, so the value under that key must be a boxed
                // double.
                this.ValuePairs.Add("Nominal", (double)this.ReferenceFeature1LineObject.ValuePairs[Datas[4]]);
            }
            this.ValuePairs.Add("Lower_Tolerance", Datas[5].ToDouble());
            this.ValuePairs.Add("Upper_Tolerance", Datas[6].ToDouble());
            return true;
        }
        private bool Initialize_T_Tol_PROFP()
        {
            // Profile tolerances get a nominal of zero, with the limits at Datas[4] and Datas[5].
            this.ValuePairs.Add("Nominal", 0.0);
            this.ValuePairs.Add("Lower_Tolerance", Datas[4].ToDouble());
            this.ValuePairs.Add("Upper_Tolerance", Datas[5].ToDouble());
            return true;
        }
        private bool Initialize_T_Tol_PROFS()
        {
            // Same layout as PROFP.
            this.ValuePairs.Add("Nominal", 0.0);
            this.ValuePairs.Add("Lower_Tolerance", Datas[4].ToDouble());
            this.ValuePairs.Add("Upper_Tolerance", Datas[5].ToDouble());
            return true;
        }
        private bool Initialize_T_Tol_WIDTH()
        {
            // WIDTH takes its nominal key from Datas[6] when that entry exists; the limits come
            // first, at Datas[4] and Datas[5].
            if (Datas.Count() > 6)
            {
                if (this.ReferenceFeature1LineObject != null && this.ReferenceFeature1LineObject.ValuePairs.ContainsKey(Datas[6]))
                {
                    this.ValuePairs.Add("Nominal", (double)this.ReferenceFeature1LineObject.ValuePairs[Datas[6]]);
                }
            }
            this.ValuePairs.Add("Lower_Tolerance", Datas[4].ToDouble());
            this.ValuePairs.Add("Upper_Tolerance", Datas[5].ToDouble());
            return true;
        }
        private bool Initialize_T_Tol_DIAM()
        {
            if (Datas.Count() > 3)
            {
                // On this path Datas[3] is the keyword DIAM itself, so the lookup reads the DIAM
                // value that the arc and circle CART parsers store on the first reference feature.
                if (this.ReferenceFeature1LineObject != null && this.ReferenceFeature1LineObject.ValuePairs.ContainsKey(Datas[3]))
                {
                    this.ValuePairs.Add("Nominal", (double)this.ReferenceFeature1LineObject.ValuePairs[Datas[3]]);
                }
            }
            this.ValuePairs.Add("Lower_Tolerance", Datas[4].ToDouble());
            this.ValuePairs.Add("Upper_Tolerance", Datas[5].ToDouble());
            return true;
        }
        private bool Initialize_T_Tol_CYLCTY()
        {
            // Form tolerances are one-sided: nominal and lower are zero and Datas[4] is the upper
            // limit.
            this.ValuePairs.Add("Nominal", 0.0);
            this.ValuePairs.Add("Lower_Tolerance", 0.0);
            this.ValuePairs.Add("Upper_Tolerance", Datas[4].ToDouble());
            return true;
        }
        private bool Initialize_T_Tol_FLAT()
        {
            // Same one-sided layout as CYLCTY.
            this.ValuePairs.Add("Nominal", 0.0);
            this.ValuePairs.Add("Lower_Tolerance", 0.0);
            this.ValuePairs.Add("Upper_Tolerance", Datas[4].ToDouble());
            return true;
        }
        private bool Initialize_T_Tol_DISTB()
        {
            // DISTB has a sub-keyword in Datas[4], which moves the numeric columns one place
            // right.
            switch (Datas[4])
            {
                case "NOMINL":
                    return Initialize_T_Tol_DISTB_NOMINL();
                case "LIMIT":
                    return Initialize_T_Tol_DISTB_LIMIT();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[4], Text), true);
                    return false;
            }
        }
        private bool Initialize_T_Tol_DISTB_NOMINL()
        {
            // NOMINL: nominal, lower and upper at Datas[5..7], Var3 at Datas[8], and Var4 at
            // Datas[9] only when a tenth entry exists.
            this.ValuePairs.Add("Nominal", Datas[5].ToDouble());
            this.ValuePairs.Add("Lower_Tolerance", Datas[6].ToDouble());
            this.ValuePairs.Add("Upper_Tolerance", Datas[7].ToDouble());
            this.ValuePairs.Add("Var3", Datas[8]);
            if (Datas.Count() >= 10)
            {
                this.ValuePairs.Add("Var4", Datas[9]);
            }
            return true;
        }
        private bool Initialize_T_Tol_DISTB_LIMIT()
        {
            // LIMIT: nominal zero, the two limits at Datas[5] and Datas[6], Var3 at Datas[7], and
            // Var4 at Datas[8] when a ninth entry exists.
            this.ValuePairs.Add("Nominal", 0.0);
            this.ValuePairs.Add("Lower_Tolerance", Datas[5].ToDouble());
            this.ValuePairs.Add("Upper_Tolerance", Datas[6].ToDouble());
            this.ValuePairs.Add("Var3", Datas[7]);
            if (Datas.Count() >= 9)
            {
                this.ValuePairs.Add("Var4", Datas[8]);
            }
            return true;
        }

        /// <summary>
        /// Actual side: mostly Actual and Deviation, plus Var2 from the column after the numbers;
        /// these keys are what a TA line offers alongside its paired T line.
        /// </summary>
        private bool Initialize_TA_Tol()
        {
            this.ValuePairs.Add("TolKeyword", this.Datas[3]);
            switch (Datas[3])
            {
                case "CORTOL":
                    return Initialize_TA_Tol_CORTOL();
                case "PROFP":
                    return Initialize_TA_Tol_PROFP();
                case "PROFS":
                    return Initialize_TA_Tol_PROFS();
                case "WIDTH":
                    return Initialize_TA_Tol_WIDTH();
                case "DIAM":
                    return Initialize_TA_Tol_DIAM();
                case "CYLCTY":
                    return Initialize_TA_Tol_CYLCTY();
                case "FLAT":
                    return Initialize_TA_Tol_FLAT();
                case "DISTB":
                    return Initialize_TA_Tol_DISTB();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[3], Text), true);
                    return false;
            }
        }
        private bool Initialize_TA_Tol_CORTOL()
        {
            // Actual comes from the first reference feature, which is an FA line when the OUTPUT
            // pair used the FA flag; Deviation is read from Datas[5] and Var2 from Datas[6].
            this.ValuePairs.Add("Var1", Datas[4]);
            if (this.ReferenceFeature1LineObject != null && this.ReferenceFeature1LineObject.ValuePairs.ContainsKey(Datas[4]))
            {
                this.ValuePairs.Add("Actual", (double)this.ReferenceFeature1LineObject.ValuePairs[Datas[4]]);
            }
            this.ValuePairs.Add("Deviation", Datas[5].ToDouble());
            this.ValuePairs.Add("Var2", Datas[6]);
            return true;
        }
        private bool Initialize_TA_Tol_PROFP()
        {
            // A single measured value at Datas[4] fills both Actual and Deviation.
            this.ValuePairs.Add("Actual", Datas[4].ToDouble());
            this.ValuePairs.Add("Deviation", Datas[4].ToDouble());
            this.ValuePairs.Add("Var2", Datas[5]);
            return true;
        }
        private bool Initialize_TA_Tol_PROFS()
        {
            // Chosen by Datas[5]: the AVGDEV entry means a single value, and anything else is read
            // as a second number to average with Datas[4].
            switch (Datas[5])
            {
                case "AVGDEV":
                    return Initialize_TA_Tol_PROFS_AVGDEV();
                default:
                    return Initialize_TA_Tol_PROFS_Default();
            }
        }
        private bool Initialize_TA_Tol_PROFS_AVGDEV()
        {
            // Datas[4] fills both keys, and Var2 moves to Datas[6], past the AVGDEV entry.
            this.ValuePairs.Add("Actual", Datas[4].ToDouble());
            this.ValuePairs.Add("Deviation", Datas[4].ToDouble());
            this.ValuePairs.Add("Var2", Datas[6]);
            return true;
        }
        private bool Initialize_TA_Tol_PROFS_Default()
        {
            // Midpoint of the two values: 0.02 and 0.04 give 0.03 for both Actual and Deviation.
            this.ValuePairs.Add("Actual", (Datas[4].ToDouble() + Datas[5].ToDouble()) / 2);
            this.ValuePairs.Add("Deviation", (Datas[4].ToDouble() + Datas[5].ToDouble()) / 2);
            this.ValuePairs.Add("Var2", Datas[6]);
            return true;
        }
        private bool Initialize_TA_Tol_WIDTH()
        {
            // Only Deviation is written, so Actual is missing for WIDTH and DIAM lines.
            this.ValuePairs.Add("Deviation", Datas[4].ToDouble());
            this.ValuePairs.Add("Var2", Datas[5]);
            return true;
        }
        private bool Initialize_TA_Tol_DIAM()
        {
            // Same layout as WIDTH.
            this.ValuePairs.Add("Deviation", Datas[4].ToDouble());
            this.ValuePairs.Add("Var2", Datas[5]);
            return true;
        }
        private bool Initialize_TA_Tol_CYLCTY()
        {
            // One value at Datas[4] fills Actual and Deviation, with Var2 at Datas[5].
            this.ValuePairs.Add("Actual", Datas[4].ToDouble());
            this.ValuePairs.Add("Deviation", Datas[4].ToDouble());
            this.ValuePairs.Add("Var2", Datas[5]);
            return true;
        }
        private bool Initialize_TA_Tol_FLAT()
        {
            // Same layout as CYLCTY.
            this.ValuePairs.Add("Actual", Datas[4].ToDouble());
            this.ValuePairs.Add("Deviation", Datas[4].ToDouble());
            this.ValuePairs.Add("Var2", Datas[5]);
            return true;
        }
        private bool Initialize_TA_Tol_DISTB()
        {
            // The order differs from the nominal DISTB: Var2 comes from Datas[4] and the NOMINL or
            // LIMIT sub-keyword from Datas[5].
            this.ValuePairs.Add("Var2", Datas[4]);
            switch (Datas[5])
            {
                case "NOMINL":
                    return Initialize_TA_Tol_DISTB_NOMINL();
                case "LIMIT":
                    return Initialize_TA_Tol_DISTB_LIMIT();
                default:
                    ExceptionHandler.ThrowException(string.Format("Wrong keyword \"{0}\" in ({1})", Datas[5], Text), true);
                    return false;
            }
        }
        private bool Initialize_TA_Tol_DISTB_NOMINL()
        {
            // NOMINL: Datas[6] fills Actual and Deviation, Var3 is Datas[9], and Var4 is Datas[10]
            // when an eleventh entry exists.
            this.ValuePairs.Add("Actual", Datas[6].ToDouble());
            this.ValuePairs.Add("Deviation", Datas[6].ToDouble());
            this.ValuePairs.Add("Var3", Datas[9]);
            if (Datas.Count() >= 11)
            {
                this.ValuePairs.Add("Var4", Datas[10]);
            }
            return true;
        }
        private bool Initialize_TA_Tol_DISTB_LIMIT()
        {
            // LIMIT: the midpoint of Datas[6] and Datas[7] fills both keys, so 10.1 and 10.3 give
            // 10.2.
            this.ValuePairs.Add("Actual", (Datas[6].ToDouble() + Datas[7].ToDouble()) / 2);
            this.ValuePairs.Add("Deviation", (Datas[6].ToDouble() + Datas[7].ToDouble()) / 2);
            this.ValuePairs.Add("Var3", Datas[8]);
            if (Datas.Count() >= 10)
            {
                this.ValuePairs.Add("Var4", Datas[9]);
            }
            return true;
        }
        #endregion

        #region Method: Initialize Comment Static Statement
        /// <summary>
        /// TEXT lines: everything after the first ',' or ':' in the raw Text becomes the trace
        /// item; when neither character occurs the line is a comment without name or value.
        /// </summary>
        private bool Initialize_Comment()
        {
            this._statementType = DMOStatementTypes.Comment;

            #region DMO Trace Item
            int index = this.Text.IndexOfAnyEx(new char[] { ',', ':' });
            if (index != -1)
            {
                // Example: a Text of TEXT,'Part = A1' yields str "Part = A1" after trimming spaces
                // and quotes, then name "Part" and value "A1" at the '='.
                string str = this.Text.Substring(index + 1).Trim(' ', '\'', '"');
                index = str.IndexOfAnyEx(new char[] { '=' });
                if (index != -1)
                {
                    this._dmoTraceName = str.Substring(0, index).Trim();
                    this._dmoTraceValue = str.Substring(index + 1).Trim(' ', '\'', '"');
                }
                else
                {
                    // Without '=', the name is numbered by the count of comment lines in
                    // LineObjects; this line's type is already Comment, so it counts itself if it
                    // is in the list, and two earlier comments then give "Comment3".
                    this._dmoTraceName = string.Format("Comment{0}", this._importDataFromDMO.LineObjects.Count(p => (p is LineObjectDMO) && (p as LineObjectDMO).StatementType == DMOStatementTypes.Comment));
                    this._dmoTraceValue = str;
                }
            }
            #endregion
            return true;
        }
        #endregion

        #region Method: Initialize Trace Static Statement
        /// <summary>
        /// Splits the raw Text at its first '='; only then does the line become a Trace, otherwise
        /// its type stays as set earlier, so an OUTPUT line without '=' remains Output.
        /// </summary>
        private bool Initialize_Trace()
        {
            int index = this.Text.IndexOfAnyEx(new char[] { '=' });
            if (index != -1)
            {
                this._statementType = DMOStatementTypes.Trace;
                // Example: X = 'abc' gives name "X" and value "abc"; the name loses only spaces,
                // the value loses quotes as well.
                this._dmoTraceName = this.Text.Substring(0, index).Trim();
                this._dmoTraceValue = this.Text.Substring(index + 1).Trim(' ', '\'', '"');
            }
            return true;
        }
        #endregion


        /// <summary>
        /// Cut to its first 40 characters when longer; null when no trace data was set.
        /// </summary>
        public string DMOTraceName
        {
            get
            {
                if (!string.IsNullOrEmpty(this._dmoTraceName) && this._dmoTraceName.Length > 40)
                {
                    return this._dmoTraceName.Substring(0, 40);
                }
                return this._dmoTraceName;
            }
        }
        /// <summary>
        /// Cut to 40 characters like the name.
        /// </summary>
        public string DMOTraceValue
        {
            get
            {
                if (!string.IsNullOrEmpty(this._dmoTraceValue) && this._dmoTraceValue.Length > 40)
                {
                    return this._dmoTraceValue.Substring(0, 40);
                }
                return this._dmoTraceValue;
            }
        }
        /// <summary>
        /// The line itself on nominal lines, the matched partner on actual lines, and null
        /// otherwise or when no partner matched.
        /// </summary>
        public LineObjectDMO NominalLineObject
        {
            get
            {
                return this._nominalLineObject;
            }
        }
        /// <summary>
        /// The line itself on actual lines; on a nominal line, set by its matching actual line
        /// during that line's Initialize.
        /// </summary>
        public LineObjectDMO ActualLineObject
        {
            get
            {
                return this._actualLineObject;
            }
        }
        /// <summary>
        /// The last feature named on the OUTPUT line, because Initialize_Tol inserts at the front;
        /// CORTOL, WIDTH and DIAM read their values from this feature.
        /// </summary>
        public LineObjectDMO ReferenceFeature1LineObject
        {
            get
            {
                if (this._referenceFeatureLineObjects.Count() >= 1)
                {
                    return this._referenceFeatureLineObjects[0];
                }
                return null;
            }
        }
        /// <summary>
        /// The second-to-last feature named on the OUTPUT line, or null with fewer than two.
        /// </summary>
        public LineObjectDMO ReferenceFeature2LineObject
        {
            get
            {
                if (this._referenceFeatureLineObjects.Count() >= 2)
                {
                    return this._referenceFeatureLineObjects[1];
                }
                return null;
            }
        }
        /// <summary>
        /// Third entry of the reversed list, or null with fewer than three.
        /// </summary>
        public LineObjectDMO ReferenceFeature3LineObject
        {
            get
            {
                if (this._referenceFeatureLineObjects.Count() >= 3)
                {
                    return this._referenceFeatureLineObjects[2];
                }
                return null;
            }
        }
        /// <summary>
        /// Fourth entry of the reversed list, or null with fewer than four; further entries are
        /// reachable only through IsSelected.
        /// </summary>
        public LineObjectDMO ReferenceFeature4LineObject
        {
            get
            {
                if (this._referenceFeatureLineObjects.Count() >= 4)
                {
                    return this._referenceFeatureLineObjects[3];
                }
                return null;
            }
        }
        /// <summary>
        /// The OUTPUT line shared by this line and the lines below it, carried through Prev during
        /// Initialize.
        /// </summary>
        public LineObjectDMO OutputLineObject
        {
            get
            {
                return this._outputLineObject;
            }
        }

        /// <summary>
        /// None is 0, the field's value before Initialize sets a type.
        /// </summary>
        public enum DMOStatementTypes : int
        {
            None,
            Alignment,
            Output,
            Feature,
            Tolerance,
            Comment,
            Trace,
        }
        /// <summary>
        /// None is 0 and stays for every line outside the D/F/T and DA/FA/TA keywords.
        /// </summary>
        public enum DMOStatementModes : int
        {
            None,
            Nominal,
            Actual
        }

        #endregion
    }
}
