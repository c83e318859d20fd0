using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Brimerel.MIP.Platform.Common
{
    /// <summary>
    /// Items are kept ordered by key, and keys must be unique. The base Add, Insert, Move and Set
    /// paths are blocked or replaced.
    /// </summary>
    public class SortedRangeHandlingObservableCollection<T, TKey> : RangeHandlingObservableCollection<T> where TKey : IComparable<TKey>
    {
        private readonly Func<T, TKey> _keyResolver;
        private readonly ItemComparer _itemComparer;
        
        public class ItemComparer : IEqualityComparer<T>
        {
            private readonly Func<T, TKey> _keyResolver;

            public ItemComparer(Func<T, TKey> keyResolver)
            {
                if (keyResolver == null)
                {
                    throw new ArgumentNullException("keyResolver");
                }

                _keyResolver = keyResolver;
            }

            public bool Equals(T x, T y)
            {
                // Two null items are caught here as reference-equal; after this check, a single
                // null is unequal to anything.
                if (ReferenceEquals(y, x))
                {
                    return true;
                }

                if (x == null)
                {
                    return false;
                }

                if (y == null)
                {
                    return false;
                }

                var xKey = _keyResolver(x);
                var yKey = _keyResolver(y);

                // This calls object.Equals on the keys, so they are boxed and compared with the
                // key type's own Equals.
                return Equals(xKey, yKey);
            }

            public int GetHashCode(T obj)
            {
                if (obj == null)
                {
                    throw new ArgumentNullException("obj");
                }

                // The hash comes from the key's string form. Keys that are equal must produce the
                // same ToString for hash-based operations such as Union to match them.
                return _keyResolver(obj).ToString().GetHashCode();
            }
        }

        public SortedRangeHandlingObservableCollection(Func<T, TKey> keyResolver)
        {
            if (keyResolver == null)
            {
                throw new ArgumentNullException("keyResolver");
            }

            _keyResolver = keyResolver;
            _itemComparer = new ItemComparer(keyResolver);
        }

        public SortedRangeHandlingObservableCollection(Func<T, TKey> keyResolver, IEnumerable<T> items)
            : this(keyResolver)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // This runs after this(keyResolver), so the resolver and comparer are already set when
            // the items are inserted.
            AddRangePrivate(items);
        }

        /// <summary>
        /// Adds the specified item to the collection
        /// </summary>
        /// <param name="item">Item to add</param>
        public new void Add(T item)
        {
            AddPrivate(item);
        }

        /// <summary>
        /// Adds the specified item to the collection with without sort and check. 
        /// Caller needs to take care of calling UpdateSort method.
        /// </summary>
        /// <param name="item">Item to add</param>
        /// <param name="checkIfExists">Whether to check that the item with the key specified actually exists</param>
        public void Add(T item, bool checkIfExists)
        {
            AddPrivate(item, checkIfExists);
        }

        /// <summary>
        /// Adds the specified item to the collection
        /// </summary>
        /// <param name="item">Item to add</param>
        public void Add(object item)
        {
            // A value of another type throws InvalidCastException here.
            AddPrivate((T)item);
        }

        /// <summary>
        /// Adds the specified item to the collection with specified index is not supported. 
        /// The items are stored in a sorted order.
        /// </summary>
        public void Insert(int index, T item)
        {
            // This only hides the base Insert; calls through a base or interface reference bypass
            // this method.
            throw new NotSupportedException("Insert is not supported.");
        }

        /// <summary>
        /// Adds the specified item to the collection with specified index is not supported. 
        /// The items are stored in a sorted order.
        /// </summary>
        public void Insert(int index, object item)
        {
            throw new NotSupportedException("Insert is not supported.");
        }

        /// <summary>
        /// Not thread safe version of Add for large amounts of 
        /// values - suppresses NotifyCollectionRaised to increase performance of adding large amounts of items.
        /// </summary>
        /// <param name="item">item to add</param>
        public override void AddWithoutNotify(object item)
        {
            try
            {
                // The flag is restored in finally, so a duplicate-key exception from AddPrivate
                // does not leave notifications off.
                _canSendNotfication = false;
                AddPrivate((T)item);
            }
            finally
            {
                _canSendNotfication = true;
            }
        }

        /// <summary>
        /// Not thread safe version of Add for large amounts of 
        /// values - suppresses NotifyCollectionRaised to increase performance of adding large amounts of items
        /// </summary>
        /// <param name="item">item to add</param>
        public override void AddWithoutNotify(T item)
        {
            try
            {
                _canSendNotfication = false;
                AddPrivate(item);
            }
            finally
            {
                _canSendNotfication = true;
            }
        }

        /// <summary>
        /// Updates the sort (if some item changes the order)
        /// </summary>
        public void UpdateSort()
        {
            // The sorted copy is taken before clearing, because ClearWithoutNotify empties the
            // source that OrderBy reads lazily.
            var sorted = this.OrderBy(_keyResolver).ToList();

            try
            {
                // ClearWithoutNotify is expected to turn notifications off; finally turns them
                // back on and raises a single Reset for the whole rebuild.
                ClearWithoutNotify();

                foreach (var item in sorted)
                {
                    base.Add(item);
                }
            }
            finally
            {
                _canSendNotfication = true;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        protected override void AddRangePrivate(IEnumerable<T> items)
        {
            if (Object.Equals(null, items))
            {
                throw new ArgumentNullException("items");
            }

            var itemsList = items as IList<T> ?? items.ToList();
            
            if (itemsList.Any())
            {
                var addedItems = new List<T>();

                // Union removes incoming keys that are already present, so allByKey gives the
                // final sorted position of every key. Duplicate keys inside itemsList would make
                // ToDictionary throw here, before any insert.
                var  uniqueItems =  this.ToList().Union(itemsList, _itemComparer).ToList();
                var sourceByKey = this.ToDictionary(i => _keyResolver(i));
                var allByKey = new SortedList<TKey, T>(uniqueItems.ToDictionary(_keyResolver));

                try
                {
                    _canSendNotfication = false;
                    // Inserting in ascending key order makes each index from allByKey valid at
                    // that moment, because all smaller keys are already in place.
                    foreach (var item in itemsList.OrderBy(i => _keyResolver(i)))
                    {
                        var key = _keyResolver(item);
                        if (!sourceByKey.ContainsKey(key))
                        {
                            
                            var index = allByKey.IndexOfKey(key);
                            InsertItem(index, item);
                            sourceByKey.Add(key, item);
                            addedItems.Add(item);
                        }
                        else
                        {
                            // The check runs per item, so items added before the clashing key stay
                            // in the collection. The finally block still reports them as added.
                            throw new InvalidOperationException(string.Format("Collection already contains an item with same key {0}.", key));
                        }
                    }
                }
                finally
                {
                    _canSendNotfication = true;
                    // One Add event lists every inserted item at once. That event carries no start
                    // index even though the items are not contiguous.
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                        new ReadOnlyCollection<T>(addedItems)));
                }
            }
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            throw new NotSupportedException("Moving is not supported.");
        }

        protected override void SetItem(int index, T item)
        {
            throw new NotSupportedException("Setting item to spesified location is not supported.");
        }

        private void AddPrivate(T item, bool checkIfExists = true)
        {
            var itemKey = _keyResolver(item);


            if (checkIfExists)
            {
                // Rebuilding the dictionary costs O(n) per add, and existing duplicate keys would
                // throw here. Adding in bulk through AddRangePrivate avoids the per-item rebuild.
                var currentCollectionByKey = new SortedDictionary<TKey, T>(this.ToDictionary(_keyResolver));
                if (!currentCollectionByKey.ContainsKey(itemKey))
                {
                    
                    // The index is the count of keys smaller than itemKey. For example, with keys
                    // 1, 3 and 5, adding 4 gives index 2.
                    var index = currentCollectionByKey.Keys.ToList().FindLastIndex(k =>
                                    k.CompareTo(itemKey) < 0
                                ) + 1;
                    InsertItem(index, item);
                }
                else
                {
                    throw new ArgumentException(string.Format("Collection already contains item with key {0}.", itemKey), "item");
                }
            }
            else
            {
                // Without the check, the item is appended unsorted and duplicates are allowed, so
                // the order holds only after UpdateSort.
                InsertItem(Count, item);
            }
        }
    }
}
