/*
 * Feeds the ranger's animator from input each frame, with one path for exploration and one for
 * combat. Both paths clear stale triggers, set movement, fall, jump and weapon parameters, then
 * turn button presses into jumps, dodges, skill casts, attacks and weapon swaps. In combat,
 * holding the attack button sets IsAttacking for ranged weapons, while fists use a one-shot Attack
 * trigger. Attacks, unsheathing, swaps and class changes refresh m_lastAttackTime, and the weapon
 * is sheathed once SheatheWeaponDelay passes out of combat. Aim IK weight is zero outside combat
 * and is copied from the animator inside it.
 */
using TeamUtility.IO;
using UnityEngine;

public class RangerMotionController : PlayerMotionController
{
	public override bool CanGameBeSaved
	{
		get
		{
			if (this.Animator != null)
			{
				// Saving needs both animator flags to be true; with no animator it is refused.
				return this.Animator.GetBool("Saving_AllowedBase") && this.Animator.GetBool("Saving_AllowedAttack");
			}
			return false;
		}
	}

	protected override PlayerClassType PlayerClassType
	{
		get
		{
			return global::PlayerClassType.Ranger;
		}
	}

	protected override bool IsWeaponEquipped
	{
		get
		{
			return this.PlayerClass.weapon != null && this.PlayerClass.weapon.type != EquipableType.Fists;
		}
	}

