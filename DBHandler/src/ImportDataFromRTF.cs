/*
 * Imports measurement data from RTF files in one of two layouts, chosen when a file is loaded. The
 * first layout is table rows marked by \trowd ... \row. The second is plain lines grouped in
 * blocks that open with a DIM line, carry an AX header line and then fixed-width value lines.
 * LoadFrom stores the layout in _rtfFileType, and ReadLineFrom and CreateLineObject branch on it,
 * handing table rows to LineObjectRTF and built lines to LineObjectRTFDimLineType. For the block
 * layout the reader keeps a part name and a DimLineInfo across calls. The DimLineInfo records each
 * header column's width and cuts value lines by those widths, prefixing them with the part and
 * dimension names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class ImportDataFromRTF : ImportDataFromColumnFile
    {
        private RTFFileTypes _rtfFileType;        

        /// <summary>
        /// Layout of the current DIM block; it is null between blocks, so the next read first looks
        /// for a DIM element.
        /// </summary>
        private DimLineInfo _dimLineInfo;
        private string _partName;

        public ImportDataFromRTF()
        {
            KeyName = @"RTF";
            Title = @"RTF";
            FileFilter = @"RTF Files(*.rtf)|*.rtf";
        }

        public override bool IsThisKindofFile(string szFile)
        {
            if (String.Compare(Path.GetExtension(szFile), @".rtf", true) != 0)
                return false;

            return true;
        }

        public override void LoadFrom(object szFile)
        {
            try
            {
                CurrentFileNameImporting = szFile.ToString();

                // With no chosen encoding, the reader detects one from a byte order mark. This
                // reader only probes the layout and is disposed before base.LoadFrom runs.
                using (
                    StreamReader SR = FileEncodingInfo.EncodingInfo == null
                                          ? new StreamReader(CurrentFileNameImporting, true)
                                          : new StreamReader(CurrentFileNameImporting,
                                                             FileEncodingInfo.EncodingInfo.GetEncoding()))
                {
                    // Any \trowd ... \row element makes the whole file the table layout.
                    // ReadLineFrom and CreateLineObject branch on the type set here, so it must be
                    // set before the base load.
                    if (string.IsNullOrEmpty(SR.ReadRTFElement(@"\trowd", @"\row")) == false)
                    {
                        _rtfFileType = RTFFileTypes.TabelType;
                    }
                    else
                    {
                        _rtfFileType = RTFFileTypes.DimLineType;
                    }                    
                }                

                base.LoadFrom(szFile);
            }
            catch (Exception ex)
            {
                // After the error is reported, the end event is raised here with state Error,
                // progress 0 of 1 and false.
                ExceptionHandler.ThrowException(ex);
                ImpEventArgs ie = new ImpEventArgs();
                ie.Description = @"Load file...";
                ie.Max = 1;
                ie.Current = 0;
                ie.State = ImpEventStates.Error;
                FireEndImportingEvent(ie, false);
            }
        }

        public override string ReadLineFrom(StreamReader TR)
        {
            if (_rtfFileType == RTFFileTypes.DimLineType)
                return ReadLineFromDimLineTypeFile(TR);
            else if (_rtfFileType == RTFFileTypes.TabelType)
                return TR.ReadRTFElement(@"\trowd", @"\row");

            return null;
        }

        protected override LineObject CreateLineObject(string lineText)
        {
            if (lineText == null)
                return null;

            if (_rtfFileType == RTFFileTypes.DimLineType)
                return new LineObjectRTFDimLineType(this, lineText);
            else if (_rtfFileType == RTFFileTypes.TabelType)
                return new LineObjectRTF(this, lineText);

            return null;
        }        

        private string ReadLineFromDimLineTypeFile(StreamReader TR)
        {
            string text = null;
            
            try
            {                
                // BaseStream.Position is 0 only before the reader has buffered any data, so the
                // part name is read, and bFirstTime set, on the first call only.
                bool bFirstTime = false;
                if(TR.BaseStream.Position == 0)
                {
                    bFirstTime = true;
                    _partName = ReadPartName(TR);
                }                

                if (_dimLineInfo == null)
                {
                    string dim = TR.ReadRTFElement(@"DIM", @"\par");
                    if (string.IsNullOrEmpty(dim))
                        return dim;

                    _dimLineInfo = new DimLineInfo(GetDimensionName(dim), _partName);
                }

                text = ReadNewLine(TR);
                // An AX line is the block header and fills the width table. Only on the first call
                // is it returned, as the header row; later headers are consumed and the next line
                // is read.
                if (text.StartsWith(@"AX"))
                {
                    _dimLineInfo.InitFiledInfo(text);
                    if (bFirstTime)
                        return _dimLineInfo.GetFieldsString();
                    return ReadLineFromDimLineTypeFile(TR);
                }

                // A line with at most one field closes the block; clearing _dimLineInfo makes the
                // recursive call look for the next DIM element.
                if (IsDimEnd(text))
                {
                    _dimLineInfo = null;
                    return ReadLineFromDimLineTypeFile(TR);
                }
                else if (text.StartsWith(@"DIM"))
                {
                    // A DIM line after values starts a new block whose width table stays empty
                    // until its AX line is read.
                    _dimLineInfo = new DimLineInfo(GetDimensionName(text), _partName);
                    return ReadLineFromDimLineTypeFile(TR);
                }

                if (string.IsNullOrEmpty(text) == false)
                {
                    text = _dimLineInfo.GetValuesString(text);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return text;
        }

        /// <summary>
        /// Skips lines until one starts with PART NAME and returns the trimmed text after its first
        /// colon, so "PART NAME: B-12" gives "B-12". If a DIM line comes first, it opens the first
        /// block instead; that case and the end of the stream both return null.
        /// </summary>
        private string ReadPartName(StreamReader TR)
        {
            string text = ReadNewLine(TR);
            if (string.IsNullOrEmpty(text))
                return null;

            if (text.StartsWith(@"PART NAME"))
            {
                return text.Substring(text.IndexOf(@":") + 1).Trim();
            }
            else if (text.StartsWith(@"DIM"))
            {
                _dimLineInfo = new DimLineInfo(GetDimensionName(text), null);
                return null;
            }

            return ReadPartName(TR);
        }

        /// <summary>
        /// Lines that are empty before trimming are skipped. A line that trims to nothing, such as
        /// a lone \par, comes back as an empty string.
        /// </summary>
        private string ReadNewLine(StreamReader TR)
        {
            while (TR.EndOfStream == false)
            {
                string text = TR.ReadLine();
                if (string.IsNullOrEmpty(text) == false)
                {
                    return TrimDimLine(text);
                }
            }
            return null;
        }

        /// <summary>
        /// A leading control word is cut up to the first space and a trailing \par is removed, so
        /// "\b AX NOMINAL\par" becomes "AX NOMINAL".
        /// </summary>
        private string TrimDimLine(string line)
        {
            string str = line;
            if (str.StartsWith(@"\") || str.StartsWith(@"{\"))
            {
                if (str.Contains(" "))
                    str = str.Substring(str.IndexOf(" ")).Trim();
            }

            if (str.EndsWith(@"\par"))
            {
                str = str.Substring(0, str.LastIndexOf(@"\par")).Trim();
            }

            return str;
        }

        /// <summary>
        /// Splits on spaces and '=' and takes the second piece: "DIM D1= LOCATION" gives "D1",
        /// while a line with no separator gives null.
        /// </summary>
        private string GetDimensionName(string line)
        {
            string name = null;
            string[] lines = line.Split(new char[]{' ', '='});            
            if (lines.Count() > 1)
                name = lines[1];

            return name;
        }

        private bool IsDimEnd(string line)
        {
            List<string> fields = DPApplication.ConvertStringToListWithoutSpace(line);            
            if (fields.Count <= 1)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Column layout of one DIM block: the header field names with their widths, and the header
    /// positions outside _defaultFields that are skipped when value rows are cut.
    /// </summary>
    public class DimLineInfo
    {
        private string                _dimName;
        private string                _partName;

        private List<string>          _defaultFields;
        private Dictionary<string, int> _dataInfo = new Dictionary<string, int>();
        private List<int>               _omitIndexs = new List<int>();

        public Dictionary<string, int> DataInfo
        {
            get { return _dataInfo; }
        }

        public DimLineInfo( string dimName, string partName)
        {
            _dimName        = dimName;
            _partName       = partName;
            
            CreateDefaultFields();
        }        

        public string GetFieldsString()
        {
            if (string.IsNullOrEmpty(_partName))
                return @"DIM," + DPApplication.ConvertListToString(DataInfo.Keys.ToList<string>());
            else
                return @"PART,DIM," + DPApplication.ConvertListToString(DataInfo.Keys.ToList<string>());

        }

        public string GetValuesString(string line)
        {
            List<string> valueList = SpliteValueLine(line);
            if (string.IsNullOrEmpty(_partName))
                return _dimName + "," + DPApplication.ConvertListToString(valueList);
            else
                return _partName + "," + _dimName + "," + DPApplication.ConvertListToString(valueList);
        }

        /// <summary>
        /// Each field's width runs from the previous start to one past its last character, located
        /// with IndexOf. If the helper yields AX, NOMINAL and MEAS from "AX   NOMINAL  MEAS", then
        /// AX gives 0+2+1=3 (width 3, next start 4), NOMINAL at 5 gives 13 (width 9, next start
        /// 14), and MEAS at 14 gives 19 (width 5). A field outside _defaultFields has its list
        /// index stored so its column is skipped.
        /// </summary>
        public void InitFiledInfo(string line)
        {            
            int iStart = 0;
            List<string> list = DPApplication.ConvertStringToListWithoutSpace(line);
            foreach (string field in list)
            {
                int iEnd = line.IndexOf(field) + field.Length + 1;
                if (iEnd > line.Length + 1)
                    break;
                
                DataInfo.Add(field, iEnd - iStart);
                iStart = iEnd + 1;

                if (_defaultFields.Contains(field) == false)
                {
                    _omitIndexs.Add(list.IndexOf(field));
                }                
            }
        }

        /// <summary>
        /// Walks the widths in header order, each slice starting one past the previous width's end,
        /// so widths 3, 9 and 5 start at 0, 4 and 14. A slice is trimmed and cut at its first inner
        /// space. It is kept only if it parses as a double or starts at 0; any other text becomes
        /// an empty string. A line shorter than a column's end gives its remainder for that slice
        /// and ends the walk early.
        /// </summary>
        private List<string> SpliteValueLine(string line)
        {
            List<string> valueList = new List<string>();

            try
            {
                int iStart = 0;
                List<int> lengthList = DataInfo.Values.ToList<int>();
                for (int i = 0; i < lengthList.Count; i++)
                {
                    if (_omitIndexs.Contains(i))
                    {
                        iStart += lengthList[i] + 1;
                    }
                    else
                    {
                        string str = null;
                        if (line.Length <= (iStart + lengthList[i] - 1))
                        {
                            str = line.Substring(iStart).Trim();
                        }
                        else
                        {
                            str = line.Substring(iStart, lengthList[i]).Trim();
                        }

                        if (string.IsNullOrEmpty(str) == false && str.Contains(" "))
                        {
                            str = str.Substring(0, str.IndexOf(" ")).Trim();
                        }

                        double d = 0;
                        if (double.TryParse(str, out d) ||
                           iStart == 0)
                        {
                            valueList.Add(str);
                        }                        
                        else
                        {
                            valueList.Add(string.Empty);
                        }

                        iStart += lengthList[i] + 1;

                        if (iStart > line.Length)
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return valueList;
        }

        private void CreateDefaultFields()
        {
            if (_defaultFields != null)
                return;

            _defaultFields = new List<string>();

            _defaultFields.Add(@"AX");
            _defaultFields.Add(@"NOMINAL");
            _defaultFields.Add(@"+TOL");
            _defaultFields.Add(@"-TOL");
            _defaultFields.Add(@"MEAS");
            _defaultFields.Add(@"DEV");
        }
    }
}
