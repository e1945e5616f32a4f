using System;
using Beldavik.Saving;
using RAIN.Core;
using UnityEngine;

/// <summary>
/// A summonable horse: spawned and despawned by the HorseManager, it follows the player on land
/// and swims in deep water, each with its own motor.
/// </summary>
public class HorseController : MonoBehaviour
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

    private HorseState m_state;
    private bool m_isActive;
    private bool m_followPlayer;
    private bool m_canGallop = true;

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

        // Walks towards the player while farther than the follow distance; gravity applies either way.
        var deltaPosition = Vector3.zero;
        if (m_followPlayer)
        {
            var offset = PlayerController.GetInstance().transform.position - m_rootTransform.position;
            offset.y = 0.0f;
            if (offset.magnitude > m_followDistance)
            {
                deltaPosition = offset.normalized * (m_followSpeed * TimeManager.deltaTime);
            }
        }
        CurrentMotor.Move(deltaPosition);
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
    /// Shows the horse at the position, keeping its rotation.
    /// </summary>
    public void OnSpawn(Vector3 position, bool followPlayer)
    {
        OnSpawn(position, m_rootTransform.rotation, followPlayer);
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

    private void SetState(HorseState state)
    {
        CurrentMotor.OnExit();
        m_state = state;
        CurrentMotor.OnEnter();
    }
}
