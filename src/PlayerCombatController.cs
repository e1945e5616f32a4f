using System;
using UnityEngine;

/// <summary>
/// The player's combat state and selected target. Entering and leaving combat is told to the
/// player as OnPlayerEnterCombat / OnPlayerExitCombat.
/// </summary>
public class PlayerCombatController : CombatController
{
    private GameObject m_currentTarget;

    /// <summary>
    /// Raised when the selected target changes.
    /// </summary>
    public event Action TargetChanged;

    public GameObject CurrentTarget
    {
        get { return m_currentTarget; }
        set
        {
            if (value != m_currentTarget)
            {
                m_currentTarget = value;
                if (TargetChanged != null)
                {
                    TargetChanged();
                }
            }
        }
    }

    public override bool IsInCombat
    {
        get { return base.IsInCombat; }
        set
        {
            if (value != base.IsInCombat)
            {
                base.IsInCombat = value;
                SendMessage(value ? "OnPlayerEnterCombat" : "OnPlayerExitCombat", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
