/*
 * Moves a swimming character's CharacterController up and down each OnUpdate. After PushDown sets
 * a velocity, buoyancy adds to it each step until it is no longer negative. Otherwise, if depth
 * correction is allowed, the body is eased toward DesiredDepth at a capped speed. OnEnter turns
 * the controller on and applies the swim collider size, and OnExit turns it off. Move uses
 * Translate when collision is off or the controller is disabled, and OnUpdate refreshes IsGrounded
 * with a short downward raycast.
 */
using UnityEngine;

public class PlayerSwimmingMotor : MonoBehaviour, IPlayerMotor
{
	[SerializeField]
	private float m_colliderRadius;

	[SerializeField]
	private float m_colliderHeight;

	[SerializeField]
	private LayerMask m_groundMask;

	[SerializeField]
	private float m_grounCheckOffset;

	[SerializeField]
	private float m_pushForce;

	[SerializeField]
	private float m_buoyancyForce;

	[SerializeField]
	private float m_adjustmentForce;

	private CharacterController m_characterController;

	public bool IsJumping
	{
		get
		{
			return false;
		}
	}

	public bool UseNoCollsionMovement { get; set; }

	public float DesiredDepth { get; set; }

	public CharacterController CharacterController
	{
		get
		{
			return this.m_characterController;
		}
		set
		{
			this.m_characterController = value;
		}
	}

	public Transform RootTransform
	{
		get
		{
			return this.m_characterController.transform;
		}
	}

	public bool IsStabilised
	{
		get
		{
			// True when the root is at most 0.05 below DesiredDepth; any height above it also
			// counts as stabilised.
			return this.RootTransform.position.y - this.DesiredDepth >= -0.05f;
		}
	}

	public bool IsGrounded { get; private set; }

	private void Start()
	{
		// A controller given through the CharacterController setter before Start is kept, and the
		// component lookup is skipped.
		if (this.m_characterController == null)
		{
			this.m_characterController = GetComponent<CharacterController>();
		}
		this.m_downwardVelocity = 0f;
		this.m_allowDepthCorrection = true;
	}

	public void OnEnter()
	{
		if (this.m_characterController != null)
		{
			this.m_characterController.enabled = true;
			this.m_characterController.radius = this.m_colliderRadius;
			this.m_characterController.height = this.m_colliderHeight;
		}
	}

	public void OnExit()
	{
		if (this.m_characterController != null)
		{
			this.m_characterController.enabled = false;
		}
	}

	public void OnUpdate()
	{
		if (this.m_downwardVelocity < 0f)
		{
			// Buoyancy is added before the move, so the first step is already slowed. With
			// velocity -3, buoyancy 6 and deltaTime 0.1, velocity becomes -2.4 and the body moves
			// -0.24. Once velocity reaches zero or above, this branch stops and depth correction
			// takes over.
			this.m_downwardVelocity += this.m_buoyancyForce * TimeManager.deltaTime;
			float moveAmount = this.m_downwardVelocity * TimeManager.deltaTime;
			this.Move(Vector3.up * moveAmount);
		}
		else if (this.m_allowDepthCorrection)
		{
			float moveAmount = this.m_adjustmentForce * TimeManager.deltaTime;
			// The step is capped at the remaining gap so it never overshoots. With force 2 and
			// deltaTime 0.02 the step is 0.04, but a gap of 0.01 limits it to 0.01. Sign then sets
			// the direction toward DesiredDepth.
			moveAmount = Mathf.Min(moveAmount, Mathf.Abs(this.DesiredDepth - this.RootTransform.position.y));
			moveAmount *= Mathf.Sign(this.DesiredDepth - this.RootTransform.position.y);
			this.Move(Vector3.up * moveAmount);
		}
		// The ray starts at the root and reaches m_grounCheckOffset downward, and trigger
		// colliders are ignored.
		this.IsGrounded = Physics.Raycast(this.RootTransform.position, Vector3.down, this.m_grounCheckOffset, this.m_groundMask, QueryTriggerInteraction.Ignore);
	}

	public void Move(Vector3 deltaPosition)
	{
		this.MoveSimple(deltaPosition);
	}

	public void MoveSimple(Vector3 deltaPosition)
	{
		if (this.m_characterController != null)
		{
			if (this.UseNoCollsionMovement)
			{
				// With collision off, the transform moves in its own local axes, because Translate
				// defaults to self space.
				this.m_characterController.transform.Translate(deltaPosition);
			}
			else if (this.m_characterController.enabled)
			{
				this.m_characterController.Move(deltaPosition);
			}
			else
			{
				this.m_characterController.transform.Translate(deltaPosition);
			}
		}
	}

	public void Rotate(Quaternion deltaRotation)
	{
		// Rotation is applied only while the controller is enabled; otherwise it is ignored.
		if (this.m_characterController != null && this.m_characterController.enabled)
		{
			this.RootTransform.rotation *= deltaRotation;
		}
	}

	public void PushDown()
	{
		// OnUpdate applies this velocity only while it is negative, so a non-negative m_pushForce
		// has no downward effect.
		this.m_downwardVelocity = this.m_pushForce;
	}

	public void EnableDepthCorrection()
	{
		this.m_allowDepthCorrection = true;
	}

	public void DisableDepthCorrection()
	{
		this.m_allowDepthCorrection = false;
	}

	private float m_downwardVelocity;

	private bool m_allowDepthCorrection;
}
