using System;
using Beldavik.Saving;
using RAIN.Core;
using UnityEngine;

/// <summary>
/// A summonable horse: spawned and despawned by the HorseManager, it follows the player on land
/// and swims in deep water, each with its own motor. Near the player it is the interaction target
/// whose Interact mounts it; a rider then drives it with Ride and Jump.
/// </summary>
public class HorseController : MonoBehaviour, IInteractable
{
    /// <summary>
    /// Root of the horse: moved by the motors, shown on spawn and hidden on despawn.
    /// </summary>
    [SerializeField]
    private Transform m_rootTransform;

    [SerializeField]
    private HorseLandMotor m_landMotor;

    [SerializeField]
    private HorseSwimmingMotor m_swimmingMotor;

    [SerializeField]
    private AIRig m_aiRig;

    /// <summary>
    /// Box that must be clear of SpawnCollisionMask objects where the horse spawns.
    /// </summary>
    [SerializeField]
    private Collider m_staticCollider;

    [SerializeField]
    private LayerMask m_spawnCollisionMask;

    /// <summary>
    /// Spawn points the HorseManager tries per pass.
    /// </summary>
    [SerializeField]
    private int m_maxSpawnTryCount = 10;

    /// <summary>
    /// Depths below the water level where swimming starts and stops, and where gallop stops.
    /// </summary>
    [SerializeField]
    private float m_startSwimDepth;

    [SerializeField]
    private float m_stopSwimDepth;

    [SerializeField]
    private float m_stopGallopDepth;

    /// <summary>
    /// Distance the following horse keeps from the player.
    /// </summary>
    [SerializeField]
    private float m_followDistance = 3.0f;

    [SerializeField]
    private float m_followSpeed = 4.0f;

    /// <summary>
    /// Speed while galloping: when following a player farther than the gallop distance, or ridden.
    /// </summary>
    [SerializeField]
    private float m_gallopSpeed = 8.0f;

    [SerializeField]
    private float m_gallopDistance = 10.0f;

    /// <summary>
    /// Distance within which the horse is the player's interaction target (Interact mounts it).
    /// </summary>
    [SerializeField]
    private float m_interactDistance = 2.5f;

    private HorseState m_state;
    private bool m_isActive;
    private bool m_followPlayer;
    private bool m_canGallop = true;
    private Vector3 m_rideDirection;
    private bool m_isJumpRequested;

    public event Action<HorseController> Despawned;

    public event Action<HorseController> Destroyed;

    /// <summary>
    /// True from spawn to despawn.
    /// </summary>
    public bool IsActive { get { return m_isActive; } }

    public HorseState State { get { return m_state; } }

    public int MaxSpawnTryCount { get { return m_maxSpawnTryCount; } }

    public Transform RootTransform { get { return m_rootTransform; } }

    public AIRig AIRig { get { return m_aiRig; } }

    public Collider StaticCollider { get { return m_staticCollider; } }

    public LayerMask SpawnCollisionMask { get { return m_spawnCollisionMask; } }

    public float StartSwimDepth { get { return m_startSwimDepth; } }

    public float StopSwimDepth { get { return m_stopSwimDepth; } }

    public float StopGallopDepth { get { return m_stopGallopDepth; } }

    public bool CanGallop { get { return m_canGallop; } }

    private IHorseMotor CurrentMotor
    {
        get { return (m_state == HorseState.Swimming) ? (IHorseMotor)m_swimmingMotor : m_landMotor; }
    }

    private void Update()
    {
        CurrentMotor.OnUpdate();

        // A jump starts between the motor's update and its move, on the ground only.
        if (m_isJumpRequested && m_state == HorseState.Exploration && m_landMotor.IsGrounded)
        {
            m_landMotor.Jump();
        }
        m_isJumpRequested = false;

        // A rider's direction moves it; else it walks towards the player while farther than the
        // follow distance, galloping when allowed and far. Gravity applies either way.
        var player = PlayerController.GetInstance();
        var deltaPosition = Vector3.zero;
        if (m_rideDirection.magnitude > 0.0f)
        {
            deltaPosition = m_rideDirection * ((m_canGallop ? m_gallopSpeed : m_followSpeed) * TimeManager.deltaTime);
            m_rideDirection = Vector3.zero;
        }
        else if (m_followPlayer)
        {
            var offset = player.transform.position - m_rootTransform.position;
            offset.y = 0.0f;
            if (offset.magnitude > m_followDistance)
            {
                var speed = (m_canGallop && offset.magnitude > m_gallopDistance) ? m_gallopSpeed : m_followSpeed;
                deltaPosition = offset.normalized * (speed * TimeManager.deltaTime);
            }
        }
        if (deltaPosition.x != 0.0f || deltaPosition.z != 0.0f)
        {
            FaceTowards(deltaPosition);
        }
        CurrentMotor.Move(deltaPosition);

        // Near the player the horse offers itself as the interaction target, and withdraws when left.
        var isNear = Vector3.Distance(player.transform.position, m_rootTransform.position) <= m_interactDistance;
        if (isNear && player.InteractionTarget == null)
        {
            player.InteractionTarget = this;
        }
        else if (!isNear)
        {
            ClearInteractionTarget();
        }
    }

