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
			// True at or above DesiredDepth and up to 0.05 below it. For example, depth -2 with y
			// at -2.04 gives -0.04, which passes.
			return this.RootTransform.position.y - this.DesiredDepth >= -0.05f;
		}
	}

	public bool IsGrounded { get; private set; }

	private void Start()
	{
		bool flag = this.m_characterController == null;
		if (flag)
		{
			this.m_characterController = GetComponent<CharacterController>();
		}
		this.m_downwardVelocity = 0f;
		this.m_allowDepthCorrection = true;
	}

	public void OnEnter()
	{
		bool flag = this.m_characterController != null;
		if (flag)
		{
			this.m_characterController.enabled = true;
			this.m_characterController.radius = this.m_colliderRadius;
			this.m_characterController.height = this.m_colliderHeight;
		}
	}

	public void OnExit()
	{
		bool flag = this.m_characterController != null;
		if (flag)
		{
			this.m_characterController.enabled = false;
		}
	}

	public void OnUpdate()
	{
		// A push is active only while the velocity is negative. Buoyancy adds to it each frame
		// until it reaches zero; for example, -3 with buoyancy 6 lasts 0.5 s. Depth correction
		// waits meanwhile.
		bool flag = this.m_downwardVelocity < 0f;
		if (flag)
		{
			this.m_downwardVelocity += this.m_buoyancyForce * TimeManager.deltaTime;
			float num = this.m_downwardVelocity * TimeManager.deltaTime;
			this.Move(Vector3.up * num);
		}
		else
		{
			bool allowDepthCorrection = this.m_allowDepthCorrection;
			if (allowDepthCorrection)
			{
				float num2 = this.m_adjustmentForce * TimeManager.deltaTime;
				// The step is capped at the remaining gap so it never overshoots. Force 2 at 0.02
				// s allows 0.04, but a gap of 0.01 moves only 0.01.
				num2 = Mathf.Min(num2, Mathf.Abs(this.DesiredDepth - this.RootTransform.position.y));
				num2 *= Mathf.Sign(this.DesiredDepth - this.RootTransform.position.y);
				this.Move(Vector3.up * num2);
			}
		}
		this.IsGrounded = Physics.Raycast(this.RootTransform.position, Vector3.down, this.m_grounCheckOffset, this.m_groundMask, QueryTriggerInteraction.Ignore);
	}

	public void Move(Vector3 deltaPosition)
	{
		this.MoveSimple(deltaPosition);
	}

	public void MoveSimple(Vector3 deltaPosition)
	{
		bool flag = this.m_characterController != null;
		if (flag)
		{
			bool useNoCollsionMovement = this.UseNoCollsionMovement;
			if (useNoCollsionMovement)
			{
				// Transform.Translate moves in local space here, while CharacterController.Move
				// takes world space.
				this.m_characterController.transform.Translate(deltaPosition);
			}
			else
			{
				bool enabled = this.m_characterController.enabled;
				if (enabled)
				{
					this.m_characterController.Move(deltaPosition);
				}
				else
				{
					this.m_characterController.transform.Translate(deltaPosition);
				}
			}
		}
	}

	public void Rotate(Quaternion deltaRotation)
	{
		bool flag = this.m_characterController != null && this.m_characterController.enabled;
		if (flag)
		{
			this.RootTransform.rotation *= deltaRotation;
		}
	}

	/// <summary>
	/// This has an effect only when m_pushForce is negative, since OnUpdate ignores a velocity at
	/// or above zero.
	/// </summary>
	public void PushDown()
	{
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
