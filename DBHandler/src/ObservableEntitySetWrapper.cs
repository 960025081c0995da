/*
 * Wraps a LINQ to SQL EntitySet so that a bound list control can see its changes. Every list
 * operation goes straight to the EntitySet, and the EntitySet's ListChanged event is turned into
 * CollectionChanged. The mutating methods raise no events themselves; events come only from the
 * EntitySet's notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data.Linq;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DBHandler
{
    /// <summary>
    /// A live view of an EntitySet that raises collection events for its changes.
    /// </summary>
    public class ObservableEntitySetWrapper<T> : IList<T>, INotifyCollectionChanged
        where T : class
    {
        private EntitySet<T> _dataSource;
        public ObservableEntitySetWrapper(EntitySet<T> dataSource)
        {
            _dataSource = dataSource;

            // The EntitySet's event keeps a reference to this wrapper for as long as the handler
            // stays attached, and no code here detaches it.
            _dataSource.ListChanged += new ListChangedEventHandler(_dataSource_ListChanged);
        }

        void _dataSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                // An add carries the item and its index; the item is read back from the EntitySet
                // at the new position.
                OnCollectionChanged(this, new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add, _dataSource[e.NewIndex], e.NewIndex));
            }
            else if (e.ListChangedType == ListChangedType.ItemMoved)
            {
                // A move carries the item at its new index, together with the old index.
                OnCollectionChanged(this, new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Move, _dataSource[e.NewIndex], e.NewIndex, e.OldIndex));
            }
            else
            {
                // Deletions, item changes and resets all become Reset, so listeners must reread
                // the whole list after any of them.
                OnCollectionChanged(this, new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Reset));
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.CollectionChanged != null)
            {
                // The sender passed on is the wrapper, as given by the ListChanged handler.
                this.CollectionChanged(sender, e);
            }
        }

        #region IList<T> 成员

        /// <summary>
        /// Both enumerators are built over the wrapper itself rather than over the EntitySet.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return new ObservableEntitySetWrapperEnumerator<T>(this);
        }

        public int IndexOf(T item)
        {
            return _dataSource.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            _dataSource.Insert(index, item);
        }

        public T this[int index]
        {
            get { return _dataSource[index]; }
            set { _dataSource[index] = value; }
        }

        public void RemoveAt(int index)
        {
            _dataSource.RemoveAt(index);
        }

        #endregion

        #region ICollection<T> 成员

        public void Add(T item)
        {
            _dataSource.Add(item);
        }

        public bool Contains(T item)
        {
            return _dataSource.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _dataSource.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            return _dataSource.Remove(item);
        }

        public void Clear()
        {
            _dataSource.Clear();
        }

        public int Count
        {
            get { return _dataSource.Count; }
        }

        /// <summary>
        /// Writes are allowed. They change the EntitySet, which in turn raises the events above.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ObservableEntitySetWrapperEnumerator<T>(this);
        }

        #endregion
        #region INotifyCollectionChanged 成员

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion
    }
}
