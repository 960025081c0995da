/*
 * Equality comparer that treats two variables as equal when their Feature_Name strings match with
 * ordinal, case-sensitive comparison.
 */
using System.Collections.Generic;

namespace DBHandler
{
    public class VariableFeatureNameComparer : IEqualityComparer<Variable>
    {
        #region IEqualityComparer<Variable> Members

        public bool Equals(Variable x, Variable y)
        {
            // A null on either side, even on both, compares unequal.
            if(x == null || y == null)
            {
                return false;
            }

            return string.Equals(x.Feature_Name, y.Feature_Name);
        }

        public int GetHashCode(Variable obj)
        {
            // Null and empty names both hash to 0.
            if(string.IsNullOrEmpty(obj.Feature_Name))
            {
                return 0;
            }

            return obj.Feature_Name.GetHashCode();
        }

        #endregion
    }
}
