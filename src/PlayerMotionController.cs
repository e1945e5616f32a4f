using Beldavik.Saving;
using TeamUtility.IO;
using UnityEngine;

/// <summary>
/// Base of each class model's controller (with the Animator, the land and swimming motors). Runs
/// the class's state machine: each frame the current motor is updated and the animator is fed by
/// UpdateAnimatorExploration or UpdateAnimatorCombat; root motion moves the player through the
/// current motor.
/// </summary>
public abstract class PlayerMotionController : MonoBehaviour
{
    /// <summary>
    /// Depth below the water surface at which swimming starts and stops.
    /// </summary>
    [SerializeField]
    private float m_startSwimDepth = 1.2f;

    [SerializeField]
    private float m_stopSwimDepth = 1.0f;

    /// <summary>
    /// Depth of the root below the water surface past which a swimmer is under water.
    /// </summary>
    [SerializeField]
    private float m_underWaterDepth = 1.5f;

    private PlayerController m_playerController;
    private Animator m_animator;
    private PlayerLandMotor m_landMotor;
    private PlayerSwimmingMotor m_swimmingMotor;
    private PlayerSwimIKController m_swimIK;
    private IPlayerMotor m_currentMotor;
    private bool m_areMotorsFound;

    private PlayerState m_state;
    private bool m_isSwappingWeapons;
    private bool m_isUnderWater;
    private bool m_isDiving;
    private float m_waterLevel;
    private float m_fallStartHeight;
    private HorseController m_horse;

    #region Properties
    public abstract bool CanGameBeSaved { get; }

    /// <summary>
    /// True in combat with a target selected: the aim follows the target.
    /// </summary>
    public bool IsAutoAiming
    {
        get { return m_state == PlayerState.Combat && PlayerController.CombatController != null && PlayerController.CombatController.CurrentTarget != null; }
    }

    public PlayerState State
    {
        get { return m_state; }
    }

    public float StartSwimDepth
    {
        get { return m_startSwimDepth; }
    }

    public float StopSwimDepth
    {
        get { return m_stopSwimDepth; }
    }

    public bool IsGrounded
    {
        get { return CurrentMotor != null ? CurrentMotor.IsGrounded : true; }
    }

    public bool IsJumping
    {
        get { return CurrentMotor != null && CurrentMotor.IsJumping; }
    }

    /// <summary>
    /// True from entering deep water out of a jump or fall until the dive is acknowledged (or the
    /// player touches ground).
    /// </summary>
    public bool IsDiving
    {
        get { return m_isDiving; }
    }

    public bool IsUnderWater
    {
        get { return m_isUnderWater; }
    }

    /// <summary>
    /// True from the quick swap's start until the OnReadyToSwapWeapons animation event.
    /// </summary>
    public bool IsSwappingWeapons
    {
        get { return m_isSwappingWeapons; }
    }

    protected abstract PlayerClassType PlayerClassType { get; }
    protected abstract bool IsWeaponEquipped { get; }

    protected Animator Animator
    {
        get
        {
            if (m_animator == null)
            {
                m_animator = GetComponent<Animator>();
            }
            return m_animator;
        }
    }

    protected PlayerController PlayerController
    {
        get
        {
            if (m_playerController == null)
            {
                m_playerController = GetComponentInParent<PlayerController>();
                if (m_playerController == null)
                {
                    m_playerController = PlayerController.GetInstance();
                }
            }
            return m_playerController;
        }
    }

    protected PlayerClass PlayerClass
    {
        get { return PlayerController.ClassManager.GetPlayerClass(PlayerClassType); }
    }

    protected PlayerCharacter PlayerCharacter
    {
        get { return PlayerController.Character; }
    }

    private IPlayerMotor CurrentMotor
    {
        get
        {
            if (!m_areMotorsFound)
            {
                FindMotors();
            }
            return m_currentMotor;
        }
    }
    #endregion

    #region MonoBehaviour
    protected virtual void Awake()
    {
        m_state = PlayerState.Exploration;
        if (!m_areMotorsFound)
        {
            FindMotors();
        }
    }

