/*
 * Holds two plain data types: a named constant whose value is filled in lazily from the clock, and
 * event arguments carrying a description, progress counters, a state, a payload and a last-item
 * flag. The two types share no state and do not call each other.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;




namespace DBHandler
{
    public class CFColumnSystemConst
    {
        #region Private Varables

        private string _name;
        private string _title;
        private string _value;
        #endregion

        #region Properties block

        public string Name { get => _name; set => _name = value; }

        public string Title { get => _title; set => _title = value; }

        public string Value
        {
            get
            {
                // The value is read from the clock once and then cached, so later reads return the
                // same time until ResetValue clears it; for example, %CurrentTime% first read at
                // 10:15 keeps returning the 10:15 text.
                if (_value == null)
                {
                    // Any other Name leaves _value null, so Value returns null and the switch runs
                    // again on every read.
                    switch (Name)
                    {
                        case "%CurrentDateTime%":
                            _value = DateTime.Now.ToString();
                            break;
                        case "%CurrentDate%":
                            _value = DateTime.Today.ToShortDateString();
                            break;
                        case "%CurrentTime%":
                            _value = DateTime.Now.ToShortTimeString();
                            break;
                    }
                }
                return _value;
            }
        }

        /// <summary>
        /// The next read of Value takes the clock again.
        /// </summary>
        public void ResetValue()
        {
            _value = null;
        }

        #endregion
    }

    public class ImpEventArgs : EventArgs
    {
        #region Private variables

        private string FDescription;
        /// <summary>
        /// Max starts at 100, so a sender that sets only Current reports it against a scale of 100.
        /// </summary>
        private long FMax = 100;
        private long FCurrent;
        private ImpEventStates _state;
        private object FData;
        private Boolean FIsLast = false;
        #endregion

        #region Public Properties

        public ImpEventArgs() { }

        public string Description
        {
            set { FDescription = value; }
            get { return FDescription; }
        }
        public long Max
        {
            set { FMax = value; }
            get { return FMax; }
        }
        public long Current
        {
            set { FCurrent = value; }
            get { return FCurrent; }
        }
        public ImpEventStates State
        {
            set { _state = value; }
            get { return _state; }
        }
        public object Data
        {
            set { FData = value; }
            get { return FData; }
        }

        public Boolean IsLast
        {
            set { FIsLast = value; }
            get { return FIsLast; }
        }

        #endregion

    }
}
