using System.Collections;
using System.Collections.Generic;
using TeamUtility.IO;
using UnityEngine;

public class WarriorMotionController : PlayerMotionController
{
	public override bool CanGameBeSaved
	{
		get
		{
			// Saving needs the animator's Saving_Allowed flag. With no animator, the game cannot
			// be saved.
			bool flag = this.Animator != null && this.Animator.GetBool("Saving_Allowed");
			return flag;
		}
	}

	protected override PlayerClassType PlayerClassType
	{
		get
		{
			return global::PlayerClassType.Warrior;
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
	/// Animator WeaponType values are 2 for two-handed, 1 for dual wield, 0 for one-handed melee,
	/// and -1 for non-melee or no weapon. Two-handed is checked first, so it wins if both flags are
	/// set.
	/// </summary>
	private int WeaponType
	{
		get
		{
			bool flag = this.PlayerClass.weapon != null && this.PlayerClass.weapon.IsMeleeWeapon;
			int result;
			if (flag)
			{
				bool twoHanded = this.PlayerClass.weapon.twoHanded;
				if (twoHanded)
				{
					result = 2;
				}
				else
				{
					bool dualWield = this.PlayerClass.weapon.dualWield;
					if (dualWield)
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
				}
			}
			else
			{
				result = -1;
			}
			return result;
		}
	}

	/// <summary>
	/// Blocking needs a shield and a single one-handed melee weapon.
	/// </summary>
	private bool CanBlock
	{
		get
		{
			return this.PlayerClass.shield != null && this.PlayerClass.weapon != null && this.PlayerClass.weapon.IsMeleeWeapon && !this.PlayerClass.weapon.dualWield && !this.PlayerClass.weapon.twoHanded;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.m_lastRawInput = Vector2.zero;
		this.m_lastAttackTime = TimeManager.time;
		this.m_attackHoldStartTime = -1f;
		this.m_isAttackButtonDown = false;
		this.m_isBlocking = false;
		this.m_hitbox = base.GetComponentInChildren<CharacterHitbox>();
	}

	protected override void UpdateAnimatorExploration()
	{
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
		this.Animator.SetInteger("WeaponType", this.WeaponType);
		// Outside combat, the blocking flag, the block value and the layer 1 weight are zeroed.
		this.m_isBlocking = false;
		this.Animator.SetFloat("Block", 0f);
		this.Animator.SetLayerWeight(1, 0f);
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
			this.PlayerCharacter.IsBlocking = this.m_isBlocking;
		}
	}

	protected override void UpdateAnimatorCombat()
	{
		base.UpdateAnimatorCombat();
		float axis = InputManager.GetAxis("Horizontal");
		float axis2 = InputManager.GetAxis("Vertical");
		float axisRaw = InputManager.GetAxisRaw("Horizontal");
		float axisRaw2 = InputManager.GetAxisRaw("Vertical");
		// This is recomputed from scratch every combat frame, so it stays false when there is no
		// control.
		this.m_isBlocking = false;
		bool flag = !base.PlayerController.IsControllable;
		if (flag)
		{
			float num = 0f;
			axisRaw2 = num;
			axisRaw = num;
			axis2 = num;
			axis = num;
		}
		// A sign flip on either axis zeroes raw input for one frame. For example, last (1,0) then
		// (-1,0) gives (0,0), so the magnitude drops to zero and the next frame starts a fresh
		// walk angle.
		bool flag2 = this.m_lastRawInput.x > 0f && axisRaw < 0f || (this.m_lastRawInput.x < 0f && axisRaw > 0f) || (this.m_lastRawInput.y > 0f && axisRaw2 < 0f) || (this.m_lastRawInput.y < 0f && axisRaw2 > 0f);
		if (flag2)
		{
			axisRaw = (axisRaw2 = 0f);
		}
		float num2 = Mathf.Sqrt(axisRaw * axisRaw + axisRaw2 * axisRaw2);
		// This must run before m_lastRawInput is stored and before InputMagnitude is written,
		// because it compares against the animator's value from the previous frame.
		this.UpdateWalkAngle(num2, axisRaw, axisRaw2);
		this.m_lastRawInput.Set(axisRaw, axisRaw2);
		this.AnimResetTrigger("SwapWeapons");
		this.AnimResetTrigger("Kick");
		this.AnimResetTrigger("CastSkill");
		this.AnimResetTrigger("Jump");
		this.AnimResetTrigger("Dodge");
		this.Animator.SetFloat("MoveHorizontal", axis);
		this.Animator.SetFloat("MoveVertical", axis2);
		this.Animator.SetFloat("InputMagnitude", num2);
		this.Animator.SetFloat("FallDistance", this.CheckFallDistance());
		this.Animator.SetBool("IsJumping", this.IsJumping);
		this.Animator.SetBool("IsGrounded", this.IsGrounded);
		// Exactly one of these two is true, and equal heights count as the left leg being up.
		this.Animator.SetBool("IsLeftLegUp", this.m_leftFoot.position.y >= this.m_rightFoot.position.y);
		this.Animator.SetBool("IsRightLegUp", this.m_leftFoot.position.y < this.m_rightFoot.position.y);
		this.Animator.SetBool("IsWeaponEquipped", this.IsWeaponEquipped);
		this.Animator.SetInteger("WeaponType", this.WeaponType);
		bool flag3 = !base.PlayerController.IsControllable;
		if (!flag3)
		{
			bool buttonDown = InputManager.GetButtonDown("JumpDodgeKick");
			if (buttonDown)
			{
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
			bool isKeyboardConfigurationActive = MobileInputAdapter.IsKeyboardConfigurationActive;
			if (isKeyboardConfigurationActive)
			{
				bool buttonDown2 = InputManager.GetButtonDown("Attack");
				if (buttonDown2)
				{
					this.AnimSetTrigger("Attack");
					this.m_lastAttackTime = TimeManager.time;
				}
				this.m_isBlocking = (this.CanBlock && InputManager.GetButton("Block"));
			}
			else
			{
				// With hold input, releasing before m_minHoldTimeToBlock attacks and holding
				// longer blocks. With 0.25, releasing at 0.2 s attacks, while holding 0.3 s blocks
				// from 0.25 s on and releasing then does not attack.
				bool button = InputManager.GetButton("AttackHold");
				if (button)
				{
					bool flag6 = !this.m_isAttackButtonDown;
					if (flag6)
					{
						this.m_isAttackButtonDown = true;
						this.m_attackHoldStartTime = TimeManager.time;
					}
				}
				else
				{
					bool isAttackButtonDown = this.m_isAttackButtonDown;
					if (isAttackButtonDown)
					{
						this.m_isAttackButtonDown = false;
						bool flag7 = TimeManager.time - this.m_attackHoldStartTime < this.m_minHoldTimeToBlock;
						if (flag7)
						{
							this.AnimSetTrigger("Attack");
							this.m_lastAttackTime = TimeManager.time;
						}
					}
				}
				this.m_isBlocking = (this.CanBlock && this.m_isAttackButtonDown && TimeManager.time - this.m_attackHoldStartTime >= this.m_minHoldTimeToBlock);
			}
			bool canBlock = this.CanBlock;
			if (canBlock)
			{
				float num3 = this.m_isBlocking ? 1f : 0f;
				// Lerp with t = m_blockSpeed * deltaTime closes a fixed share of the gap each
				// frame. For example, 10 at 0.02 s moves 20% toward the target, and a t of 1 or
				// more snaps straight to it.
				num3 = Mathf.Lerp(this.Animator.GetFloat("Block"), num3, this.m_blockSpeed * TimeManager.deltaTime);
				this.Animator.SetFloat("Block", num3);
				// The shield layer weight comes from the animator's ShieldWeight curve.
				this.Animator.SetLayerWeight(1, this.Animator.GetFloat("ShieldWeight"));
			}
			else
			{
				this.Animator.SetFloat("Block", 0f);
				this.Animator.SetLayerWeight(1, 0f);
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
			bool flag8 = !base.PlayerController.IsInCombat && base.PlayerController.IsInCombatStance && TimeManager.time >= this.m_lastAttackTime + base.PlayerController.SheatheWeaponDelay;
			if (flag8)
			{
				this.SheatheWeapon();
			}
			bool buttonDown7 = InputManager.GetButtonDown("QuickSwapWeapons");
			if (buttonDown7)
			{
				this.OnQuickSwapWeapons();
			}
			this.PlayerCharacter.IsBlocking = this.m_isBlocking;
		}
	}

	private void UpdateWalkAngle(float im, float rh, float rv)
	{
		float @float = this.Animator.GetFloat("InputMagnitude");
		// The angle is frozen while the current or next layer 0 state is tagged WalkTransition.
		bool flag = !this.Animator.GetCurrentAnimatorStateInfo(0).IsTag("WalkTransition");
		if (flag)
		{
			bool flag2 = !this.Animator.GetNextAnimatorStateInfo(0).IsTag("WalkTransition");
			if (flag2)
			{
				// When movement has just started, the current input is taken first so the angle
				// uses the new direction. Otherwise it uses the previous frame's input.
				bool flag3 = im > 0f && @float <= 0f;
				if (flag3)
				{
					this.m_lastRawInput.Set(rh, rv);
					this.Animator.SetFloat("WalkAngle", this.GetWalkAngle());
				}
				else
				{
					this.Animator.SetFloat("WalkAngle", this.GetWalkAngle());
				}
			}
		}
	}

	/// <summary>
	/// This is the signed angle from forward: (1,0) gives 90, (-1,-1) gives -135 and (0,-1) gives
	/// 180.
	/// </summary>
	private float GetWalkAngle()
	{
		bool flag = this.m_lastRawInput.x < 0f;
		float result;
		if (flag)
		{
			result = -Vector2.Angle(this.m_lastRawInput.normalized, Vector2.up);
		}
		else
		{
			result = Vector2.Angle(this.m_lastRawInput.normalized, Vector2.up);
		}
		return result;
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

	protected override void OnReadyToSwapWeapons()
	{
		base.OnReadyToSwapWeapons();
		bool canSwapWeapons = base.PlayerController.CanSwapWeapons;
		if (canSwapWeapons)
		{
			this.m_lastAttackTime = TimeManager.time;
		}
	}

	public override void OnSynchroniseWithOpponentAttack(string clipID)
	{
		base.OnSynchroniseWithOpponentAttack(clipID);
		// A parry is attempted only while blocking with a loadout that can block.
		bool flag = this.CanBlock && this.m_isBlocking;
		if (flag)
		{
			base.StartCoroutine(this.AttempToParry(clipID));
		}
	}

	/// <summary>
	/// ParryID is -1 for clips missing from the lookup. The trigger is held for two frames, then
	/// cleared so it cannot fire later.
	/// </summary>
	private IEnumerator AttempToParry(string clipID)
	{
		int parryID = this.m_attackToParryLookup.Lookup(clipID, -1);
		this.Animator.SetInteger("ParryID", parryID);
		this.AnimSetTrigger("Parry");
		yield return null;
		yield return null;
		this.AnimResetTrigger("Parry");
		yield break;
	}

	public override void OnHitByAttack(AttackHitInfo hitInfo)
	{
		// A hit that lands during a parry is dropped through ResetSyncedHit instead of going
		// through normal hit handling.
		bool @bool = this.Animator.GetBool("IsParrying");
		if (@bool)
		{
			this.ResetSyncedHit();
		}
		else
		{
			base.OnHitByAttack(hitInfo);
		}
	}

	/// <summary>
	/// During a parry, the hitbox blocks with the first weapon model's BlockStatus. If that model
	/// has none, the previous status stays.
	/// </summary>
	private void OnParryingStart()
	{
		bool flag = this.m_hitbox != null;
		if (flag)
		{
			BlockStatus component = this.PlayerClass.weaponModels[0].GetComponent<BlockStatus>();
			bool flag2 = component != null;
			if (flag2)
			{
				this.m_hitbox.BlockStatus = component;
			}
		}
	}

	/// <summary>
	/// Afterwards the hitbox reverts to the shield's status, or to none when there is no shield.
	/// </summary>
	private void OnParryingEnd()
	{
		bool flag = this.m_hitbox != null;
		if (flag)
		{
			bool flag2 = this.PlayerClass.shieldModel != null;
			if (flag2)
			{
				this.m_hitbox.BlockStatus = this.PlayerClass.shieldModel.GetComponent<BlockStatus>();
			}
			else
			{
				this.m_hitbox.BlockStatus = null;
			}
		}
	}

	[SerializeField]
	private AnimationSyncLookup m_attackToParryLookup;

	[SerializeField]
	private float m_blockSpeed;

	[SerializeField]
	private float m_minHoldTimeToBlock;

	[SerializeField]
	private Transform m_rightFoot;

	[SerializeField]
	private Transform m_leftFoot;

	private CharacterHitbox m_hitbox;

	private Vector2 m_lastRawInput;

	private float m_lastAttackTime;

	private float m_attackHoldStartTime;

	private bool m_isAttackButtonDown;

	private bool m_isBlocking;
}
