/*
 * Defines an import column whose value joins two source columns of the same line, the one at Index
 * and the one at IndexMerged, with the Linker text between them. GetData checks the line through
 * DataIsValid, which adds an IndexMerged range check to the base check, before it reads either
 * cell. When no field name is stored, the generated names are built from both indices and the
 * owner's OriginColumns. IndexMerged and Linker are written to and read back from XML next to the
 * base properties.
 */
using System;
using System.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class CFColumnMerge : CFColumnInfo
    {
        public CFColumnMerge(ImportDataFromColumnFile owner) : base(owner)
        {
           
        }

        public override  AdditionOps AdditionOp
        {
            get { return  AdditionOps.Merge; }
        }

        /// <summary>
        /// Index of the second source column; -1 until it is set or loaded.
        /// </summary>
        private int _indexMerged = -1;
        public int IndexMerged
        {
            get { return _indexMerged; }
            set { _indexMerged = value; }
        }


        /// <summary>
        /// Text placed between the two values; both the generated names and the merged data use it.
        /// </summary>
        private string _linker = ".";
        public string Linker
        {
            get { return _linker; }
            set { _linker = value; }
        }

        public override string OrignalFieldName
        {
            get
            {
                if (base.OrignalFieldName == null)
                {
                    // With no stored name, the name comes from the two indices, e.g. Index 2,
                    // Linker "." and IndexMerged 5 give "2.5".
                    return string.Format("{0}{1}{2}", Index, Linker, IndexMerged);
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
                // Each index is range-checked against OriginColumns, and an index outside the
                // range gives a null name rather than an exception.
                string orgName1 = Owner.OriginColumns.Count() > Index && Index >= 0 ? Owner.OriginColumns[Index].OrignalFieldName : null;
                string orgName2 = Owner.OriginColumns.Count() > IndexMerged && IndexMerged >= 0 ? Owner.OriginColumns[IndexMerged].OrignalFieldName : null;
                // Example: indices 2 and 5 over columns named "Part" and "Serial", with Linker
                // ".", give "2.5:Part.Serial".
                return string.Format("{0}{1}{2}:{3}{1}{4}", Index, Linker, IndexMerged, orgName1, orgName2);
            }
        }

        public override void SaveProperties(System.Xml.Linq.XElement columnEle)
        {
            base.SaveProperties(columnEle);
           
            // The -1 and "" arguments are passed as the default values for these attributes.
            XMLFile.WriteAttributeValue(columnEle, "IndexMerged", IndexMerged, -1);
            XMLFile.WriteAttributeValue(columnEle, "Linker", Linker, "");
        }
        public override void LoadProperties(System.Xml.Linq.XElement columnEle)
        {
            base.LoadProperties(columnEle);
            
            IndexMerged = XMLFile.ReadAttributeValueAsInt(columnEle, "IndexMerged", -1);
            // No fallback is given for Linker here, unlike the read of IndexMerged.
            Linker = XMLFile.ReadAttributeValue(columnEle, "Linker");
        }

        protected override void CFPropertyChangingEvent(CFColumnInfoBaseEventArgs e)
        {
            base.CFPropertyChangingEvent(e);
        }

        public override bool DataIsValid(LineObjectColumnFile lo)
        {
            if (!base.DataIsValid(lo))
            {
                return false;
            }
            // Only the upper bound of IndexMerged is checked here; the base check runs first and
            // must succeed.
            return lo.Datas.Count() > IndexMerged;
        }

        public override string GetData(LineObjectColumnFile lo)
        {
            if (!DataIsValid(lo))
            {
                return null;
            }

            // The result is null only when both cells are empty; if just one is empty the Linker
            // still appears, e.g. "12", "-" and "" give "12-".
            if (string.IsNullOrEmpty(lo.Datas[Index]) && string.IsNullOrEmpty(lo.Datas[IndexMerged]))
            {
                return null;
            }
            return string.Format("{0}{1}{2}", lo.Datas[Index], Linker, lo.Datas[IndexMerged]);
        }
        
    }
}
