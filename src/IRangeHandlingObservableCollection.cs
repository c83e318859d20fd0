/*
 * Declares an INotifyCollectionChanged list contract with members for adding, removing or clearing
 * items without notification, for adding or removing ranges, and for raising reset or range
 * notifications separately. The generic form adds typed overloads and a Sort that takes a key
 * selector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Brimerel.MIP.Platform.Common
{
    public interface IRangeHandlingObservableCollection : INotifyCollectionChanged
    {
        void AddWithoutNotify(object item);

        void RemoveWithoutNotify(object item);

        void AddRange(IList items);

        void RemoveRange(IList items);

        void NotifyReset();

        void ClearWithoutNotify();
    }

    public interface IRangeHandlingObservableCollection<T> : IRangeHandlingObservableCollection, INotifyCollectionChanged, IList<T>
    {
        void AddWithoutNotify(T item);

        void RemoveWithoutNotify(T item);

        void AddRange(IEnumerable<T> items);

        void RemoveRange(IEnumerable<T> items);

        void NotifyAddRange(IList<T> addedItems);

        void NotifyRemoveRange(IList<T> removedItems);

        void Sort<TKey>(Func<T, TKey> keyResolver);
    }
}
