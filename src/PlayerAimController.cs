/*
 * Points an AimIK solver at a target each frame and sets its weight, so the player model aims at
 * the locked enemy or at whatever the camera ray hits. Start finds the camera and its controller,
 * subscribes to the combat controller's target changes, and creates a child transform to act as
 * the solver's target. Update moves that transform to the enemy's aim marker or the ray's hit
 * point, either at once or at a capped speed. It then writes IKWeight, scaled by a curve over
 * distance to the current target, to the solver. OnClassWeaponChanged separately sets a class's
 * solver bone and axis from its weapon or from the class defaults.
 */
using RootMotion.FinalIK;
using UnityEngine;

public class PlayerAimController : MonoBehaviour, IPlayerAimController
{
    /// <summary>
    /// Only colliders on these layers stop the aim ray; with no hit, the camera controller's own
    /// aim target is used.
    /// </summary>
    [SerializeField] private LayerMask m_aimCollisionMask;
    /// <summary>
    /// Maps distance to the current combat target onto a weight multiplier; it is sampled only
    /// while a target exists.
    /// </summary>
    [SerializeField] private AnimationCurve m_aimStrengthByDistance;
    /// <summary>
    /// Used as a speed in units per second for MoveTowards, so a larger value catches up faster.
    /// </summary>
    [SerializeField] private float m_aimSmoothness;
    [SerializeField] private bool m_smoothAiming;
    /// <summary>
    /// Name of the child looked up on a targeted enemy; without one, the enemy's root transform is
    /// aimed at.
    /// </summary>
    [SerializeField] private string m_aimMarkerName = "hit_marker";

    private Transform m_reticleAimTarget;
    private Transform m_enemyAimTarget;

    private PlayerCombatController m_combatController;
    private SimpleRpgCamera m_cameraController;
    private Camera m_camera;
    private AimIK m_aimIK;

    public Transform AimTarget { get { return m_reticleAimTarget; } }
    /// <summary>
    /// Base weight, set to 1 in Start; Update multiplies it by the distance strength before giving
    /// it to the solver.
    /// </summary>
    public float IKWeight { get; set; }

    private void Start()
    {
        PlayerController player = PlayerController.GetInstance();

        m_camera = player.Camera.GetComponent<Camera>();
        m_cameraController = m_camera.GetComponent<SimpleRpgCamera>();

        m_combatController = GetComponent<PlayerCombatController>();
        m_combatController.TargetChanged += OnPlayerTargetChanged;

        // Parented without keeping world position, so it starts at this object's origin until
        // OnPlayerClassChanged or Update moves it.
        GameObject aimTarget = new GameObject("_aim_target");
        aimTarget.transform.SetParent(transform, false);
        m_reticleAimTarget = aimTarget.transform;

        IKWeight = 1f;

        // Must come after the target object exists, because it assigns that transform to the
        // solver.
        OnPlayerClassChanged();
    }

    private void OnDestroy()
    {
        if (m_combatController != null)
        {
            m_combatController.TargetChanged -= OnPlayerTargetChanged;
        }
    }

    private void Update()
    {
        if (m_aimIK != null)
        {
            Vector3 desiredPosition = m_reticleAimTarget.position;
            float strength = 1f;
            
            // Did the player select an enemy to target?
            if (m_enemyAimTarget != null)
            {
                desiredPosition = m_enemyAimTarget.position;
            }
            else
            {
                // Keep aiming at the center of the screen
                Vector3 screenCenterPoint = new Vector3(m_cameraController.presets[m_cameraController.CurrentPreset].rayOffset.x, m_cameraController.presets[m_cameraController.CurrentPreset].rayOffset.y, 0f);
                Ray centerRay = m_camera.ViewportPointToRay(screenCenterPoint);
                RaycastHit hit;
                if (Physics.Raycast(centerRay, out hit, 1000f, m_aimCollisionMask))
                {
                    desiredPosition = hit.point;
                }
                else
                {
                    desiredPosition = m_cameraController.aimTarget.position;
                }
            }
            
            if (m_smoothAiming)
            {
                // For example, smoothness 10 and a 0.02 s frame move the target at most 0.2 units
                // this frame.
                m_reticleAimTarget.position = Vector3.MoveTowards(m_reticleAimTarget.position, desiredPosition, m_aimSmoothness * TimeManager.deltaTime);
            }
            else
            {
                m_reticleAimTarget.position = desiredPosition;
            }

            // Strength of IK based on distance of target
            if (m_combatController.CurrentTarget != null)
            {
                float distance = Vector3.Distance(transform.position, m_combatController.CurrentTarget.transform.position);
                strength *= m_aimStrengthByDistance.Evaluate(distance);
            }
            
            // Assign IK Weight
            m_aimIK.solver.IKPositionWeight = IKWeight * strength;
        }
    }

    private void OnPlayerTargetChanged()
    {
        if (m_combatController.CurrentTarget != null)
        {
            m_enemyAimTarget = m_combatController.CurrentTarget.transform.Find(m_aimMarkerName);
            if (m_enemyAimTarget == null)
            {
                m_enemyAimTarget = m_combatController.CurrentTarget.transform;
            }
        }
        else
        {
            m_enemyAimTarget = null;
        }
    }

    private void OnPlayerClassChanged()
    {
        PlayerController player = PlayerController.GetInstance();
        // A class model without AimIK leaves m_aimIK null, and Update then stops changing the IK.
        m_aimIK = player.CurrentClass.model.GetComponent<AimIK>();

        if (m_aimIK != null)
        {
            if (m_cameraController != null)
            {
                // Snaps the target to the camera's aim point so the new solver starts from the
                // current aim rather than an old position.
                m_reticleAimTarget.position = m_cameraController.aimTarget.position;
            }
            
            m_aimIK.solver.target = m_reticleAimTarget;
        }
    }

    public void OnClassWeaponChanged(PlayerClass playerClass)
    {
        if (playerClass.weapon != null)
        {
            AimIK aim = playerClass.model.GetComponent<AimIK>();
            if (aim != null)
            {
                // If the lookup returns null, the solver falls back to the class's default
                // transform and axis.
                aim.solver.transform = playerClass.FindAimTransform(playerClass.weapon.aimTransform);
                if (aim.solver.transform != null)
                {
                    aim.solver.axis = playerClass.weapon.aimAxis;
                }
                else
                {
                    aim.solver.transform = playerClass.defaultAimTransform;
                    aim.solver.axis = playerClass.defaultAimAxis;
                }
            }
        }
        else
        {
            AimIK aim = playerClass.model.GetComponent<AimIK>();
            if (aim != null)
            {
                aim.solver.transform = playerClass.defaultAimTransform;
                aim.solver.axis = playerClass.defaultAimAxis;
            }
        }
    }
}
