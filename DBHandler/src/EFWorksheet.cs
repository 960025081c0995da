/*
 * Reads one worksheet through late-bound reflection calls (Name, UsedRange, Rows, Columns, Item,
 * Value) and turns each row that has at least one value into a LineObject. Kept rows are chained
 * through Prev/Next and numbered in order. Progress is reported row by row through
 * Owner.FireImportingEvent, so Owner must be set before LoadFrom runs, and a handler can end the
 * load early.
 */
using System;
using System.Linq;
using System.Windows;
using System.Reflection;
using System.ComponentModel;
using System.Collections.Generic;

namespace DBHandler {
    /// <summary>
    /// 工作表
    /// </summary>
    public class EFWorksheet {
        /// <summary>
        /// Has no setter; only LoadFrom fills it, from the sheet's Name property.
        /// </summary>
        private string _name;               //名称
        /// <summary>
        /// 名称
        /// </summary>
        public string Name {
            get { return _name; }
        }
        private int _index;                 //索引
        /// <summary>
        /// 索引
        /// </summary>
        public int Index {
            get { return _index; }
            set { _index = value; }
        }
        /// <summary>
        /// Holds the 1-based position of the rightmost column holding a value in any row, or 0 if
        /// none; for example, values in columns 1 and 3 give 3.
        /// </summary>
        private int _maxColumns;     //字段数
        /// <summary>
        /// 字段数
        /// </summary>
        public int MaxColumns {
            get { return _maxColumns; }
        }
        private List<LineObject> _lineObjects = new List<LineObject>();
        /// <summary>
        /// 对象集
        /// </summary>
        public List<LineObject> LineObjects {
            get { return _lineObjects; }
        }
        private ImportDataFromExcelSheet _owner;
        /// <summary>
        /// 所有者
        /// </summary>
        public ImportDataFromExcelSheet Owner {
            get { return _owner; }
            set { _owner = value; }
        }
        /// <summary>
        /// 从Worksheet中导入行对象
        /// </summary>
        /// <param name="Sheet"></param>
        /// <param name="e">导入参数</param>
        internal void LoadFrom(object Sheet, ImpEventArgs e) {
            _maxColumns = 0;
            //读取名称
            _name = Sheet.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, Sheet, null).ToString();
            //读取各字段
            object r = Sheet.GetType().InvokeMember("UsedRange", BindingFlags.GetProperty, null, Sheet, null);
            object rs = r.GetType().InvokeMember("Rows", BindingFlags.GetProperty, null, r, null);
            object cs = r.GetType().InvokeMember("Columns", BindingFlags.GetProperty, null, r, null);
            // Counts are relative to UsedRange, so the Item(i, j) lookup below addresses cells
            // inside that range, not from the sheet's first cell.
            int maxRows = (int)rs.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, rs, null);
            int maxCols = (int)cs.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, cs, null);
            e.Max = maxRows;
            e.Current = 0;
            e.Description = string.Format("Load Sheet \"{0}\"...", _name);
            Owner.FireImportingEvent(e);
            LineObject prev = null;
            for(int i = 1; i <= maxRows; i++) {
                CFColumnFileLineObjectData lineData = new CFColumnFileLineObjectData();
                lineData.Datas = new List<string>();
                bool rowHasValue = false;
                for(int j = 1; j <= maxCols; j++) {
                    object c = r.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, r, new object[] { i, j });
                    object v = c.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, c, null);
                    // An empty cell is stored as "" so every row keeps one entry per column and
                    // values stay in their column positions.
                    if(v == null)
                        lineData.Datas.Add("");
                    else {
                        rowHasValue = true;
                        lineData.Datas.Add(v.ToString());
                        _maxColumns = Math.Max(_maxColumns, j);
                    }
                    v = null;
                    c = null;
                }
                // Rows whose cells are all empty are dropped, so Index counts kept rows only; if
                // sheet rows 1 and 3 hold values, they get indexes 0 and 1.
                if(rowHasValue) {
                    LineObject obj = new LineObjectColumnFile(Owner, lineData);
                    obj.Prev = prev;
                    if(prev != null)
                        prev.Next = obj;
                    obj.Index = LineObjects.Count();
                    LineObjects.Add(obj);
                    prev = obj;
                }
                e.Current = i;
                Owner.FireImportingEvent(e);
                // A handler that changes State stops the loop, and rows read so far stay in
                // LineObjects.
                if(e.State != ImpEventStates.Running)
                    break;
            }
            cs = null;
            rs = null;
            r = null;
            Sheet = null;
        }
    }
}
