/*
 * Makes a generic dictionary storable by Unity's serializer, which cannot store Dictionary
 * directly. Live data sits in a non-serialized Dictionary. Just before serialization its pairs are
 * copied into parallel key and value arrays; after deserialization the arrays rebuild the
 * dictionary and are then dropped. The inner dictionary is created lazily, so reads on an empty
 * instance return false, zero or an empty sequence, while writes create it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace com.bradevio.Collections
{

    #region SerializableDictionaryBase

    [System.Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : DrawableDictionary, IDictionary<TKey, TValue>, UnityEngine.ISerializationCallbackReceiver
    {

        #region Fields

        /// <summary>
        /// Null until the first write, key or value collection access, typed enumeration, or a
        /// deserialization that finds stored arrays.
        /// </summary>
        [System.NonSerialized]
        private Dictionary<TKey, TValue> _dict = null;

        /// <summary>
        /// Filled by OnBeforeSerialize or by the deserializer and cleared by OnAfterDeserialize;
        /// _keys[i] pairs with _values[i].
        /// </summary>
        [UnityEngine.SerializeField]
        private TKey[] _keys = null;
        [UnityEngine.SerializeField]
        private TValue[] _values = null;

        #endregion

        #region CONSTRUCTOR

        public SerializableDictionaryBase()
        {

        }

        #endregion

        #region IDictionary Interface

        public int Count
        {
            get { return (_dict != null) ? _dict.Count : 0; }
        }

        public void Add(TKey key, TValue value)
        {
            if (_dict == null) _dict = new Dictionary<TKey, TValue>();
            // Throws on a duplicate key, as Dictionary.Add does; the indexer setter overwrites
            // instead.
            _dict.Add(key, value);
        }

        public bool ContainsKey(TKey key)
        {
            if (_dict == null) return false;
            return _dict.ContainsKey(key);
        }

        public ICollection<TKey> Keys
        {
            get
            {
                // Keys, Values and the typed enumerator create the dictionary so they can return a
                // live view of it.
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                return _dict.Keys;
            }
        }

        public bool Remove(TKey key)
        {
            if (_dict == null) return false;
            return _dict.Remove(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            if (_dict == null)
            {
                value = default(TValue);
                return false;
            }
            return _dict.TryGetValue(key, out value);
        }

        public ICollection<TValue> Values
        {
            get
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                return _dict.Values;
            }
        }

        public TValue this[TKey key]
        {
            get
            {
                // Reading any key from a never-written instance throws KeyNotFoundException, the
                // same as a missing key in a filled one.
                if (_dict == null) throw new KeyNotFoundException();
                return _dict[key];
            }
            set
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                _dict[key] = value;
            }
        }

        public void Clear()
        {
            // Clear keeps the inner dictionary allocated.
            if (_dict != null) _dict.Clear();
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            if (_dict == null) _dict = new Dictionary<TKey, TValue>();
            (_dict as ICollection<KeyValuePair<TKey, TValue>>).Add(item);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            if (_dict == null) return false;
            return (_dict as ICollection<KeyValuePair<TKey, TValue>>).Contains(item);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            if (_dict == null) return;
            (_dict as ICollection<KeyValuePair<TKey, TValue>>).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            if (_dict == null) return false;
            return (_dict as ICollection<KeyValuePair<TKey, TValue>>).Remove(item);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the struct enumerator, so foreach over this type avoids boxing.
        /// </summary>
        public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
        {
            if (_dict == null) _dict = new Dictionary<TKey, TValue>();
            return _dict.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The interface enumerators return an empty sequence without allocating the
            // dictionary.
            if (_dict == null) return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator();
            return _dict.GetEnumerator();
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            if (_dict == null) return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator();
            return _dict.GetEnumerator();
        }

        #endregion

        #region ISerializationCallbackReceiver Interface

        void UnityEngine.ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            if (_keys != null && _values != null)
            {
                // Pre-sized to the key count; an existing dictionary is cleared so no stale pairs
                // survive.
                if (_dict == null)
                    _dict = new Dictionary<TKey, TValue>(_keys.Length);
                else
                    _dict.Clear();

                // Keys without a matching value get default(TValue), surplus values are ignored,
                // and a repeated key keeps its last value. For example, keys {1,2,3} with string
                // values {"a","b"} map 3 to null.
                for (int i = 0; i < _keys.Length; i++)
                {
                    if (i < _values.Length)
                        _dict[_keys[i]] = _values[i];
                    else
                        _dict[_keys[i]] = default(TValue);
                }
            }

            // The arrays are released after rebuilding, so the dictionary is the only copy held.
            _keys = null;
            _values = null;
        }

        void UnityEngine.ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            // An empty or unused dictionary serializes as null arrays, which OnAfterDeserialize
            // treats as nothing to rebuild.
            if (_dict == null || _dict.Count == 0)
            {
                _keys = null;
                _values = null;
            }
            else
            {
                int cnt = _dict.Count;
                _keys = new TKey[cnt];
                _values = new TValue[cnt];

                int i = 0;
                // Pairs are written in the dictionary's enumeration order, with one index keeping
                // both arrays in step.
                using (var e = _dict.GetEnumerator())
                {
                    while (e.MoveNext())
                    {
                        _keys[i] = e.Current.Key;
                        _values[i] = e.Current.Value;
                        i++;
                    }
                }
            }
        }

        #endregion

    }

    #endregion

}