    /// <summary>
    /// Mounts the player on this horse.
    /// </summary>
    public void Interact()
    {
        PlayerController.GetInstance().MountHorse(this);
    }

    /// <summary>
    /// Jumps at the horse's next update, if it is then on land and on the ground.
    /// </summary>
    public void Jump()
    {
        m_isJumpRequested = true;
    }

    /// <summary>
    /// Moves the ridden horse this frame in the direction (world space, length up to 1).
    /// </summary>
    public void Ride(Vector3 direction)
    {
        m_rideDirection = direction.magnitude > 1.0f ? direction.normalized : direction;
    }

    public void OnFollowPlayer()
    {
        m_followPlayer = true;
    }

    /// <summary>
    /// Shows the horse at the given pose, on land.
    /// </summary>
    public void OnSpawn(Vector3 position, Quaternion rotation, bool followPlayer)
    {
        m_rootTransform.position = position;
        m_rootTransform.rotation = rotation;
        m_isActive = true;
        m_followPlayer = followPlayer;
        m_state = HorseState.Exploration;
        m_landMotor.OnEnter();
        m_rootTransform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the horse at the position, facing the player.
    /// </summary>
    public void OnSpawn(Vector3 position, bool followPlayer)
    {
        OnSpawn(position, m_rootTransform.rotation, followPlayer);
        FaceTowards(PlayerController.GetInstance().transform.position - position);
    }

    /// <summary>
    /// Hides the horse and raises Despawned.
    /// </summary>
    /// <param name="playEffect">Whether a leaving effect would play; this horse has none.</param>
    public void OnDespawn(bool playEffect)
    {
        m_isActive = false;
        m_followPlayer = false;
        m_rootTransform.gameObject.SetActive(false);
        ClearInteractionTarget();
        if (Despawned != null)
        {
            Despawned(this);
        }
    }

    /// <summary>
    /// Raises Destroyed and destroys the horse.
    /// </summary>
    public void OnDestroySelf()
    {
        ClearInteractionTarget();
        if (Destroyed != null)
        {
            Destroyed(this);
        }
        Destroy(m_rootTransform.gameObject);
    }

    public void SetGallopEnabled(bool enabled)
    {
        m_canGallop = enabled;
    }

    /// <summary>
    /// Starts swimming, held StartSwimDepth below the water level.
    /// </summary>
    public void OnDeepWaterEnter(WaterVolume volume)
    {
        SetState(HorseState.Swimming);
        m_swimmingMotor.DesiredDepth = volume.WaterLevel - m_startSwimDepth;
    }

    public void OnDeepWaterExit(WaterVolume volume)
    {
        SetState(HorseState.Exploration);
    }

    /// <summary>
    /// The swimming state to save, or null when the horse is not swimming.
    /// </summary>
    public HorseSwimmingSaveData GetSwimmingSaveData()
    {
        if (m_state != HorseState.Swimming)
        {
            return null;
        }
        var saveData = new HorseSwimmingSaveData();
        saveData.desiredDepth = m_swimmingMotor.DesiredDepth;
        return saveData;
    }

    public void OnRestoreSwimState(HorseSwimmingSaveData saveData)
    {
        SetState(HorseState.Swimming);
        m_swimmingMotor.DesiredDepth = saveData.desiredDepth;
    }

    /// <summary>
    /// Turns the horse about the vertical axis to look along the direction.
    /// </summary>
    private void FaceTowards(Vector3 direction)
    {
        var yaw = (float)(Math.Atan2(direction.x, direction.z) * 180.0 / Math.PI);
        m_rootTransform.rotation = Quaternion.Euler(0.0f, yaw, 0.0f);
    }

    private void ClearInteractionTarget()
    {
        var player = PlayerController.GetInstance();
        if (player != null && player.InteractionTarget == (IInteractable)this)
        {
            player.InteractionTarget = null;
        }
    }

    private void SetState(HorseState state)
    {
        CurrentMotor.OnExit();
        m_state = state;
        CurrentMotor.OnEnter();
    }
}
