/*
 * Splits the source column at a fixed number of characters, counted from the left or the right
 * according to the inherited Orientation. ValidPart picks whether the counted piece (Main) or the
 * remainder (Rest) is returned. CharCount defaults to 5 and is saved to and loaded from XML after
 * the base split settings.
 */
using System;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class CFColumnSplitByCharCount : CFColumnSplit
    {
        public CFColumnSplitByCharCount(ImportDataFromColumnFile owner) : base(owner)
        {
           
        }

        public override  AdditionOps AdditionOp
        {
            get { return  AdditionOps.SplitByCharCount; }
        }
        /// <summary>
        /// Number of characters in the Main piece; 5 is also the fallback when loading.
        /// </summary>
        private int _charCount = 5;
        public int CharCount
        {
            get { return _charCount; }
            set {
                if (_charCount != value)
                {
                    _charCount = value;
                    // A notification is raised only when the value differs.
                    SendPropertyChanged("CharCount");
                }
            }
        }

        public override void SaveProperties(System.Xml.Linq.XElement columnEle)
        {
            base.SaveProperties(columnEle);

            XMLFile.WriteAttributeValue(columnEle, "CharCount", CharCount);
        }
        public override void LoadProperties(System.Xml.Linq.XElement columnEle)
        {
            base.LoadProperties(columnEle);

            CharCount = XMLFile.ReadAttributeValueAsInt(columnEle, "CharCount", 5);
        }

        protected override void CFPropertyChangingEvent(CFColumnInfoBaseEventArgs e)
        {
            base.CFPropertyChangingEvent(e);
        }

        public override string GetData(LineObjectColumnFile lo)
        {
            if (!DataIsValid(lo))
            {
                return null;
            }

            // DataIsValid has already passed, so the cell at Index is read directly.
            string colValue = lo.Datas[Index];
            if (Orientation == SplittedOrientation.SplittFromLeft)
            {
                // When the value is exactly CharCount long, Main is the whole value and Rest is an
                // empty string, not null.
                if (colValue.Length >= CharCount)
                {
                    if (ValidPart == SplittedParts.Main)
                    {
                        // Example: "ABCDEFG" with CharCount 3 gives Main "ABC" and Rest "DEFG".
                        return colValue.Substring(0, CharCount);
                    }
                    else
                    {
                        return colValue.Substring(CharCount);
                    }
                }
                else
                {
                    if (ValidPart == SplittedParts.Main)
                    {
                        return colValue;
                    }
                    else
                    {
                        // A value shorter than CharCount has nothing left over, so Rest is null
                        // while Main returns the whole value.
                        return null;
                    }
                }
            }
            else
            {
                if (colValue.Length >= CharCount)
                {
                    if (ValidPart == SplittedParts.Main)
                    {
                        // From the right, "ABCDEFG" with CharCount 3 gives Main "EFG" and Rest
                        // "ABCD".
                        return colValue.Substring(colValue.Length - CharCount);
                    }
                    else
                    {
                        return colValue.Substring(0, colValue.Length - CharCount);
                    }
                }
                else
                {
                    if (ValidPart == SplittedParts.Main)
                    {
                        return colValue;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
        
    }
}
