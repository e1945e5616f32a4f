using UnityEngine;

/// <summary>
/// Simple motor for moving around a humanoid-shaped character.
/// </summary>
public class HumanoidMotor : MonoBehaviour
{
    [SerializeField]
    private float m_jumpHeight;
    [SerializeField]
    private float m_gravity;
    [SerializeField]
    private float m_terminalVelocity;
    [SerializeField, RangeAttribute(0.0f, 1.0f)]
    private float m_gravityWeight = 1.0f;

    private CharacterController m_characterController;
    private Vector3 m_lastDeltaPosition;
    private float m_verticalVelocity;
    private bool m_isJumping;
    private bool m_allowGravity;

    /// <summary>
    /// Gets if the character motor is jumping.
    /// </summary>
    public bool IsJumping => m_isJumping;

    /// <summary>
    /// Gets if the character motor is grounded.
    /// </summary>
    public bool IsGrounded
    {
        get
        {
            // With gravity disabled the motor always counts as grounded.
            if(!m_allowGravity)
            {
                return true;
            }

            if(m_characterController != null)
            {
                return m_characterController.isGrounded;
            }

            return true;
        }
    }

    /// <summary>
    /// The character motor's character controller.
    /// </summary>
    public CharacterController CharacterController
    {
        get => m_characterController;
        set => m_characterController = value;
    }

    /// <summary>
    /// The gravity weight. Ranges from 0 (gravity disabled) to 1 (gravity enabled.)
    /// </summary>
    public float GravityWeight
    {
        get => m_gravityWeight;
        set => m_gravityWeight = value;
    }

    private void Awake()
    {
        m_lastDeltaPosition = Vector3.zero;
        // A small downward speed keeps the controller pressing into the ground, so isGrounded
        // stays true between moves.
        m_verticalVelocity = -1.0f;
        m_isJumping = false;
        m_allowGravity = true;
    }

    private void Start()
    {
        if(m_characterController == null)
        {
            m_characterController = GetComponent<CharacterController>();
        }

        ForcedGroundingCheck();
    }
    
    /// <summary>
    /// Performs a temporary, forced grounding check by moving a character down slightly.
    /// </summary>
    public void ForcedGroundingCheck()
    {
        if(m_characterController != null && m_characterController.enabled)
        {
            // This moves down by deltaTime units, one unit per second for one frame, to refresh
            // isGrounded.
            m_characterController.Move(-Vector3.up * TimeManager.deltaTime);
        }
    }

    /// <summary>
    /// Updates the motor.
    /// </summary>
    public void OnUpdate()
    {
        if(m_characterController == null || !m_characterController.enabled)
        {
            return;
        }

        // Order matters: gravity, then the terminal-speed clamp, then the grounded reset, which
        // overrides both.
        m_verticalVelocity -= m_gravity * TimeManager.deltaTime;

        if(m_verticalVelocity < -m_terminalVelocity)
        {
            m_verticalVelocity = -m_terminalVelocity;
        }

        if(this.IsGrounded)
        {
            m_verticalVelocity = -1.0f;
        }

        // The jump state ends once vertical speed is zero or below, at the top of the arc.
        if(m_isJumping)
        {
            if(m_verticalVelocity <= 0.0f)
            {
                m_isJumping = false;
            }
        }
    }

    /// <summary>
    /// Moves the character.
    /// </summary>
    public void Move(Vector3 deltaPosition)
    {
        if(m_characterController == null || !m_characterController.enabled)
        {
            return;
        }

        float gravityWeight = m_allowGravity ? m_gravityWeight : 0.0f;

        // Input is taken only when grounded and not jumping, or with no gravity weight. In the air
        // the last horizontal delta is reused, so momentum carries over.
        if((this.IsGrounded && !m_isJumping) || gravityWeight <= 0.0f)
        {
            m_lastDeltaPosition = deltaPosition;
        }

        Vector3 newDeltaPosition = m_lastDeltaPosition;
        // A weight of 0 keeps the input's y and 1 uses gravity. With weight 0.5, input y 0, speed
        // -1 and deltaTime 0.02, y is -0.01.
        newDeltaPosition.y = Mathf.Lerp(m_lastDeltaPosition.y, m_verticalVelocity * TimeManager.deltaTime, gravityWeight);

        // This uses stepOffset or the horizontal distance, whichever is larger. With stepOffset
        // 0.3 and a horizontal move of 0.1, the push is 0.3, which keeps the character on slopes
        // and steps going down.
        float gravityOffset = Mathf.Max(m_characterController.stepOffset, new Vector3(newDeltaPosition.x, 0.0f, newDeltaPosition.z).magnitude);

        if(this.IsGrounded && !m_isJumping && gravityWeight > 0.0f)
        {
            newDeltaPosition -= gravityOffset * Vector3.up;
        }

        m_characterController.Move(newDeltaPosition);
    }

    /// <summary>
    /// Rotates the character.
    /// </summary>
    public void Rotate(Quaternion deltaRotation)
    {
        if(m_characterController != null && m_characterController.enabled)
        {
            m_characterController.transform.rotation *= deltaRotation;
        }
    }

    /// <summary>
    /// Puts the character into a jumping state.
    /// </summary>
    public void Jump()
    {
        if(m_characterController == null || !m_characterController.enabled)
        {
            return;
        }

        m_isJumping = true;
        m_verticalVelocity = GetJumpSpeed(m_jumpHeight);
    }

    /// <summary>
    /// Sets if gravity should influence movement.
    /// </summary>
    public void SetGravityEnabled(bool enabled)
    {
        m_allowGravity = enabled;
    }

    private float GetJumpSpeed(float jumpHeight)
    {
        // This is v = sqrt(2gh). With gravity 20 and height 1.6 the speed is 8. m_gravity must be
        // positive, or the result is NaN.
        return Mathf.Sqrt(2.0f * m_gravity * jumpHeight);
    }
}
