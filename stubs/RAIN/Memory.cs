// Stand-in for the RAIN AI asset's working memory: typed named values.
using System.Collections.Generic;

namespace RAIN.Memory
{
    /// <summary>
    /// Named values. GetItem returns default(T) when the item is missing or of another type.
    /// </summary>
    public abstract class RAINMemory
    {
        private readonly Dictionary<string, object> m_items = new Dictionary<string, object>();

        /// <summary>Stores the value under the name.</summary>
        public void SetItem<T>(string aName, T aValue)
        {
            m_items[aName] = aValue;
        }

        /// <summary>The value under the name, or default(T).</summary>
        public T GetItem<T>(string aName)
        {
            object value;
            return m_items.TryGetValue(aName, out value) && value is T ? (T)value : default(T);
        }
    }

    /// <summary>The plain memory an AI starts with.</summary>
    public class BasicMemory : RAINMemory { }
}
