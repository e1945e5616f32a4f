/*
 * Maps player input to the Animator for the mage class. In exploration and combat it reads the
 * movement axes, clears one-shot triggers and writes movement, fall and weapon parameters. Only
 * then, if the player is controllable, does it turn button presses into jumps, dodges, skill
 * casts, attacks and weapon swaps. A last-attack timestamp is refreshed on attacks, unsheathing,
 * weapon swaps and class changes; it lets combat stance sheathe the weapon after
 * SheatheWeaponDelay out of combat.
 */
using UnityEngine;
using TeamUtility.IO;
using Beldavik.Items;

public class MageMotionController : PlayerMotionController {

    private float m_lastAttackTime;

    private PlayerAimController m_aimController;

    // Properties

    public override bool CanGameBeSaved {
        get {
            // Saving depends on the Saving_Allowed animator parameter; without an Animator it is
            // refused.
            if (Animator != null && Animator.GetBool("Saving_Allowed")) {
                return true;
            }
            return false;
        }
    }

    protected override PlayerClassType PlayerClassType {
        get { return global::PlayerClassType.Mage; }
    }

    protected override bool IsWeaponEquipped {
        // Fists count as no weapon equipped.
        get { return PlayerClass.weapon != null && PlayerClass.weapon.type != EquipableType.Fists; }
    }

    // Methods

    protected override void Awake() {
        base.Awake();
        // Starts the sheathe timer at wake so a combat stance is not dropped at once.
        m_lastAttackTime = TimeManager.time;
        m_aimController = PlayerController.GetComponent<PlayerAimController>();
    }

    protected override void UpdateAnimatorExploration() {
        var horizontal = InputManager.GetAxis("Horizontal");
        var vertical = InputManager.GetAxis("Vertical");
        var horizontalRaw = InputManager.GetAxisRaw("Horizontal");
        var verticalRaw = InputManager.GetAxisRaw("Vertical");
        // 1 for no weapon, fists or a passive weapon, else 0; the same value drives
        // IsWeaponPassive.
        var passiveWeaponWeight = (PlayerClass.weapon == null || PlayerClass.weapon.type == EquipableType.Fists || PlayerClass.weapon.isPassive) ? 1.0f : 0.0f;

        if (!PlayerController.IsControllable) {
            // Inputs are zeroed rather than returning early, so the Animator still receives idle
            // values while input is locked.
            verticalRaw = horizontalRaw = vertical = horizontal = 0.0f;
        }

        AnimResetTrigger("Jump");
        AnimResetTrigger("Hit");
        AnimResetTrigger("Dodge");
        AnimResetTrigger("Attack");
        AnimResetTrigger("Kick");
        AnimResetTrigger("CastSkill");

        Animator.SetFloat("MoveHorizontal", horizontal);
        Animator.SetFloat("MoveVertical", vertical);
        // Uses raw, unclamped axes: full diagonal input 1,1 gives about 1.414.
        Animator.SetFloat("InputMagnitude", Mathf.Sqrt(horizontalRaw * horizontalRaw + verticalRaw * verticalRaw));
        Animator.SetFloat("FallDistance", CheckFallDistance());
        Animator.SetFloat("PassiveWeaponWeight", passiveWeaponWeight);
        Animator.SetBool("IsJumping", IsJumping);
        Animator.SetBool("IsGrounded", IsGrounded);
        // Exploration never dodges, so the dodge direction is cleared.
        Animator.SetFloat("DodgeHorizontal", 0.0f);
        Animator.SetFloat("DodgeVertical", 0.0f);
        Animator.SetBool("IsWeaponPassive", passiveWeaponWeight == 1.0f);
        Animator.SetBool("IsWeaponEquipped", IsWeaponEquipped);

        if (!PlayerController.IsControllable) {
            return;
        }

        if (InputManager.GetButtonDown("JumpDodgeKick")) {
            Jump();
        }

        if (InputManager.GetButtonDown("Skill_0")) {
            CastSkill(0);
        }

        if (InputManager.GetButtonDown("Skill_1")) {
            CastSkill(1);
        }

        if (InputManager.GetButtonDown("Skill_2")) {
            CastSkill(2);
        }

        if (InputManager.GetButtonDown("Skill_3")) {
            CastSkill(3);
        }

        // In exploration, Attack only unsheathes, and only when a weapon is set.
        if (InputManager.GetButtonDown("Attack") && PlayerClass.weapon != null) {
            UnsheatheWeapon();
        }

        if (InputManager.GetButtonDown("QuickSwapWeapons")) {
            OnQuickSwapWeapons();
        }
    }