    private void Update()
    {
        if (TimeManager.IsPaused)
        {
            return;
        }

        if (CurrentMotor != null)
        {
            CurrentMotor.OnUpdate();
        }

        if (m_isDiving && IsGrounded && !IsJumping)
        {
            m_isDiving = false;
        }

        if (m_state == PlayerState.Swimming)
        {
            SetUnderWater(PlayerController.transform.position.y < m_waterLevel - m_underWaterDepth);
        }

        switch (m_state)
        {
            case PlayerState.Exploration:
                UpdateAnimatorExploration();
                break;
            case PlayerState.Combat:
                UpdateAnimatorCombat();
                break;
            case PlayerState.Swimming:
                UpdateAnimatorSwimming();
                break;
            case PlayerState.HorseRiding:
                UpdateRiding();
                break;
        }
    }

    /// <summary>
    /// Root motion: the animator's movement goes through the current motor. A rider instead stays
    /// seated on the horse, which has moved in this frame's Update.
    /// </summary>
    private void OnAnimatorMove()
    {
        if (m_state == PlayerState.HorseRiding)
        {
            SitOnHorse();
            return;
        }

        if (CurrentMotor == null || Animator == null)
        {
            return;
        }

        CurrentMotor.Move(Animator.deltaPosition);
        CurrentMotor.Rotate(Animator.deltaRotation);
    }
    #endregion

    /// <summary>
    /// Called by the PlayerClassManager when this class becomes the current one: its motor takes
    /// over the player's CharacterController.
    /// </summary>
    internal void OnClassActivated()
    {
        if (CurrentMotor != null)
        {
            CurrentMotor.OnEnter();
        }
    }

    /// <summary>
    /// Called by the PlayerClassManager when another class becomes the current one: this class
    /// leaves combat, the water and the horse, back to exploration. Returns the horse it rode.
    /// </summary>
    internal HorseController OnClassDeactivated()
    {
        HorseController horse = m_horse;
        OnResetCombatState();
        OnDeepWaterExit(null);
        if (m_state == PlayerState.HorseRiding)
        {
            m_state = PlayerState.Exploration;
            Animator.SetBool("IsRiding", false);
            SwitchMotor(m_landMotor);
        }
        m_horse = null;
        return horse;
    }

    #region Water
    public virtual void OnDeepWaterEnter(WaterVolume volume)
    {
        if (m_state == PlayerState.Swimming || m_state == PlayerState.HorseRiding)
        {
            return;
        }

        // From combat the weapon is put away first (the shield back on its mount).
        SheatheWeapon();

        m_isDiving = !IsGrounded;
        m_waterLevel = volume.WaterLevel;
        if (m_swimmingMotor != null)
        {
            m_swimmingMotor.DesiredDepth = volume.WaterLevel - m_startSwimDepth;
        }
        SwitchMotor(m_swimmingMotor);
        m_state = PlayerState.Swimming;
        Animator.SetBool("IsSwimming", true);
        AnimSetTrigger("EnterSwimming");
        if (m_swimIK != null)
        {
            m_swimIK.Enable();
        }
    }

    public void OnDeepWaterExit(WaterVolume volume)
    {
        if (m_state != PlayerState.Swimming)
        {
            return;
        }

        SetUnderWater(false);
        SwitchMotor(m_landMotor);
        m_state = PlayerState.Exploration;
        Animator.SetBool("IsSwimming", false);
        AnimResetTrigger("EnterSwimming");
        if (m_swimIK != null)
        {
            m_swimIK.Disable();
        }
    }

    /// <summary>
    /// Animation event of the dive into water: a diving swimmer is pushed down.
    /// </summary>
    public void OnAcknowledgeJumpDive()
    {
        if (m_isDiving && m_state == PlayerState.Swimming && m_swimmingMotor != null)
        {
            m_swimmingMotor.PushDown();
        }
        m_isDiving = false;
    }

