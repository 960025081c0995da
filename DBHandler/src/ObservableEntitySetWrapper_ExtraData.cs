/*
 * Presents a LINQ to SQL EntitySet as one list with extra items in front of it, with the same
 * layout as the ObservableCollection wrapper: positions below the extra count address the extra
 * list, the rest the entity set shifted by that count. The entity set's ListChanged events are
 * turned into CollectionChanged events, and extras raise their own Add and Remove events. Here
 * RemoveAt and Remove raise a Remove event themselves after changing the entity set. A nested
 * enumerator walks the wrapper by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Data.Linq;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DBHandler
{
    /// <summary>
    /// Same index walk as the collection wrapper's enumerator: Count is read on each MoveNext and
    /// items come from the wrapper's indexer, extras first.
    /// </summary>
    internal class ObservableEntitySetWrapper_ExtraDataEnumerator<T> : IEnumerator<T>
        where T : class
    {
        private ObservableEntitySetWrapper_ExtraData<T> _wrapper;
        private Int32 _index = -1;

        public ObservableEntitySetWrapper_ExtraDataEnumerator(ObservableEntitySetWrapper_ExtraData<T> wrapper)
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

    public class ObservableEntitySetWrapper_ExtraData<T> : IList<T>, INotifyCollectionChanged
        where T : class
    {
        private EntitySet<T> _dataSource;
        private List<T> _extraData;
        public ObservableEntitySetWrapper_ExtraData(EntitySet<T> dataSource)
        {
            _dataSource = dataSource;

            _dataSource.ListChanged += new ListChangedEventHandler(_dataSource_ListChanged);

            _extraData = new List<T>();
        }

        /// <summary>
        /// ItemAdded becomes Add with the added entity and no index; ItemMoved becomes Move with
        /// the entity set's own NewIndex and OldIndex; every other change type, such as ItemDeleted
        /// or ItemChanged, becomes Reset.
        /// </summary>
        void _dataSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                OnCollectionChanged(this, new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add, _dataSource[e.NewIndex]));
            }
            else if (e.ListChangedType == ListChangedType.ItemMoved)
            {
                OnCollectionChanged(this, new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Move, _dataSource[e.NewIndex], e.NewIndex, e.OldIndex));
            }
            else
            {
                OnCollectionChanged(this, new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Reset));
            }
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

        public EntitySet<T> Source
        {
            get { return _dataSource; }
            set
            {
                // A new delegate for the same method removes the earlier one, since delegates
                // compare by target and method; null leaves nothing subscribed.
                if (_dataSource != null)
                    _dataSource.ListChanged -= new ListChangedEventHandler(_dataSource_ListChanged);
                _dataSource = value;
                if (_dataSource != null)
                    _dataSource.ListChanged += new ListChangedEventHandler(_dataSource_ListChanged);
            }
        }


        //额外增加的数据
        public void AddExtraData(T extraItem)
        {
            // The extra is appended at the end of the extra block; the event carries the item but
            // no index.
            _extraData.Add(extraItem);
            this.OnCollectionChanged(this, new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add, extraItem));
        }

        public bool RemoveExtraData(T extraItem)
        {
            // Removes the first equal extra; nothing is raised when it was absent.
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
            return new ObservableEntitySetWrapper_ExtraDataEnumerator<T>(this);
        }

        public int IndexOf(T item)
        {
            if (_extraData.Contains(item))
                return _extraData.IndexOf(item);
            // Example with 3 extras: an entity at set position 0 is at 3; an item found in neither
            // returns -1.
            int sourceIndex = GetIndex(item);
            return sourceIndex < 0 ? -1 : sourceIndex + _extraData.Count;
        }

        private int GetIndex(T item)
        {
            // EntitySet<T> implements IList, so IList.IndexOf answers here.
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
            // inserts at the start of the entity set.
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
                if (index < _extraData.Count)
                    return _extraData[index];
                else
                    return _dataSource[index - _extraData.Count];
            }
            set
            {
                // Setting inside the extra block replaces the extra without any event.
                if (index < _extraData.Count)
                    _extraData[index] = value;
                else
                    _dataSource[index - _extraData.Count] = value;
            }
        }

        public void RemoveAt(int index)
        {
            if (index < _extraData.Count)
            {
                throw new InvalidOperationException();
            }
            // The entity is read before removal, since its position no longer holds it afterwards;
            // the event carries the item but no index.
            NotifyCollectionChangedEventArgs remove_ne = new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Remove, _dataSource[index - _extraData.Count]);
            _dataSource.RemoveAt(index - _extraData.Count);
            this.OnCollectionChanged(this, remove_ne);
        }

        #endregion

        #region ICollection<T> 成员

        public void Add(T item)
        {
            // New entities go to the end of the set, after all extras; the set's ItemAdded is
            // relayed as Add.
            _dataSource.Add(item);
        }

        public bool Contains(T item)
        {
            return _extraData.Contains(item) || _dataSource.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Extras are copied first, then the entity set right after them, matching the
            // indexer's order.
            _extraData.CopyTo(array, arrayIndex);
            _dataSource.CopyTo(array, arrayIndex + _extraData.Count);
        }

        public bool Remove(T item)
        {

            bool result = true;
            // The arguments, with the wrapper index from IndexOf, are built before removal while
            // the item is still found; both an extra and an entity-set removal raise them when
            // they succeed.
            NotifyCollectionChangedEventArgs remove_ne 
                = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, IndexOf(item));
            if (_extraData.Contains(item))
                result = _extraData.Remove(item);
            else
                result = _dataSource.Remove(item);
            if (result)
                this.OnCollectionChanged(this, remove_ne);
            return result;
        }

        public void Clear()
        {
            // Clears only the entity set; extras remain.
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
            return new ObservableEntitySetWrapper_ExtraDataEnumerator<T>(this);
        }

        #endregion
        #region INotifyCollectionChanged 成员

        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion

    }
}
