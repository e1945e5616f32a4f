/*
 * Moves a swimming horse. OnUpdate first lets a downward push decay under buoyancy. When no push
 * is running and correction is allowed, it instead eases the root toward DesiredDepth at a capped
 * rate. It then refreshes IsGrounded with a short downward raycast. Movement goes through the
 * CharacterController while it is enabled; otherwise the transform is translated without
 * collision.
 */
using UnityEngine;

public class HorseSwimmingMotor : MonoBehaviour, IHorseMotor {

    [SerializeField] private CharacterController m_characterController;

    [SerializeField] private LayerMask m_groundMask;

    [SerializeField] private float m_grounCheckOffset;

    /// <summary>
    /// PushDown copies this into the downward velocity, and OnUpdate only sinks the horse while
    /// that value is below zero.
    /// </summary>
    [SerializeField] private float m_pushForce;

    [SerializeField] private float m_buoyancyForce;

    [SerializeField] private float m_adjustmentForce;
    
    private float m_downwardVelocity;

    private bool m_allowDepthCorrection;

    public bool IsJumping {
        get { return false; }
    }

    public bool UseNoCollsionMovement { get; set; }

    public float DesiredDepth { get; set; }

    public Transform RootTransform {
        get { return m_characterController.transform; }
    }

    public bool IsStabilised {
        get {
            const float depthAllowance = -0.05f; // depth above desired waterline to count as stabilised, must be negative
            // Example: DesiredDepth 2 and y 1.97 give -0.03, which is stabilised; y 1.9 gives
            // -0.1, which is not; any y above the target counts.
            return RootTransform.position.y - DesiredDepth >= depthAllowance;
        }
    }

    public bool IsGrounded { get; private set; }

    private void Start() {
        m_downwardVelocity = 0.0f;
        m_allowDepthCorrection = true;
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
        if (m_downwardVelocity < 0.0f) {
            // Example: push -3, buoyancy 6 and deltaTime 0.02 give velocity -2.88 and a move of
            // -0.0576. Once the velocity reaches zero or more, this branch stops until the next
            // PushDown and depth correction resumes.
            m_downwardVelocity += m_buoyancyForce * TimeManager.deltaTime;
            var moveAmount = m_downwardVelocity * TimeManager.deltaTime;
            Move(Vector3.up * moveAmount);
        } else if (m_allowDepthCorrection) {
            // adjust horse depth to desired depth
            var moveAmount = m_adjustmentForce * TimeManager.deltaTime;
            // Caps the step at the remaining distance so the root never overshoots; at zero
            // distance Sign returns 1, but the step is already 0.
            moveAmount = Mathf.Min(moveAmount, Mathf.Abs(DesiredDepth - RootTransform.position.y));
            moveAmount *= Mathf.Sign(DesiredDepth - RootTransform.position.y);
            Move(Vector3.up * moveAmount);
        }

        var raycastStart = RootTransform.position;
        var raycastDistance = m_grounCheckOffset;
        // Triggers are ignored; the ray only reaches m_grounCheckOffset below the root.
        IsGrounded = Physics.Raycast(raycastStart, Vector3.down, raycastDistance, m_groundMask, QueryTriggerInteraction.Ignore);
    }

    public void Move(Vector3 deltaPosition) {
        // No gravity is applied here; depth is handled only by OnUpdate.
        MoveSimple(deltaPosition);
    }

    public void MoveSimple(Vector3 deltaPosition) {
        if (m_characterController != null) {
            if (UseNoCollsionMovement) {
                m_characterController.transform.Translate(deltaPosition, Space.World);
            } else if (m_characterController.enabled) {
                m_characterController.Move(deltaPosition);
            } else {
                m_characterController.transform.Translate(deltaPosition, Space.World);
            }
        }
    }

    public void Rotate(Quaternion deltaRotation) {
        // Unlike MoveSimple, rotation is skipped entirely while the controller is disabled.
        if (m_characterController != null && m_characterController.enabled) {
            RootTransform.rotation *= deltaRotation;
        }
    }

    public void PushDown() {
        m_downwardVelocity = m_pushForce;
    }
    
    public void EnableDepthCorrection() {
        m_allowDepthCorrection = true;
    }

    public void DisableDepthCorrection() {
        m_allowDepthCorrection = false;
    }
}
