/*
 * Splits the source column at a separator string and returns one side of it. From the left, the
 * first occurrence is used and Main is the text before it. From the right, the last occurrence is
 * used and Main is the text after it. If the separator is not found, Main returns the whole value
 * and Rest returns null. The separator defaults to "." and is stored in XML after the base split
 * settings.
 */
using System;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class CFColumnSplitBySeparator : CFColumnSplit
    {
        public CFColumnSplitBySeparator(ImportDataFromColumnFile owner) : base(owner)
        {
           
        }

        public override  AdditionOps AdditionOp
        {
            get { return  AdditionOps.SplitBySeparator; }
        }
        string _separator = ".";
        public string Separator
        {
            get { return _separator; }
            set {
                // The notification is raised only when the text actually changes.
                if (_separator != value)
                {
                    _separator = value;
                    SendPropertyChanged("Separator");
                }
            }
        }

        public override void SaveProperties(System.Xml.Linq.XElement ele)
        {
            base.SaveProperties(ele);

            XMLFile.WriteAttributeValue(ele, "Separator", Separator);
        }
        public override void LoadProperties(System.Xml.Linq.XElement ele)
        {
            base.LoadProperties(ele);

            // No fallback value is given for Separator when it is read back.
            Separator = XMLFile.ReadAttributeValue(ele, "Separator");
        }

        protected override void CFPropertyChangingEvent(CFColumnInfoBaseEventArgs e)
        {
            base.CFPropertyChangingEvent(e);
        }

        public override string  GetData(LineObjectColumnFile lo)
        {
            if (!DataIsValid(lo))
            {
                return null;
            }

            var colValue = lo.Datas[Index];
                int indexFind;
                if (Orientation == SplittedOrientation.SplittFromLeft)
                {
                    // Only the first occurrence counts, so "a.b.c" with "." gives Main "a" and
                    // Rest "b.c".
                    indexFind = colValue.IndexOf(Separator);
                    if(indexFind != -1)
                    {
                        if (ValidPart == SplittedParts.Main)
                        {
                            return colValue.Substring(0, indexFind);
                        }
                        else
                        {
                            // Skipping Separator.Length rather than one character keeps separators
                            // longer than one character out of the Rest result.
                            return colValue.Substring(indexFind + Separator.Length);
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
                else
                {
                    // From the right the last occurrence counts, so "a.b.c" gives Main "c" and
                    // Rest "a.b"; Main is the piece after the separator.
                    indexFind = colValue.LastIndexOf(Separator);
                    if (indexFind != -1)
                    {
                        if (ValidPart == SplittedParts.Main)
                        {
                            return colValue.Substring(indexFind + Separator.Length);
                        }
                        else
                        {
                            // If the separator ends the value, Main is an empty string here, not
                            // null.
                            return colValue.Substring(0, indexFind);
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
