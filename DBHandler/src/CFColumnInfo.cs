/*
 * Holds per-line field values for a column-file import and describes how each output column gets
 * its value from a line. LineObjectData wraps a list of strings with an indexer that checks its
 * range. CFColumnFileLineObjectData extends that range with extra columns whose values come from
 * the owning importer's ColumnOPs. CFColumnInfo maps one source field, chosen by Index, to a
 * target name and map style, saves and loads itself as XML attributes, and raises a before event,
 * an after event and PropertyChanged on each real change. CFColumnConst takes its value from a
 * fixed text or from one of the owner's named system constants instead of from the line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Security.Cryptography;
using System.Data.Linq;

namespace DBHandler
{
    #region LineObject for Column file

    /// <summary>
    /// Row of field values for one text line; the list may be null, and Count and the indexer then
    /// treat the row as empty.
    /// </summary>
    public class LineObjectData
    {
        private List<string> _datas;
        public List<string> Datas
        {
            get { return _datas; }
            set { _datas = value; }
        }
        public virtual int Count()
        {
            if (_datas == null)
            {
                return 0;
            }
            return this._datas.Count();
        }
        public virtual string this[int index]
        {
            get
            {
                // Returns null rather than throwing for a negative index or one at or past
                // Count(), so callers and bindings can ask for columns that a short line lacks.
                if (this.Count() <= index || index < 0)
                {
                    return null;
                }
                return this._datas[index];
            }
        }
        /// <summary>
        /// Appends every value of lod after this row's own values, keeping their order; both lists
        /// must be set, since lod.Datas is iterated and this.Datas is added to.
        /// </summary>
        public virtual void Union(LineObjectData lod)
        {
            foreach (var ss in lod.Datas)
            {
                this.Datas.Add(ss);
            }
        }

    }
    /// <summary>
    /// Line values for a column file, extended past the read fields by computed columns taken from
    /// the importer that owns this line's owner.
    /// </summary>
    public class CFColumnFileLineObjectData : LineObjectData
    {
        private LineObjectColumnFile _owner;
        public LineObjectColumnFile Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>
        /// Null unless Owner and Owner.Owner are set and the latter is an ImportDataFromColumnFile;
        /// while it is null, this class behaves like plain LineObjectData.
        /// </summary>
        public ImportDataFromColumnFile ImportDataFromColumnFileImp
        {
            get { if (Owner != null && Owner.Owner != null && Owner.Owner is ImportDataFromColumnFile) return Owner.Owner as ImportDataFromColumnFile; else return null; }
        }

        /// <summary>
        /// Read values plus one slot per entry in the importer's ColumnOPs, e.g. 5 fields and 2
        /// operations give 7.
        /// </summary>
        public override int Count()
        {
            if (ImportDataFromColumnFileImp != null)
            {
                return base.Count() + ImportDataFromColumnFileImp.ColumnOPs.Count();
            }
            else
            {
                return base.Count();
            }
        }

        public override string this[int index]
        {
            get
            {
                // Indexes below the read-field count return stored text; higher ones map to
                // ColumnOPs by subtracting the importer's OriginColumns count, not this line's own
                // count.
                if (base.Count() > index)
                {
                    return base[index];
                }
                else if (ImportDataFromColumnFileImp != null)
                {
                    // Example: with 5 OriginColumns and 2 ColumnOPs, index 6 gives i = 1 and
                    // returns ColumnOPs[1] computed for this line; index 8 gives i = 3, which is
                    // out of range, so null is returned.
                    int i = index -  ImportDataFromColumnFileImp.OriginColumns.Count() ;
                    if (i >= 0 && ImportDataFromColumnFileImp.ColumnOPs.Count() > i)
                    {
                        return ImportDataFromColumnFileImp.ColumnOPs[i].GetData(Owner);
                    }
                }
                return null;
            }
        }
    }

    #endregion LineObject for Column file

    #region CFColumnInfo

    /// <summary>
    /// Snapshot of a column's index, map style, mapped name and original name, taken when a change
    /// event is raised; RestoryValue can copy it back into a column.
    /// </summary>
    public class CFPropertyValueEventArgs : EventArgs
    {
        int m_index;
        string m_MappedFile;
        string m_OrignalFile;
        MapStyles m_maptype;
        public CFPropertyValueEventArgs(int index,MapStyles maptype, string mapfile, string originfile)
        {
            this.m_maptype = maptype;
            this.m_index = index;
            this.m_MappedFile = mapfile;
            this.m_OrignalFile = originfile;
        }
        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }
        public MapStyles MapType
        {
            get {return m_maptype;}
            set {m_maptype = value;}
        }
        public string OrignalFile
        {
            get { return m_OrignalFile; }
            set { m_OrignalFile = value; }
        }
        public string MappedFile
        {
            get { return m_MappedFile; }
            set { m_MappedFile = value; }
        }
    }
    /// <summary>
    /// Event payload pairing an optional extra object with a property snapshot; the setters in
    /// CFColumnInfo always pass null for the extra object.
    /// </summary>
    public class CFColumnInfoBaseEventArgs : EventArgs
    {
        object m_addtionInfo;
        CFPropertyValueEventArgs m_CFPropertyArgs;

        public CFColumnInfoBaseEventArgs(object AddtionInfo,CFPropertyValueEventArgs CFPropertyArgs)
        {
            this.m_addtionInfo = AddtionInfo;
            this.m_CFPropertyArgs = CFPropertyArgs;
        }

        public object AddtionInfo
        {
            get { return m_addtionInfo; }
            set { m_addtionInfo = value; }
        }

        public CFPropertyValueEventArgs CFPropertyArgs
        {
            get { return m_CFPropertyArgs; }
            set { m_CFPropertyArgs = value; }
        }
    }

    /// <summary>
    /// Maps one field of a source line to a target column: Index picks the field, Type says how it
    /// is mapped, and the two names describe source and target.
    /// </summary>
    public class CFColumnInfo : INotifyPropertyChanged,IImportDataClass
    {
        #region event INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected void SendPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #region event ObjectPropertyChange
        public delegate void ObjectPropertyChangeEvent(object sender, CFColumnInfoBaseEventArgs e);

        public event ObjectPropertyChangeEvent ObjectPropertyChange; //受理对象变更前的事件。

        #endregion event ObjectPropertyChange

        #region event ObjectPropertyChanged

        public delegate void ObjectPropertyIsChangedEvent(object sender, CFColumnInfoBaseEventArgs e);

        public event ObjectPropertyIsChangedEvent ObjectPropertyChanged; //受理对象变更后的事件。

        #endregion event ObjectPropertyChanged
        #endregion event INotifyPropertyChanged

        /// <summary>
        /// Owning importer, set only by the constructor; CFColumnConst uses it to reach the system
        /// constants.
        /// </summary>
        private ImportDataFromColumnFile _owner;


        /// <summary>
        /// New columns start as Skip, unmapped (Index -1) and with null names.
        /// </summary>
        private MapStyles _type = MapStyles.Skip;

        private int _index = -1;
        
        private string _mappedFieldName;
        private string _orignalFieldName;

        public CFColumnInfo(ImportDataFromColumnFile owner)
        {
            _owner = owner;
        }

        public ImportDataFromColumnFile Owner
        {
            get { return _owner; }
        }

        /// <summary>
        /// None for a column read straight from the line; subclasses return their own kind, and
        /// SaveProperties writes it out.
        /// </summary>
        public virtual AdditionOps AdditionOp
        {
            get
            {
                return AdditionOps.None;
            }
        }
        public bool IsFixed
        {
            get
            {
                return Type == MapStyles.Fixed;
            }
        }
        public bool IsTrace
        {
            get
            {
                return Type == MapStyles.Free;
            }
        }
        public bool IsSkip
        {
            get
            {
                return Type == MapStyles.Skip;
            }
        }
        public MapStyles Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    // Old values are captured before the assignment and new ones after it, so a
                    // handler of the first event can keep a snapshot and later restore it through
                    // RestoryValue; the other three setters follow the same order.
                    this.CFPropertyChangingEvent(new CFColumnInfoBaseEventArgs(null, new CFPropertyValueEventArgs(_index, this._type, this._mappedFieldName, this._orignalFieldName)));
                    _type = value;
                    this.CFPropertyChangedEvent(new CFColumnInfoBaseEventArgs(null, new CFPropertyValueEventArgs(_index, this._type, this._mappedFieldName, this._orignalFieldName)));
                    SendPropertyChanged("Type");
                }
            }
        }

        protected virtual void CFPropertyChangingEvent(CFColumnInfoBaseEventArgs e)
        {
            if (ObjectPropertyChange != null)
                this.ObjectPropertyChange(this, e);
        }
        protected virtual void CFPropertyChangedEvent(CFColumnInfoBaseEventArgs e)
        {
            if (ObjectPropertyChanged != null)
                this.ObjectPropertyChanged(this, e);
        }

        public int Index      //-1 表示未Mapping 
        {
            get { return _index; }
            set
            {
                // Assigning the current value raises no event at all.
                if (_index != value)
                {
                    this.CFPropertyChangingEvent(new CFColumnInfoBaseEventArgs(null, new CFPropertyValueEventArgs(_index, this._type, this._mappedFieldName, this._orignalFieldName)));
                    _index = value;
                    this.CFPropertyChangedEvent(new CFColumnInfoBaseEventArgs(null, new CFPropertyValueEventArgs(_index, this._type, this._mappedFieldName, this._orignalFieldName)));
                    SendPropertyChanged("Index");
                }
            }
        }

        public virtual string OrignalFieldName
        {
            get { return _orignalFieldName; }
            set
            {
                // Strings compare by value here, so assigning an equal string raises nothing.
                if (_orignalFieldName != value)
                {
                    this.CFPropertyChangingEvent(new CFColumnInfoBaseEventArgs(null, new CFPropertyValueEventArgs(_index, this._type, this._mappedFieldName, this._orignalFieldName)));
                    _orignalFieldName = value;
                    this.CFPropertyChangedEvent(new CFColumnInfoBaseEventArgs(null, new CFPropertyValueEventArgs(_index, this._type, this._mappedFieldName, this._orignalFieldName)));
                    SendPropertyChanged("OrignalFieldName");
                }
            }
        }

        public virtual string MappedFieldName
        {
            get { return _mappedFieldName; }
            set
            {
                if (_mappedFieldName != value)
                {
                    this.CFPropertyChangingEvent(new CFColumnInfoBaseEventArgs(null, new CFPropertyValueEventArgs(_index, this._type, this._mappedFieldName, this._orignalFieldName)));
                    _mappedFieldName = value;
                    this.CFPropertyChangedEvent(new CFColumnInfoBaseEventArgs(null, new CFPropertyValueEventArgs(_index, this._type, this._mappedFieldName, this._orignalFieldName)));
                    SendPropertyChanged("MappedFieldName");
                }
            }
        }

        /// <summary>
        /// One-based position and source name, e.g. Index 0 with name Width gives 1:Width; an
        /// unmapped column with Index -1 shows 0: before its name.
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                return string.Format("{0}:{1}", Index+1, OrignalFieldName);
            }
        }

        /// <summary>
        /// Writes the column as attributes on columnEle; AdditionOp, Index and the two names are
        /// passed with the defaults None, -1 and an empty string, while Type is passed without one.
        /// </summary>
        public virtual void SaveProperties(XElement columnEle)
        {
            XMLFile.WriteAttributeValue(columnEle, "AdditionOp", AdditionOp,AdditionOps.None);
            XMLFile.WriteAttributeValue(columnEle, "Index", Index,-1);
            XMLFile.WriteAttributeValue(columnEle, "Type", this.Type);
            XMLFile.WriteAttributeValue(columnEle, "OrignalFieldName", OrignalFieldName,"");
            XMLFile.WriteAttributeValue(columnEle, "MappedFieldName", MappedFieldName,"");
        }

        /// <summary>
        /// Assigns through the public setters, so each value that differs from the current one
        /// raises the change events during loading. A missing Type attribute falls back to the
        /// current Type's name, which the enum converter parses back to the same value.
        /// </summary>
        public virtual void LoadProperties(XElement columnEle)
        {
            Index = XMLFile.ReadAttributeValueAsInt(columnEle, "Index",-1);
            Type = (MapStyles)System.ComponentModel.TypeDescriptor.GetConverter(typeof(MapStyles)).ConvertFromInvariantString(XMLFile.ReadAttributeValue(columnEle, "Type", Type.ToString()));
            OrignalFieldName = XMLFile.ReadAttributeValue(columnEle, "OrignalFieldName", null);
            MappedFieldName = XMLFile.ReadAttributeValue(columnEle, "MappedFieldName");
        }

        /// <summary>
        /// Writes the snapshot straight into the fields, bypassing the setters, so neither
        /// ObjectPropertyChange nor ObjectPropertyChanged fires; PropertyChanged is still raised
        /// for all four properties so that bindings refresh.
        /// </summary>
        public virtual void RestoryValue(CFPropertyValueEventArgs e)
        {
           _index = e.Index;
           _mappedFieldName = e.MappedFile;
           _type = e.MapType;
           _orignalFieldName = e.OrignalFile;
           SendPropertyChanged("Type");
           SendPropertyChanged("Index");
           SendPropertyChanged("MappedFieldName");
           SendPropertyChanged("OrignalFieldName"); 

        }
        
        /// <summary>
        /// True when the line has more fields than Index, e.g. Index 3 needs at least 4 fields. An
        /// Index of -1 also passes, since any count exceeds -1.
        /// </summary>
        public virtual bool DataIsValid(LineObjectColumnFile lo)
        {
           return  (lo.Datas.Count() > this.Index);
        }

        /// <summary>
        /// Null when the line is too short; otherwise the field at Index, as returned by the
        /// indexer of the line's Datas.
        /// </summary>
        public virtual string GetData(LineObjectColumnFile lo)
        {
            if (!DataIsValid(lo))
            {
                return null;
            }
            return lo.Datas[this.Index];
        }

    }

    /// <summary>
    /// Column whose value does not come from the line: DataValue is either literal text or the name
    /// of one of the owner's system constants.
    /// </summary>
    public class CFColumnConst : CFColumnInfo
    {
        private string _dataValue;
        public CFColumnConst(ImportDataFromColumnFile owner)
            : base(owner)
        {
        }
        public string DataValue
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
        public override AdditionOps AdditionOp
        {
            get
            {
                return AdditionOps.Const;
            }
        }
        /// <summary>
        /// Shows OrignalFieldName if it is set and DataValue otherwise, without the position prefix
        /// that the base class adds.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return string.Format("{0}",  string.IsNullOrEmpty(this.OrignalFieldName)?DataValue:OrignalFieldName);
            }
        }
        protected override void CFPropertyChangingEvent(CFColumnInfoBaseEventArgs e)
        {
            base.CFPropertyChangingEvent(e);
        }
        /// <summary>
        /// Adds DataValue to the attributes written by the base class; LoadProperties reads it back
        /// after the base values.
        /// </summary>
        public override void SaveProperties(XElement columnEle)
        {
            base.SaveProperties(columnEle);
            XMLFile.WriteAttributeValue(columnEle, "DataValue", DataValue);
        }
        public override void LoadProperties(XElement columnEle)
        {
            base.LoadProperties(columnEle);
            DataValue = XMLFile.ReadAttributeValue(columnEle, "DataValue");
        }
        /// <summary>
        /// Always valid, because the value does not depend on the line.
        /// </summary>
        public override bool DataIsValid(LineObjectColumnFile lo)
        {
            return true;
        }
        public override string GetData(LineObjectColumnFile lo)
        {
            // Matches DataValue against the owner's SystemConsts by name, ignoring case under the
            // current culture; SingleOrDefault throws if two constants match, e.g. names Date and
            // DATE. Owner must be set.
            CFColumnSystemConst ss = this.Owner.SystemConsts.SingleOrDefault(p => string.Equals(p.Name, this.DataValue, StringComparison.CurrentCultureIgnoreCase));
            if (ss == null)
            {
                // With no match, DataValue itself is the result, so an unknown name is used as
                // literal text.
                return DataValue;
            }
            return ss.Value;
        }
    }


    #endregion CFColumnInfo

}
