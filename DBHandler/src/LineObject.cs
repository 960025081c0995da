/*
 * Represents one imported record: either raw text split into column values according to the owning
 * importer's split mode, or column data supplied ready-made. Each line carries a selection flag, a
 * zero-based Index with a one-based Row derived from it, and Prev/Next links to neighbouring
 * lines. All of these raise PropertyChanged so that bound views update. The static splitting
 * helpers work on their arguments alone and need no owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// the data get from a file
    /// </summary>
    public class LineObject : INotifyPropertyChanged, ISelectable
    {
        /// <summary>
        /// Set once by the constructor; DB and the splitting rules are read through it.
        /// </summary>
        private ImportDataBasic _owner;
        #region INotifyPropertyChanged Members
        /// <summary>
        /// 相应事件，通知属性已改变
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 发送属性已更改的通知
        /// </summary>
        /// <param name="propertyName">已更改属性的名称</param>
        protected void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// New lines start selected.
        /// </summary>
        private bool _isSelected = true;
        /// <summary>
        /// 数据的选择状态
        /// </summary>
        public virtual bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    SendPropertyChanged("IsSelected");
                }
            }
        }

        public LineObject(ImportDataBasic owner, string text)
        {
            // The owner must be stored before SplitText runs, because the split mode, separators
            // and widths are read from it.
            _owner = owner;
            _text = text;
            _datas = SplitText(text);
        }
        public LineObject(ImportDataBasic owner, LineObjectData datas)
        {
            _owner = owner;
            _datas = datas;
        }

        /// <summary>
        /// 当前数据对应的数据库对象
        /// </summary>
        public DataPageDataContext DB
        {
            get
            {
                // Without an owner there is no database context.
                if (Owner == null)
                {
                    return null;
                }
                else
                {
                    return Owner.DB;
                }
            }
        }
        /// <summary>
        /// 当前数据的所有者
        /// </summary>
        public ImportDataBasic Owner { get { return _owner; } }

        protected LineObjectData _datas;
        public virtual LineObjectData Datas
        {
            get { return _datas; }
        }

        private string _text;
        public string Text { get { return _text; } }

        private int _index;
        public int Index
        {
            get { return _index; }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    SendPropertyChanged("Index");
                    // Row is derived from Index, so both notifications are raised together.
                    SendPropertyChanged("Row");
                }
            }
        }
        public int Row
        {
            // One-based display number: Index 0 shows as row 1.
            get { return Index + 1; }
        }

        /// <summary>
        /// 根据文件类别和设定，分解文本
        /// </summary>
        public virtual LineObjectData SplitText(string text)
        {
            List<string> words = null;
            // Fixed-width splitting needs both the FixedCount mode and a widths array; character
            // splitting needs both the Char mode and a separator array.
            if (this.Owner != null &&
                this.Owner.WordSplitMode == ImportDataBasic.WordSplitModes.FixedCount &&
                this.Owner.ColumnFixedCounts != null)
            {
                words = SplitTextByFixedCount(text, this.Owner.ColumnFixedCounts);
            }
            else if (
                this.Owner != null &&
                this.Owner.WordSplitMode == ImportDataBasic.WordSplitModes.Char &&
                this.Owner.Separators != null)
            {
                words = SplitTextByChar(text, this.Owner.Separators, this.Owner.TreatQuotationMarksAsSeparator);
            }
            else
            {
                // With no owner, another mode or missing settings, the whole line becomes a single
                // column.
                words = new List<string>();
                words.Add(text);
            }
            return new LineObjectData()
            {
                Datas = words
            };
        }

        public static List<string> SplitTextByChar(string text, char[] Separators, bool treatQuotationMarksAsSeparator)
        {
            List<string> words = new List<string>();
            // The text is trimmed first, and a word is emitted only when n > nStart, so leading,
            // trailing and repeated separators produce no empty words.
            text = text.Trim();
            int nStart = 0;
            char? quotationChar = null;
            for (int n = 0; n < text.Length; n++)
            {
                // A character is skipped as content unless it is a separator or, with quote
                // handling on, a quote mark; inside a quoted run everything except the matching
                // closing quote is content. For "a,'b,c',d" split on ',' this yields a, b,c and d,
                // and a double quote inside single quotes stays in the word.
                if (quotationChar != null ||
                    (!Separators.Contains(text[n]) &&
                    (treatQuotationMarksAsSeparator == false ||
                    (text[n] != '\'' && text[n] != '"'))))
                {
                    if (quotationChar == null || text[n] != quotationChar.Value)
                    {
                        continue;
                    }
                }

                if (n > nStart)
                {
                    words.Add(text.Substring(nStart, n - nStart));
                }
                nStart = n + 1;
                // The first quote opens a quoted run and the same character closes it; the
                // delimiting quotes themselves never become part of a word.
                if (treatQuotationMarksAsSeparator)
                {
                    if (text[n] == '\'' || text[n] == '"')
                    {
                        quotationChar = quotationChar == null ? text[n] : (char?)null;
                    }
                }
            }
            if (text.Length > nStart)
            {
                words.Add(text.Substring(nStart, text.Length - nStart));
            }
            return words;
        }

        public static List<string> SplitTextByFixedCount(string text, int[] FixedCounts)
        {
            List<string> words = new List<string>();
            int nStart = 0;
            // Each width takes that many characters from the current position, and the piece is
            // trimmed. For "abcdefgh" with widths 3, 4, 5 the result is abc, defg, h. If the text
            // ends inside a width, the remainder is taken and the loop stops. If it ends exactly
            // on a boundary, one more empty string is added: "abc" with widths 3, 4 gives abc and
            // an empty word.
            for (int n = 0; n < FixedCounts.Count(); n++)
            {
                int nL = FixedCounts[n];
                if (text.Length <= nStart + nL)
                {
                    words.Add(text.Substring(nStart).Trim());
                }
                else
                {
                    words.Add(text.Substring(nStart, nL).Trim());
                }
                nStart += nL;
                if (text.Length < nStart)
                {
                    break;
                }
            }
            return words;
        }

        /// <summary>
        /// The base implementation reports success without doing anything.
        /// </summary>
        public virtual bool Initialize()
        {
            return true;
        }

        private LineObject _prev;
        public LineObject Prev
        {
            get { return _prev; }
            // The links are not compared before assignment; every assignment raises a
            // notification.
            set
            {
                _prev = value;
                SendPropertyChanged("Prev");
            }
        }
        private LineObject _next;
        public  LineObject Next 
        { 
            get{return _next;}
            set
            {
                _next = value;
                SendPropertyChanged("Next");
            }
        }
    }
}
