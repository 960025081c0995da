/*
 * Holds a minimum and a maximum value, each with an index, as plain read-write properties with no
 * checks between them.
 */
namespace DBHandler
{
    public class AxisMaxMinValue
    {
        /// <summary>
        /// the Minimum value of Y axis 
        /// </summary>
        private double _min = double.PositiveInfinity;

        private int _minIndex;
        /// <summary>
        /// the Maximum value of Y axis
        /// </summary>
        private double _max = double.NegativeInfinity;

        private int _maxIndex;

        /// <summary>
        /// Min starts at positive infinity and Max at negative infinity, so an instance never set
        /// has Min greater than Max; both indexes start at 0.
        /// </summary>
        public double Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public double Max
        {
            get { return _max; }
            set { _max = value; }
        }

        public int MinIndex
        {
            get { return _minIndex; }
            set { _minIndex = value; }
        }

        public int MaxIndex
        {
            get { return _maxIndex; }
            set { _maxIndex = value; }
        }
    }
}
