/*
 * Holds one measurement: its value, timestamp, name, display text, operator and a map from trace
 * name to trace value.
 */
using System;
using System.Collections.Generic;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    public class TransData
    {
        /// <summary>
        /// Starts as NaN, so a measurement without a value fails every &lt; and &gt; test, and the
        /// limit checks in the reports never flag it.
        /// </summary>
        private double _dataValue = double.NaN;
        private DateTime _measDate;
        private string _transDataName;
        private string _displayValue;
        private string _gaugeOperatorName;
        /// <summary>
        /// Starts empty rather than null; the reports look traces up by name, and a missing key
        /// throws in the indexer, which those callers catch.
        /// </summary>
        private Dictionary<string, string> _traceData = new Dictionary<string, string>();

        public double DataValue
        {
            get
            {
                return _dataValue;
            }
            set
            {
                _dataValue = value;
            }
        }

        public DateTime MeasDate
        {
            get
            {
                return _measDate;
            }
            set
            {
                _measDate = value;
            }
        }

        public String TransDataName
        {
            get
            {
                return _transDataName;
            }
            set
            {
                _transDataName = value;
            }
        }

        public String DisplayValue
        {
            get
            {
                return _displayValue;
            }
            set
            {
                _displayValue = value;
            }
        }

        public String GaugeOperatorName
        {
            get
            {
                return _gaugeOperatorName;
            }
            set
            {
                _gaugeOperatorName = value;
            }
        }

        public Dictionary<String, String> TraceData
        {
            get
            {
                return _traceData;
            }
            set
            {
                // Replaces the dictionary reference itself: the given object is stored, not
                // copied.
                _traceData = value;
            }
        }
    }
}
