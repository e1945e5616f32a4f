using System;
using UnityEngine;

/// <summary>
/// The player's purse.
/// </summary>
public class Inventory : MonoBehaviour
{
    [SerializeField]
    private int m_gold;

    /// <summary>
    /// Raised with the new amount when the gold changes.
    /// </summary>
    public event Action<int> GoldValueChanged;

    public int Gold
    {
        get { return m_gold; }
        set
        {
            if (value != m_gold)
            {
                m_gold = value;
                if (GoldValueChanged != null)
                {
                    GoldValueChanged(m_gold);
                }
            }
        }
    }
}
