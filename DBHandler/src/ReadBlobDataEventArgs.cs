/*
 * Carries progress information for a long blob read to event handlers: a description, a current
 * position against a maximum, an optional data payload, and a Canceled flag that starts false and
 * that handlers can set for the raiser to inspect afterwards.
 */
using System;

namespace DBHandler
{
    public class ReadBlobDataEventArgs : System.EventArgs
    {
        string FDescription;
        int FCurrent;
        /// <summary>
        /// The initializer of 100 is always overwritten by the constructor's nMax, and nothing
        /// keeps Current within 0 to Max.
        /// </summary>
        int FMax = 100;
        bool FCanceled;
        object FData;
        public ReadBlobDataEventArgs(string desc, int nMax, int nCurrent)
        {
            FDescription = desc;
            FMax = nMax;
            FCurrent = nCurrent;
            FCanceled = false;
        }
        public string Description
        {
            get
            {
                return FDescription;
            }
            set
            {
                FDescription = value;
            }
        }
        public int Max
        {
            get
            {
                return FMax;
            }
            set
            {
                FMax = value;
            }
        }
        public int Current
        {
            get
            {
                return FCurrent;
            }
            set
            {
                FCurrent = value;
            }
        }
        public bool Canceled
        {
            get
            {
                return FCanceled;
            }
            set
            {
                FCanceled = value;
            }
        }
        public object Data { get { return FData; } set { FData = value; } }
    }
}