    /// <summary>
    /// The swimming state to save, or null when not swimming.
    /// </summary>
    public PlayerSwimmingSaveData GetSwimmingSaveData()
    {
        if (m_state != PlayerState.Swimming)
        {
            return null;
        }

        var saveData = new PlayerSwimmingSaveData();
        saveData.isUnderWater = m_isUnderWater;
        saveData.desiredDepth = m_swimmingMotor != null ? m_swimmingMotor.DesiredDepth : 0f;
        saveData.waterLevel = m_waterLevel;
        return saveData;
    }

    /// <summary>
    /// Puts the class back in the saved swimming state.
    /// </summary>
    public void OnRestoreSwimState(PlayerSwimmingSaveData saveData)
    {
        if (saveData == null)
        {
            return;
        }

        if (m_state != PlayerState.Swimming)
        {
            SwitchMotor(m_swimmingMotor);
            m_state = PlayerState.Swimming;
            Animator.SetBool("IsSwimming", true);
            if (m_swimIK != null)
            {
                m_swimIK.Enable();
            }
        }
        if (m_swimmingMotor != null)
        {
            m_swimmingMotor.DesiredDepth = saveData.desiredDepth;
        }
        m_waterLevel = saveData.waterLevel;
        SetUnderWater(saveData.isUnderWater);
    }

    private void SetUnderWater(bool isUnderWater)
    {
        if (isUnderWater != m_isUnderWater)
        {
            m_isUnderWater = isUnderWater;
            Animator.SetBool("IsUnderWater", isUnderWater);
            if (PlayerController.CurrentClass != null && PlayerController.CurrentClass.controller == this)
            {
                PlayerController.OnUnderwaterChanged(isUnderWater);
            }
        }
    }

    private void UpdateAnimatorSwimming()
    {
        UpdateMoveInput();
    }

    /// <summary>
    /// Feeds the movement axes (zero while the player is not controllable) to the animator and
    /// returns them: x horizontal, y vertical.
    /// </summary>
    private Vector2 UpdateMoveInput()
    {
        Vector2 input = PlayerController.IsControllable ? new Vector2(InputManager.GetAxis("Horizontal"), InputManager.GetAxis("Vertical")) : Vector2.zero;
        Animator.SetFloat("MoveHorizontal", input.x);
        Animator.SetFloat("MoveVertical", input.y);
        return input;
    }
    #endregion

    #region Mounts
    /// <summary>
    /// The player touches, then leaves, a platform's mount anchor. Riding on platforms is not
    /// part of these classes, so nothing of the anchor is kept.
    /// </summary>
    public void OnBeginTouchPlatformMountAnchor(PlatformMountAnchor anchor)
    {
    }

    public void OnEndTouchPlatformMountAnchor(PlatformMountAnchor anchor)
    {
    }

    public void OnMountHorse(HorseController horseController)
    {
        if (m_state == PlayerState.Exploration && PlayerController.CanRideHorse)
        {
            Mount(horseController);
            AnimSetTrigger("MountHorse");
        }
    }

    /// <summary>
    /// Mounts whatever the state, as when a saved game is restored on horseback.
    /// </summary>
    public void OnForceMountHorse(HorseController horseController)
    {
        if (m_state == PlayerState.Combat)
        {
            OnResetCombatState();
        }
        Mount(horseController);
    }

    private void Mount(HorseController horseController)
    {
        m_horse = horseController;
        SwitchMotor(null);
        m_state = PlayerState.HorseRiding;
        SitOnHorse();
        Animator.SetBool("IsRiding", true);
    }

    /// <summary>
    /// Puts the player on the horse: its root takes the horse's position and rotation.
    /// </summary>
    private void SitOnHorse()
    {
        if (m_horse != null)
        {
            PlayerController.transform.position = m_horse.RootTransform.position;
            PlayerController.transform.rotation = m_horse.RootTransform.rotation;
        }
    }

