/*
 * Feeds the warrior's animator from input, with an exploration path that clears all block state
 * and a combat path that adds blocking, shield layer weight, walk angle and parries. With the
 * keyboard configuration, Attack swings and Block holds a block. Otherwise a single AttackHold
 * button does both: a release before m_minHoldTimeToBlock triggers an attack, and a longer hold
 * blocks. Blocking when a synchronised opponent attack starts launches a short parry coroutine,
 * and a hit taken while IsParrying is absorbed. OnParryingStart and OnParryingEnd swap the
 * hitbox's BlockStatus from the weapon to the shield or to none.
 */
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
			return this.Animator != null && this.Animator.GetBool("Saving_Allowed");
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

	private int WeaponType
	{
		get
		{
			// For melee weapons, twoHanded is checked first, so a weapon flagged both two-handed
			// and dual-wield gives 2. Dual-wield gives 1, any other melee weapon gives 0, and a
			// non-melee weapon or no weapon gives -1.
			if (this.PlayerClass.weapon != null && this.PlayerClass.weapon.IsMeleeWeapon)
			{
				if (this.PlayerClass.weapon.twoHanded)
				{
					return 2;
				}
				else if (this.PlayerClass.weapon.dualWield)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
			else
			{
				return -1;
			}
		}
	}

	private bool CanBlock
	{
		get
		{
			// Blocking needs a shield together with a single one-handed melee weapon.
			return this.PlayerClass.shield != null && this.PlayerClass.weapon != null && this.PlayerClass.weapon.IsMeleeWeapon && !this.PlayerClass.weapon.dualWield && !this.PlayerClass.weapon.twoHanded;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.m_lastRawInput = Vector2.zero;
		this.m_lastAttackTime = TimeManager.time;
		// -1 marks that no attack hold has started yet.
		this.m_attackHoldStartTime = -1f;
		this.m_isAttackButtonDown = false;
		this.m_isBlocking = false;
		this.m_hitbox = base.GetComponentInChildren<CharacterHitbox>();
	}

	protected override void UpdateAnimatorExploration()
	{
		float horizontal = InputManager.GetAxis("Horizontal");
		float vertical = InputManager.GetAxis("Vertical");
		float horizontalRaw = InputManager.GetAxisRaw("Horizontal");
		float verticalRaw = InputManager.GetAxisRaw("Vertical");
		if (!base.PlayerController.IsControllable)
		{
			verticalRaw = horizontalRaw = vertical = horizontal = 0f;
		}
		this.AnimResetTrigger("SwapWeapons");
		this.AnimResetTrigger("Jump");
		this.AnimResetTrigger("Hit");
		this.AnimResetTrigger("Dodge");
		this.AnimResetTrigger("Attack");
		this.AnimResetTrigger("Kick");
		this.AnimResetTrigger("CastSkill");
		this.Animator.SetFloat("MoveHorizontal", horizontal);
		this.Animator.SetFloat("MoveVertical", vertical);
		this.Animator.SetFloat("InputMagnitude", Mathf.Sqrt(horizontalRaw * horizontalRaw + verticalRaw * verticalRaw));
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
			if (InputManager.GetButtonDown("Attack") && this.PlayerClass.weapon != null)
			{
				this.UnsheatheWeapon();
			}
			if (InputManager.GetButtonDown("QuickSwapWeapons"))
			{
				this.OnQuickSwapWeapons();
			}
			// Always false here, because m_isBlocking was cleared above.
			this.PlayerCharacter.IsBlocking = this.m_isBlocking;
		}
	}

	protected override void UpdateAnimatorCombat()
	{
		base.UpdateAnimatorCombat();
		float horizontal = InputManager.GetAxis("Horizontal");
		float vertical = InputManager.GetAxis("Vertical");
		float horizontalRaw = InputManager.GetAxisRaw("Horizontal");
		float verticalRaw = InputManager.GetAxisRaw("Vertical");
		// Blocking is cleared every frame and comes back only through this frame's input.
		this.m_isBlocking = false;
		if (!base.PlayerController.IsControllable)
		{
			verticalRaw = horizontalRaw = vertical = horizontal = 0f;
		}
		// Any sign flip against last frame's raw input zeroes both axes for one frame. From (1, 0)
		// to (-1, 0), this frame sees (0, 0); the next frame compares against (0, 0), so (-1, 0)
		// passes. Every reversal therefore goes through a neutral frame.
		if (this.m_lastRawInput.x > 0f && horizontalRaw < 0f || (this.m_lastRawInput.x < 0f && horizontalRaw > 0f) || (this.m_lastRawInput.y > 0f && verticalRaw < 0f) || (this.m_lastRawInput.y < 0f && verticalRaw > 0f))
		{
			horizontalRaw = verticalRaw = 0f;
		}
		float inputMagnitude = Mathf.Sqrt(horizontalRaw * horizontalRaw + verticalRaw * verticalRaw);
		// The walk angle is computed before m_lastRawInput is updated and before InputMagnitude is
		// written, so it compares against last frame's values.
		this.UpdateWalkAngle(inputMagnitude, horizontalRaw, verticalRaw);
		this.m_lastRawInput.Set(horizontalRaw, verticalRaw);
		this.AnimResetTrigger("SwapWeapons");
		this.AnimResetTrigger("Kick");
		this.AnimResetTrigger("CastSkill");
		this.AnimResetTrigger("Jump");
		this.AnimResetTrigger("Dodge");
		this.Animator.SetFloat("MoveHorizontal", horizontal);
		this.Animator.SetFloat("MoveVertical", vertical);
		this.Animator.SetFloat("InputMagnitude", inputMagnitude);
		this.Animator.SetFloat("FallDistance", this.CheckFallDistance());
		this.Animator.SetBool("IsJumping", this.IsJumping);
		this.Animator.SetBool("IsGrounded", this.IsGrounded);
		// Exactly one of the two flags is true, and equal foot heights count as left leg up.
		this.Animator.SetBool("IsLeftLegUp", this.m_leftFoot.position.y >= this.m_rightFoot.position.y);
		this.Animator.SetBool("IsRightLegUp", this.m_leftFoot.position.y < this.m_rightFoot.position.y);
		this.Animator.SetBool("IsWeaponEquipped", this.IsWeaponEquipped);
		this.Animator.SetInteger("WeaponType", this.WeaponType);
		if (base.PlayerController.IsControllable)
		{
			if (InputManager.GetButtonDown("JumpDodgeKick"))
			{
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
			if (MobileInputAdapter.IsKeyboardConfigurationActive)
			{
				if (InputManager.GetButtonDown("Attack"))
				{
					this.AnimSetTrigger("Attack");
					this.m_lastAttackTime = TimeManager.time;
				}
				this.m_isBlocking = (this.CanBlock && InputManager.GetButton("Block"));
			}
			else
			{
				if (InputManager.GetButton("AttackHold"))
				{
					if (!this.m_isAttackButtonDown)
					{
						this.m_isAttackButtonDown = true;
						this.m_attackHoldStartTime = TimeManager.time;
					}
				}
				else
				{
					if (this.m_isAttackButtonDown)
					{
						this.m_isAttackButtonDown = false;
						// With a minimum of 0.3, pressing at 5.0 and releasing at 5.2 attacks. If
						// the button is still held at 5.3, blocking begins, and a later release
						// does not attack.
						if (TimeManager.time - this.m_attackHoldStartTime < this.m_minHoldTimeToBlock)
						{
							this.AnimSetTrigger("Attack");
							this.m_lastAttackTime = TimeManager.time;
						}
					}
				}
				this.m_isBlocking = (this.CanBlock && this.m_isAttackButtonDown && TimeManager.time - this.m_attackHoldStartTime >= this.m_minHoldTimeToBlock);
			}
			if (this.CanBlock)
			{
				float block = this.m_isBlocking ? 1f : 0f;
				// With m_blockSpeed 10 and deltaTime 0.02, t is 0.2, so Block rises from 0 to 0.2
				// and then to 0.36. A t of 1 or more snaps straight to the target.
				block = Mathf.Lerp(this.Animator.GetFloat("Block"), block, this.m_blockSpeed * TimeManager.deltaTime);
				this.Animator.SetFloat("Block", block);
				// Layer 1's weight follows the animator's ShieldWeight parameter while blocking is
				// possible.
				this.Animator.SetLayerWeight(1, this.Animator.GetFloat("ShieldWeight"));
			}
			else
			{
				this.Animator.SetFloat("Block", 0f);
				this.Animator.SetLayerWeight(1, 0f);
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
			if (!base.PlayerController.IsInCombat && base.PlayerController.IsInCombatStance && TimeManager.time >= this.m_lastAttackTime + base.PlayerController.SheatheWeaponDelay)
			{
				this.SheatheWeapon();
			}
			if (InputManager.GetButtonDown("QuickSwapWeapons"))
			{
				this.OnQuickSwapWeapons();
			}
			// The character's blocking state is only copied while controllable; otherwise it keeps
			// its last value.
			this.PlayerCharacter.IsBlocking = this.m_isBlocking;
		}
	}

	private void UpdateWalkAngle(float inputMagnitude, float horizontalRaw, float verticalRaw)
	{
		float lastInputMagnitude = this.Animator.GetFloat("InputMagnitude");
		// The walk angle is frozen while the current or next layer 0 state is tagged
		// WalkTransition.
		if (!this.Animator.GetCurrentAnimatorStateInfo(0).IsTag("WalkTransition"))
		{
			if (!this.Animator.GetNextAnimatorStateInfo(0).IsTag("WalkTransition"))
			{
				if (inputMagnitude > 0f && lastInputMagnitude <= 0f)
				{
					// When movement starts from standstill, the current input is stored first so
					// the angle matches the new direction instead of the previous frame's input.
					this.m_lastRawInput.Set(horizontalRaw, verticalRaw);
					this.Animator.SetFloat("WalkAngle", this.GetWalkAngle());
				}
				else
				{
					this.Animator.SetFloat("WalkAngle", this.GetWalkAngle());
				}
			}
		}
	}

	private float GetWalkAngle()
	{
		// The angle is measured from forward input and is negative for leftward input: (1, 1)
		// gives 45, (-1, 0) gives -90 and (0, -1) gives 180.
		if (this.m_lastRawInput.x < 0f)
		{
			return -Vector2.Angle(this.m_lastRawInput.normalized, Vector2.up);
		}
		else
		{
			return Vector2.Angle(this.m_lastRawInput.normalized, Vector2.up);
		}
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

	protected override void OnReadyToSwapWeapons()
	{
		base.OnReadyToSwapWeapons();
		if (base.PlayerController.CanSwapWeapons)
		{
			this.m_lastAttackTime = TimeManager.time;
		}
	}

	public override void OnSynchroniseWithOpponentAttack(string clipID)
	{
		base.OnSynchroniseWithOpponentAttack(clipID);
		// The parry is tried only if m_isBlocking was already set by the last combat update when
		// the opponent's attack syncs.
		if (this.CanBlock && this.m_isBlocking)
		{
			base.StartCoroutine(this.AttempToParry(clipID));
		}
	}

	private IEnumerator AttempToParry(string clipID)
	{
		// A clip with no mapping gives ParryID -1.
		int parryID = this.m_attackToParryLookup.Lookup(clipID, -1);
		this.Animator.SetInteger("ParryID", parryID);
		this.AnimSetTrigger("Parry");
		// The Parry trigger is held for two frames and then cleared, so an unused trigger can't
		// fire later.
		yield return null;
		yield return null;
		this.AnimResetTrigger("Parry");
	}

	public override void OnHitByAttack(AttackHitInfo hitInfo)
	{
		// While IsParrying, the hit only clears the synced-hit state and skips the base hit
		// handling.
		if (this.Animator.GetBool("IsParrying"))
		{
			this.ResetSyncedHit();
		}
		else
		{
			base.OnHitByAttack(hitInfo);
		}
	}

	private void OnParryingStart()
	{
		if (this.m_hitbox != null)
		{
			// The first weapon model's BlockStatus is used for the parry. If that model has none,
			// the hitbox keeps its previous BlockStatus.
			BlockStatus blockStatus = this.PlayerClass.weaponModels[0].GetComponent<BlockStatus>();
			if (blockStatus != null)
			{
				this.m_hitbox.BlockStatus = blockStatus;
			}
		}
	}

	private void OnParryingEnd()
	{
		if (this.m_hitbox != null)
		{
			if (this.PlayerClass.shieldModel != null)
			{
				// After a parry the hitbox uses the shield's BlockStatus, or none when no shield
				// model exists.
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
