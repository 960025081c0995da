/*
 * Holds the fixed vocabulary of a calculation-expression language as string constants, groups the
 * constants into lazily filled static lists, and uses those lists to classify and take apart
 * expression text. Each list property fills its private backing list on the first read that finds
 * it empty, then returns that same shared instance on every read. mappingExpressCategory merges
 * most lists into one string-to-category dictionary. IsExpandCellExpression queries it after
 * AcquireRef strips a ':' suffix and AcquireFunctionName reduces "name(args)" to "name()".
 * DPApplication.ChartTypeList must be set before the map or ExpressionsAll is first read, or both
 * are filled once without chart entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// calculation expressions
    /// </summary>
    public class DPExpressionEnum
    {
        // general
        public const string PartName = "=PartName";
        /// <summary>
        /// General expressions are bare names with a leading '=' and no parentheses.
        /// AcquireFunctionName returns them unchanged, so they match these constants directly as
        /// map keys under GeneralCategory.
        /// </summary>
        public const string Operator = "=Operator";
        public const string Date = "=Date";
        public const string Page = "=Page";
        public const string Pages = "=Pages";
        public const string StartDate = "=StartDate";
        public const string EndDate = "=EndDate";
        /// <summary>
        /// SelectedTransNumber is not added to Expressions, so mappingExpressCategory has no key
        /// for it. IsExpandCellExpression given this text would make the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public const string SelectedTransNumber = "=SelectedTransNumber";
        public const string TextReportType = "=TextReportType";
        /// <summary>
        /// The constant names and their texts differ: CurrVarSetName holds "=VariableSetName" and
        /// CurrQueryName holds "=QueryName". Matching is always done against the text.
        /// </summary>
        public const string CurrVarSetName = "=VariableSetName";
        public const string CurrQueryName = "=QueryName";
        public const string TransactionCount = "=TransactionCount";
        public const string QualifiedTransactionCount = "=QualifiedTransactionCount";
        public const string QualifiedMeasureDataPercent = "=QualifiedMeasureDataPercent";

        // expression's category
        public const string ChartTypeCategory = "ChartType";
        /// <summary>
        /// These category strings are the values stored in mappingExpressCategory.
        /// IsExpandCellExpression compares the looked-up value against GeneralCategory,
        /// functionCategory and ChartTypeCategory; any other value leads to false.
        /// </summary>
        public const string GeneralCategory = "General";
        public const string functionCategory = "FeatureRelative";
        /// <summary>
        /// CellLabel's text "RepeatedRows" is the category the map gives to ExpandCellParameter
        /// entries. IsExpandCellExpression does not test for it, so those entries are reported as
        /// not expandable.
        /// </summary>
        public const string CellLabel = "RepeatedRows";

        // format parameters
        //axis parameter
        public const string ParameterAxis = "AxisParameter";
        /// <summary>
        /// ParameterAxis doubles as the map's category value for AxisParameter entries and is the
        /// fourth entry of ExpressCategory. ParameterObjectName and ParameterTraceField are not
        /// used when the map is built.
        /// </summary>
        public const string ParameterObjectName = "ObjectNameParameter";
        public const string ParameterStatistic = "StatisticParameter";
        /// <summary>
        /// UpperTol and LowerTol are static fields, not const, so they can be reassigned.
        /// StatisticParameter copies their current values when it is first filled. A later
        /// reassignment changes neither that list nor the category map built from it.
        /// </summary>
        public static string UpperTol = "Upper Tol";
        public static string LowerTol = "Lower Tol";
        //color parameter
        public const string ParameterColor = "ColorParameter";
        public const string ParameterTraceField = "TraceFieldParameter";
        //Designer Parameter
        public const string ParameterDesigner = "DesignerParameter";
        //Ref Obj parameter
        public const string ParameterRef = "RefParameter";
        //expand cell parameter
        public const string ParameterMeasure = "MeasureParameter";
        //common parameter
        public const string ParameterCommon = "CommonParameter";
        //maxouttolerance parameter
        public const string ParameterMaxOutTolerance = "MaxOutToleranceParameter";
        /// <summary>
        /// Splits off an optional reference suffix after ':'. With two or more split pieces, the
        /// first becomes expressionStr and the second is returned; any further pieces are dropped.
        /// With one piece, expressionStr gets the whole input and null is returned. On null or
        /// empty input nothing is assigned, so expressionStr keeps the caller's value, and null is
        /// returned. Example: if "=GetFeatureValue(X):Ref1" splits into "=GetFeatureValue(X)" and
        /// "Ref1", expressionStr gets the former and "Ref1" is returned.
        /// </summary>
        public static string AcquireRef(string strExpress, ref string expressionStr)
        {
            string strRef = null;
            //Acquire ref str
            if (!string.IsNullOrEmpty(strExpress))
            {
                string[] splitArray = StringRegexOperation.RegexSplit(strExpress, ":");
                if (splitArray.Count() >= 2)
                {
                    strRef = splitArray[1];
                    expressionStr = splitArray[0];
                }
                else
                {
                    expressionStr = strExpress;
                }
            }

            return strRef;
        }

        /// <summary>
        /// Strips any reference suffix, then turns a parenthesised tail that ends the string into
        /// "()". That is the form the function constants such as GetFeatureValue use as map keys.
        /// The pattern is anchored at the end, so the match starts at the first '(' from which a
        /// ')' closing the string can be reached. Example: "=GetStatisticValue(Cpk,X):Ref2" gives
        /// "=GetStatisticValue(Cpk,X)", which gives "=GetStatisticValue()". The argument text is
        /// discarded.
        /// </summary>
        public static string AcquirefunctionNameFromExpression(string ExpressionStr)
        {
            string functionNameStr = null;
            // expressStr starts as null. When AcquireRef assigns nothing for null or empty input,
            // the emptiness check below then yields a null result.
            string expressStr = null;
            AcquireRef(ExpressionStr, ref expressStr);
            if (!string.IsNullOrEmpty(expressStr))
            {
                // An empty match result means the expression has no trailing argument list. The
                // expression is then already its own name, as with "=Date" or an axis code like
                // "X".
                string argumentListMatch = StringRegexOperation.RegexAcquireMatchObject(expressStr, "\\(.*\\)$");
                if (string.IsNullOrEmpty(argumentListMatch))
                {
                    functionNameStr = expressStr;
                }
                else
                {
                    functionNameStr = StringRegexOperation.RegexReplace(expressStr, "\\(.*\\)$", "()");
                }
            }

            return functionNameStr;
        }
        //acquire function and its' paramter
        public static string AcquireFunctionName(string FunStr, ref string ParameterStr)
        {
            // Performs the same reduction to "name()" but without ':' handling, and also returns
            // the text inside the outer parentheses by dropping the first and last character of
            // the matched tail. Example: "=RepeatRow(1,Comment-N)" returns "=RepeatRow()" and sets
            // ParameterStr to "1,Comment-N". "=Date" returns "=Date" and leaves ParameterStr as
            // the caller passed it. Input with a ':' suffix does not end in ')', so it comes back
            // whole.
            string functionNameStr = null;
            if (!string.IsNullOrEmpty(FunStr))
            {
                string argumentListMatch = StringRegexOperation.RegexAcquireMatchObject(FunStr, "\\(.*\\)$");
                if (string.IsNullOrEmpty(argumentListMatch))
                {
                    functionNameStr = FunStr;
                }
                else
                {
                    functionNameStr = StringRegexOperation.RegexReplace(FunStr, "\\(.*\\)$", "()");
                    // Substring(1, Length - 2) removes exactly the outer '(' and ')'. Empty
                    // parentheses "()" therefore give an empty ParameterStr, not null.
                    ParameterStr = argumentListMatch.Substring(1, argumentListMatch.Length - 2);
                }
            }

            return functionNameStr;
        }
        //split function parameter is one or two or three 
        public static void ParaSplit(string splitStr, ref string para1, ref string para2, ref string para3)
        {

            // Assigns the comma-separated pieces in order to para1, para2 and para3 when there are
            // one to three of them. With more than three pieces, or null or empty input, nothing
            // is assigned and every output keeps the caller's value. Example: "Cpk,X" sets para1
            // to "Cpk" and para2 to "X", and leaves para3 untouched.
            if (!string.IsNullOrEmpty(splitStr))
            {
                string[] arrStr = StringRegexOperation.RegexSplit(splitStr, ",");
                int lenth = arrStr.Length;
                switch (lenth)
                {
                    //only one pramater
                    case 1:
                        para1 = arrStr[0];
                        break;
                    //two parameter separate with ','
                    case 2:
                        para1 = arrStr[0];
                        para2 = arrStr[1];
                        break;
                    //three parameter separate with ','
                    case 3:
                        para1 = arrStr[0];
                        para2 = arrStr[1];
                        para3 = arrStr[2];
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// expressFunction must already be in the normalised "name()" form for the trace-value and
        /// object-name check to match. For those two functions, para1 becomes ParameterNull and
        /// para2 receives the whole argument text unsplit, so commas inside it survive. Any other
        /// function has its arguments split on ','. With null or empty arguments, or four or more
        /// pieces, nothing is assigned.
        /// </summary>
        public static void FunParaSplit(string expressFunction, string splitStr, ref string para1, ref string para2)
        {
            if (DPExpressionEnum.GetTraceFieldValue.Equals(expressFunction) || DPExpressionEnum.GetObjectName.Equals(expressFunction))
            {
                para1 = DPExpressionEnum.ParameterNull;
                para2 = splitStr;
            }
            //RepeatedRow expression
            else
            {
                if (!string.IsNullOrEmpty(splitStr))
                {
                    string[] arrStr = StringRegexOperation.RegexSplit(splitStr, ",");
                    int lenth = arrStr.Length;
                    switch (lenth)
                    {
                        //only one pramater
                        case 1:
                            // A single argument fills para1 only, so para2 keeps the caller's
                            // value. Callers starting para2 at null can therefore detect a missing
                            // second argument.
                            para1 = arrStr[0];
                            break;
                        //two parameter separate with ','
                        case 2:
                            para1 = arrStr[0];
                            para2 = arrStr[1];
                            break;
                        //three parameter separate with ','
                        case 3:
                            para1 = arrStr[0];
                            // With three pieces, the last two are rejoined with ',' into para2.
                            // Example: "1,A,B" gives para1 "1" and para2 "A,B", so a comparison of
                            // para2 with a single name fails for three-argument input.
                            para2 = arrStr[1] + "," + arrStr[2];
                            break;
                        default:
                            break;
                    }
                }
            }
            
        }
        /// <summary>
        /// return expression's category.
        /// </summary>
        public static Dictionary<string, string> mappingExpressCategory
        {
            get
            {
                // The map is built once, on the first read that finds it empty, and afterwards the
                // same shared dictionary is returned. Dictionary.Add throws ArgumentException on a
                // key already present, so no list merged here may repeat a string added by an
                // earlier loop. If an Add throws, the entries added so far remain; because Count
                // is then nonzero, later reads return that partial map without retrying.
                if (DPExpressionEnum.m_mappingExpressCategory.Count == 0)
                {
                    int count = DPExpressionEnum.Expressions.Count;
                    for (int i = 0; i < count; i++)
                    {
                        // General expressions map to GeneralCategory, which IsExpandCellExpression
                        // reports as not expandable.
                        DPExpressionEnum.m_mappingExpressCategory.Add(DPExpressionEnum.Expressions[i], DPExpressionEnum.GeneralCategory);
                    }

                    // If DPApplication.ChartTypeList is still null here, both chart lists come
                    // back empty. Because the map is filled only once, no chart expression then
                    // ever gets a category.
                    for (int j = 0; j < DPExpressionEnum.ExpressionsChartsVariable.Count; j++)
                    {
                        DPExpressionEnum.m_mappingExpressCategory.Add(DPExpressionEnum.ExpressionsChartsVariable[j],
                            DPExpressionEnum.ChartTypeCategory);
                    }
                    for (int j = 0; j < DPExpressionEnum.ExpressionsChartsFeatureDimension.Count; j++)
                    {
                        // Charts whose data source is Both appear in both chart lists, and
                        // ProfilePointChart is appended to both. This check skips strings already
                        // added from the variable list; without it, Add would throw on the
                        // duplicate key. The skipped strings keep ChartTypeCategory either way.
                        if (!(DPExpressionEnum.ExpressionsChartsVariable.Contains(
                            DPExpressionEnum.ExpressionsChartsFeatureDimension[j])))
                        {
                            DPExpressionEnum.m_mappingExpressCategory.Add(DPExpressionEnum.ExpressionsChartsFeatureDimension[j],
                                DPExpressionEnum.ChartTypeCategory);
                        }
                        
                    }

                    // Function keys are in the "=name()" form, matching what AcquireFunctionName
                    // returns for a full call such as "=GetColor(Transaction)".
                    for (int j = 0; j < DPExpressionEnum.ExpressFunction.Count; j++)
                    {
                        DPExpressionEnum.m_mappingExpressCategory.Add(DPExpressionEnum.ExpressFunction[j],
                            DPExpressionEnum.functionCategory);
                    }

                    for (int j = 0; j < DPExpressionEnum.AxisParameter.Count; j++)
                    {
                        // All axis codes map to ParameterAxis, which IsExpandCellExpression
                        // reports as expandable.
                        DPExpressionEnum.m_mappingExpressCategory.Add(DPExpressionEnum.AxisParameter[j],
                            DPExpressionEnum.ParameterAxis);
                    }

                    // Starting at index 1 leaves out the list's first entry. As filled here, the
                    // list holds only Trans, so this loop adds nothing. That same text
                    // "Transaction" is added later as OutToleranceMaxTransaction under
                    // ParameterMaxOutTolerance, and an Add of it here would collide with that
                    // later Add.
                    for (int j = 1; j < DPExpressionEnum.ColorParameter.Count; j++)
                    {
                        DPExpressionEnum.m_mappingExpressCategory.Add(DPExpressionEnum.ColorParameter[j],
                            DPExpressionEnum.ParameterColor);
                    }

                    for (int j = 0; j < DPExpressionEnum.StatisticParameter.Count; j++)
                    {
                        // Statistic names such as "Deviation" and "Range" are distinct from the
                        // designer "Dev" and the axis "R", so these keys do not clash with the
                        // axis loop above or the designer loop below.
                        DPExpressionEnum.m_mappingExpressCategory.Add(DPExpressionEnum.StatisticParameter[j],
                            DPExpressionEnum.ParameterStatistic);
                    }


                    for (int j = 0; j < DPExpressionEnum.DesignParameter.Count; j++)
                    {
                        // Nominal is a designer entry but not a StatisticParameter entry, so
                        // adding it here does not hit a key the statistic loop already added.
                        DPExpressionEnum.m_mappingExpressCategory.Add(DPExpressionEnum.DesignParameter[j],
                            DPExpressionEnum.ParameterDesigner);
                    }
                    //add ref parameter
                    for (int j = 0; j < DPExpressionEnum.RefParameter.Count; j++)
                    {
                        DPExpressionEnum.m_mappingExpressCategory.Add(DPExpressionEnum.RefParameter[j],
                            DPExpressionEnum.ParameterRef);
                    }
                        //add expand cell parameter
                    for (int j = 0; j < DPExpressionEnum.MeasureParameter.Count; j++)
                    {
                        DPExpressionEnum.m_mappingExpressCategory.Add(DPExpressionEnum.MeasureParameter[j],
                            DPExpressionEnum.ParameterMeasure);
                    }
                        //add common parameter
                    for (int j = 0; j < DPExpressionEnum.CommonParameter.Count; j++)
                    {
                        DPExpressionEnum.m_mappingExpressCategory.Add(DPExpressionEnum.CommonParameter[j],
                            DPExpressionEnum.ParameterCommon);
                    }
                    //add maxouttolerance parameter
                    for (int j = 0; j < DPExpressionEnum.MaxOutToleranceParameter.Count; j++)
                    {
                        // Maps "OutTolerance value" and "Transaction". Entries found only in
                        // ColorVariableParameter, ObjectNameParameter, HitParameter or
                        // ExpanderOrientation are never merged, so the map's indexer throws
                        // KeyNotFoundException for them.
                        DPExpressionEnum.m_mappingExpressCategory.Add(DPExpressionEnum.MaxOutToleranceParameter[j],
                            DPExpressionEnum.ParameterMaxOutTolerance);
                    }
                    //add expand cell parameter
                    for (int j = 0; j < DPExpressionEnum.ExpandCellParameter.Count; j++)
                    {
                        // "Axis-N" and "Comment-N" get the category "RepeatedRows", which none of
                        // IsExpandCellExpression's branches test for, so that method returns false
                        // for them.
                        DPExpressionEnum.m_mappingExpressCategory.Add(DPExpressionEnum.ExpandCellParameter[j],
                            DPExpressionEnum.CellLabel);
                    }
                }
                // The returned dictionary is the shared static instance, so any change a caller
                // makes to it persists for all later reads and for IsExpandCellExpression.
                return DPExpressionEnum.m_mappingExpressCategory;

            }
        }

        /// <summary>
        /// return all category of expression.
        /// </summary>
        public static List<string> ExpressCategory
        {
            get
            {
                // Lists only four of the category values the map uses: General, ChartType,
                // FeatureRelative and AxisParameter, in that order. The statistic, color,
                // designer, ref, measure, common, max-out-tolerance and row categories are not
                // included.
                if (DPExpressionEnum._ExpressCategory.Count == 0)
                {
                    DPExpressionEnum._ExpressCategory.Add(DPExpressionEnum.GeneralCategory);
                    DPExpressionEnum._ExpressCategory.Add(DPExpressionEnum.ChartTypeCategory);
                    DPExpressionEnum._ExpressCategory.Add(DPExpressionEnum.functionCategory);
                    DPExpressionEnum._ExpressCategory.Add(DPExpressionEnum.ParameterAxis);
                }
                return DPExpressionEnum._ExpressCategory;
            }
        }
        //expression's category
        private static Dictionary<string, string> m_mappingExpressCategory = new Dictionary<string, string>();
        //all expression's category
        private static List<string> _ExpressCategory = new List<string>();

        //function expression
        public const string GetFeatureValue = "=GetFeatureValue()";
        /// <summary>
        /// Function constants are stored in the "=name()" form that AcquireFunctionName produces,
        /// so "=GetTransactionValue(Measure value)" reduces to GetMeasureValue's text. For
        /// GetMeasureValue, GetTraceFieldValue, GetOutTolerance, RowExpandCell, ExpanderTransaction
        /// and ExpanderTransactionIndex, the constant name and its text differ.
        /// </summary>
        public const string GetStatisticValue = "=GetStatisticValue()";
        public const string GetColor = "=GetColor()";
        public const string GetMeasureValue = "=GetTransactionValue()";
        public const string GetObjectName = "=GetObjectName()";
        public const string GetTraceFieldValue = "=GetTraceValue()";
        public const string ExpanderCell = "=ExpanderCell()";
        public const string GetOutTolerance = "=GetMaxOutTolerance()";
        public const string GetHitValue = "=GetHitValue()";
        public const string RowExpandCell = "=RepeatRow()";
        public const string ExpanderTransaction = "=TransactionExpander()";
        public const string ExpanderTransactionIndex = "=IndexExpander()";
        /// <summary>
        /// return all function expression
        /// </summary>
       
        private static List<string> _expressFunction = new List<string>();

        /// <summary>
        /// return all function expression
        /// </summary>
        public static List<string> ExpressFunction
        {
            get
            {
                // Fills the twelve function constants once. All of them share functionCategory in
                // the map, and IsExpandCellExpression treats every one except GetObjectName as
                // expandable.
                if (DPExpressionEnum._expressFunction.Count == 0)
                {
                    DPExpressionEnum._expressFunction.Add(DPExpressionEnum.GetFeatureValue);
                    DPExpressionEnum._expressFunction.Add(DPExpressionEnum.GetStatisticValue);
                    DPExpressionEnum._expressFunction.Add(DPExpressionEnum.GetColor);
                    DPExpressionEnum._expressFunction.Add(DPExpressionEnum.GetMeasureValue);
                    DPExpressionEnum._expressFunction.Add(DPExpressionEnum.GetOutTolerance);
                    DPExpressionEnum._expressFunction.Add(DPExpressionEnum.GetObjectName);
                    DPExpressionEnum._expressFunction.Add(DPExpressionEnum.GetTraceFieldValue);
                    DPExpressionEnum._expressFunction.Add(DPExpressionEnum.ExpanderCell);
                    DPExpressionEnum._expressFunction.Add(DPExpressionEnum.GetHitValue);
                    DPExpressionEnum._expressFunction.Add(DPExpressionEnum.RowExpandCell);
                    DPExpressionEnum._expressFunction.Add(DPExpressionEnum.ExpanderTransaction);
                    DPExpressionEnum._expressFunction.Add(DPExpressionEnum.ExpanderTransactionIndex);

                }
                return DPExpressionEnum._expressFunction;
            }
        }

        /// <summary>
        /// return all parameter
        /// </summary>
        private static List<string> _allParameter = new List<string>();
        /// <summary>
        /// return all parameter
        /// </summary>
        public static List<string> AllParameter
        {
            get
            {
                // Concatenates the parameter lists in a fixed order, reading each through its
                // property so that each is filled first. The one exception is the expand-cell
                // order list.
                if (DPExpressionEnum._allParameter.Count == 0)
                {
                    DPExpressionEnum._allParameter.AddRange(DPExpressionEnum.CommonParameter);
                    DPExpressionEnum._allParameter.AddRange(DPExpressionEnum.StatisticParameter);
                    DPExpressionEnum._allParameter.AddRange(DPExpressionEnum.AxisParameter);
                    DPExpressionEnum._allParameter.AddRange(DPExpressionEnum.ColorParameter);
                    // ColorVariableParameter is included here although the category map leaves it
                    // out, so "MaxErrorColor" is a known parameter name with no category.
                    DPExpressionEnum._allParameter.AddRange(DPExpressionEnum.ColorVariableParameter);
                    DPExpressionEnum._allParameter.AddRange(DPExpressionEnum.DesignParameter);
                    DPExpressionEnum._allParameter.AddRange(DPExpressionEnum.RefParameter);
                    DPExpressionEnum._allParameter.AddRange(DPExpressionEnum.MeasureParameter);
                    // Only three hit names are taken individually; "Max", "Min" and the axis code
                    // T from HitParameter are not copied in through this path.
                    DPExpressionEnum._allParameter.Add(DPExpressionEnum.HitNum);
                    DPExpressionEnum._allParameter.Add(DPExpressionEnum.HitPoint);
                    DPExpressionEnum._allParameter.Add(DPExpressionEnum.HitVector);
                    DPExpressionEnum._allParameter.AddRange(DPExpressionEnum.ExpandCellParameter);
                    // This reads the _ExpandCellOrder field, not the ExpandCellOrder property.
                    // "descend" and "ascend" are included only if ExpandCellOrder was read before
                    // AllParameter's first fill. Because this list is filled once, they otherwise
                    // stay missing until the process restarts.
                    DPExpressionEnum._allParameter.AddRange(DPExpressionEnum._ExpandCellOrder);
                }
                return DPExpressionEnum._allParameter;
            }
        }

        /// <summary>
        /// return maxouttolerance parameter
        /// </summary>
        private static List<string> _MaxOutToleranceParameter = new List<string>();
        /// <summary>
        /// return maxouttolerance parameter
        /// </summary>
        public static List<string> MaxOutToleranceParameter
        {
            get
            {
                if (DPExpressionEnum._MaxOutToleranceParameter.Count == 0)
                {
                    // Holds "OutTolerance value" then "Transaction". The second is the same text
                    // as Trans, so a plain string comparison cannot tell these two constants
                    // apart.
                    DPExpressionEnum._MaxOutToleranceParameter.Add(DPExpressionEnum.OutToleranceMax);
                    DPExpressionEnum._MaxOutToleranceParameter.Add(DPExpressionEnum.OutToleranceMaxTransaction);
                    
                }
                return DPExpressionEnum._MaxOutToleranceParameter;
            }
        }

        /// <summary>
        /// return common parameter
        /// </summary>
        private static List<string> _commonParameter = new List<string>();
        /// <summary>
        /// return commont parameter
        /// </summary>
        public static List<string> CommonParameter
        {
            get
            {
                if (DPExpressionEnum._commonParameter.Count == 0)
                {
                    // Holds only ParameterNull ("Null"), the same placeholder FunParaSplit writes
                    // to para1 for the trace-value and object-name functions.
                    DPExpressionEnum._commonParameter.Add(DPExpressionEnum.ParameterNull);
                }
                return DPExpressionEnum._commonParameter;
            }
        }

        /// <summary>
        /// return all statistic parameter
        /// </summary>
        private static List<string> _statisticParameter = new List<string>();
        /// <summary>
        /// Statistic names also act as caption keys: GetStatisticCaption looks each one up under
        /// StatisticsDictionary and falls back to the name itself.
        /// </summary>
        public const string PpPercent = "PP%";
        public const string Pr = "Pr";
        public const string Pp = "Pp";
        public const string Ppk = "Ppk";
        public const string PcPercent = "PC%";
        public const string Cr = "Cr";
        public const string Cp = "Cp";
        public const string Cpk = "Cpk";
        /// <summary>
        /// Nominal appears in DesignParameter and LabelStatisticParameter but not in
        /// StatisticParameter, so it stays a single key in mappingExpressCategory.
        /// </summary>
        public const string Nominal = "Nominal";
        public const string LSL = "LSL";
        public const string USL = "USL";
        public const string MeanDeviation = "Mean Deviation";
        public const string Mean = "Mean";
        /// <summary>
        /// DeviationMean's text is "Deviation", while the designer constant named Deviation holds
        /// "Dev". Constant names and texts do not line up here, so values, not names, decide
        /// matches.
        /// </summary>
        public const string DeviationMean = "Deviation";
        public const string ActualMean = "Actual";
        /// <summary>
        /// StatisticParameter uses Average, while LabelStatisticParameter uses Mean in the same
        /// position.
        /// </summary>
        public const string Average = "Average";
        public const string EstSigma = "Est Sigma";
        public const string Sigma = "Sigma";
        public const string Sigma3 = "3 Sigma";
        public const string Sigma6 = "6 Sigma";
        public const string XUCL = "XUCL";
        public const string XCL = "XCL";
        public const string XLCL = "XLCL";
        public const string RUCL = "RUCL";
        public const string RCL = "RCL";
        public const string RLCL = "RLCL";
        public const string ActualLow = "Actual Low";
        public const string ActualHigh = "Actual High";
        public const string EstLow = "Est Low";
        public const string EstHigh = "Est High";
        public const string OutPercent = "% Out Spec";
        public const string EstOutSpec = "% Est Out Spec";
        public const string Samples = "Samples";
        public const string InControl = "In Control";
        public const string PpkCapable = "Ppk Capable";
        public const string CpkCapable = "Cpk Capable";
        public const string Quart25 = "25th Quartile";
        public const string Median = "Median";
        public const string Quart75 = "75th Quartile";
        public const string Range = "Range";
        public const string Skewness = "Skewness";
        public const string Kurtosis = "Kurtosis";
        public const string HighDeviation = "High Deviation";
        public const string LowDeviation = "Low Deviation";
        public const string Cg = "Cg";
        public const string Cgk = "Cgk";

        /// <summary>
        /// return all statistic parameter
        /// </summary>
        public static List<string> StatisticParameter
        {
            get
            {
                // Fills 44 statistic names in display order. UpperTol and LowerTol are read from
                // the reassignable static fields at this moment, so later changes to those fields
                // are not reflected here.
                if (DPExpressionEnum._statisticParameter.Count == 0)
                {

                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.PpPercent);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Pr);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Pp);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Ppk);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.PcPercent);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Cr);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Cp);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Cpk);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.LSL);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.USL);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.DeviationMean);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Average);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.EstSigma);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Sigma);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Sigma3);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Sigma6);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.XUCL);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.XCL);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.XLCL);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.RUCL);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.RCL);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.RLCL);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.ActualLow);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.ActualHigh);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.EstLow);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.EstHigh);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.OutPercent);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.EstOutSpec);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Samples);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.InControl);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.PpkCapable);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.CpkCapable);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Quart25);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Median);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Quart75);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Range);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Skewness);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Kurtosis);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.UpperTol);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.LowerTol);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.HighDeviation);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.LowDeviation);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Cg);
                    DPExpressionEnum._statisticParameter.Add(DPExpressionEnum.Cgk);
                }
                return DPExpressionEnum._statisticParameter;
            }
        }

        //Get statistic item's caption from registe
        public static string GetStatisticCaption(string key)
        {
            // Looks up the key under StatisticsDictionary through DPReg. When nothing is stored,
            // the key itself is returned, so an unset caption shows the built-in name: "Cpk" stays
            // "Cpk". A stored value of any type is turned into text with ToString.
            object obj = DPReg.GetRegValue("StatisticsDictionary", key);
            if(obj==null)
            {
                return key;
            }
            else
            {
                return obj.ToString();
            }

        }
        //Set statistic item's caption to registe
        public static void SetStatisticCaption(string key,string caption)
        {
            // Stores the caption that GetStatisticCaption returns afterwards for the same key. A
            // later Get with that key yields this caption instead of the key text.
            DPReg.SetRegValue("StatisticsDictionary", key, caption);
        }

        //axis parameter
        public const string AxisX = "X";
        /// <summary>
        /// Axis codes are short strings that other lists reuse. AxisT also appears in HitParameter
        /// and HitAxisParameterOdd, and X, Y and Z form AxisXYZParameter and HitAxisParameter.
        /// </summary>
        public const string AxisY = "Y";
        public const string AxisZ = "Z";
        public const string AxisD = "D";
        public const string AxisA = "A";
        public const string AxisR = "R";
        public const string AxisT = "T";
        public const string AxisS = "S";
        public const string AxisPD = "PD";
        public const string AxisRT = "RT";
        public const string AxisRS = "RS";
        public const string AxisPrad = "Prad";
        public const string AxisPang = "Pang";
        public const string AxisL = "L";
        public const string AxisH = "H";
        public const string AxisV = "V";
        /// <summary>
        /// Besides the trace-value and object-name placeholder, "Null" is the single
        /// CommonParameter entry and the first AxisXYZParameter entry. It is mapped under
        /// ParameterCommon.
        /// </summary>
        public const string ParameterNull = "Null";//Used for trace field value and Obeject name
        public const string AxisM = "M";
        public const string AxisDP = "DP";
        public const string AxisTP = "TP";

        

        /// <summary>
        /// return all axis parameter
        /// </summary>
        private static List<string> _axisParameter = new List<string>();
        /// <summary>
        /// return all axis parameter
        /// </summary>
        public static List<string> AxisParameter
        {
            get
            {
                // Fills 19 axis codes, all mapped under ParameterAxis. A bare axis code such as
                // "X", with or without a ":Ref1" suffix, therefore counts as an expand cell
                // expression.
                if (DPExpressionEnum._axisParameter.Count == 0)
                {
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisX);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisY);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisZ);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisD);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisR);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisA);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisM);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisT);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisS);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisPD);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisRT);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisRS);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisPrad);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisPang);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisL);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisH);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisV);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisDP);
                    DPExpressionEnum._axisParameter.Add(DPExpressionEnum.AxisTP);
                }

                return DPExpressionEnum._axisParameter;
            }
        }

        /// <summary>
        /// return XYZ axis parameter
        /// </summary>
        private static List<string> _axisXYZParameter = new List<string>();
        /// <summary>
        /// return XYZ axis parameter
        /// </summary>
        public static List<string> AxisXYZParameter
        {
            get
            {
                if (DPExpressionEnum._axisXYZParameter.Count == 0)
                {
                    // ParameterNull comes first, ahead of X, Y and Z, so index 0 of this list is
                    // "Null", not an axis.
                    DPExpressionEnum._axisXYZParameter.Add(DPExpressionEnum.ParameterNull);
                    DPExpressionEnum._axisXYZParameter.Add(DPExpressionEnum.AxisX);
                    DPExpressionEnum._axisXYZParameter.Add(DPExpressionEnum.AxisY);
                    DPExpressionEnum._axisXYZParameter.Add(DPExpressionEnum.AxisZ);
                }

                return DPExpressionEnum._axisXYZParameter;
            }
        }
        //color parameter
        /// <summary>
        /// return all color parameter
        /// </summary>
        private static List<string> _colorParameter = new List<string>();

        /// <summary>
        /// This is the only ColorVariableParameter entry. It is part of AllParameter but has no key
        /// in mappingExpressCategory.
        /// </summary>
        public const string ParameterMaxError = "MaxErrorColor";
        /// <summary>
        /// return all color parameter
        /// </summary>
        public static List<string> ColorParameter
        {
            get
            {
                if (DPExpressionEnum._colorParameter.Count == 0)
                {
                    // Holds only Trans. The map's color loop starts at index 1, so this entry is
                    // never mapped under ParameterColor.
                    DPExpressionEnum._colorParameter.Add(DPExpressionEnum.Trans);
                }

                return DPExpressionEnum._colorParameter;
            }
        }
        /// <summary>
        /// return all color parameter
        /// </summary>
        private static List<string> _colorVariableParameter = new List<string>();
        /// <summary>
        /// return all color parameter
        /// </summary>
        public static List<string> ColorVariableParameter
        {
            get
            {
                if (DPExpressionEnum._colorVariableParameter.Count == 0)
                {
                    DPExpressionEnum._colorVariableParameter.Add(DPExpressionEnum.ParameterMaxError);
                }

                return DPExpressionEnum._colorVariableParameter;
            }
        }
        public const string Trans = "Transaction";
        //ref parameter
        public const string RefObj1 = "Ref1";
        public const string RefObj2 = "Ref2";
        public const string RefObj = "Own";

        /// <summary>
        /// return all ref obj parameter
        /// </summary>
        private static List<string> _refParameter = new List<string>();
        /// <summary>
        /// Holds RefObj ("Own") first, then "Ref1" and "Ref2"; all three map under ParameterRef.
        /// </summary>
        public static List<string> RefParameter
        {
            get
            {
                if (DPExpressionEnum._refParameter.Count == 0)
                {
                    DPExpressionEnum._refParameter.Add(DPExpressionEnum.RefObj);
                    DPExpressionEnum._refParameter.Add(DPExpressionEnum.RefObj1);
                    DPExpressionEnum._refParameter.Add(DPExpressionEnum.RefObj2);
                }

                return DPExpressionEnum._refParameter;
            }
        }

        public const string HorizontalExpander = "Horizontal";
        public const string VerticalExpander = "Vertical";
        //ExpanderOrientation
        /// <summary>
        /// return all expander orientation parameter
        /// </summary>
        private static List<string> _expanderOrientation = new List<string>();
        public static List<string> ExpanderOrientation
        {
            get
            {
                // Holds "Horizontal" then "Vertical". These appear in ExpressionsAll but not in
                // the category map or AllParameter.
                if (DPExpressionEnum._expanderOrientation.Count == 0)
                {
                    DPExpressionEnum._expanderOrientation.Add(DPExpressionEnum.HorizontalExpander);
                    DPExpressionEnum._expanderOrientation.Add(DPExpressionEnum.VerticalExpander);
                }

                return DPExpressionEnum._expanderOrientation;
            }
        }
        //designer parameter
        public const string TolorancePositive = "+T";
        public const string ToloranceNegative = "-T";
        /// <summary>
        /// ToloranceAll's text contains the non-ASCII '±' character, so it matches only text that
        /// carries that exact character.
        /// </summary>
        public const string ToloranceAll = "±T";
        public const string Deviation = "Dev";
        /// <summary>
        /// return all Designer parameter
        /// </summary>
        private static List<string> _designParameter = new List<string>();
        public static List<string> DesignParameter
        {
            get
            {
                if (DPExpressionEnum._designParameter.Count == 0)
                {
                    // Fills five designer entries, the last being Nominal from the statistic
                    // constants; all five map under ParameterDesigner.
                    DPExpressionEnum._designParameter.Add(DPExpressionEnum.TolorancePositive);
                    DPExpressionEnum._designParameter.Add(DPExpressionEnum.ToloranceNegative);
                    DPExpressionEnum._designParameter.Add(DPExpressionEnum.ToloranceAll);
                    DPExpressionEnum._designParameter.Add(DPExpressionEnum.Deviation);
                    DPExpressionEnum._designParameter.Add(DPExpressionEnum.Nominal);
                }

                return DPExpressionEnum._designParameter;
            }
        }

        //measure parameter
        public const string Actual = "Measure value";
        public const string MeasureDate = "MeasureDate";
        public const string MeasureError = "MeasureDev";
        public const string MeasureOutTolerance = "OutTolerance";
        //maxouttolerance parameter
        public const string OutToleranceMax = "OutTolerance value";
        public const string OutToleranceMaxTransaction = "Transaction";


        /// <summary>
        /// return all measure parameter
        /// </summary>
        private static List<string> _measureParameter = new List<string>();
        public static List<string> MeasureParameter
        {
            get
            {
                if (DPExpressionEnum._measureParameter.Count == 0)
                {
                    // Fills the four measure entries in the order "Measure value", "MeasureDev",
                    // "MeasureDate", "OutTolerance", which differs from their declaration order.
                    // All of them map under ParameterMeasure.
                    DPExpressionEnum._measureParameter.Add(DPExpressionEnum.Actual);
                    DPExpressionEnum._measureParameter.Add(DPExpressionEnum.MeasureError);
                    DPExpressionEnum._measureParameter.Add(DPExpressionEnum.MeasureDate);
                    DPExpressionEnum._measureParameter.Add(DPExpressionEnum.MeasureOutTolerance);
                }

                return DPExpressionEnum._measureParameter;
            }
        }
        //Object name info
        public const string DimensionName = "DimensionName";
        public const string FeatureVariableName = "FeatureVariableName";
        public const string FeatureName = "FeatureName";
        public const string VariableName = "VariableName";
        /// <summary>
        /// return all object name parameter
        /// </summary>
        private static List<string> _objectNameParameter = new List<string>();
        public static List<string> ObjectNameParameter
        {
            get
            {
                if (DPExpressionEnum._objectNameParameter.Count == 0)
                {
                    // Lists the four object-name arguments. They are in ExpressionsAll but not in
                    // AllParameter or the map. FunParaSplit passes GetObjectName arguments through
                    // whole, so a value like "FeatureName" lands in para2.
                    DPExpressionEnum._objectNameParameter.Add(DPExpressionEnum.DimensionName);
                    DPExpressionEnum._objectNameParameter.Add(DPExpressionEnum.FeatureName);
                    DPExpressionEnum._objectNameParameter.Add(DPExpressionEnum.FeatureVariableName);
                    DPExpressionEnum._objectNameParameter.Add(DPExpressionEnum.VariableName);
                }

                return DPExpressionEnum._objectNameParameter;
            }
        }

        /// <summary>
        /// return axis parameter
        /// </summary>
        private static List<string> _expressionAxis = new List<string>();
        /// <summary>
        /// return axis parameter
        /// </summary>
        public static List<string> ExpressionAxis
        {
            get
            {
                if (DPExpressionEnum._expressionAxis.Count == 0)
                {
                    // T is added twice, fifth and sixteenth, giving 17 entries with 16 distinct
                    // codes. Unlike AxisParameter, this list has no A, DP or TP.
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisX);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisY);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisZ);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisD);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisT);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisH);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisL);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisM);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisPang);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisPrad);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisPD);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisR);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisRS);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisRT);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisS);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisT);
                    DPExpressionEnum._expressionAxis.Add(DPExpressionEnum.AxisV);
                }

                return DPExpressionEnum._expressionAxis;
            }
        }

        //Hit Parameter
        public const string HitNum = "HitNum";
        public const string HitVector = "Vector";
        public const string HitPoint = "Point";
        public const string HitMax = "Max";
        public const string HitMin = "Min";

        /// <summary>
        /// return all hit parameter
        /// </summary>
        private static List<string> _HitParameter = new List<string>();
        /// <summary>
        /// return all hit parameter
        /// </summary>
        public static List<string> HitParameter
        {
            get
            {
                if (DPExpressionEnum._HitParameter.Count == 0)
                {
                    // Mixes hit-specific names with the axis code T. Of these, only Vector, Point
                    // and HitNum are copied into AllParameter.
                    DPExpressionEnum._HitParameter.Add(DPExpressionEnum.HitVector);
                    DPExpressionEnum._HitParameter.Add(DPExpressionEnum.HitPoint);
                    DPExpressionEnum._HitParameter.Add(DPExpressionEnum.HitNum);
                    DPExpressionEnum._HitParameter.Add(DPExpressionEnum.AxisT);
                    DPExpressionEnum._HitParameter.Add(DPExpressionEnum.HitMax);
                    DPExpressionEnum._HitParameter.Add(DPExpressionEnum.HitMin);
                }

                return DPExpressionEnum._HitParameter;
            }
        }

        /// <summary>
        /// return all hit axis parameter
        /// </summary>
        private static List<string> _HitAxisParameter = new List<string>();
        /// <summary>
        /// return all hit axis parameter
        /// </summary>
        public static List<string> HitAxisParameter
        {
            get
            {
                if (DPExpressionEnum._HitAxisParameter.Count == 0)
                {
                    // Holds X, Y and Z only. HitAxisParameterOdd is the same with T appended as a
                    // fourth entry.
                    DPExpressionEnum._HitAxisParameter.Add(DPExpressionEnum.AxisX);
                    DPExpressionEnum._HitAxisParameter.Add(DPExpressionEnum.AxisY);
                    DPExpressionEnum._HitAxisParameter.Add(DPExpressionEnum.AxisZ);
                }
                return DPExpressionEnum._HitAxisParameter;
            }
        }

        /// <summary>
        /// return all hit axis parameter
        /// </summary>
        private static List<string> _HitAxisParameterOdd = new List<string>();
        /// <summary>
        /// return all hit axis parameter
        /// </summary>
        public static List<string> HitAxisParameterOdd
        {
            get
            {
                if (DPExpressionEnum._HitAxisParameterOdd.Count == 0)
                {
                    DPExpressionEnum._HitAxisParameterOdd.Add(DPExpressionEnum.AxisX);
                    DPExpressionEnum._HitAxisParameterOdd.Add(DPExpressionEnum.AxisY);
                    DPExpressionEnum._HitAxisParameterOdd.Add(DPExpressionEnum.AxisZ);
                    DPExpressionEnum._HitAxisParameterOdd.Add(DPExpressionEnum.AxisT);
                }
                return DPExpressionEnum._HitAxisParameterOdd;
            }
        }



        /// <summary>
        /// return all chart's expression(variable)
        /// </summary>
        private static List<string> _expressionsChartVariable = new List<string>();
        /// <summary>
        /// return all chart's expression(variable)
        /// </summary>
        public static List<string> ExpressionsChartsVariable
        {
            get
            {
                // Built from DPApplication.ChartTypeList on the first read that finds the list
                // empty. While ChartTypeList is null, it returns the empty list without adding
                // ProfilePointChart, so a later read tries again. Once filled, the list no longer
                // follows changes to ChartTypeList.
                if (DPExpressionEnum._expressionsChartVariable.Count == 0)
                {
                    if (DPApplication.ChartTypeList == null)
                    {
                        return DPExpressionEnum._expressionsChartVariable;
                    }
                    string chartString;
                    foreach (ChartTypeMetadata chartType in DPApplication.ChartTypeList)
                    {
                        if (chartType == null)
                        {
                            continue;
                        }
                        // A chart qualifies only if its area is Both, its data source is Both or
                        // Variable, and its host mode is GDI; null entries are skipped.
                        if (chartType.ChartTypeArea != ChartTypeArea.Both)
                        {
                            continue;
                        }
                        //is it a Variable chart that can be shown in calculation
                        if ((chartType.ChartDataSourceType == ChartDataSourceType.Both) ||
                            (chartType.ChartDataSourceType == ChartDataSourceType.Variable))
                        {
                            if (chartType.ChartHostMode == ChartHostMode.GDI)
                            {
                                // The expression text is '=' followed by the ChartType value's
                                // ToString(), giving the same '=' prefix as the general
                                // expressions.
                                chartString = "=" + chartType.ChartType.ToString();
                                DPExpressionEnum._expressionsChartVariable.Add(chartString);
                            }
                            
                        }
                    }
                    // ProfilePointChart is appended regardless of the chart metadata. Once
                    // ChartTypeList is set, the list therefore has at least this entry and is not
                    // rebuilt.
                    DPExpressionEnum._expressionsChartVariable.Add(ProfilePointChart);
                }

                return DPExpressionEnum._expressionsChartVariable;
            }
        }
        public const string ProfilePointChart = "=ProfilePointChart";
        /// <summary>
        /// return all chart's expression(feature or dimension)
        /// </summary>
        private static List<string> _expressionsChartFeatureDimension = new List<string>();
        /// <summary>
        /// return all chart's expression(feature or dimension)
        /// </summary>
        public static List<string> ExpressionsChartsFeatureDimension
        {
            get
            {
                // Built the same way as ExpressionsChartsVariable, including the retry while
                // ChartTypeList is null. It keeps charts whose data source is Both or
                // FeatureOrDimension, so charts with source Both appear in both lists.
                if (DPExpressionEnum._expressionsChartFeatureDimension.Count == 0)
                {
                    if (DPApplication.ChartTypeList == null)
                    {
                        return DPExpressionEnum._expressionsChartFeatureDimension;
                    }
                    string chartString;
                    foreach (ChartTypeMetadata chartType in DPApplication.ChartTypeList)
                    {
                        if (chartType == null)
                        {
                            continue;
                        }
                        if (chartType.ChartTypeArea != ChartTypeArea.Both)
                        {
                            continue;
                        }
                        //is it a feature or dimension base chart that can be shown in calculation
                        if ((chartType.ChartDataSourceType == ChartDataSourceType.Both) ||
                            (chartType.ChartDataSourceType == ChartDataSourceType.FeatureOrDimension))
                        {
                            if (chartType.ChartHostMode == ChartHostMode.GDI)
                            {
                                chartString = "=" + chartType.ChartType.ToString();
                                DPExpressionEnum._expressionsChartFeatureDimension.Add(chartString);
                            }
                        }
                    }
                    // Because ProfilePointChart ends both chart lists, IsExpandCellExpression
                    // reports it as not expandable.
                    DPExpressionEnum._expressionsChartFeatureDimension.Add(ProfilePointChart);
                }

                return DPExpressionEnum._expressionsChartFeatureDimension;
            }
        }
        /// <summary>
        /// return all expand cell order expression
        /// </summary>
        private static List<string> _ExpandCellOrder = new List<string>();
        public const string descend = "descend";
        public const string ascend = "ascend";
        public static List<string> ExpandCellOrder
        {
            get
            {
                // Holds "descend" then "ascend". AllParameter copies the backing field directly,
                // so it sees these only if this property was read first.
                if (DPExpressionEnum._ExpandCellOrder.Count == 0)
                {
                    DPExpressionEnum._ExpandCellOrder.Add(descend);
                    DPExpressionEnum._ExpandCellOrder.Add(ascend);

                }
                return DPExpressionEnum._ExpandCellOrder;
            }
        }
        //expand cell parameter
        public const string Axis = "Axis-N";
        public const string Comment = "Comment-N";

        /// <summary>
        /// return all expands cell parameter
        /// </summary>
        private static List<string> _ExpandCellParameter = new List<string>();
        /// <summary>
        /// return all expands cell parameter
        /// </summary>
        public static List<string> ExpandCellParameter
        {
            get
            {
                if (DPExpressionEnum._ExpandCellParameter.Count == 0)
                {
                    // isCommentExpression compares a whole function name with Comment, and
                    // isRowCommentExpression compares RepeatRow's second argument with it. Neither
                    // uses Axis.
                    DPExpressionEnum._ExpandCellParameter.Add(DPExpressionEnum.Axis);
                    DPExpressionEnum._ExpandCellParameter.Add(DPExpressionEnum.Comment);
                }
                return DPExpressionEnum._ExpandCellParameter;
            }
        }

        /// <summary>
        /// return all basic expression.
        /// </summary>
        private static List<string> _expressions = new List<string>();

        /// <summary>
        /// return all expression
        /// </summary>
        public static List<string> Expressions
        {
            get
            {
                // Fills the thirteen general expressions in the order given here;
                // SelectedTransNumber is not among them.
                if (DPExpressionEnum._expressions.Count == 0)
                {
                    DPExpressionEnum._expressions.Add(DPExpressionEnum.PartName);
                    //parameter(inherit)
                    DPExpressionEnum._expressions.Add(DPExpressionEnum.Operator);
                    DPExpressionEnum._expressions.Add(DPExpressionEnum.Date);
                    DPExpressionEnum._expressions.Add(DPExpressionEnum.Page);
                    DPExpressionEnum._expressions.Add(DPExpressionEnum.Pages);
                    DPExpressionEnum._expressions.Add(DPExpressionEnum.StartDate);
                    DPExpressionEnum._expressions.Add(DPExpressionEnum.EndDate);
                    DPExpressionEnum._expressions.Add(DPExpressionEnum.TransactionCount);
                    DPExpressionEnum._expressions.Add(DPExpressionEnum.QualifiedTransactionCount);
                    DPExpressionEnum._expressions.Add(DPExpressionEnum.QualifiedMeasureDataPercent);
                    DPExpressionEnum._expressions.Add(DPExpressionEnum.TextReportType);
                    DPExpressionEnum._expressions.Add(DPExpressionEnum.CurrVarSetName);
                    DPExpressionEnum._expressions.Add(DPExpressionEnum.CurrQueryName);
                }
                return DPExpressionEnum._expressions;
            }
        }

        /// <summary>
        /// return all expression.
        /// </summary>
        private static List<string> _expressionsall = new List<string>();
        /// <summary>
        /// return all expression.
        /// </summary>
        public static List<string> ExpressionsAll
        {
            get
            {
                if (DPExpressionEnum._expressionsall.Count == 0)
                {
                    // Concatenates the expression, chart, function and parameter lists once, and
                    // reading it fills each of those lists. Charts with data source Both, and
                    // ProfilePointChart, come from both chart lists, so they appear twice here. If
                    // first read while DPApplication.ChartTypeList is null, chart expressions stay
                    // missing for good.
                    DPExpressionEnum._expressionsall.AddRange(DPExpressionEnum.Expressions);
                    DPExpressionEnum._expressionsall.AddRange(DPExpressionEnum.ExpressionsChartsVariable);
                    DPExpressionEnum._expressionsall.AddRange(DPExpressionEnum.ExpressionsChartsFeatureDimension);
                    DPExpressionEnum._expressionsall.AddRange(DPExpressionEnum.ExpressFunction);
                    DPExpressionEnum._expressionsall.AddRange(DPExpressionEnum.AllParameter);
                    DPExpressionEnum._expressionsall.AddRange(DPExpressionEnum.ObjectNameParameter);
                    DPExpressionEnum._expressionsall.AddRange(DPExpressionEnum.ExpanderOrientation);
                    
                }
                return DPExpressionEnum._expressionsall;
            }
        }
        //if expression is expand cell expression
        public static bool IsExpandCellExpression(string CellExpression)
        {
            // Decides by the category the map gives to the reduced name. General names and
            // GetObjectName give false; other functions and axis codes give true. Chart names give
            // true only when they are variable-only charts. Any other category, or null or empty
            // input, gives false. A name with no key in the map makes the indexer throw
            // KeyNotFoundException.
            bool isExpanderExpression = false;
            string exStr = null;
            string parameterStr = null;

            // AcquireRef leaves exStr null for null or empty input. AcquireFunctionName then
            // returns null, which the check below turns into false.
            AcquireRef(CellExpression, ref exStr);
            exStr = AcquireFunctionName(exStr, ref parameterStr);

            if(string.IsNullOrEmpty(exStr))
            {
                isExpanderExpression = false;
            }
            else
            {
                // Reading mappingExpressCategory here builds the map on first use, so the
                // ChartTypeList ordering rule applies to this method too. Example:
                // "=GetFeatureValue(X):Ref1" becomes "=GetFeatureValue()", which is
                // FeatureRelative, so true; "=Date" is General, so false.
                string expressCategory = DPExpressionEnum.mappingExpressCategory[exStr];
                if (DPExpressionEnum.GeneralCategory.Equals(expressCategory))
                {
                    isExpanderExpression = false;
                }
                else if(DPExpressionEnum.functionCategory.Equals(expressCategory))
                {
                    if (DPExpressionEnum.GetObjectName.Equals(exStr))
                    {
                        isExpanderExpression = false;
                    }
                    else
                    {
                        isExpanderExpression = true;
                    }
                }
                else if (DPExpressionEnum.ChartTypeCategory.Equals(expressCategory))
                {
                    // A chart key comes from one of the two chart lists, so absence from the
                    // feature/dimension list means a variable-only chart. ProfilePointChart and
                    // charts with data source Both therefore give false.
                    isExpanderExpression = !DPExpressionEnum.ExpressionsChartsFeatureDimension.Contains(exStr);
                    isExpanderExpression = !DPExpressionEnum.ExpressionsChartsFeatureDimension.Contains(exStr) &&
                                    isExpanderExpression;
                }
                else if (DPExpressionEnum.ParameterAxis.Equals(expressCategory))
                {
                    // Example: "X:Ref1" reduces to "X", whose category is AxisParameter, so the
                    // result is true.
                    isExpanderExpression = true;
                }
            }
            return isExpanderExpression;
        }

        //if expression is comment expression
        public static bool isCommentExpression(string RowExpression)
        {
            // Reduces RowExpression with AcquireFunctionName without stripping a ':' suffix, and
            // returns true only when the result equals Comment ("Comment-N"). Any parenthesised
            // tail becomes "()", so only input that is exactly "Comment-N" gives true.
            // "Comment-N(1)" reduces to "Comment-N()" and gives false, as does null input.
            bool isCommentExpression = false;
            string param = null;
            string funName = AcquireFunctionName(RowExpression, ref param);
            string rowStr = null;
            string paramStr = null;
            FunParaSplit(funName, param, ref rowStr, ref paramStr);

            if (Comment.Equals(funName))
            {
                isCommentExpression = true;
            }
            else
            {
                isCommentExpression = false;
            }
            return isCommentExpression;
        }
        //if expression is comment expression
        public static bool isRowCommentExpression(string RowExpression)
        {
            // Returns true only for a RepeatRow call whose second argument is exactly "Comment-N".
            // A ':' suffix is not stripped, so such input never matches RowExpandCell.
            bool isCommentExpression = false;
            string param = null;
            string funName = AcquireFunctionName(RowExpression, ref param);
            if (DPExpressionEnum.RowExpandCell.Equals(funName))
            {
                string rowStr = null;
                string paramStr = null;
                FunParaSplit(funName, param, ref rowStr, ref paramStr);
                // FunParaSplit leaves paramStr null for a single argument and rejoins a third
                // argument onto the second. So "=RepeatRow(1,Comment-N)" gives true, while
                // "=RepeatRow(Comment-N)" and "=RepeatRow(1,Comment-N,2)" give false.
                if (Comment.Equals(paramStr))
                {
                    isCommentExpression = true;
                }
                else
                {
                    isCommentExpression = false;
                }
            }
            return isCommentExpression;
        }

        private static List<string> _labelStatisticParameter = new List<string>();
        /// <summary>
        /// return all statistic parameter
        /// </summary>
        public static List<string> LabelStatisticParameter
        {
            get
            {
                // Fills 46 label names. It follows StatisticParameter but adds Nominal, has Mean
                // where that list has Average, and uses the designer strings ±T, +T and -T in
                // place of Upper Tol and Lower Tol. This list is not merged into the category map,
                // AllParameter or ExpressionsAll.
                if (DPExpressionEnum._labelStatisticParameter.Count == 0)
                {

                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.PpPercent);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Pr);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Pp);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Ppk);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.PcPercent);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Cr);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Cp);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Cpk);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Nominal);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.LSL);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.USL);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.DeviationMean);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Mean);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.EstSigma);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Sigma);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Sigma3);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Sigma6);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.XUCL);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.XCL);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.XLCL);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.RUCL);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.RCL);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.RLCL);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.ActualLow);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.ActualHigh);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.EstLow);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.EstHigh);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.OutPercent);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.EstOutSpec);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Samples);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.InControl);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.PpkCapable);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.CpkCapable);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Quart25);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Median);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Quart75);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Range);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Skewness);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Kurtosis);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.ToloranceAll);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.TolorancePositive);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.ToloranceNegative);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.HighDeviation);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.LowDeviation);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Cg);
                    DPExpressionEnum._labelStatisticParameter.Add(DPExpressionEnum.Cgk);
                }
                return DPExpressionEnum._labelStatisticParameter;
            }
        }
    }
}
