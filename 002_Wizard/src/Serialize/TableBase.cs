/*
 * Serializable key-value table in which Unity serializes the private list of KeyAndValue entries.
 * GetTable builds a Dictionary from that list on its first call and caches it. Changes made later
 * to the list returned by GetList do not reach the cached dictionary.
 */
using System;
using System.Collections.Generic;

namespace Serialize
{
    [Serializable]
    public class TableBase<TKey, TValue, Type> where Type : KeyAndValue<TKey, TValue>
    {
        [UnityEngine.SerializeField]
        private List<Type> list;

        /// <summary>
        /// This field is not marked for serialization, so it stays null until GetTable first runs.
        /// </summary>
        private Dictionary<TKey, TValue> table;

        public Dictionary<TKey, TValue> GetTable()
        {
            if (table == null)
            {
                table = ConvertListToDictionary(list);
            }
            
            return table;
        }

        public List<Type> GetList()
        {
            return list;
        }

        private static Dictionary<TKey, TValue> ConvertListToDictionary(List<Type> list)
        {
            var table = new Dictionary<TKey, TValue>();

            foreach (var key in list)
            {
                // Dictionary.Add throws ArgumentException on a duplicate key, so two entries with
                // the same Key make GetTable fail, and a null list makes the foreach throw.
                table.Add(key.Key, key.Value);
            }

            return table;
        }
    }

    [Serializable]
    public class KeyAndValue<TKey, TValue>
    {
        public TKey Key;
        public TValue Value;

        public KeyAndValue(TKey key, TValue value)
        {
            this.Key = key;
            this.Value = value;
        }

        public KeyAndValue(KeyValuePair<TKey, TValue> pair)
        {
            this.Key = pair.Key;
            this.Value = pair.Value;
        }
    }
}