    /// <summary>
    /// The movement axes drive the horse, relative to the camera's flat forward and right; the
    /// jump button makes it jump.
    /// </summary>
    private void UpdateRiding()
    {
        Vector2 input = UpdateMoveInput();
        if (m_horse != null)
        {
            Transform view = PlayerController.Camera != null ? PlayerController.Camera.transform : transform;
            Vector3 forward = view.forward;
            Vector3 right = view.right;
            forward.y = 0f;
            right.y = 0f;
            m_horse.Ride(forward.normalized * input.y + right.normalized * input.x);
            if (PlayerController.IsControllable && InputManager.GetButtonDown("JumpDodgeKick"))
            {
                m_horse.Jump();
            }
        }
    }
    #endregion

    #region Combat
    /// <summary>
    /// An opponent's attack with this clip is about to land; the classes react in their overrides
    /// (the Warrior tries to parry it).
    /// </summary>
    public virtual void OnSynchroniseWithOpponentAttack(string clipID)
    {
    }

    public void OnDeath()
    {
        OnResetCombatState();
        AnimSetTrigger("Die");
    }

    /// <summary>
    /// A staggering hit plays the hit reaction.
    /// </summary>
    public virtual void OnHitByAttack(AttackHitInfo hitInfo)
    {
        if (hitInfo.canStagger)
        {
            AnimSetTrigger("Hit");
        }
    }

    /// <summary>
    /// The player entered combat: a class holding a weapon draws it.
    /// </summary>
    public void OnEnterCombat()
    {
        if (m_state == PlayerState.Exploration && PlayerClass.weapon != null)
        {
            UnsheatheWeapon();
        }
    }

    /// <summary>
    /// The player left combat. The weapon is put away later, once SheatheWeaponDelay has passed
    /// without attacking.
    /// </summary>
    public void OnExitCombat()
    {
    }

    /// <summary>
    /// Ends a synchronised hit (landed or parried). The base keeps no state of it to clear.
    /// </summary>
    protected void ResetSyncedHit()
    {
    }
    #endregion

    public abstract void OnPlayerClassChanged();

    /// <summary>
    /// The class's weapon changed: the animator learns whether one is held. Losing the weapon ends
    /// the combat stance.
    /// </summary>
    public virtual void OnClassWeaponChanged(EquipableItem weapon)
    {
        if (Animator != null)
        {
            Animator.SetBool("IsWeaponEquipped", IsWeaponEquipped);
        }
        if (weapon == null && m_state == PlayerState.Combat)
        {
            OnResetCombatState();
        }
    }

    public void SetGravityEnabled(bool enabled)
    {
        if (m_landMotor != null)
        {
            m_landMotor.SetGravityEnabled(enabled);
        }
    }

    protected abstract void UpdateAnimatorExploration();

    /// <summary>
    /// Shared part of a combat frame; the classes add their own after it.
    /// </summary>
    protected virtual void UpdateAnimatorCombat()
    {
        Animator.SetBool("IsInCombat", PlayerController.IsInCombat);
    }

    protected virtual void AnimSetTrigger(string name)
    {
        Animator.SetTrigger(name);
    }

    protected virtual void AnimResetTrigger(string name)
    {
        Animator.ResetTrigger(name);
    }

    /// <summary>
    /// Height fallen from the highest point since the player left the ground; 0 when grounded.
    /// </summary>
    protected float CheckFallDistance()
    {
        float height = PlayerController.transform.position.y;
        if ((IsGrounded && !IsJumping) || height > m_fallStartHeight)
        {
            m_fallStartHeight = height;
        }
        return m_fallStartHeight - height;
    }

    protected void Jump()
    {
        if (m_landMotor != null && m_state != PlayerState.Swimming && m_state != PlayerState.HorseRiding && IsGrounded && !IsJumping)
        {
            m_landMotor.Jump();
            AnimSetTrigger("Jump");
        }
    }

    /// <summary>
    /// Casts the skill in the class's skill slot, if one with an unlocked rank is equipped there.
    /// </summary>
    protected void CastSkill(int index)
    {
        Skill[] skills = PlayerClass.skills;
        Skill skill = (skills != null && index >= 0 && index < skills.Length) ? skills[index] : null;
        if (skill == null || skill.CurrentRank == null)
        {
            return;
        }

        PlayerClass.castingSkill = skill;
        PlayerClass.castingSkillInstance = new SkillInstance();
        AnimSetTrigger("CastSkill");
    }

