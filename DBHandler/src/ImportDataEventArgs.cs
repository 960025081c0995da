/*
 * Event argument types that hand two payloads to handlers: one pairs two untyped values, the other
 * pairs a name with two integer positions. Each value is set in the constructor and stays writable
 * afterwards through public setters.
 */
using System;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Windows.Forms;

namespace DBHandler
{
    public class PropertyValueEventArgs : EventArgs
    {
        object FLine;
        object FColumn;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PropertyValueEventArgs(object line, object column)
        {
            // Goes through the FirstPara setter, which stores into FLine, while the second value
            // is written straight to FColumn; both end up held the same way.
            this.FirstPara = line;
            this.FColumn = column;
        }

        public object FirstPara
        {
            get { return this.FLine; }
            set { this.FLine = value; }
        }

        public object SecondPara
        {
            get { return this.FColumn; }
            set { this.FColumn = value; }
        }
    }
    /// <summary>
    /// Carries a name with a line and column as plain ints; nothing checks their range, so zero or
    /// negative values pass through unchanged.
    /// </summary>
    public class TraceEventArgs : EventArgs
    {
        string m_traceName;
        int m_Line;
        int m_Column;

        /// <summary>
        /// Constructor.
        /// </summary>
        public TraceEventArgs(string TraceName, int line, int column)
        {
            this.m_traceName = TraceName;
            this.m_Line = line;
            this.m_Column = column;
        }

        public string TraceName
        {
            get { return this.m_traceName; }
            set { this.m_traceName = value; }
        }

        public int Line
        {
            get { return this.m_Line; }
            set { this.m_Line = value; }
        }

        public int Column
        {
            get { return this.m_Column; }
            set { this.m_Column = value; }
        }
    }
}
