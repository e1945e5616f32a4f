using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maps an attack clip's ID to a value, such as the parry animation that answers it.
/// </summary>
[Serializable]
public class AnimationSyncLookup
{
    [Serializable]
    public class Entry
    {
        public string clipID;
        public int value;
    }

    [SerializeField]
    private List<Entry> m_entries = new List<Entry>();

    /// <summary>
    /// The value of the first entry with that clip ID, or the default when there is none.
    /// </summary>
    public int Lookup(string clipID, int defaultValue)
    {
        foreach (Entry entry in m_entries)
        {
            if (entry.clipID == clipID)
            {
                return entry.value;
            }
        }

        return defaultValue;
    }
}
