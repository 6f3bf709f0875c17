/*
 * Collects prospected damage entries, at most one for each category and max-PP pair, with an
 * optional category whitelist. Entries come from asset rows through CreateFromAsset, or from
 * another collection through MixInExecuteLine. Both paths go through MixInData, so the first entry
 * stored for a key stays in place. ConvertToProspectedDamageList returns the stored values in
 * dictionary enumeration order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// Dictionary key with value equality on category and max PP.
    /// </summary>
    public class AIExecuteLineKey
    {
        public AICategory category;
        public int maxPp;

        public AIExecuteLineKey(AICategory _category, int _maxPp)
        {
            category = _category;
            maxPp = _maxPp;
        }

        public override bool Equals(object obj)
        {
            var other = obj as AIExecuteLineKey;
            // ReferenceEquals is used here because a null check through the overloaded == would
            // dereference null.
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            return this == other;
        }

        public override int GetHashCode()
        {
            // For example, a category whose value is 2 and maxPp 5 give 794 XOR 5, which is 799.
            return ((int)category * 397) ^ maxPp;
        }

        public static bool operator ==(AIExecuteLineKey lhs, AIExecuteLineKey rhs)
        {
            return lhs.category == rhs.category && lhs.maxPp == rhs.maxPp;
        }

        public static bool operator !=(AIExecuteLineKey lhs, AIExecuteLineKey rhs)
        {
            return !(lhs == rhs);
        }
    }

    public class AIExecuteLineData
    {
        /// <summary>
        /// When this is null, every category is accepted.
        /// </summary>
        private List<AICategory> categoryFilter;
        private Dictionary<AIExecuteLineKey, AIProspectedDamageData> executeLineDic = new Dictionary<AIExecuteLineKey, AIProspectedDamageData>();

        public AIExecuteLineData()
        {
        }

        public AIExecuteLineData(List<AICategory> filter)
        {
            categoryFilter = filter;
        }

        public void Clear()
        {
            executeLineDic.Clear();
        }

        public List<AIProspectedDamageData> ConvertToProspectedDamageList()
        {
            var list = new List<AIProspectedDamageData>();

            foreach (var pair in executeLineDic)
            {
                list.Add(pair.Value);
            }

            return list;
        }

        public void CreateFromAsset(List<AIExecuteDamageDataAsset> assetList)
        {
            foreach (var asset in assetList)
            {
                var value = new AIProspectedDamageData(asset);
                var key = new AIExecuteLineKey(value.Category, value.MaxPp);

                MixInData(key, value);
            }
        }

        /// <summary>
        /// Keys outside the filter are rejected with false. A key that is already present is never
        /// overwritten; the dictionary keeps the entry it already has.
        /// </summary>
        public bool MixInData(AIExecuteLineKey key, AIProspectedDamageData value)
        {
            if (categoryFilter != null && !categoryFilter.Any(c => c == key.category))
            {
                return false;
            }

            if (executeLineDic.ContainsKey(key))
            {
                var item = executeLineDic[key];
                if (item == null)
                {
                    item = value;
                    return true;
                }

                return false;
            }

            executeLineDic.Add(key, value);
            return true;
        }

        public void MixInExecuteLine(AIExecuteLineData addData)
        {
            foreach (var pair in addData.executeLineDic)
            {
                if (pair.Value == null)
                {
                    continue;
                }

                // The filter of the receiving collection applies, and null values from the source
                // are skipped.
                if (categoryFilter != null && !categoryFilter.Any(c => c == pair.Key.category))
                {
                    continue;
                }

                MixInData(pair.Key, pair.Value);
            }
        }
    }
}
