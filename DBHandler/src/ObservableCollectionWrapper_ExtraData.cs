/*
 * Presents an ObservableCollection as one list with extra items placed in front of it: indexes
 * below the extra count address the extra list, higher ones the source, shifted by that count.
 * Changes to the source are re-raised as the wrapper's CollectionChanged with indexes moved past
 * the extras, and adding or removing extras raises the wrapper's own events. Insert, RemoveAt, Add
 * and Clear act only on the source; extras change only through AddExtraData, RemoveExtraData,
 * Remove or the indexer. The enumerator walks the wrapper by index, extras first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Data.Linq;
using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace DBHandler
{
    /// <summary>
    /// Walks the wrapper by position, reading each item through the wrapper's indexer; Count is
    /// read on each MoveNext, so a change in size during the walk changes where it stops.
    /// </summary>
    internal class ObservableCollectionWrapper_ExtraDataEnumerator<T> : IEnumerator<T>
        where T : class
    {
        private ObservableCollectionWrapper_ExtraData<T> _wrapper;
        /// <summary>
        /// -1 places the enumerator before the first item; Reset returns it there.
        /// </summary>
        private Int32 _index = -1;

        public ObservableCollectionWrapper_ExtraDataEnumerator(ObservableCollectionWrapper_ExtraData<T> wrapper)
        {
            _wrapper = wrapper;
        }

        #region IEnumerator<T> 成员

        public void Reset()
        {
            _index = -1;
        }

        public bool MoveNext()
        {
            // Example: with Count 3 the index moves to 0, 1 and 2, and the fourth call returns
            // false with the index left at 2.
            if (_index < (_wrapper.Count - 1))
            {
                _index = _index + 1;
                return true;
            }
            return false;
        }

        public T Current
        {
            get
            {
                return _wrapper[_index];
            }
        }

        public void Dispose()
        {

        }

        #endregion

        #region IEnumerator 成员

        object IEnumerator.Current
        {
            get
            {
                return _wrapper[_index];
            }
        }

        #endregion
    }

    /// <summary>
    /// 将ObservableCollection的DataSource，添加一层wrapper。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ObservableCollectionWrapper_ExtraData<T> : IList<T>, INotifyCollectionChanged
        where T : class
    {
        private ObservableCollection<T> _dataSource;        //是实际的数据
        private List<T> _extraData;                         //额外加入的数据
        public ObservableCollectionWrapper_ExtraData(ObservableCollection<T> dataSource)
        {
            _dataSource = dataSource;

            // The handler is attached here and later moved by the Source setter.
            _dataSource.CollectionChanged += new NotifyCollectionChangedEventHandler(_dataSource_CollectionChanged);

            _extraData = new List<T>();
        }

        /// <summary>
        /// Add, Remove, Replace and Move carry indexes that need shifting by the extra count. For
        /// example, a source add at index 0 with 3 extras is reported at 3. Reset is passed on
        /// unchanged.
        /// </summary>
        private void _dataSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //只有增加或者去掉才去调整backingItem，已经有的可以replace。
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                //扩增数据的index
                e = new NotifyCollectionChangedEventArgs(e.Action, e.NewItems, e.NewStartingIndex + _extraData.Count);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                //扩增数据的index
                e = new NotifyCollectionChangedEventArgs(e.Action, e.OldItems, e.OldStartingIndex + _extraData.Count);
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Replace keeps the new and old items and reports the shifted index, e.g. source
                // index 0 with 1 extra becomes 1.
                e = new NotifyCollectionChangedEventArgs(e.Action, e.NewItems, e.OldItems, e.NewStartingIndex + _extraData.Count);
            }
            else if (e.Action == NotifyCollectionChangedAction.Move)
            {
                // Both positions are shifted, e.g. with 2 extras a source move from 0 to 4 is
                // reported as from 2 to 6.
                e = new NotifyCollectionChangedEventArgs(e.Action, e.NewItems, e.NewStartingIndex + _extraData.Count, e.OldStartingIndex + _extraData.Count);
            }
            // Reset and any other action reach listeners with the source's own arguments; the
            // sender is this wrapper.
            OnCollectionChanged(this, e);

        }

        /// <summary>
        /// 更改记录传播
        /// </summary>
        /// <param name="e"></param>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(sender, e);
            }
        }

        public ObservableCollection<T> Source
        {
            get { return _dataSource; }
            // Moving the handler keeps the wrapper from relaying events of a collection it no
            // longer shows; null leaves nothing subscribed, and no CollectionChanged is raised for
            // the swap itself.
            set
            {
                if (_dataSource != null)
                    _dataSource.CollectionChanged -= _dataSource_CollectionChanged;
                _dataSource = value;
                if (_dataSource != null)
                    _dataSource.CollectionChanged += _dataSource_CollectionChanged;
            }
        }


        /// <summary>
        /// 额外增加的数据
        /// </summary>
        /// <param name="extraItem"></param>
        public void AddExtraData(T extraItem)
        {
            // The extra is appended at the end of the extra block, just before the first source
            // item; the event carries the item but no index.
            _extraData.Add(extraItem);
            this.OnCollectionChanged(this, new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add, extraItem));
        }

        /// <summary>
        /// 额外增加的数据
        /// </summary>
        /// <param name="extraItem"></param>
        /// <returns></returns>
        public bool RemoveExtraData(T extraItem)
        {
            // Only a removal that succeeded raises an event; an absent item returns false without
            // one.
            bool res = _extraData.Remove(extraItem);
            if (res == true)
            {
                this.OnCollectionChanged(this, new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove, extraItem));
            }
            return res;
        }

        #region IList<T> 成员

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return new ObservableCollectionWrapper_ExtraDataEnumerator<T>(this);
        }

        public int IndexOf(T item)
        {
            // Extras are searched first, so an item in both lists reports its extra position; e.g.
            // with 2 extras an item at source index 1 is reported at 3, and one found nowhere
            // gives -1.
            if (_extraData.Contains(item))
                return _extraData.IndexOf(item);
            else
            {
                int i = GetIndex(item);
                return i < 0 ? -1 : i + _extraData.Count;
            }
        }

        private int GetIndex(T item)
        {
            // ObservableCollection<T> implements IList, so IList.IndexOf answers here, giving -1
            // for an absent item.
            IList ilist = _dataSource as IList;
            if (ilist != null)
                return ilist.IndexOf(item);
            int i = -1;
            foreach (T t in _dataSource)
            {
                i++;
                if (object.ReferenceEquals(item, t))
                    break;
            }
            return i;
        }

        public void Insert(int index, T item)
        {
            // Positions inside the extra block refuse inserts; an index equal to the extra count
            // inserts at the start of the source.
            if (index < _extraData.Count)
            {
                throw new InvalidOperationException();
            }
            _dataSource.Insert(index - _extraData.Count, item);
        }

        public T this[int index]
        {
            get
            {
                // Example with 2 extras: index 1 returns the second extra, index 2 the first
                // source item.
                if (index < _extraData.Count)
                    return _extraData[index];
                else
                    return _dataSource[index - _extraData.Count];
            }
            set
            {
                // Setting inside the extra block replaces the extra without any event; past it the
                // source raises Replace, which is relayed shifted.
                if (index < _extraData.Count)
                    _extraData[index] = value;
                else
                    _dataSource[index - _extraData.Count] = value;
            }
        }

        public void RemoveAt(int index)
        {
            // Extras cannot be removed by index; RemoveExtraData or Remove handles them.
            if (index < _extraData.Count)
            {
                throw new InvalidOperationException();
            }
            _dataSource.RemoveAt(index - _extraData.Count);
        }

        #endregion

        #region ICollection<T> 成员

        public void Add(T item)
        {
            // New items go to the end of the source and so appear after all extras; the source's
            // Add event is relayed with a shifted index.
            _dataSource.Add(item);
        }

        public bool Contains(T item)
        {
            return _extraData.Contains(item) || _dataSource.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Extras are copied first, then the source right after them, matching the indexer's
            // order; the array needs room for Count items from arrayIndex.
            _extraData.CopyTo(array, arrayIndex);
            _dataSource.CopyTo(array, arrayIndex + _extraData.Count);
        }

        public bool Remove(T item)
        {

            bool result = true;
            // The arguments are built before removing, while IndexOf still finds the item. An
            // extra is removed here and raises them; a source item is removed from the source,
            // whose own Remove event is relayed instead, so these arguments go unused.
            NotifyCollectionChangedEventArgs remove_ne
                = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, IndexOf(item));
            if (_extraData.Contains(item))
                result = _extraData.Remove(item);
            else
                return _dataSource.Remove(item);
            if (result)
                this.OnCollectionChanged(this, remove_ne);
            return result;
        }

        public void Clear()
        {
            // Clears only the source; extras stay, and the source's Reset is relayed.
            _dataSource.Clear();
        }

        public int Count
        {
            get { return _extraData.Count + _dataSource.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ObservableCollectionWrapper_ExtraDataEnumerator<T>(this);
        }

        #endregion
        #region INotifyCollectionChanged 成员

        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion

    }
}
