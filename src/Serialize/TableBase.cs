/*
 * Wraps a serialized list of key/value entries so Unity can store it, and builds a dictionary view
 * from that list on demand.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Serialize
{
    [System.Serializable]
    public class TableBase<TKey, TValue, Type> where Type : KeyAndValue<TKey, TValue>
    {
        [SerializeField]
        List<Type> list;

        Dictionary<TKey, TValue> table;

        public Dictionary<TKey, TValue> GetTable()
        {
            // The dictionary is built on the first call and then cached, so later changes to the
            // list do not show up in it.
            if (table == null) table = ConvertListToDictionary(list);
            return table;
        }

        public List<Type> GetList()
        {
            return list;
        }

        private static Dictionary<TKey, TValue> ConvertListToDictionary(List<Type> list)
        {
            Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();

            foreach (KeyAndValue<TKey, TValue> item in list)
            {
                // Dictionary.Add throws an ArgumentException if two entries share a key.
                result.Add(item.Key, item.Value);
            }

            return result;
        }
    }

    [System.Serializable]
    public class KeyAndValue<TKey, TValue>
    {
        public TKey Key;
        public TValue Value;

        public KeyAndValue(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public KeyAndValue(KeyValuePair<TKey,TValue> pair)
        {
            Key = pair.Key;
            Value = pair.Value;
        }
    }
}
