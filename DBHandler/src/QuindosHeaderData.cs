using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// One field of the Quindos report header, addressed by zero-based Line and Column in the
    /// lines loaded by the owner's importer.
    /// </summary>
    public class QuindosHeaderData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public QuindosProduct Owner { get; set; }

        int _line;
        public int Line
        {
            get { return _line; }
            set { _line = value; SendPropertyChanged("Line"); SendPropertyChanged("Value"); }
        }

        int _column;
        public int Column
        {
            get { return _column; }
            set { _column = value; SendPropertyChanged("Column"); SendPropertyChanged("Value"); }
        }

        public string Value
        {
            get
            {
                if (Owner == null || Owner.QuindosTextFileImp == null)
                {
                    return null;
                }
                var lines = Owner.QuindosTextFileImp.LineObjects;
                if (Line < 0 || Line >= lines.Count || Column < 0 || Column >= lines[Line].Datas.Count())
                {
                    return null;
                }
                return lines[Line].Datas[Column];
            }
        }

        public virtual void LoadProperties(XElement ele)
        {
            Line = XMLFile.ReadAttributeValueAsInt(ele, "Line", Line);
            Column = XMLFile.ReadAttributeValueAsInt(ele, "Column", Column);
        }

        public virtual void SaveProperties(XElement ele)
        {
            XMLFile.WriteAttributeValue(ele, "Line", Line);
            XMLFile.WriteAttributeValue(ele, "Column", Column);
        }
    }

    /// <summary>
    /// Links a trace name to a field of the report header.
    /// </summary>
    public class QuindosTraceMap : QuindosHeaderData, IImportDataClass
    {
        string _traceName;
        public string TraceName
        {
            get { return _traceName; }
            set { _traceName = value; SendPropertyChanged("TraceName"); }
        }

        public override void LoadProperties(XElement ele)
        {
            TraceName = XMLFile.ReadAttributeValue(ele, "TraceName", TraceName);
            base.LoadProperties(ele);
        }

        public override void SaveProperties(XElement ele)
        {
            XMLFile.WriteAttributeValue(ele, "TraceName", TraceName);
            base.SaveProperties(ele);
        }
    }

    /// <summary>
    /// One value line of a feature block; double.MinValue marks a number that is absent.
    /// </summary>
    public class QuindosVariable
    {
        public string FeatureName { get; set; }
        public string DimensionName { get; set; }
        public string Axis { get; set; }
        public double Actual { get; set; }
        public double Nominal { get; set; }
        public double Upper { get; set; }
        public double Lower { get; set; }
    }

    /// <summary>
    /// A feature block name and how many times it has appeared in the report.
    /// </summary>
    public class QuindosFeature
    {
        public string FeatureName { get; set; }
        public string DimensionName { get; set; }
        public int TransactionCount { get; set; }
    }
}
