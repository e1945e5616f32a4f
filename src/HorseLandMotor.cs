/*
 * Moves a horse on land through a CharacterController. OnUpdate integrates a vertical velocity
 * under gravity, clamps it to a terminal speed and holds it at -1 while grounded. Move then blends
 * that velocity into the caller's per-frame displacement by GravityWeight and presses the
 * controller down onto slopes and steps. Jump sets an upward speed for the configured height and
 * keeps the motor jumping until that speed stops rising.
 */
using UnityEngine;

public class HorseLandMotor : MonoBehaviour, IHorseMotor {

    [SerializeField] private CharacterController m_characterController;

    [SerializeField] private float m_jumpHeight;

    [SerializeField] private float m_gravity;

    [SerializeField] private float m_terminalVelocity;

    [Range(0.0f, 1.0f)]
    [SerializeField] private float m_gravityWeight = 1.0f;

    private Vector3 m_lastDeltaPosition;

    private float m_verticalVelocity;

    private bool m_isJumping;

    public bool IsJumping {
        get { return m_isJumping; }
    }

    public bool IsGrounded {
        get { return m_characterController.isGrounded; }
    }

    public float GravityWeight {
        get { return m_gravityWeight; }
        set { m_gravityWeight = value; }
    }

    private void Awake() {
        m_lastDeltaPosition = Vector3.zero;
        // -1 matches the grounded value OnUpdate uses, so the first Move already presses toward
        // the ground.
        m_verticalVelocity = -1.0f;
        m_isJumping = false;
    }

    private void Start() {
        ForcedGroundingCheck();
    }

    public void ForcedGroundingCheck() {
        if (m_characterController != null) {
            // Moves down for one frame at one unit per second, so the controller has touched the
            // ground and isGrounded holds a value before the first Move.
            m_characterController.Move(-Vector3.up * TimeManager.deltaTime);
        }
    }

    public void OnEnter() {
        if (m_characterController != null) {
            m_characterController.enabled = true;
        }
    }

    public void OnExit() {
        if (m_characterController != null) {
            m_characterController.enabled = false;
        }
    }

    public void OnUpdate() {
        if (m_characterController == null) {
            return;
        }

        m_verticalVelocity -= m_gravity * TimeManager.deltaTime;
        // Example: gravity 20 and deltaTime 0.02 remove 0.4 per frame until the speed reaches
        // -m_terminalVelocity.
        if (m_verticalVelocity < -m_terminalVelocity) {
            m_verticalVelocity = -m_terminalVelocity;
        }

        if (IsGrounded) {
            m_verticalVelocity = -1.0f;
        }

        if (m_isJumping && m_verticalVelocity <= 0.0f) {
            m_isJumping = false;
        }
    }

    public void Move(Vector3 deltaPosition) {
        if (m_characterController == null) {
            return;
        }

        // While airborne and not jumping, the last stored delta is reused, so the horse keeps its
        // takeoff momentum.
        if (IsGrounded || m_isJumping) {
            m_lastDeltaPosition = deltaPosition;
        }

        Vector3 newVelocity = m_lastDeltaPosition;
        // Example: stored y 0.1, vertical speed -1, deltaTime 0.02 and weight 0.5 give Lerp(0.1,
        // -0.02, 0.5) = 0.04.
        newVelocity.y = Mathf.Lerp(m_lastDeltaPosition.y, m_verticalVelocity * TimeManager.deltaTime, m_gravityWeight);

        Vector3 horizontalMovement = new Vector3(newVelocity.x, 0.0f, newVelocity.z);
        // With stepOffset 0.3 and a 0.1 horizontal step, the extra push is 0.3 down, which keeps
        // the controller on the ground across small drops.
        float stepHeight = Mathf.Max(m_characterController.stepOffset, horizontalMovement.magnitude);

        if (IsGrounded && !m_isJumping && m_gravityWeight > 0.0f) {
            newVelocity -= stepHeight * Vector3.up;
        }

        m_characterController.Move(newVelocity);
    }

    public void MoveSimple(Vector3 deltaPosition) {

        if (m_characterController != null) {
            m_characterController.Move(deltaPosition);
        }
    }

    public void Rotate(Quaternion deltaRotation) {
        if (m_characterController != null) {
            m_characterController.transform.rotation *= deltaRotation;
        }
    }

    public void Jump() {
        if (m_characterController != null) {
            m_isJumping = true;
            m_verticalVelocity = GetJumpSpeed(m_jumpHeight);
        }
    }

    public void SetActive(bool active) {
        if (m_characterController != null) {
            m_characterController.enabled = active;
        }
    }

    private float GetJumpSpeed(float jumpHeight) {
        // v = sqrt(2gh) rises exactly to jumpHeight under m_gravity; gravity 20 and height 2 give
        // about 8.94.
        return Mathf.Sqrt(2.0f * m_gravity * jumpHeight);
    }
}
