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

    private PlayerClass CurrentClass
    {
        get { return GetComponent<PlayerController>().CurrentClass; }
    }

    #region Player messages
    private void OnPlayerEnterCombat()
    {
        base.IsInCombat = true;
    }

    private void OnPlayerExitCombat()
    {
        base.IsInCombat = false;
    }

    /// <summary>
    /// Animation events: the collider of the current class's weapon model at that index is
    /// switched on or off.
    /// </summary>
    private void OnEnableSwordCollision(int sword)
    {
        SetCollision(sword >= 0 && sword < CurrentClass.weaponModels.Count ? CurrentClass.weaponModels[sword] : null, true);
    }

    private void OnDisableSwordCollision(int sword)
    {
        SetCollision(sword >= 0 && sword < CurrentClass.weaponModels.Count ? CurrentClass.weaponModels[sword] : null, false);
    }

    private void OnEnableShieldCollision()
    {
        SetCollision(CurrentClass.shieldModel, true);
    }

    private void OnDisableShieldCollision()
    {
        SetCollision(CurrentClass.shieldModel, false);
    }

    /// <summary>
    /// The class's hitbox blocks with the shield model while the block lasts.
    /// </summary>
    private void OnBlockingStart()
    {
        CharacterHitbox hitbox = CurrentClass.model.GetComponentInChildren<CharacterHitbox>();
        if (hitbox != null)
        {
            hitbox.BlockStatus = CurrentClass.shieldModel != null ? CurrentClass.shieldModel.GetComponent<BlockStatus>() : null;
        }
    }

    private void OnBlockingEnd()
    {
        CharacterHitbox hitbox = CurrentClass.model.GetComponentInChildren<CharacterHitbox>();
        if (hitbox != null)
        {
            hitbox.BlockStatus = null;
        }
    }
    #endregion

    private static void SetCollision(Transform model, bool enabled)
    {
        Collider collider = model != null ? model.GetComponent<Collider>() : null;
        if (collider != null)
        {
            collider.enabled = enabled;
        }
    }
}