	private int WeaponType
	{
		get
		{
			// Animator code: a rifle gives 1, a bow gives 0, and no weapon or any other type gives
			// -1.
			if (this.PlayerClass.weapon != null && this.PlayerClass.weapon.type == EquipableType.Rifle)
			{
				return 1;
			}
			else if (this.PlayerClass.weapon != null && this.PlayerClass.weapon.type == EquipableType.Bow)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// The sheathe timer starts at spawn, so the delay is counted from Awake.
		this.m_lastAttackTime = TimeManager.time;
		this.m_aimController = base.PlayerController.GetComponent<PlayerAimController>();
	}

	protected override void UpdateAnimatorExploration()
	{
		float horizontal = InputManager.GetAxis("Horizontal");
		float vertical = InputManager.GetAxis("Vertical");
		float horizontalRaw = InputManager.GetAxisRaw("Horizontal");
		float verticalRaw = InputManager.GetAxisRaw("Vertical");
		// When not controllable, the inputs are zeroed instead of skipping the update, so the
		// animator still gets parameters but sees no movement.
		if (!base.PlayerController.IsControllable)
		{
			verticalRaw = horizontalRaw = vertical = horizontal = 0f;
		}
		this.m_aimController.IKWeight = 0f;
		// Triggers are cleared every frame so a press from an earlier state can't fire later.
		this.AnimResetTrigger("SwapWeapons");
		this.AnimResetTrigger("Jump");
		this.AnimResetTrigger("Hit");
		this.AnimResetTrigger("Dodge");
		this.AnimResetTrigger("Attack");
		this.AnimResetTrigger("Kick");
		this.AnimResetTrigger("CastSkill");
		this.Animator.SetFloat("MoveHorizontal", horizontal);
		this.Animator.SetFloat("MoveVertical", vertical);
		// The magnitude uses raw axes and is not clamped: a raw input of (1, 1) gives about 1.414.
		this.Animator.SetFloat("InputMagnitude", Mathf.Sqrt(horizontalRaw * horizontalRaw + verticalRaw * verticalRaw));
		this.Animator.SetFloat("FallDistance", this.CheckFallDistance());
		this.Animator.SetBool("IsJumping", this.IsJumping);
		this.Animator.SetBool("IsGrounded", this.IsGrounded);
		this.Animator.SetFloat("DodgeHorizontal", 0f);
		this.Animator.SetFloat("DodgeVertical", 0f);
		this.Animator.SetBool("IsWeaponEquipped", this.IsWeaponEquipped);
		this.Animator.SetBool("HasArrowInHand", base.PlayerController.HasArrowInHand);
		this.Animator.SetInteger("WeaponType", this.WeaponType);
		this.Animator.SetBool("IsQuiverEquipped", this.PlayerClass.quiver != null);
		if (base.PlayerController.IsControllable)
		{
			if (InputManager.GetButtonDown("JumpDodgeKick"))
			{
				this.Jump();
			}
			if (InputManager.GetButtonDown("Skill_0"))
			{
				this.CastSkill(0);
			}
			if (InputManager.GetButtonDown("Skill_1"))
			{
				this.CastSkill(1);
			}
			if (InputManager.GetButtonDown("Skill_2"))
			{
				this.CastSkill(2);
			}
			if (InputManager.GetButtonDown("Skill_3"))
			{
				this.CastSkill(3);
			}
			// In exploration the attack button only draws the weapon; no attack is triggered.
			if (InputManager.GetButtonDown("Attack") && this.PlayerClass.weapon != null)
			{
				this.UnsheatheWeapon();
			}
			if (InputManager.GetButtonDown("QuickSwapWeapons"))
			{
				this.OnQuickSwapWeapons();
			}
		}
	}

	protected override void UpdateAnimatorCombat()
	{
		base.UpdateAnimatorCombat();
		float horizontal = InputManager.GetAxis("Horizontal");
		float vertical = InputManager.GetAxis("Vertical");
		float horizontalRaw = InputManager.GetAxisRaw("Horizontal");
		float verticalRaw = InputManager.GetAxisRaw("Vertical");
		if (!base.PlayerController.IsControllable)
		{
			verticalRaw = horizontalRaw = vertical = horizontal = 0f;
		}
		this.m_aimController.IKWeight = this.Animator.GetFloat("AimIKWeight");
		this.AnimResetTrigger("SwapWeapons");
		this.AnimResetTrigger("Kick");
		this.AnimResetTrigger("CastSkill");
		this.AnimResetTrigger("Jump");
		this.AnimResetTrigger("Dodge");
		// Ranged weapons attack through the IsAttacking bool, so their Attack trigger is cleared;
		// fists keep it so it can fire.
		if (this.PlayerClass.weapon.type != EquipableType.Fists)
		{
			this.AnimResetTrigger("Attack");
		}
		this.Animator.SetFloat("MoveHorizontal", horizontal);
		this.Animator.SetFloat("MoveVertical", vertical);
		this.Animator.SetFloat("InputMagnitude", Mathf.Sqrt(horizontalRaw * horizontalRaw + verticalRaw * verticalRaw));
		this.Animator.SetFloat("FallDistance", this.CheckFallDistance());
		this.Animator.SetBool("IsJumping", this.IsJumping);
		this.Animator.SetBool("IsGrounded", this.IsGrounded);
		this.Animator.SetBool("IsWeaponEquipped", this.IsWeaponEquipped);
		this.Animator.SetBool("HasArrowInHand", base.PlayerController.HasArrowInHand);
		this.Animator.SetInteger("WeaponType", this.WeaponType);
		this.Animator.SetBool("IsQuiverEquipped", this.PlayerClass.quiver != null);
		if (base.PlayerController.IsControllable)
		{
			if (InputManager.GetButtonDown("JumpDodgeKick"))
			{
				// Sideways or backward input dodges, while forward-only or no input jumps. The
				// dodge uses only the horizontal axis, and it is skipped while IsDodging is
				// already set.
				if (horizontalRaw > 0f || horizontalRaw < 0f || verticalRaw < 0f)
				{
					if (!this.Animator.GetBool("IsDodging"))
					{
						this.Animator.SetFloat("DodgeHorizontal", horizontalRaw);
						this.Animator.SetFloat("DodgeVertical", 0f);
						this.AnimSetTrigger("Dodge");
					}
				}
				else
				{
					this.Jump();
				}
			}
			if (this.PlayerClass.weapon.type != EquipableType.Fists)
			{
				if (InputManager.GetButton("AttackHold"))
				{
					// The flag limits the missing-quiver notice to once per press instead of every
					// held frame.
					if (!this.m_isAttackButtonDown)
					{
						if (this.PlayerClass.weapon.type == EquipableType.Bow && this.PlayerClass.quiver == null)
						{
							Beldavik.UI.UIInterface.Instance.PushNotification("You need to equip a quiver to fire arrows.");
						}
						this.m_isAttackButtonDown = true;
					}
					// IsAttacking is only raised while base layer 0 is in an Idle- or
					// Walking-tagged state, but the timer is refreshed on every held frame, so
					// holding the button delays sheathing.
					if (this.IsIdleOrMoving())
					{
						this.Animator.SetBool("IsAttacking", true);
					}
					this.m_lastAttackTime = TimeManager.time;
				}
				else
				{
					this.Animator.SetBool("IsAttacking", false);
					this.m_isAttackButtonDown = false;
				}
				// Held ranged attacks never use the Attack trigger, so it is cleared after each
				// frame's attack handling.
				this.AnimResetTrigger("Attack");
			}
			else
			{
				if (InputManager.GetButtonDown("Attack"))
				{
					this.AnimSetTrigger("Attack");
					this.m_lastAttackTime = TimeManager.time;
				}
				this.Animator.SetBool("IsAttacking", false);
				this.m_isAttackButtonDown = false;
			}
			if (InputManager.GetButtonDown("Skill_0"))
			{
				this.CastSkill(0);
			}
			if (InputManager.GetButtonDown("Skill_1"))
			{
				this.CastSkill(1);
			}
			if (InputManager.GetButtonDown("Skill_2"))
			{
				this.CastSkill(2);
			}
			if (InputManager.GetButtonDown("Skill_3"))
			{
				this.CastSkill(3);
			}
			// With m_lastAttackTime at 10 and SheatheWeaponDelay at 5, the weapon is sheathed on
			// the first update at or after time 15, as long as the player is in combat stance but
			// not in combat.
			if (!base.PlayerController.IsInCombat && base.PlayerController.IsInCombatStance && TimeManager.time >= this.m_lastAttackTime + base.PlayerController.SheatheWeaponDelay)
			{
				this.SheatheWeapon();
			}
			if (InputManager.GetButtonDown("QuickSwapWeapons"))
			{
				this.OnQuickSwapWeapons();
			}
		}
	}

	private bool IsIdleOrMoving()
	{
		AnimatorStateInfo currentAnimatorStateInfo = this.Animator.GetCurrentAnimatorStateInfo(0);
		// Only base layer 0 is checked.
		return currentAnimatorStateInfo.IsTag("Idle") || currentAnimatorStateInfo.IsTag("Walking");
	}

	protected override void UnsheatheWeapon()
	{
		base.UnsheatheWeapon();
		this.m_lastAttackTime = TimeManager.time;
	}

	public override void OnPlayerClassChanged()
	{
		if (this.Animator != null)
		{
			this.Animator.SetInteger("WeaponType", this.WeaponType);
		}
		this.m_lastAttackTime = TimeManager.time;
		this.OnResetCombatState();
	}

	public override void OnClassWeaponChanged(EquipableItem weapon)
	{
		if (this.Animator != null)
		{
			this.Animator.SetInteger("WeaponType", this.WeaponType);
		}
		base.OnClassWeaponChanged(weapon);
	}

	public override void OnDeepWaterEnter(WaterVolume volume)
	{
		// Entering deep water mid-combat ends any bow draw, and aim IK is dropped before the base
		// class handles the water entry.
		if (base.State == PlayerState.Combat)
		{
			PlayerHumanoidController playerHumanoidController = base.PlayerController as PlayerHumanoidController;
			playerHumanoidController.OnDrawBowStringEnd();
		}
		this.m_aimController.IKWeight = 0f;
		base.OnDeepWaterEnter(volume);
	}

	protected override void OnReadyToSwapWeapons()
	{
		base.OnReadyToSwapWeapons();
		if (base.PlayerController.CanSwapWeapons)
		{
			// A swap counts as activity and postpones sheathing only when CanSwapWeapons is true.
			this.m_lastAttackTime = TimeManager.time;
		}
	}

	protected override void AnimSetTrigger(string name)
	{
		// EnterSwimming also sets or clears Attack_EnterSwimming, so the two triggers always
		// change together.
		if (name == "EnterSwimming")
		{
			this.Animator.SetTrigger("Attack_EnterSwimming");
		}
		this.Animator.SetTrigger(name);
	}

	protected override void AnimResetTrigger(string name)
	{
		if (name == "EnterSwimming")
		{
			this.Animator.ResetTrigger("Attack_EnterSwimming");
		}
		this.Animator.ResetTrigger(name);
	}

	private PlayerAimController m_aimController;

	private float m_lastAttackTime;

	private bool m_isAttackButtonDown;
}