    /// <summary>
    /// Draws the weapon: the class enters combat stance.
    /// </summary>
    protected virtual void UnsheatheWeapon()
    {
        if (m_state != PlayerState.Exploration || PlayerClass.weapon == null)
        {
            return;
        }

        m_state = PlayerState.Combat;
        PlayerController.IsInCombatStance = true;
        Animator.SetBool("IsInCombatStance", true);
        PlayerController.SendMessage("OnClassWeaponChanged", PlayerClass, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Puts the weapon away: back to exploration.
    /// </summary>
    protected void SheatheWeapon()
    {
        if (m_state != PlayerState.Combat)
        {
            return;
        }

        OnResetCombatState();
    }

    /// <summary>
    /// Starts swapping to the quick-swap weapon; OnReadyToSwapWeapons finishes it.
    /// </summary>
    protected void OnQuickSwapWeapons()
    {
        if (!m_isSwappingWeapons && PlayerController.CanSwapWeapons)
        {
            m_isSwappingWeapons = true;
            AnimSetTrigger("SwapWeapons");
        }
    }

    /// <summary>
    /// Animation event in the middle of the swap: the weapons change hands.
    /// </summary>
    protected virtual void OnReadyToSwapWeapons()
    {
        if (!m_isSwappingWeapons)
        {
            return;
        }

        if (PlayerController.CanSwapWeapons)
        {
            PlayerClass playerClass = PlayerClass;

            EquipableItem weapon = playerClass.weapon;
            playerClass.weapon = playerClass.quickSwapWeapon;
            playerClass.quickSwapWeapon = weapon;

            CombatProjectile projectile = playerClass.weaponProjectile;
            playerClass.weaponProjectile = playerClass.quickSwapWeaponProjectile;
            playerClass.quickSwapWeaponProjectile = projectile;

            var models = playerClass.weaponModels;
            playerClass.weaponModels = playerClass.quickSwapWeaponModels;
            playerClass.quickSwapWeaponModels = models;

            playerClass.CalculateStats(PlayerCharacter);
            PlayerController.SendMessage("OnClassWeaponChanged", playerClass, SendMessageOptions.DontRequireReceiver);
        }

        m_isSwappingWeapons = false;
    }

    /// <summary>
    /// Leaves combat stance at once (class change, death, water): back to exploration. Leaving
    /// combat sends OnClassWeaponChanged, so the shield goes back on its mount.
    /// </summary>
    protected void OnResetCombatState()
    {
        m_isSwappingWeapons = false;
        bool wasInCombat = m_state == PlayerState.Combat;
        if (wasInCombat)
        {
            m_state = PlayerState.Exploration;
        }
        if (PlayerController != null)
        {
            PlayerController.IsInCombatStance = false;
        }
        if (Animator != null)
        {
            Animator.SetBool("IsInCombatStance", false);
        }
        if (wasInCombat && PlayerController != null)
        {
            PlayerController.SendMessage("OnClassWeaponChanged", PlayerClass, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void FindMotors()
    {
        m_areMotorsFound = true;
        m_landMotor = GetComponent<PlayerLandMotor>();
        m_swimmingMotor = GetComponent<PlayerSwimmingMotor>();
        m_swimIK = GetComponent<PlayerSwimIKController>();

        CharacterController characterController = PlayerController != null ? PlayerController.GetComponent<CharacterController>() : null;
        if (m_landMotor != null)
        {
            m_landMotor.CharacterController = characterController;
        }
        if (m_swimmingMotor != null)
        {
            m_swimmingMotor.CharacterController = characterController;
        }

        m_currentMotor = m_state == PlayerState.Swimming ? (IPlayerMotor)m_swimmingMotor : m_landMotor;
    }

    private void SwitchMotor(IPlayerMotor motor)
    {
        if (CurrentMotor != null)
        {
            CurrentMotor.OnExit();
        }
        m_currentMotor = motor;
        if (m_currentMotor != null)
        {
            m_currentMotor.OnEnter();
        }
    }
}
