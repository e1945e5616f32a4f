using System;
using Beldavik.Items;
using Beldavik.Saving;
using UnityEngine;

/// <summary>
/// Base of the component on the player's root object (with PlayerCharacter, PlayerClassManager,
/// PlayerCombatController and the CharacterController the class motors move). Gives access to
/// the player's parts and receives the player's messages.
/// </summary>
public abstract class PlayerController : MonoBehaviour
{
    [SerializeField]
    private Camera m_camera;

    [SerializeField]
    private GemItemShop m_gemItemShop;

    /// <summary>
    /// Seconds without attacking, out of combat, before the weapon is put away.
    /// </summary>
    [SerializeField]
    private float m_sheatheWeaponDelay = 5f;

    private static PlayerController m_instance;

    private PlayerClassManager m_classManager;
    private PlayerCombatController m_combatController;
    private PlayerCharacter m_character;

    /// <summary>
    /// Raised when the current class dives under water, and when it comes back up.
    /// </summary>
    public event Action UnderwaterSwimStarted;
    public event Action UnderwaterSwimEnded;

    /// <summary>
    /// Raised with each projectile the player launches.
    /// </summary>
    public event Action<GameObject> ProjectileFired;

    #region Properties
    public PlayerClass CurrentClass
    {
        get { return ClassManager != null ? ClassManager.CurrentClass : null; }
    }

    public PlayerClassManager ClassManager
    {
        get
        {
            if (m_classManager == null)
            {
                m_classManager = GetComponent<PlayerClassManager>();
            }
            return m_classManager;
        }
    }

    /// <summary>
    /// What the Interact button acts on; set while the player is near it.
    /// </summary>
    public IInteractable InteractionTarget { get; set; }

    public PlayerCombatController CombatController
    {
        get
        {
            if (m_combatController == null)
            {
                m_combatController = GetComponent<PlayerCombatController>();
            }
            return m_combatController;
        }
    }

    public PlayerCharacter Character
    {
        get
        {
            if (m_character == null)
            {
                m_character = GetComponent<PlayerCharacter>();
            }
            return m_character;
        }
    }

    /// <summary>
    /// The player's camera; the main camera when none is set.
    /// </summary>
    public Camera Camera
    {
        get { return m_camera != null ? m_camera : Camera.main; }
    }

    public GemItemShop GemItemShop
    {
        get { return m_gemItemShop; }
    }

    /// <summary>
    /// True while the player takes damage from the surroundings, such as drowning.
    /// </summary>
    public bool IsTakingLethalDamage { get; set; }

    public float SheatheWeaponDelay
    {
        get { return m_sheatheWeaponDelay; }
    }

    /// <summary>
    /// True when the current class has a quick-swap weapon to change to.
    /// </summary>
    public bool CanSwapWeapons
    {
        get { return CurrentClass != null && CurrentClass.quickSwapWeapon != null; }
    }

    public abstract bool CanRideHorse { get; }
    public abstract bool IsControllable { get; protected set; }
    public abstract bool IsInCombat { get; }
    public abstract WaterVolume WaterVolume { get; }
    public abstract bool IsInCombatStance { get; set; }
    public abstract bool IsAutoAiming { get; }

    /// <summary>
    /// The game can be saved while the current class is alive and out of combat.
    /// </summary>
    public virtual bool CanGameBeSaved
    {
        get { return CurrentClass != null && !CurrentClass.IsDead && !IsInCombat; }
    }

    public abstract bool IsRiding { get; }
    public abstract bool IsSwimming { get; }
    public abstract bool HasArrowInHand { get; }
    public abstract bool IsProjectileVisible { get; }
    #endregion

    /// <summary>
    /// The player in the scene.
    /// </summary>
    public static PlayerController GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = FindObjectOfType<PlayerController>();
        }
        return m_instance;
    }

    protected virtual void Awake()
    {
        m_instance = this;
        IsControllable = true;
        Character.HealthDepleted += HandleHealthDepleted;
    }

    #region Player messages
    public abstract void SetGravityEnabled(bool enabled);
    public abstract void OnBeginTouchPlatformMountAnchor(PlatformMountAnchor anchor);
    public abstract void OnEndTouchPlatformMountAnchor(PlatformMountAnchor anchor);
    public abstract void OnWaterVolumeEnter(WaterVolume volume);
    public abstract void OnWaterVolumeExit(WaterVolume volume);
    public abstract void MountHorse(HorseController horseController);
    public abstract void OnForceMountHorse(HorseController horseController);
    public abstract void SetControllable(bool controllable);
    public abstract void OnAttackStart(string clipID);
    public abstract void OnSynchroniseWithOpponentAttack(string clipID);

    /// <summary>
    /// The current class's health ran out: control is taken away.
    /// </summary>
    protected virtual void OnPlayerDeath()
    {
        SetControllable(false);
    }

    /// <summary>
    /// End of the resurrection animation: the class comes back to life and control returns.
    /// </summary>
    private void OnResurected()
    {
        CurrentClass.Revive();
        SetControllable(true);
    }

    /// <summary>
    /// Sent by the PlayerClassManager after the current class changed.
    /// </summary>
    public virtual void OnPlayerClassChanged()
    {
    }

    public abstract void OnClassWeaponChanged(PlayerClass playerClass);

    public virtual void OnPlayerExitCombat()
    {
    }

    public abstract void OnInstantiateProjectile();
    public abstract void OnFireProjectile();
    public abstract void OnCancelProjectile();
    public abstract void OnHideProjectile();
    public abstract void OnShowProjectile();
    public abstract void OnAcknowledgeJumpDive();
    public abstract PlayerSwimmingSaveData GetSwimmingSaveData();
    public abstract void OnRestoreSwimState(PlayerSwimmingSaveData saveData);
    #endregion

    /// <summary>
    /// Called by the current class's motion controller when it goes under or back over water.
    /// </summary>
    internal void OnUnderwaterChanged(bool isUnderWater)
    {
        Action handler = isUnderWater ? UnderwaterSwimStarted : UnderwaterSwimEnded;
        if (handler != null)
        {
            handler();
        }
    }

    protected void RaiseProjectileFiredEvent(GameObject projectile)
    {
        if (ProjectileFired != null)
        {
            ProjectileFired(projectile);
        }
    }

    /// <summary>
    /// Puts the class's shield model in the shield's mount socket (on the back).
    /// </summary>
    protected void MoveShieldModelInMountSlot(PlayerClass playerClass)
    {
        if (playerClass.shield != null)
        {
            AttachToSocket(playerClass, playerClass.shieldModel, playerClass.shield.mountSocket);
        }
    }

    /// <summary>
    /// Puts the class's shield model in the shield's hand socket.
    /// </summary>
    protected void MoveShieldModelInHandSlot(PlayerClass playerClass)
    {
        if (playerClass.shield != null)
        {
            AttachToSocket(playerClass, playerClass.shieldModel, playerClass.shield.secondaryHandSocket);
        }
    }

    private static void AttachToSocket(PlayerClass playerClass, Transform model, WeaponSocketInfo socketInfo)
    {
        if (model != null && socketInfo != null)
        {
            PlayerItemModels.Attach(playerClass, model, socketInfo);
        }
    }

    private void HandleHealthDepleted(Character character)
    {
        OnPlayerDeath();
    }
}
