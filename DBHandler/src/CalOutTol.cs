/*
 * Sorts measured variables into colour tolerance zones and finds, among variables sharing a
 * feature or dimension, the one whose mean lies furthest from nominal relative to its tolerance
 * band. The zone settings come from ToleranceColorZones.Current: the zone count, the multiplier
 * percent, and whether zones run in two directions, which doubles the count. GetMeanValue feeds
 * CalDeviationPercent, which GetFeatureMaxDevVariable uses to pick the variable with the largest
 * deviation. CalFeatureDevColor then copies that variable's Background into FeatureDevColor. Zone
 * indexes run from 0 to the zone count plus 1, and ClassifyVarList builds one bucket per index
 * from the status stored on each variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class CalOutTol
    {
        /// <summary>
        /// Absolute distance, in measurement units, below which SVWVerifyZoneIndex counts a value
        /// as sitting on a spec limit and gives it status 0.
        /// </summary>
        private static double OnTolRange= 1e-006;

        #region Private methods
        /// <summary>
        /// get which zone the deviation value(devValue) belongs to
        /// </summary>
        /// <param name="devValue">the deviation value</param>
        /// <param name="tolPos">the least multiple of the positive tolerance value</param>
        /// <param name="tolNeg">the least multiple of the negative tolerance value</param>
        /// <param name="numTolZone">the number of positive tolerance zones.</param>
        /// <returns>Zone Index:
        /// 0: zone of positive tolerance and before, or zone of negative tolerance and before
        /// 1 ~ n-1: zone of positive tolerance, n is the number of tolerance zone
        /// n to 2n-2: zone of negative tolerance
        /// 2n -1: zone of other</returns>
        public static int VerifyZoneIndex(double devValue, double tolPos, double tolNeg, int numTolZone)
        {
            // Both band edges are scaled by the multiplier read as a percent; for example, a
            // multiplier of 80 with tolPos 0.5 gives toleranceMax 0.4.
            double toleranceMax = ToleranceColorZones.Current.RegMultiplier.Value / 100.0 * tolPos;
            double toleranceMin = ToleranceColorZones.Current.RegMultiplier.Value / 100.0 * tolNeg;

            if (ToleranceColorZones.Current.RegIsTwoDirection.Value)
            {
                // In two-direction mode each direction has its own zones, so the count doubles and
                // the above-band index becomes twice the configured count plus 1.
                numTolZone *= 2;
            }

            // A zero band has no position to compute, so the value goes to the first upper-half
            // zone in two-direction mode (configured count plus 1), or to zone 1 otherwise.
            if (Math.Abs(toleranceMax) == 0 && Math.Abs(toleranceMin) == 0)
            {
                if (ToleranceColorZones.Current.RegIsTwoDirection.Value)
                {
                    return numTolZone / 2 + 1;
                }

                return 1;
            }
           
            if (devValue > toleranceMax)
            {
                return numTolZone + 1;
            }
            // Values below the band get 0. So does every value when both edges coincide, which
            // also keeps the ratio below from dividing by zero.
            if ((devValue < toleranceMin) || toleranceMax == toleranceMin)
            {
                return 0;
            }

            // tolRatio runs from 0 at toleranceMin to 1 at toleranceMax; the zone is its floor
            // times the zone count, plus 1.
            double tolRatio = (devValue - toleranceMin) / (toleranceMax - toleranceMin);
            double tolRatio_NumTolZone = tolRatio * numTolZone;
            bool isUpperHalf = false;
            // In the upper half, a value exactly on a zone edge (within 1e-3 of a whole number of
            // zones) stays in the lower zone, so devValue equal to toleranceMax yields the count
            // rather than the count plus 1. Example with band -1 to 1 and 4 zones: 0.5 gives
            // product 3 in the upper half, index 3; 0.6 gives 3.2, index 4; -0.5 gives product 1
            // in the lower half, index 2.
            if (devValue * 2 > toleranceMax + toleranceMin)
            {
                isUpperHalf = true;
            }
            double vv = Math.Abs(Math.Floor(tolRatio_NumTolZone) - tolRatio_NumTolZone);
            if (isUpperHalf)
            {
                if (vv > Math.Pow(10, -3))
                {
                    return (int)Math.Floor(tolRatio * numTolZone) + 1;
                }
                return (int)Math.Floor(tolRatio * numTolZone);
            }
            // Lower-half values, including the exact midpoint, always add 1, so a value on a lower
            // zone edge moves up into the next zone.
            return (int)Math.Floor(tolRatio * numTolZone) + 1;
        }



        /// <summary>
        /// calculate the deviation percent of the mean value within the tolerance band
        /// </summary>
        /// <param name="variableobject"></param>
        /// <param name="transactionList"></param>
        /// <returns></returns>
        private static double CalDeviationPercent(Variable variableobject, List<Transaction> transactionList)
        {
            double max = 0;
            double min = 0;
            double devV = 0;
            double rd = ToleranceColorZones.Current.RegZoneNum.Value;
            // With no data the mean is double.MaxValue, which yields no deviation.
            double meanValue = GetMeanValue(variableobject, transactionList);
            if (meanValue == double.MaxValue)
            {
                return 0;
            }
            // The deviation is rounded to the configured decimal places before it is compared with
            // the tolerances; a null Nominal gives 0.
            devV = (meanValue - variableobject.Nominal) ?? 0;
            devV = devV.RoundDataValueByDecimalPlace(SystemOptions.Current.SystemGeneralParams.RegDecimals.Value);
            max = variableobject.UpperTolerance ?? 0;
            min = variableobject.LowerTolerance ?? 0;

            double middleTolerance, totalTolerance, warningZone;
            middleTolerance = (max + min) / 2;
            totalTolerance = (max - min);
            warningZone = 0;
            // Null tolerances count as 0, and a band with no width returns 0 instead of dividing
            // by zero.
            if (Math.Abs(max) == 0 && Math.Abs(min) == 0 || Math.Abs(totalTolerance) == 0)
            {
                return 0;
            }

            // One-direction mode gives the distance from LowerTolerance as a fraction of the band.
            // Example: tolerances -0.1 and 0.1 with deviation 0.05 give (0.05 + 0.1) / 0.2 = 0.75.
            // Below LowerTolerance it measures from UpperTolerance instead, so -0.2 gives 1.5.
            if (!ToleranceColorZones.Current.RegIsTwoDirection.Value)
            {
                if (devV < min)
                {
                    warningZone = (max - devV) / totalTolerance;
                }
                else
                {
                    warningZone = (devV - min) / totalTolerance;
                }
            }
            else
            {
                // Two-direction mode gives the distance from the band centre as a fraction of half
                // the band: 0 at the centre and 1 at either tolerance. The same numbers give 2 *
                // 0.05 / 0.2 = 0.5.
                if (devV < middleTolerance)
                {
                    warningZone = 2 * (middleTolerance - devV) / (max - min);
                }
                else
                {
                    warningZone = 2 * (devV - middleTolerance) / (max - min);
                }
            }

            return warningZone;
        }

        /// <summary>
        /// Verify the MeasValue status and transaction Status of the SpecVariation and Warning Zone
        /// </summary>
        /// <param name="measValue"></param>
        /// <param name="var"></param>
        private static void SVWVerifyZoneIndex(double measValue, Variable var, bool isLastTrans, int numTolZone)
        {
            // Writes SVWLastStatus when isLastTrans is true and SVWAllStatus otherwise, using USL
            // and LSL rather than tolerances. Status 0 means the value sits on a limit, or a limit
            // is missing and the value is not beyond the other one; null limits make the lifted
            // comparisons false. A value beyond a limit gets numTolZone plus 1.
            double deviationPercent;
            int zoneIndex;

            //Alternative for equal to bcz of rounding invalidation   
            if (Math.Abs((measValue - var.USL) ?? double.MaxValue) < OnTolRange || Math.Abs((measValue - var.LSL) ?? double.MaxValue) < OnTolRange
                || ((var.USL == null || var.LSL == null) && !(measValue > var.USL || measValue < var.LSL)))
            {
                if (isLastTrans)
                {
                    var.SVWLastStatus = 0;
                }
                else
                {
                    var.SVWAllStatus = 0;
                }
                return;
            }
            if (measValue > var.USL || measValue < var.LSL)
            {
                if (isLastTrans)
                {
                    var.SVWLastStatus = numTolZone + 1;
                }
                else
                {
                    var.SVWAllStatus = numTolZone + 1;
                }
                return;
            }

            // Example: LSL 0, USL 10, 5 zones and value 4.5 give 0.45 * 5 = 2.25, so status 3.
            deviationPercent = ((measValue - var.LSL) ?? 0) / ((var.USL ?? 0) - (var.LSL ?? 0));
            zoneIndex = (int)Math.Floor(deviationPercent * numTolZone) + 1;

            if (isLastTrans)
            {
                var.SVWLastStatus = zoneIndex;
            }
            else
            {
                var.SVWAllStatus = zoneIndex;
            }
        }

        #endregion

        #region Public methods

        public static List<List<Variable>> ClassifyVarList(IEnumerable<Variable> varList)
        {
            List<List<Variable>> newVarList = new List<List<Variable>>();
            bool isOnTolRangeOpen = ToleranceColorZones.Current.IsOnTolOpen;
            // One bucket per zone index: 0 below the band, 1 up to the zone count (doubled in
            // two-direction mode) inside it, and one more above it.
            var numOfNewVarList = ToleranceColorZones.Current.RegZoneNum.Value + 2;
            if (ToleranceColorZones.Current.RegIsTwoDirection.Value)
            {
                numOfNewVarList = ToleranceColorZones.Current.RegZoneNum.Value * 2 + 2;
            }
            for (int i = 0; i < numOfNewVarList; i++)
            {
                newVarList.Add(new List<Variable>());
            }
            foreach (var variable in varList)
            {
                // With IsOnTolOpen set, variables are grouped by SVWAllStatus, otherwise by
                // GeneralAllStatus; a status outside the bucket range makes the indexer throw
                // ArgumentOutOfRangeException.
                if (!isOnTolRangeOpen)
                {
                    newVarList[variable.GeneralAllStatus].Add(variable);
                }
                else
                {
                    newVarList[variable.SVWAllStatus].Add(variable);
                }
            }

            return newVarList;
        }
        // calculate mean value of different diemnsion with same feature
        public static double GetMeanValue(Variable variable, IEnumerable<Transaction> transactions)
        {
            double sum = 0;
            int numOfTrans = 0;
            // Transactions with no data for the variable, or with a null Data_Value, are skipped
            // rather than counted as zero, so the values 1, missing and 3 give 2.
            foreach (var trans in transactions)
            {
                var data = trans.GetTransactionData(variable);
                if (data != null && data.Data_Value != null)
                {
                    sum += data.Data_Value.Value;
                    numOfTrans++;
                }
            }
            if (numOfTrans == 0)
            {
                return double.MaxValue;
            }
            return sum / numOfTrans;
        }

        /// <summary>
        /// calcualte feature deviation color
        /// </summary>
        /// <param name="variable"></param>
        /// <param name="trans"></param>
        /// <param name="datasourceType"></param>
        public static void CalFeatureDevColor(Variable variable, IEnumerable<Transaction> trans, DatasourceTypes datasourceType)
        {
            try
            {
                // An existing FeatureDevColor is kept, so the colour is computed once per
                // variable.
                if (variable == null || variable.FeatureDevColor != null)
                {
                    return;
                }
                List<Variable> sameFeatureVariables = null;
                // Datapage sources group by Feature_Name and statistics sources by Dimemsion_Name
                // within the selected part; any other source leaves the list null, and the
                // variable uses its own Background.
                if (datasourceType == DatasourceTypes.DATAPAGE)
                {
                    sameFeatureVariables = DataPageDataContext.Current.SelectedPart.Variables.ToList().FindAll(vr => vr.Feature_Name == variable.Feature_Name);

                }
                else if (datasourceType == DatasourceTypes.STATISTICS)
                {
                    sameFeatureVariables = DataPageDataContext.Current.SelectedPart.Variables.ToList().FindAll(vr => vr.Dimemsion_Name == variable.Dimemsion_Name);
                }

                var maxDevVariable = GetFeatureMaxDevVariable(sameFeatureVariables, trans.ToList());
                if (maxDevVariable == null)
                {
                    maxDevVariable = variable;
                }
                if (maxDevVariable.Background == null)
                {
                    maxDevVariable.CalVarBackground(trans);
                }
                variable.FeatureDevColor = maxDevVariable.Background;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }


        }
        public static Variable GetFeatureMaxDevVariable(List<Variable> varList, List<Transaction> trans)
        {
            if (varList == null || varList.Count == 0 || trans == null || trans.Count == 0)
            {
                return null;
            }

            Variable retVar = null;
            double maxDevPercent = 0;
            double deviationPercent = 0;

            for (int i = 0; i < varList.Count; i++)
            {
                deviationPercent = CalOutTol.CalDeviationPercent(varList[i], trans);
                // Absolute values are compared with <=, so the first variable is taken even at 0
                // and a later one wins a tie; a non-empty list with transactions never returns
                // null.
                if (Math.Abs(maxDevPercent) <= Math.Abs(deviationPercent))
                {
                    maxDevPercent = deviationPercent;
                    retVar = varList[i];
                }
            }
            return retVar;
        }
        public static double GetFeatureMaxDevPercent(Variable var, List<Variable> varList, List<Transaction> trans)
        {


            // When no variable shares the Feature_Name, or there are no transactions, the percent
            // of var itself is returned.
            List<Variable> dimmensionList = varList.FindAll(vars => vars.Feature_Name == var.Feature_Name);
            double maxDevPercent = 0;
            Variable maxDevVar = GetFeatureMaxDevVariable(dimmensionList, trans);

            if (maxDevVar != null)
            {
                maxDevPercent = CalOutTol.CalDeviationPercent(maxDevVar, trans);
            }
            else
            {
                maxDevPercent = CalOutTol.CalDeviationPercent(var, trans);
            }
            return maxDevPercent;
        }


        public static double GetFeatureMaxDev(Variable var, List<Variable> varList, List<Transaction> trans)
        {
            List<Variable> dimmensionList = varList.FindAll(vars => vars.Feature_Name == var.Feature_Name);
            double retValue = 0;

            Variable maxDevVariable = GetFeatureMaxDevVariable(dimmensionList, trans);
            if (maxDevVariable != null)
            {
                double meanValue = CalOutTol.GetMeanValue(maxDevVariable, trans);
                // Returns the signed, unrounded mean minus Nominal, unlike the rounded deviation
                // CalDeviationPercent uses.
                retValue = (meanValue - maxDevVariable.Nominal) ?? 0;
            }
            else
            {
                double meanValue = CalOutTol.GetMeanValue(var, trans);
                retValue = (meanValue - var.Nominal) ?? 0;
            }

            return retValue;

        }


        public static List<Variable> SortVariablesByNGCount(List<Variable> vars, List<Transaction> trans)
        {
            // OrderByDescending is stable, so variables with equal no-good counts keep their input
            // order.
            return vars.OrderByDescending(p => p.GetNogoodCount(trans)).ToList();
        }

        #endregion


    }
}