    protected override void UpdateAnimatorCombat() {
        base.UpdateAnimatorCombat();

        var horizontal = InputManager.GetAxis("Horizontal");
        var vertical = InputManager.GetAxis("Vertical");
        var horizontalRaw = InputManager.GetAxisRaw("Horizontal");
        var verticalRaw = InputManager.GetAxisRaw("Vertical");
        var passiveWeaponWeight = (PlayerClass.weapon == null || PlayerClass.weapon.type == EquipableType.Fists || PlayerClass.weapon.isPassive) ? 1.0f : 0.0f;

        if (!PlayerController.IsControllable) {
            verticalRaw = horizontalRaw = vertical = horizontal = 0.0f;
        }

        AnimResetTrigger("Kick");
        AnimResetTrigger("CastSkill");
        AnimResetTrigger("Jump");
        AnimResetTrigger("Dodge");

        // Non-fist weapons clear Attack each frame and set it again while AttackHold is held, so
        // holding keeps attacking. Fists set it on press only, and the trigger stays set until the
        // Animator consumes it.
        if (PlayerClass.weapon.type != EquipableType.Fists) {
            AnimResetTrigger("Attack");
        }

        Animator.SetFloat("MoveHorizontal", horizontal);
        Animator.SetFloat("MoveVertical", vertical);
        Animator.SetFloat("InputMagnitude", Mathf.Sqrt(horizontalRaw * horizontalRaw + verticalRaw * verticalRaw));
        Animator.SetFloat("FallDistance", CheckFallDistance());
        Animator.SetFloat("PassiveWeaponWeight", passiveWeaponWeight);
        Animator.SetBool("IsJumping", IsJumping);
        Animator.SetBool("IsGrounded", IsGrounded);
        Animator.SetBool("IsWeaponPassive", passiveWeaponWeight == 1.0f);
        Animator.SetBool("IsWeaponEquipped", IsWeaponEquipped);

        // Aim IK follows the AimIKWeight animator value each frame.
        m_aimController.IKWeight = Animator.GetFloat("AimIKWeight");

        if (!PlayerController.IsControllable) {
            return;
        }

        if (InputManager.GetButtonDown("JumpDodgeKick")) {
            // Any sideways or backward raw input dodges sideways by horizontalRaw, while neutral
            // or pure forward input jumps. Example: raw (-1, 0) dodges with DodgeHorizontal -1,
            // and raw (0, 1) jumps. No new dodge starts while IsDodging is set.
            if (horizontalRaw > 0 || horizontalRaw < 0 || verticalRaw < 0) {
                if (!Animator.GetBool("IsDodging")) {
                    Animator.SetFloat("DodgeHorizontal", horizontalRaw);
                    Animator.SetFloat("DodgeVertical", 0.0f);
                    AnimSetTrigger("Dodge");
                }
            } else {
                Jump();
            }
        }

        if (PlayerClass.weapon.type != EquipableType.Fists) {
            if (InputManager.GetButton("AttackHold")) {
                AnimSetTrigger("Attack");
                m_lastAttackTime = TimeManager.time;
            }
        } else {
            if (InputManager.GetButtonDown("Attack")) {
                AnimSetTrigger("Attack");
                m_lastAttackTime = TimeManager.time;
            }
        }

        if (InputManager.GetButtonDown("Skill_0")) {
            CastSkill(0);
        }

        if (InputManager.GetButtonDown("Skill_1")) {
            CastSkill(1);
        }

        if (InputManager.GetButtonDown("Skill_2")) {
            CastSkill(2);
        }

        if (InputManager.GetButtonDown("Skill_3")) {
            CastSkill(3);
        }

        // Example: delay 5 and last attack at 10 sheathe at time 15 or later, provided the player
        // is out of combat but still in combat stance.
        if (!PlayerController.IsInCombat && PlayerController.IsInCombatStance && (TimeManager.time >= m_lastAttackTime + PlayerController.SheatheWeaponDelay)) {
            SheatheWeapon();
        }

        if (InputManager.GetButtonDown("QuickSwapWeapons")) {
            OnQuickSwapWeapons();
        }
    }

    private bool IsIdleOrMoving() {
        var stateInfo = Animator.GetCurrentAnimatorStateInfo(0);
        return stateInfo.IsTag("Idle") || stateInfo.IsTag("Walking");
    }

    protected override void UnsheatheWeapon() {
        base.UnsheatheWeapon();
        m_lastAttackTime = TimeManager.time;
    }

    protected override void OnReadyToSwapWeapons() {
        base.OnReadyToSwapWeapons();
        m_lastAttackTime = TimeManager.time;
    }

    public override void OnPlayerClassChanged() {
        m_lastAttackTime = TimeManager.time;

        // Restarts the sheathe timer and resets combat state; the base implementation is not
        // called.
        OnResetCombatState();
    }

    public override void OnClassWeaponChanged(EquipableItem weapon) {
        base.OnClassWeaponChanged(weapon);

        // When the weapon changes while in combat stance, a projectile is instantiated.
        if (PlayerController.IsInCombatStance) {
            PlayerController.OnInstantiateProjectile();
        }
    }
}
