/*
 * Humanoid player controller that reads global input each frame and forwards most gameplay events
 * to the current class's controller. Input covers quickload, class keys, interaction, horse
 * summoning and quicksave. Each frame it also tracks the one water volume the player is in and
 * decides, with separate start and stop depths, when the class enters or leaves deep water. It
 * owns the projectile held in hand while drawing a bow or a passive staff or spellbook: it spawns
 * the projectile onto the weapon socket and fires it at the end of the frame toward the aim
 * controller's target, or expires it on cancel. Class and weapon changes rebind the BowIK
 * component and move shield models between hand and mount slots.
 */
using Beldavik.Saving;
using System.Collections;
using TeamUtility.IO;
using UnityEngine;

public class PlayerHumanoidController : PlayerController
{
    /// <summary>
    /// Supplies the aim position that every fired projectile heads toward.
    /// </summary>
    private PlayerAimController m_aimController;
    /// <summary>
    /// The projectile parented to the hand; it is non-null from spawn until it is fired or
    /// cancelled, and while non-null no new one is spawned.
    /// </summary>
    private PooledProjectile m_projectileInstance;
    private PlayerBreathController m_breathController;
    /// <summary>
    /// Only one volume is tracked; entering another while inside this one does not replace it.
    /// </summary>
    private WaterVolume m_waterVolume;
    private BowIK m_bowIK;

    private bool m_isInCombat;
    /// <summary>
    /// Flipped only by CheckWaterLevel or by leaving the tracked volume; the class controller is
    /// told of each change.
    /// </summary>
    private bool m_isInDeepWater;
    private bool m_isInCombatStance;

    public override bool CanRideHorse { get { return !IsSwimming; } }
    public override bool IsControllable { get; protected set; }
    public override bool IsInCombat { get { return m_isInCombat; } }
    public override WaterVolume WaterVolume { get { return m_waterVolume; } }
    public override bool IsInCombatStance { get { return m_isInCombatStance; } set { m_isInCombatStance = value; } }

    public override bool IsAutoAiming
    {
        get { return CurrentClass.controller.IsAutoAiming; }
    }

    public override bool CanGameBeSaved
    {
        get { return base.CanGameBeSaved && CurrentClass.controller.CanGameBeSaved; }
    }

    public override bool IsRiding
    {
        // Null-guarded, unlike IsAutoAiming and CanGameBeSaved, which read CurrentClass.controller
        // directly.
        get { return CurrentClass != null && CurrentClass.controller != null ? CurrentClass.controller.State == PlayerState.HorseRiding : false; }
    }

    public override bool IsSwimming
    {
        get { return CurrentClass != null && CurrentClass.controller != null ? CurrentClass.controller.State == PlayerState.Swimming : false; }
    }

    // Projectile 
    public override bool HasArrowInHand { get { return m_projectileInstance != null; } }
    /// <summary>
    /// A hidden projectile still counts for HasArrowInHand but reports false here.
    /// </summary>
    public override bool IsProjectileVisible { get { return m_projectileInstance != null ? m_projectileInstance.gameObject.activeSelf : false; } }

    #region MonoBehaviour Functions

    protected override void Awake()
    {
        base.Awake();

        m_isInCombat = false;

        m_aimController = GetComponent<PlayerAimController>();
        m_breathController = GetComponent<PlayerBreathController>();
    }

