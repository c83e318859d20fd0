namespace Brimerel.MIP.Platform.Common
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;

    /// <summary>
    /// Implements a observable collection with AddRange and series of other functions  
    /// Source http://stackoverflow.com/a/3037247
    /// </summary>
    /// <typeparam name="T"> Type to be containerized </typeparam>
    public class RangeHandlingObservableCollection<T> : ObservableCollection<T>, IRangeHandlingObservableCollection<T>, IRangeHandlingObservableCollection
    {
        /// <summary>
        /// flag off or on the event raization
        /// </summary>
        protected bool _canSendNotfication;

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeHandlingObservableCollection{T}"/> class.
        /// </summary>
        public RangeHandlingObservableCollection()
        {
            // Notifications start enabled; every method that turns them off restores them to true,
            // not to the earlier value.
            _canSendNotfication = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeHandlingObservableCollection{T}"/> class.
        /// </summary>
        /// <param name="content">collection</param>
        public RangeHandlingObservableCollection(IEnumerable<T> content)
            : base(content)
        {
            _canSendNotfication = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeHandlingObservableCollection{T}"/> class.
        /// </summary>
        /// <param name="content">collection</param>
        public RangeHandlingObservableCollection(List<T> content)
            : base(content)
        {
            _canSendNotfication = true;
        }

        /// <summary>
        /// Clears this instance without notify.
        /// </summary>
        public void ClearWithoutNotify()
        {
            // The try/finally makes sure notifications come back on even if the base clear throws,
            // so later changes are still reported.
            try
            {
                _canSendNotfication = false;
                // Calls base.ClearItems directly rather than the override, which would raise a
                // Reset as soon as the flag comes back on.
                base.ClearItems();
            }
            finally
            {
                _canSendNotfication = true;
            }
        }

        /// <summary>
        /// Adds the without notify.
        /// </summary>
        /// <param name="item">The item.</param>
        public virtual void AddWithoutNotify(T item)
        {
            // Null is rejected here even when T is a reference type, so a null item can never
            // enter through this path.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The flag is restored in finally so one failed add cannot leave the collection silent
            // for good.
            try
            {
                _canSendNotfication = false;
                base.Add(item);
            }
            finally
            {
                _canSendNotfication = true;
            }
        }

        /// <summary>
        /// Removes the without notify.
        /// </summary>
        /// <param name="item">The item.</param>
        public void RemoveWithoutNotify(T item)
        {
            // As with add, a null item is rejected before the flag is touched.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            try
            {
                _canSendNotfication = false;
                // If the item is not present, base.Remove does nothing and no event is raised or
                // owed.
                base.Remove(item);
            }
            finally
            {
                _canSendNotfication = true;
            }
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="items">
        /// The items.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// items is null
        /// </exception>
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            AddRangePrivate(items);
        }

        /// <summary>
        /// Removes the range.
        /// </summary>
        /// <param name="items">
        /// The items.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// items is null
        /// </exception>
        public void RemoveRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            RemoveRangePrivate(items);
        }

        /// <summary>
        /// Notifies the add range.
        /// </summary>
        /// <param name="addedItems">The added items.</param>
        public virtual void NotifyAddRange(IList<T> addedItems)
        {
            if (addedItems == null)
            {
                throw new ArgumentNullException("addedItems");
            }

            // The earlier state is saved so a call made while notifications are off leaves them
            // off again afterwards.
            var oldCanSendNotification = _canSendNotfication;
            _canSendNotfication = true;
            // This sends an Add event for items the caller has already inserted without notice;
            // the list passed in should match what was added.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new
                                                                                 ReadOnlyCollection<T>(
                                                                                                       addedItems)));
            // This restore is not in a finally, so if a handler throws, notifications stay forced
            // on.
            _canSendNotfication = oldCanSendNotification;
        }

        /// <summary>
        /// Notifies the remove range.
        /// </summary>
        /// <param name="removedItems">The removed items.</param>
        public void NotifyRemoveRange(IList<T> removedItems)
        {
            if (removedItems == null)
            {
                throw new ArgumentNullException("removedItems");
            }

            var oldCanSendNotification = _canSendNotfication;
            _canSendNotfication = true;
            // The Remove event carries no index, so handlers see the removed items but not where
            // they were.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new
                                                                                 ReadOnlyCollection<T>(removedItems)));
            _canSendNotfication = oldCanSendNotification;
        }

        /// <summary>
        /// Notifies the reset.
        /// </summary>
        public void NotifyReset()
        {
            var oldCanSendNotification = _canSendNotfication;
            _canSendNotfication = true;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            _canSendNotfication = oldCanSendNotification;
        }

        /// <summary>
        /// Adds the without notify.
        /// </summary>
        /// <param name="item">The item.</param>
        public virtual void AddWithoutNotify(object item)
        {
            // A value that is not of type T, null included, falls through to the
            // ArgumentException.
            if (item is T)
            {
                AddWithoutNotify((T)item);
                return;
            }

            throw new ArgumentException("Item type is invalid.", "item");
        }

        /// <summary>
        /// Removes the without notify.
        /// </summary>
        /// <param name="item">The item.</param>
        public void RemoveWithoutNotify(object item)
        {
            if (item is T)
            {
                RemoveWithoutNotify((T)item);
                return;
            }

            throw new ArgumentException("Item type is invalid.", "item");
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="items">
        /// The items.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// items is null
        /// </exception>
        public void AddRange(IList items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // Cast throws InvalidCastException on enumeration if an element is not of type T;
            // items added before that point stay in the collection and one Add event is still sent
            // for them.
            AddRangePrivate(items.Cast<T>());
        }

        /// <summary>
        /// Removes the range.
        /// </summary>
        /// <param name="items">
        /// The items.
        /// </param>
        /// <exception cref="ArgumentNullException">items is null</exception>
        public void RemoveRange(IList items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            RemoveRangePrivate(items.Cast<T>());
        }

        /// <summary>
        /// Provides the ability to sort the data of the collection in place.
        /// </summary>
        /// <typeparam name="TKey">Type of the key to sort by.</typeparam>
        /// <param name="keyResolver">Used to resolve the key to sort by.</param>
        [Obsolete("This method is quite slow.")]
        public void Sort<TKey>(Func<T, TKey> keyResolver)
        {
            if (keyResolver == null)
            {
                throw new ArgumentNullException("keyResolver");
            }

            // With zero or one item there is nothing to move, so no Move events are raised.
            if (Count <= 1)
            {
                return;
            }

            var items = this.OrderBy(keyResolver).ToList();
            for (var newIndex = 0; newIndex < items.Count; newIndex++)
            {
                var item = items[newIndex];
                // IndexOf finds the first equal item, so duplicates compare at their first
                // position, which can add extra moves.
                var oldIndex = IndexOf(item);
                if (oldIndex == newIndex)
                {
                    continue;
                }

                // Each Move raises its own event; n items can cause up to n notifications, which
                // is why the method is marked slow.
                Move(oldIndex, newIndex);
            }
        }

        /// <summary>
        /// Clears the items.
        /// </summary>
        protected override void ClearItems()
        {
            try
            {
                // The base clear would raise its own Reset; it is muted here so that exactly one
                // Reset goes out from the finally.
                _canSendNotfication = false;
                base.ClearItems();
            }
            finally
            {
                _canSendNotfication = true;
                // This Reset is raised from finally, so listeners are told to reload even when the
                // clear failed partway.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Overrides <see cref="ObservableCollection{T}.OnCollectionChanged"/>, but _canSendNotification is checked first 
        /// </summary>
        /// <param name="e">event argument ref</param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // only call the base if necessary
            if (_canSendNotfication)
            {
                // Event suppression depends on this check; the WithoutNotify methods and the range
                // methods all rely on it.
                base.OnCollectionChanged(e);
            }
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="items">
        /// The items.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// items is null
        /// </exception>
        protected virtual void AddRangePrivate(IEnumerable<T> items)
        {
            if (object.Equals(null, items))
            {
                throw new ArgumentNullException("items");
            }

            // A list input is used as is; any other sequence is read once into a list so it is not
            // enumerated twice.
            var list = items as IList<T> ?? items.ToList();

            // An empty input returns without raising an event.
            if (list.Any())
            {
                IList<T> newItems = new List<T>();

                try
                {
                    _canSendNotfication = false;
                    foreach (var item in list)
                    {
                        // Items already present are skipped, so duplicates within the input are
                        // added only once and are left out of the event. For [a, b, a] with a
                        // already present, only b is added and reported.
                        if (!Contains(item))
                        {
                            base.Add(item);
                            newItems.Add(item);
                        }
                    }
                }
                finally
                {
                    _canSendNotfication = true;
                    // The event is raised from finally, so if an add throws partway, listeners
                    // still learn about the items added before the failure.
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                                                                             NotifyCollectionChangedAction.Add, new
                                                                                                                    ReadOnlyCollection
                                                                                                                    <T
                                                                                                                    >(
                                                                                                                      newItems)));
                }
            }
        }

        /// <summary>
        /// Removes the range.
        /// </summary>
        /// <param name="items">
        /// The items.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// items is null
        /// </exception>
        private void RemoveRangePrivate(IEnumerable<T> items)
        {
            if (object.Equals(null, items))
            {
                throw new ArgumentNullException("items");
            }

            var list = items as IList<T> ?? items.ToList();
            // An empty input returns without raising an event.
            if (list.Any())
            {
                IList<T> oldItems = new List<T>();

                try
                {
                    _canSendNotfication = false;

                    foreach (var item in list)
                    {
                        // Only items that are present are removed and reported; a duplicate in the
                        // input removes a second equal item if one exists.
                        if (Contains(item))
                        {
                            base.Remove(item);
                            oldItems.Add(item);
                        }
                    }
                }
                finally
                {
                    _canSendNotfication = true;
                    // One Remove event without indexes covers every removed item, raised even
                    // after a partial failure.
                    OnCollectionChanged(
                                        new NotifyCollectionChangedEventArgs(
                                                                             NotifyCollectionChangedAction.Remove, new
                                                                                                                       ReadOnlyCollection
                                                                                                                       <T
                                                                                                                       >(
                                                                                                                         oldItems)));
                }
            }
        }
    }
}
