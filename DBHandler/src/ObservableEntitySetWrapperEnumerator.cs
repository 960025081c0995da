/*
 * Enumerator over ObservableEntitySetWrapper<T> that reads items by position: MoveNext advances
 * the index while it is below the wrapper's Count minus one, and Current returns the item at that
 * index through the wrapper's indexer. Reset puts the index back to -1, before the first item, and
 * Dispose releases nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data.Linq;

namespace DBHandler
{
    internal class ObservableEntitySetWrapperEnumerator<T> : IEnumerator<T>
        where T : class
    {
        private ObservableEntitySetWrapper<T> _wrapper;
        private Int32 _index = -1;

        public ObservableEntitySetWrapperEnumerator(ObservableEntitySetWrapper<T> wrapper)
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
}
