using UnityEngine;

/// <summary>
/// Motor that acts as a character controller and manages motion.
/// </summary>
public class PlayerLandMotor : MonoBehaviour, IPlayerMotor
{
    [SerializeField] private float m_colliderRadius;
    [SerializeField] private float m_colliderHeight;
    [SerializeField] private float m_jumpHeight;
    [SerializeField] private float m_gravity;
    [SerializeField] private float m_terminalVelocity;

    [SerializeField, Range(0f, 1f)] 
    private float m_gravityWeight = 1f;

    private CharacterController m_characterController;
    
    private Vector3 m_lastDeltaPosition;
    private float m_verticalVelocity;
    private bool m_isJumping;
    private bool m_allowGravity;

    public bool IsJumping { get { return m_isJumping;} }
    /// <summary>
    /// Reports grounded whenever gravity is disabled or there is no CharacterController.
    /// </summary>
    public bool IsGrounded
    {
        get
        {
            if (!m_allowGravity)
            {
                return true;
            }

            return m_characterController != null ? m_characterController.isGrounded : true;
        }
    }

    public CharacterController CharacterController { get { return m_characterController; } set { m_characterController = value; } }

    public float GravityWeight { get { return m_gravityWeight; } set { m_gravityWeight = value; } }

    private void Awake()
    {
        m_lastDeltaPosition = Vector3.zero;
        // A small downward speed keeps Move pressing into the floor, which
        // CharacterController.isGrounded needs in order to register contact.
        m_verticalVelocity = -1f;
        m_isJumping = false;
        m_allowGravity = true;
    }

    private void Start()
    {
        if (m_characterController == null)
        {
            m_characterController = GetComponent<CharacterController>();
        }
        ForcedGroundingCheck();
    }

    public void ForcedGroundingCheck()
    {
        // Check the player's state when starting. This ensures that they at least sit on the ground when initialising.
        if (m_characterController != null)
        {
            // Pushes down by deltaTime units so isGrounded is set before the first update.
            m_characterController.Move(-Vector3.up * TimeManager.deltaTime);
        }
    }

    #region IPlayerMotor functions
    public void OnEnter()
    {
        if (m_characterController != null)
        {
            m_characterController.enabled = true;

            // Collider size is reapplied every time this motor becomes active.
            m_characterController.radius = m_colliderRadius;
            m_characterController.height = m_colliderHeight;
        }
    }

    public void OnExit()
    {
        if (m_characterController != null)
        {
            m_characterController.enabled = false;
        }
    }

    public void OnUpdate()
    {
        if (m_characterController == null)
        {
            return;
        }

        // Apply gravity
        m_verticalVelocity -= m_gravity * TimeManager.deltaTime;
        // Clamps the fall speed. For example, gravity 20 with terminal velocity 50 reaches the cap
        // after 2.5 s of falling.
        if (m_verticalVelocity < -m_terminalVelocity)
        {
            m_verticalVelocity = -m_terminalVelocity;
        }

        if (IsGrounded)
        {
            // Applied after gravity, so fall speed never builds up while standing.
            m_verticalVelocity = -1f;
        }

        // Check if we've reached the peak of the jump
        if (m_isJumping && m_verticalVelocity <= 0f)
        {
            // The jump flag clears at the apex, when upward speed reaches zero.
            m_isJumping = false;
        }
    }

    public void Move(Vector3 deltaPosition)
    {
        if (m_characterController == null)
        {
            return;
        }

        float gravityWeight = m_allowGravity ? m_gravityWeight : 0f;
        // Input is only taken on the ground (not jumping) or when gravity weight is zero. In the
        // air the last grounded delta is reused as momentum.
        if ((IsGrounded && !m_isJumping) || gravityWeight <= 0f)
        {
            m_lastDeltaPosition = deltaPosition;
        }

        Vector3 targetDeltaPosition = m_lastDeltaPosition;
        // The vertical step blends from the input's y at weight 0 to the gravity step at weight 1.
        // For example, weight 0.5, input y 0, velocity -10 and dt 0.02 give -0.1.
        targetDeltaPosition.y = Mathf.Lerp(m_lastDeltaPosition.y, m_verticalVelocity * TimeManager.deltaTime, gravityWeight);
        
        // The snap distance is at least the step offset and at least this frame's horizontal
        // travel. For example, step 0.3 with 0.5 of travel snaps down 0.5, enough to follow a 45°
        // slope.
        float stepOffset = Mathf.Max(m_characterController.stepOffset, new Vector3(targetDeltaPosition.x, 0f, targetDeltaPosition.z).magnitude);

        // Hijack the gound force to stick to the ground. Note: this does not apply when jumping.
        //
        // Only do this when:
        // We are grounded && not jumping
        // && gravityWeight is >0! The player is grapling for instance, so we don't want to lock them to the ground in these instances (mount anchors as an example)
        if (IsGrounded && !m_isJumping && gravityWeight > 0f)
        {
            targetDeltaPosition -= stepOffset * Vector3.up;
        }

        m_characterController.Move(targetDeltaPosition);
    }

    public void MoveSimple(Vector3 deltaPosition)
    {
        if (m_characterController != null)
        {
            m_characterController.Move(deltaPosition);
        }
    }

    public void Rotate(Quaternion deltaRotation)
    {
        if (m_characterController != null)
        {
            m_characterController.transform.rotation *= deltaRotation;
        }
    }

    public void Jump()
    {
        if (m_characterController != null)
        {
            m_isJumping = true;
            // Sets the launch speed that reaches m_jumpHeight under m_gravity.
            m_verticalVelocity = GetJumpSpeed(m_jumpHeight);
        }
    }

    public void SetGravityEnabled(bool enabled)
    {
        m_allowGravity = enabled;
    }
    #endregion

    /// <summary>
    /// For example, gravity 20 and height 2 give sqrt(80), about 8.94 units per second.
    /// </summary>
    private float GetJumpSpeed(float jumpHeight)
    {
        // Equation of motion: vf = sqrt(2*a*d + v0^2)
        //      vf: final velocity. vf = 0 (at peak)
        //      a:  acceleration, -gravity
        //      d:  displacement (height)
        //      v0: initial velocity

        return Mathf.Sqrt(2 * m_gravity * jumpHeight);
    }
}
