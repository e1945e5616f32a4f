using UnityEngine;

/// <summary>
/// Tracks whether a character is fighting.
/// </summary>
public class CombatController : MonoBehaviour
{
    private bool m_isInCombat;

    public virtual bool IsInCombat
    {
        get { return m_isInCombat; }
        set { m_isInCombat = value; }
    }
}