    private void Update()
    {
        // QuickLoad should always be available, no matter what
        if (InputManager.GetButtonDown("Quickload"))
        {
            // Checked before the controllable and paused tests, so quickload works even while
            // other input is blocked.
            SaveSystem.QuickLoad();
        }

        // Runs every frame whether or not the player has control.
        CheckWaterLevel();

        if (IsControllable && !TimeManager.IsPaused)
        {
            if (InputManager.GetButtonDown("Class_Warrior"))
            {
                // After switching, the chosen class's casting skill instance, if any, is set
                // inactive; the other class keys repeat this pattern.
                ClassManager.ChangeClass(PlayerClassType.Warrior);

                PlayerClassManager classManager = GetComponent<PlayerClassManager>();
                if (classManager.GetPlayerClass(PlayerClassType.Warrior).castingSkillInstance != null)
                {
                    classManager.GetPlayerClass(PlayerClassType.Warrior).castingSkillInstance.IsActive = false;
                }
            }

            if (InputManager.GetButtonDown("Class_Ranger"))
            {
                ClassManager.ChangeClass(PlayerClassType.Ranger);

                PlayerClassManager classManager = GetComponent<PlayerClassManager>();
                if (classManager.GetPlayerClass(PlayerClassType.Ranger).castingSkillInstance != null)
                {
                    classManager.GetPlayerClass(PlayerClassType.Ranger).castingSkillInstance.IsActive = false;
                }
            }

            if (InputManager.GetButtonDown("Class_Mage"))
            {
                ClassManager.ChangeClass(PlayerClassType.Mage);

                PlayerClassManager classManager = GetComponent<PlayerClassManager>();
                if (classManager.GetPlayerClass(PlayerClassType.Mage).castingSkillInstance != null)
                {
                    classManager.GetPlayerClass(PlayerClassType.Mage).castingSkillInstance.IsActive = false;
                }
            }

            if (InputManager.GetButtonDown("CycleClass"))
            {
                // The skill is read from CurrentClass after cycling, so it belongs to the newly
                // selected class.
                ClassManager.CycleClass();

                PlayerClassManager classManager = GetComponent<PlayerClassManager>();
                if (classManager.CurrentClass.castingSkillInstance != null)
                {
                    classManager.CurrentClass.castingSkillInstance.IsActive = false;
                }
            }

            if (InputManager.GetButtonDown("Interact"))
            {
                if (InteractionTarget != null)
                {
                    InteractionTarget.Interact();
                }
            }

            if (InputManager.GetButtonDown("SummonHorse"))
            {
                // Requires a mount on the current class; SummonHorse then also skips the summon
                // while already riding.
                if (CurrentClass.mount != null)
                {
                    SummonHorse();
                }
            }

            if (InputManager.GetButtonDown("Quicksave"))
            {
                // Save the game quickly so the player can experiment or something
                if (CanGameBeSaved)
                {
                    // CanGameBeSaved holds only when both the base controller and the class
                    // controller allow saving.
                    SaveSystem.QuickSave();
                }
                else
                {
                    Debug.LogError("Can't save the game right now!");
                }
            }
        }
    }

    #endregion

    #region IPlayerController Inherited Functions

    /// <summary>
    /// Uses two thresholds below the water level: entering needs y at or below level minus
    /// StartSwimDepth, leaving needs y at or above level minus StopSwimDepth. For example, level 10
    /// with start depth 1.5 and stop depth 1 enters at y 8.5 or lower and leaves at 9 or higher, so
    /// movement between those heights does not toggle swimming.
    /// </summary>
    private void CheckWaterLevel()
    {
        if (m_waterVolume == null)
        {
            return;
        }

        if (m_isInDeepWater)
        {
            if (transform.position.y >= m_waterVolume.WaterLevel - CurrentClass.controller.StopSwimDepth)
            {
                m_isInDeepWater = false;
                CurrentClass.controller.OnDeepWaterExit(m_waterVolume);
            }
        }
        else
        {
            if (transform.position.y <= (m_waterVolume.WaterLevel - CurrentClass.controller.StartSwimDepth))
            {
                m_isInDeepWater = true;
                CurrentClass.controller.OnDeepWaterEnter(m_waterVolume);
            }
        }
    }

