using TeamUtility.IO;
using UnityEngine;

public class RangerMotionController : PlayerMotionController
{
	/// <summary>
	/// Saving needs both the base and the attack flags to be true. With no animator, the game
	/// cannot be saved.
	/// </summary>
	public override bool CanGameBeSaved
	{
		get
		{
			bool flag = this.Animator != null;
			if (flag)
			{
				bool @bool = this.Animator.GetBool("Saving_AllowedBase");
				bool bool2 = this.Animator.GetBool("Saving_AllowedAttack");
				return @bool && bool2;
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

	/// <summary>
	/// Animator WeaponType values are 1 for a rifle and 0 for a bow. Fists, other types or no
	/// weapon give -1.
	/// </summary>
	private int WeaponType
	{
		get
		{
			bool flag = this.PlayerClass.weapon != null && this.PlayerClass.weapon.type == EquipableType.Rifle;
			int result;
			if (flag)
			{
				result = 1;
			}
			else
			{
				bool flag2 = this.PlayerClass.weapon != null && this.PlayerClass.weapon.type == EquipableType.Bow;
				if (flag2)
				{
					result = 0;
				}
				else
				{
					result = -1;
				}
			}
			return result;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.m_lastAttackTime = TimeManager.time;
		this.m_aimController = base.PlayerController.GetComponent<PlayerAimController>();
	}

	protected override void UpdateAnimatorExploration()
	{
		float axis = InputManager.GetAxis("Horizontal");
		float axis2 = InputManager.GetAxis("Vertical");
		float axisRaw = InputManager.GetAxisRaw("Horizontal");
		float axisRaw2 = InputManager.GetAxisRaw("Vertical");
		// Without control all axes read zero, so the animator settles to idle while the grounded
		// and fall values keep updating.
		bool flag = !base.PlayerController.IsControllable;
		if (flag)
		{
			float num = 0f;
			axisRaw2 = num;
			axisRaw = num;
			axis2 = num;
			axis = num;
		}
		this.m_aimController.IKWeight = 0f;
		// Triggers are cleared every exploration frame so that none set earlier fires after a
		// later state change.
		this.AnimResetTrigger("SwapWeapons");
		this.AnimResetTrigger("Jump");
		this.AnimResetTrigger("Hit");
		this.AnimResetTrigger("Dodge");
		this.AnimResetTrigger("Attack");
		this.AnimResetTrigger("Kick");
		this.AnimResetTrigger("CastSkill");
		this.Animator.SetFloat("MoveHorizontal", axis);
		this.Animator.SetFloat("MoveVertical", axis2);
		this.Animator.SetFloat("InputMagnitude", Mathf.Sqrt(axisRaw * axisRaw + axisRaw2 * axisRaw2));
		this.Animator.SetFloat("FallDistance", this.CheckFallDistance());
		this.Animator.SetBool("IsJumping", this.IsJumping);
		this.Animator.SetBool("IsGrounded", this.IsGrounded);
		this.Animator.SetFloat("DodgeHorizontal", 0f);
		this.Animator.SetFloat("DodgeVertical", 0f);
		this.Animator.SetBool("IsWeaponEquipped", this.IsWeaponEquipped);
		this.Animator.SetBool("HasArrowInHand", base.PlayerController.HasArrowInHand);
		this.Animator.SetInteger("WeaponType", this.WeaponType);
		this.Animator.SetBool("IsQuiverEquipped", this.PlayerClass.quiver != null);
		bool flag2 = !base.PlayerController.IsControllable;
		if (!flag2)
		{
			bool buttonDown = InputManager.GetButtonDown("JumpDodgeKick");
			if (buttonDown)
			{
				this.Jump();
			}
			bool buttonDown2 = InputManager.GetButtonDown("Skill_0");
			if (buttonDown2)
			{
				this.CastSkill(0);
			}
			bool buttonDown3 = InputManager.GetButtonDown("Skill_1");
			if (buttonDown3)
			{
				this.CastSkill(1);
			}
			bool buttonDown4 = InputManager.GetButtonDown("Skill_2");
			if (buttonDown4)
			{
				this.CastSkill(2);
			}
			bool buttonDown5 = InputManager.GetButtonDown("Skill_3");
			if (buttonDown5)
			{
				this.CastSkill(3);
			}
			// Outside combat, Attack only draws the weapon, and it needs a weapon to be assigned.
			bool flag3 = InputManager.GetButtonDown("Attack") && this.PlayerClass.weapon != null;
			if (flag3)
			{
				this.UnsheatheWeapon();
			}
			bool buttonDown6 = InputManager.GetButtonDown("QuickSwapWeapons");
			if (buttonDown6)
			{
				this.OnQuickSwapWeapons();
			}
		}
	}

	protected override void UpdateAnimatorCombat()
	{
		base.UpdateAnimatorCombat();
		float axis = InputManager.GetAxis("Horizontal");
		float axis2 = InputManager.GetAxis("Vertical");
		float axisRaw = InputManager.GetAxisRaw("Horizontal");
		float axisRaw2 = InputManager.GetAxisRaw("Vertical");
		bool flag = !base.PlayerController.IsControllable;
		if (flag)
		{
			float num = 0f;
			axisRaw2 = num;
			axisRaw = num;
			axis2 = num;
			axis = num;
		}
		// Aim IK follows the animator's AimIKWeight curve in combat and is forced to zero
		// everywhere else.
		this.m_aimController.IKWeight = this.Animator.GetFloat("AimIKWeight");
		this.AnimResetTrigger("SwapWeapons");
		this.AnimResetTrigger("Kick");
		this.AnimResetTrigger("CastSkill");
		this.AnimResetTrigger("Jump");
		this.AnimResetTrigger("Dodge");
		// Held weapons use the IsAttacking bool instead of the trigger, so the trigger is cleared.
		// With fists it stays set until the animator consumes it.
		bool flag2 = this.PlayerClass.weapon.type != EquipableType.Fists;
		if (flag2)
		{
			this.AnimResetTrigger("Attack");
		}
		this.Animator.SetFloat("MoveHorizontal", axis);
		this.Animator.SetFloat("MoveVertical", axis2);
		this.Animator.SetFloat("InputMagnitude", Mathf.Sqrt(axisRaw * axisRaw + axisRaw2 * axisRaw2));
		this.Animator.SetFloat("FallDistance", this.CheckFallDistance());
		this.Animator.SetBool("IsJumping", this.IsJumping);
		this.Animator.SetBool("IsGrounded", this.IsGrounded);
		this.Animator.SetBool("IsWeaponEquipped", this.IsWeaponEquipped);
		this.Animator.SetBool("HasArrowInHand", base.PlayerController.HasArrowInHand);
		this.Animator.SetInteger("WeaponType", this.WeaponType);
		this.Animator.SetBool("IsQuiverEquipped", this.PlayerClass.quiver != null);
		bool flag3 = !base.PlayerController.IsControllable;
		if (!flag3)
		{
			bool buttonDown = InputManager.GetButtonDown("JumpDodgeKick");
			if (buttonDown)
			{
				// Sideways or backward input dodges, using only the horizontal axis. Forward-only
				// input or no input jumps instead. A dodge already in progress prevents a new one.
				bool flag4 = axisRaw > 0f || axisRaw < 0f || axisRaw2 < 0f;
				if (flag4)
				{
					bool flag5 = !this.Animator.GetBool("IsDodging");
					if (flag5)
					{
						this.Animator.SetFloat("DodgeHorizontal", axisRaw);
						this.Animator.SetFloat("DodgeVertical", 0f);
						this.AnimSetTrigger("Dodge");
					}
				}
				else
				{
					this.Jump();
				}
			}
			bool flag6 = this.PlayerClass.weapon.type != EquipableType.Fists;
			if (flag6)
			{
				bool button = InputManager.GetButton("AttackHold");
				if (button)
				{
					// This is latched so the quiver notice appears once per press, not on every
					// held frame.
					bool flag7 = !this.m_isAttackButtonDown;
					if (flag7)
					{
						bool flag8 = this.PlayerClass.weapon.type == EquipableType.Bow && this.PlayerClass.quiver == null;
						if (flag8)
						{
							Beldavik.UI.UIInterface.Instance.PushNotification("You need to equip a quiver to fire arrows.");
						}
						this.m_isAttackButtonDown = true;
					}
					// An attack starts only from idle or walking states on layer 0. Holding keeps
					// refreshing the attack time, which postpones sheathing.
					bool flag9 = this.IsIdleOrMoving();
					if (flag9)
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
				this.AnimResetTrigger("Attack");
			}
			else
			{
				bool buttonDown2 = InputManager.GetButtonDown("Attack");
				if (buttonDown2)
				{
					this.AnimSetTrigger("Attack");
					this.m_lastAttackTime = TimeManager.time;
				}
				this.Animator.SetBool("IsAttacking", false);
				this.m_isAttackButtonDown = false;
			}
			bool buttonDown3 = InputManager.GetButtonDown("Skill_0");
			if (buttonDown3)
			{
				this.CastSkill(0);
			}
			bool buttonDown4 = InputManager.GetButtonDown("Skill_1");
			if (buttonDown4)
			{
				this.CastSkill(1);
			}
			bool buttonDown5 = InputManager.GetButtonDown("Skill_2");
			if (buttonDown5)
			{
				this.CastSkill(2);
			}
			bool buttonDown6 = InputManager.GetButtonDown("Skill_3");
			if (buttonDown6)
			{
				this.CastSkill(3);
			}
			// The weapon is sheathed once out of combat and SheatheWeaponDelay has passed since
			// the last attack, draw, swap or class change. For example, delay 5 with the last
			// attack at 10 sheathes at 15.
			bool flag10 = !base.PlayerController.IsInCombat && base.PlayerController.IsInCombatStance && TimeManager.time >= this.m_lastAttackTime + base.PlayerController.SheatheWeaponDelay;
			if (flag10)
			{
				this.SheatheWeapon();
			}
			bool buttonDown7 = InputManager.GetButtonDown("QuickSwapWeapons");
			if (buttonDown7)
			{
				this.OnQuickSwapWeapons();
			}
		}
	}

	private bool IsIdleOrMoving()
	{
		AnimatorStateInfo currentAnimatorStateInfo = this.Animator.GetCurrentAnimatorStateInfo(0);
		return currentAnimatorStateInfo.IsTag("Idle") || currentAnimatorStateInfo.IsTag("Walking");
	}

	protected override void UnsheatheWeapon()
	{
		base.UnsheatheWeapon();
		this.m_lastAttackTime = TimeManager.time;
	}

	public override void OnPlayerClassChanged()
	{
		bool flag = this.Animator != null;
		if (flag)
		{
			this.Animator.SetInteger("WeaponType", this.WeaponType);
		}
		this.m_lastAttackTime = TimeManager.time;
		this.OnResetCombatState();
	}

	public override void OnClassWeaponChanged(EquipableItem weapon)
	{
		bool flag = this.Animator != null;
		if (flag)
		{
			this.Animator.SetInteger("WeaponType", this.WeaponType);
		}
		base.OnClassWeaponChanged(weapon);
	}

	public override void OnDeepWaterEnter(WaterVolume volume)
	{
		bool flag = base.State == PlayerState.Combat;
		if (flag)
		{
			PlayerHumanoidController playerHumanoidController = base.PlayerController as PlayerHumanoidController;
			playerHumanoidController.OnDrawBowStringEnd();
		}
		// Aim IK is zeroed on entering water, and in combat the bow draw is ended first.
		this.m_aimController.IKWeight = 0f;
		base.OnDeepWaterEnter(volume);
	}

	protected override void OnReadyToSwapWeapons()
	{
		base.OnReadyToSwapWeapons();
		bool canSwapWeapons = base.PlayerController.CanSwapWeapons;
		if (canSwapWeapons)
		{
			this.m_lastAttackTime = TimeManager.time;
		}
	}

	protected override void AnimSetTrigger(string name)
	{
		// EnterSwimming also sets Attack_EnterSwimming, and resetting it clears both, keeping the
		// pair in step.
		bool flag = name == "EnterSwimming";
		if (flag)
		{
			this.Animator.SetTrigger("Attack_EnterSwimming");
		}
		this.Animator.SetTrigger(name);
	}

	protected override void AnimResetTrigger(string name)
	{
		bool flag = name == "EnterSwimming";
		if (flag)
		{
			this.Animator.ResetTrigger("Attack_EnterSwimming");
		}
		this.Animator.ResetTrigger(name);
	}

	private PlayerAimController m_aimController;

	private float m_lastAttackTime;

	private bool m_isAttackButtonDown;
}
