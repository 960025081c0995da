/*
 * Shared base for import columns that keep one part of the source column at Index. Orientation
 * picks the side the split is counted from, and ValidPart picks which piece to keep. Each of the
 * two enums has a pair of boolean properties that read and write it, so both views stay in step.
 * Changes are announced through SendPropertyChanged under every affected property name. The field
 * names are generated from the source column name and the orientation, and the two settings are
 * stored in XML.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
namespace DBHandler
{
    public class CFColumnSplit : CFColumnInfo
    {
        public CFColumnSplit(ImportDataFromColumnFile owner) : base(owner)
        {
        }

        private SplittedOrientation _orientation;
        public SplittedOrientation Orientation
        {
            get { return _orientation; }
            // The setter has no equality check, so any assignment, even of the same value, raises
            // all three notifications.
            set { _orientation = value;
                SendPropertyChanged("Orientation");
                SendPropertyChanged("OrientationIsLeft");
                SendPropertyChanged("OrientationIsRight");
            }
        }

        public bool OrientationIsLeft
        {
            get
            {
                return Orientation == SplittedOrientation.SplittFromLeft; 
            }
            set
            {
                // Setting false selects SplittFromRight; the two booleans are always opposites.
                Orientation = value ? SplittedOrientation.SplittFromLeft : SplittedOrientation.SplittFromRight;
            }
        }

        public bool OrientationIsRight
        {
            get
            {
                return !OrientationIsLeft;
            }
            set
            {
                // Writes through OrientationIsLeft, so only the Orientation setter stores anything
                // and it raises the notifications.
                OrientationIsLeft = !value;
            }
        }

        private SplittedParts _validPart;
        public SplittedParts ValidPart
        {
            get { return _validPart; }
            set
            {
                // Unlike Orientation, notifications are raised only when the value actually
                // changes.
                if (_validPart != value)
                {
                    _validPart = value;
                    SendPropertyChanged("ValidPart");
                    SendPropertyChanged("ValidPartIsMain");
                    SendPropertyChanged("ValidPartIsRest");
                }
            }
        }

        public bool ValidPartIsMain
        {
            get { return ValidPart == SplittedParts.Main; }
            set
            {
                // False selects Rest, so ValidPartIsMain and ValidPartIsRest are always opposites.
                ValidPart = value ? SplittedParts.Main : SplittedParts.Rest;
            }
        }

        public bool ValidPartIsRest
        {
            get { return !ValidPartIsMain; }
            set { ValidPartIsMain = !value; }
        }

        
         public override string OrignalFieldName
        {
            get
            {
                // The index is checked before OriginColumns is read, so an invalid Index yields a
                // null name instead of throwing.
                string orgName = Index >= 0 && Owner.OriginColumns.Count() > Index ? Owner.OriginColumns[Index].OrignalFieldName : null;
                if (base.OrignalFieldName == null)
                {
                    // With no stored name, the name is the source name plus the orientation, e.g.
                    // "Code[SplittFromLeft]"; a null source name gives "[SplittFromLeft]".
                    return string.Format("{0}[{1}]", orgName, Orientation.ToString());
                }
                else
                {
                    return base.OrignalFieldName;
                }
            }
            set
            {
                base.OrignalFieldName = value;
            }
        }

        public override string DisplayName
        {
             get
            {
                string orgName = Index >= 0 && Owner.OriginColumns.Count() > Index ? Owner.OriginColumns[Index].OrignalFieldName : null;
                // Example: Index 3 over a column named "Code" with right orientation gives
                // "3:Code[SplittFromRight]".
                return string.Format("{0}:{1}[{2}]", Index, orgName, Orientation.ToString());
            }
        }

         public override void SaveProperties(System.Xml.Linq.XElement columnEle)
         {
             base.SaveProperties(columnEle);

             XMLFile.WriteAttributeValue(columnEle, "Orientation", Orientation);
             XMLFile.WriteAttributeValue(columnEle, "ValidPart", ValidPart);
         }

         public override void LoadProperties(System.Xml.Linq.XElement columnEle)
         {
             base.LoadProperties(columnEle);

             // Enum values are stored as their names and parsed back through the type converter; a
             // missing attribute falls back to SplittFromLeft.
             Orientation = (SplittedOrientation)TypeDescriptor.GetConverter(typeof(SplittedOrientation)).ConvertFromInvariantString(XMLFile.ReadAttributeValue(columnEle, "Orientation", SplittedOrientation.SplittFromLeft.ToString()));
             // A missing ValidPart attribute falls back to Main.
             ValidPart = (SplittedParts)TypeDescriptor.GetConverter(typeof(SplittedParts)).ConvertFromInvariantString(XMLFile.ReadAttributeValue(columnEle, "ValidPart", SplittedParts.Main.ToString()));

             
         }

         protected override void CFPropertyChangingEvent(CFColumnInfoBaseEventArgs e)
         {
             base.CFPropertyChangingEvent(e);
         }

         protected override void CFPropertyChangedEvent(CFColumnInfoBaseEventArgs e)
         {
             base.CFPropertyChangedEvent(e);
         }

         public override void RestoryValue(CFPropertyValueEventArgs e)
         {
             base.RestoryValue(e);
             // After the base restores a value, the orientation names are announced again; the
             // ValidPart names are not raised here.
             SendPropertyChanged("Orientation");
             SendPropertyChanged("OrientationIsLeft");
             SendPropertyChanged("OrientationIsRight");
         }
    }
}