    private void SummonHorse()
    {
        if (!IsRiding)
        {
            HorseManager.SummonHorse(CurrentClass.mount.mountPrefabPath);
            // Sent to this object's components with DontRequireReceiver, so a missing handler is
            // not an error.
            SendMessage("OnHorseSummoned", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Sets whether to allow gravity to work or not.
    /// This does not set gravity update to false.
    /// </summary>
    public override void SetGravityEnabled(bool enabled)
    {
        // Applies to every class model, not just the current one, so a later class switch keeps
        // the same gravity setting.
        ClassManager.ForEachClass((PlayerClass cl) =>
        {
            var motionController = cl.model.GetComponent<PlayerMotionController>();
            motionController.SetGravityEnabled(enabled);
        });
    }

    public override void OnBeginTouchPlatformMountAnchor(PlatformMountAnchor anchor)
    {
        CurrentClass.controller.OnBeginTouchPlatformMountAnchor(anchor);
    }

    public override void OnEndTouchPlatformMountAnchor(PlatformMountAnchor anchor)
    {
        CurrentClass.controller.OnEndTouchPlatformMountAnchor(anchor);
    }

    public override void OnWaterVolumeEnter(WaterVolume volume)
    {
        // Ignored while a volume is already tracked, so overlapping volumes keep the first one.
        if (m_waterVolume == null)
        {
            m_waterVolume = volume;
            SendMessage("OnCharacterEnterWater", SendMessageOptions.DontRequireReceiver);

            // Check if the player landed in the water
            if (!CurrentClass.controller.IsGrounded || CurrentClass.controller.IsDiving)
            {
                // Play the dive splash
                SendMessage("OnPlayerDiveSplash", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public override void OnWaterVolumeExit(WaterVolume volume)
    {
        // An exit from any volume other than the tracked one is ignored.
        if (m_waterVolume == volume)
        {
            // Leaving the volume while deep in it also leaves the deep water.
            if (m_isInDeepWater)
            {
                m_isInDeepWater = false;
                CurrentClass.controller.OnDeepWaterExit(m_waterVolume);
            }
            SendMessage("OnCharacterExitWater", SendMessageOptions.DontRequireReceiver);
            // Cleared last, because OnDeepWaterExit above still needs the volume.
            m_waterVolume = null;
        }
    }

    public override void MountHorse(HorseController horseController)
    {
        CurrentClass.controller.OnMountHorse(horseController);
    }

    public override void OnForceMountHorse(HorseController horseController)
    {
        CurrentClass.controller.OnForceMountHorse(horseController);
    }

    public override void SetControllable(bool controllable)
    {
        IsControllable = controllable;

        // Losing control also resets mobile motion and mouse input, so no held input carries over
        // once control returns.
        if (!controllable)
        {
            MobileInputAdapter.ResetMotionInput();
            MobileInputAdapter.ResetMouseMotion();
        }
    }

    public override void OnAttackStart(string clipID)
    {
        if (CombatController.CurrentTarget != null)
        {
            // Sends the clip to the targeted opponent's OnSynchroniseWithOpponentAttack, if it has
            // one; the same method here forwards such calls to the class controller.
            CombatController.CurrentTarget.SendMessage("OnSynchroniseWithOpponentAttack", clipID, SendMessageOptions.DontRequireReceiver);
        }
    }

    public override void OnSynchroniseWithOpponentAttack(string clipID)
    {
        CurrentClass.controller.OnSynchroniseWithOpponentAttack(clipID);
    }

    protected override void OnPlayerDeath()
    {
        base.OnPlayerDeath();

        // Can't be holding a bow when the player is dead (yeah..duh :P)
        if (m_bowIK != null)
        {
            // Releases the bow draw before the class controller handles death.
            m_bowIK.Release();
        }

        CurrentClass.controller.OnDeath();
    }

    #endregion

    // SendMessage
    public void OnHitByAttack(AttackHitInfo hitInfo)
    {
        CurrentClass.controller.OnHitByAttack(hitInfo);
    }

    /// <summary>
    /// Called by the ClassManager when the player changes classes.
    /// </summary>
    public override void OnPlayerClassChanged()
    {
        // The base handler runs first; this method then reads CurrentClass for the bow and the
        // class controller.
        base.OnPlayerClassChanged();

        if (m_bowIK != null)
        {
            // The previous bow's IK is snapped back and dropped, so a class without a bow ends
            // with no BowIK.
            m_bowIK.SnapBack();
            m_bowIK = null;
        }

        if (CurrentClass.weapon != null && CurrentClass.weapon.type == EquipableType.Bow && CurrentClass.weaponModels.Count > 0)
        {
            // Only the first weapon model is checked for a BowIK.
            m_bowIK = CurrentClass.weaponModels[0].GetComponent<BowIK>();
        }

        CurrentClass.controller.OnPlayerClassChanged();
    }

    public override void OnClassWeaponChanged(PlayerClass playerClass)
    {
        // The player initiated the weapon sheathe. We only need to worry about shield movement specifically
        if (IsInCombatStance)
        {
            // Is this class the player's current class and are they starting to sheathe their weapon?
            if (playerClass != CurrentClass || !playerClass.controller.IsSwappingWeapons)
            {
                // Reached for another class, or for the current class when it is not mid weapon
                // swap.
                if (playerClass.shield != null)
                {
                    // The shield is mounted unless the weapon is a single one-handed melee weapon.
                    // For example, no weapon or a two-handed sword mounts it, while a one-handed
                    // sword puts it in hand.
                    if (playerClass.weapon == null || !playerClass.weapon.IsMeleeWeapon || playerClass.weapon.dualWield || playerClass.weapon.twoHanded)
                    {
                        MoveShieldModelInMountSlot(playerClass);
                    }
                    else
                    {
                        MoveShieldModelInHandSlot(playerClass);
                    }
                }

                if (playerClass == CurrentClass)
                {
                    // Cancel any projectile the player has if they were drawing a bow
                    OnCancelProjectile();
                }
            }
        }
        else
        {
            // The class controller is managing that the weapon is sheathed, lets ensure the shield is sheathed as well
            MoveShieldModelInMountSlot(playerClass);
        }

        // Check if we're setting a bow
        if (playerClass.Type == CurrentClass.Type)
        {
            // Classes are compared by Type here, and the bow IK is cleared and re-resolved by the
            // same rule as in OnPlayerClassChanged.
            m_bowIK = null;

            if (CurrentClass.weapon != null && CurrentClass.weapon.type == EquipableType.Bow && CurrentClass.weaponModels.Count > 0)
            {
                m_bowIK = CurrentClass.weaponModels[0].GetComponent<BowIK>();
            }
        }

        // Raise an event so the class controller can handle the animation stuff
        playerClass.controller.OnClassWeaponChanged(playerClass.weapon);
    }

    public void OnPlayerEnterCombat()
    {
        m_isInCombat = true;
        CurrentClass.controller.OnEnterCombat();
    }

    public override void OnPlayerExitCombat()
    {
        base.OnPlayerExitCombat();

        m_isInCombat = false;
        CurrentClass.controller.OnExitCombat();
    }

    #region Projectile Logic. Moved here to clean up animation events list

    public override void OnInstantiateProjectile()
    {
        // These are raised on exiting the Idle state and again when entering the Forward state when pulling a bow string.
        if (m_projectileInstance != null)
        {
            // The early return keeps the second of the two calls from spawning a second
            // projectile.
            return;
        }

        PooledProjectile projectile = null;

        bool isBow = CurrentClass.weapon.type == EquipableType.Bow;
        bool isPassiveMageWeapon = (CurrentClass.weapon.type == EquipableType.Staff || CurrentClass.weapon.type == EquipableType.SpellBook) && CurrentClass.weapon.isPassive;

        if (isBow || isPassiveMageWeapon)
        {
            // Bows draw from the quiver; passive staffs and spellbooks use the weapon's own
            // projectile; with no prefab nothing is held.
            CombatProjectile prefab = isBow ? CurrentClass.quiverProjectile : CurrentClass.weaponProjectile;
            projectile = prefab != null ? prefab.Spawn() : null;
        }

        if (projectile != null)
        {
            Transform weaponSocket = CurrentClass.FindWeaponSocket(CurrentClass.weapon.secondaryHandSocket.name);

            m_projectileInstance = projectile;
            // Parented keeping world position, then the local offset and rotation overwrite it, so
            // it sits at the socket's configured offset.
            m_projectileInstance.transform.SetParent(weaponSocket, true);
            m_projectileInstance.transform.localPosition = CurrentClass.weapon.secondaryHandSocket.positionOffset;
            m_projectileInstance.transform.localRotation = Quaternion.Euler(CurrentClass.weapon.secondaryHandSocket.rotationOffset);
        }
    }

    public override void OnFireProjectile()
    {
        // Firing is deferred to a coroutine that waits for the end of the frame.
        StartCoroutine(OnFireProjectileInternal());
    }

    public override void OnCancelProjectile()
    {
        if (m_projectileInstance != null)
        {
            // The reference is dropped after Expire, so HasArrowInHand turns false and a new
            // projectile can be spawned.
            m_projectileInstance.Expire();
            m_projectileInstance = null;
        }
    }

    public override void OnHideProjectile()
    {
        // Hide (don't destroy) projectile
        if (m_projectileInstance != null)
        {
            // Only deactivated; the reference is kept so OnShowProjectile can bring it back.
            m_projectileInstance.gameObject.SetActive(false);
        }
    }

    public override void OnShowProjectile()
    {
        // Show projectile
        if (m_projectileInstance != null)
        {
            m_projectileInstance.gameObject.SetActive(true);
        }
    }

    IEnumerator OnFireProjectileInternal()
    {
        // Wait until the end of the frame. animations have priority so all the animator.SetQuaternion(right hand bone) calls should have been overridden at this point
        yield return new WaitForEndOfFrame();

        bool isBow = CurrentClass.weapon.type == EquipableType.Bow;
        bool isPassiveMageWeapon = (CurrentClass.weapon.type == EquipableType.Staff || CurrentClass.weapon.type == EquipableType.SpellBook) && CurrentClass.weapon.isPassive;

        if (isBow || isPassiveMageWeapon)
        {
            if (m_projectileInstance != null)
            {
                // Launch the projectile
                CombatProjectile prefab = isBow ? CurrentClass.quiverProjectile : CurrentClass.weaponProjectile;
                // Launches the held instance toward the aim controller's current target, with
                // Character passed as the shooter.
                prefab.Fire(m_projectileInstance, Character, null, null, m_aimController.AimTarget.position);
                RaiseProjectileFiredEvent(m_projectileInstance.gameObject);

                // Cleared so the next OnInstantiateProjectile spawns a fresh one.
                m_projectileInstance = null;
            }
            else if (CurrentClass.overrideProjectile != null)
            {
                // Nothing is held but an override projectile exists, so one is spawned at the
                // socket offset, or at the player's position if the socket is not found.
                Transform weaponBone = CurrentClass.FindWeaponSocket(CurrentClass.weapon.secondaryHandSocket.name);
                Vector3 spawnPosition = transform.position;
                if (weaponBone != null)
                {
                    spawnPosition = weaponBone.transform.TransformPoint(CurrentClass.weapon.secondaryHandSocket.positionOffset);
                }
                var projectile = CurrentClass.overrideProjectile.SpawnAndFire(Character, spawnPosition, null, m_aimController.AimTarget.position);
                RaiseProjectileFiredEvent(projectile.gameObject);
            }
        }
        else if (CurrentClass.weapon.IsRangedWeapon)
        {
            // Straight up ranged weapon :)
            CombatProjectile projectilePrefab = CurrentClass.overrideProjectile != null ? CurrentClass.overrideProjectile : CurrentClass.weaponProjectile;
            // An override projectile takes precedence over the weapon's projectile; with neither
            // set, nothing fires.
            if (projectilePrefab != null)
            {
                Transform weaponBone = CurrentClass.FindWeaponSocket(CurrentClass.weapon.secondaryHandSocket.name);
                Vector3 spawnPosition = transform.position;
                if (weaponBone != null)
                {
                    spawnPosition = weaponBone.transform.TransformPoint(CurrentClass.weapon.secondaryHandSocket.positionOffset);
                }
                PooledProjectile projectile = projectilePrefab.SpawnAndFire(Character, spawnPosition, null, m_aimController.AimTarget.position);
                RaiseProjectileFiredEvent(projectile.gameObject);
            }
        }
    }

    public void OnDrawBowStringBegin()
    {
        // Uses Unity's object truth test, so a destroyed BowIK counts as absent.
        if (m_bowIK)
        {
            m_bowIK.Draw();
        }
    }

    public void OnDrawBowStringEnd()
    {
        if (m_bowIK)
        {
            m_bowIK.Release();
        }
    }

    #endregion

    #region Jump / Dive Logic

    public override void OnAcknowledgeJumpDive()
    {
        CurrentClass.controller.OnAcknowledgeJumpDive();
    }

    #endregion

    #region Save & Restore Swimming State

    public override PlayerSwimmingSaveData GetSwimmingSaveData()
    {
        // When the class controller returns null, no air supply is added and null is returned.
        PlayerSwimmingSaveData swimmingSaveData = CurrentClass.controller.GetSwimmingSaveData();
        if (swimmingSaveData != null)
        {
            swimmingSaveData.airSupply = m_breathController.GetAirSupply();
        }

        return swimmingSaveData;
    }

    public override void OnRestoreSwimState(PlayerSwimmingSaveData saveData)
    {
        CurrentClass.controller.OnRestoreSwimState(saveData);
        // Swim state is restored on the class controller first, then air supply on the breath
        // controller.
        m_breathController.SetAirSupply(saveData.airSupply);
    }

    #endregion
}
