/*
 * Keeps a two-way map between integer keys and values, so a value can be found by key and a key by
 * value. Keys can be given explicitly, or they are assigned as one above the current largest key,
 * starting at 1. Initialize rebuilds the map from saved pairs through the same Add path.
 */
using System.Collections.Generic;
using System.Linq;

namespace Brimerel.MIP.Platform.Common
{
    public class ListDictionarizer<TValue>
    {
        private Dictionary<int, TValue> _valueByKey = new Dictionary<int, TValue>();
        private Dictionary<TValue, int> _keyByValue = new Dictionary<TValue, int>();

        public bool Empty
        {
            get { return !_valueByKey.Any(); }
        }

        public void Clear()
        {
            _valueByKey.Clear();
            _keyByValue.Clear();
        }

        /// <summary>
        /// Each direction keeps its first entry on its own. After Add(1, "A") and Add(2, "A"), key
        /// 2 gives "A" while "A" still gives key 1.
        /// </summary>
        public void Add(int key, TValue value)
        {
            if (!_valueByKey.ContainsKey(key))
            {
                _valueByKey[key] = value;
            }
            if (!_keyByValue.ContainsKey(value))
            {
                _keyByValue[value] = key;
            }
        }

        public void Add(IEnumerable<TValue> values)
        {
            // New keys continue after the current maximum: with keys {1, 5} the next one is 6.
            // Values already present, including repeats within the input, are skipped without
            // using up a key.
            int key = 1;
            if (_valueByKey.Any())
            {
                key = _valueByKey.Keys.Max() + 1;
            }
            foreach (TValue value in values)
            {
                if (!_keyByValue.ContainsKey(value))
                {
                    _valueByKey[key] = value;
                    _keyByValue[value] = key;
                    key++;
                }
            }
        }

        /// <summary>
        /// An unknown value is registered under a new key, so this lookup never fails.
        /// </summary>
        public int GetIndex(TValue value)
        {
            if (!_keyByValue.ContainsKey(value))
            {
                int key = 1;
                if (_valueByKey.Any())
                {
                    key = _valueByKey.Keys.Max() + 1;
                }
                _valueByKey[key] = value;
                _keyByValue[value] = key;
            }
            return _keyByValue[value];
        }

        public TValue GetValue(int plateIndex)
        {
            if (_valueByKey.ContainsKey(plateIndex))
            {
                return _valueByKey[plateIndex];
            }
            // A missing key returns default(TValue), which is null for reference types.
            return default(TValue);
        }

        public IEnumerable<KeyValuePair<int, TValue>> GetKeyValuePairs()
        {
            // ToList gives the caller a snapshot, so later changes to the map do not show up in
            // it.
            return _valueByKey.ToList();
        }

        public void Initialize(IEnumerable<KeyValuePair<int, TValue>> kvps)
        {
            Clear();
            foreach (KeyValuePair<int, TValue> kvp in kvps)
            {
                Add(kvp.Key, kvp.Value);
            }
        }
    }
}
