/*
 * Owns at most one loaded horse, instantiated from a Resources prefab path, and exposes static
 * entry points to summon, cache, save and restore it. Each summon path reloads the prefab only
 * when no horse is loaded or the path differs. It then either tells an active horse to follow the
 * player or spawns it behind the camera, at a given pose or at a saved pose. Handlers on the
 * horse's Despawned and Destroyed events clear the loaded horse and its path. The static members
 * dereference the instance set in Awake, so they need a live HorseManager.
 */
using System.Collections;
using UnityEngine;
using Beldavik.Saving;
using Beldavik.SceneManagement;

public class HorseManager : MonoBehaviour {

    [SerializeField] private float m_spawnDistance;

    /// <summary>
    /// An active horse closer to the player than this only follows; a horse that is farther away or
    /// inactive is respawned behind the player.
    /// </summary>
    [SerializeField] private float m_respawnDistance;

    /// <summary>
    /// Random sampling radius around the spawn centre; it is also added to the centre's distance
    /// behind the camera.
    /// </summary>
    [SerializeField] private float m_spawnRadius;

    private HorseController m_loadedHorse;

    private string m_loadHorseResourcePath;

    private static HorseManager m_instance;

    public static bool AllowHorseSummoning { get; set; }

    public static HorseController LoadedHorse {
        get { return m_instance.m_loadedHorse; }
    }

    public static string LoadedHorseResourcePath {
        get { return m_instance.m_loadHorseResourcePath; }
    }
    
    /// <summary>
    /// Static, so the flag is shared by all instances and survives a manager being destroyed.
    /// </summary>
    static HorseManager() {
        AllowHorseSummoning = true;
    }

    private void Awake() {
        if (m_instance == null) {
            m_instance = this;
            m_loadedHorse = null;
            m_loadHorseResourcePath = null;
        } else {
            Destroy(this);
        }
    }

    private void OnDestroy() {
        if (m_instance == this) {
            m_instance = null;
        }
    }

    private HorseController SummonHorseInternal(string prefabPath) {
        if (m_loadedHorse == null || prefabPath != m_loadHorseResourcePath) {
            // Cancels a pending SpawnBehindPlayer before the old horse is replaced.
            this.StopAllCoroutines();
            LoadHorseInternal(prefabPath);
        }

        if (m_loadedHorse != null) {
            // Example: with respawn distance 30, a horse 12 away just follows; at 40 away it is
            // spawned behind the player.
            if (m_loadedHorse.IsActive && GetDistanceToPlayer(m_loadedHorse) < m_respawnDistance) {
                m_loadedHorse.OnFollowPlayer();
            } else {
                StartCoroutine(SpawnBehindPlayer(m_loadedHorse));
            }
        }

        return m_loadedHorse;
    }

    private HorseController SummonHorseInternal(string prefabPath, Vector3 position, Quaternion rotation, bool followPlayer = true) {
        if (m_loadedHorse == null || prefabPath != m_loadHorseResourcePath) {
            this.StopAllCoroutines();
            LoadHorseInternal(prefabPath);
        }

        if (m_loadedHorse != null) {
            if (m_loadedHorse.IsActive) {
                m_loadedHorse.OnFollowPlayer();
            } else {
                m_loadedHorse.OnSpawn(position, rotation, followPlayer);
            }
        }

        return m_loadedHorse;
    }

    private HorseController SummonHorseInternal(HorseSaveData saveData) {
        if (m_loadedHorse == null || saveData.resourcePath != m_loadHorseResourcePath) {
            this.StopAllCoroutines();
            LoadHorseInternal(saveData.resourcePath);
        }

        if (m_loadedHorse != null) {
            // A restored horse never follows the player; swim state is applied after the pose.
            m_loadedHorse.OnSpawn(saveData.position, saveData.rotation, false);

            if (saveData.swimmingSaveData != null) {
                m_loadedHorse.OnRestoreSwimState(saveData.swimmingSaveData);
            }
        }

        return m_loadedHorse;
    }

    private IEnumerator SpawnBehindPlayer(HorseController horse) {
        var playerController = PlayerController.GetInstance();
        var mainCamera = playerController.Camera.transform;
        var spawnPosition = Vector3.zero;

        var foundSpawnPoint = false;
        var navMeshExists = RAIN.Navigation.NavigationManager.Instance.NavigationGraphs.Count > 0;
        var playerPosition = playerController.transform.position;
        var cameraPosition = mainCamera.position;
        cameraPosition.y = playerPosition.y;
        var cameraForward = playerPosition - cameraPosition;
        // The camera is flattened to the player's height, so the backward direction is horizontal.
        // Example: camera 5 behind the player, spawn distance 10, radius 3: the centre lies 13
        // behind the camera and 18 behind the player, and samples stay within 3 of it horizontally
        // because y is overwritten. With the camera straight above the player, the direction
        // normalises to zero and the centre is the camera position.
        var spawnOffset = cameraPosition - cameraForward.normalized * (m_spawnDistance + m_spawnRadius);

        var tryCount = 0;
        // The first pass needs nav graphs to exist and accepts only ground hits that lie on a
        // navmesh graph.
        while (tryCount < horse.MaxSpawnTryCount && !foundSpawnPoint && navMeshExists) {
            spawnPosition = spawnOffset + UnityEngine.Random.insideUnitSphere * m_spawnRadius;
            // Rays start one unit above the flattened camera height and take the first hit below
            // as the candidate.
            spawnPosition.y = cameraPosition.y + 1.0f;

            RaycastHit hitInfo;
            if (Physics.Raycast(spawnPosition, Vector3.down, out hitInfo)) {
                spawnPosition = hitInfo.point;
                foundSpawnPoint = IsSpawnPointOnNavmesh(horse, spawnPosition);
            }
            ++tryCount;
        }

        if (!foundSpawnPoint) {

            yield return null; // wait for nav graphs to build
            yield return null;

            // The second pass drops the navmesh requirement and only needs the horse's collider
            // box to fit without overlap.
            tryCount = 0;
            while (tryCount < horse.MaxSpawnTryCount && !foundSpawnPoint) {
                spawnPosition = spawnOffset + UnityEngine.Random.insideUnitSphere * m_spawnRadius;
                spawnPosition.y = cameraPosition.y + 1.0f;

                RaycastHit hitInfo;
                if (Physics.Raycast(spawnPosition, Vector3.down, out hitInfo)) {
                    spawnPosition = hitInfo.point;
                    foundSpawnPoint = IsSpawnPointInEmptyArea(horse, spawnPosition);
                }
                ++tryCount;
            }
        }

        if (foundSpawnPoint) {
            horse.OnSpawn(spawnPosition, true);
        } else {
            Debug.LogWarning("Failed to find a valid spawn location for the horse");
        }
    }

    private float GetDistanceToPlayer(HorseController horse) {
        var player = PlayerController.GetInstance();
        var playerPosition = player.transform.position;
        var horsePosition = horse.RootTransform.position;
        return Vector3.Distance(playerPosition, horsePosition);
    }

    private bool IsSpawnPointOnNavmesh(HorseController horse, Vector3 spawnPosition) {
        var navigationManager = RAIN.Navigation.NavigationManager.Instance;
        var graphs = navigationManager.GraphForPoint(
            spawnPosition, horse.AIRig.AI.Motor.MaxHeightOffset,
            RAIN.Navigation.NavigationManager.GraphType.NavMesh,
            ((RAIN.Navigation.BasicNavigator)horse.AIRig.AI.Navigator).GraphTags);
        // Any graph found for the point within the motor's height offset and the navigator's tags
        // counts as on the navmesh.
        return graphs.Count > 0;
    }

    private bool IsSpawnPointInEmptyArea(HorseController horse, Vector3 spawnPosition) {
        var staticCollider = (BoxCollider)horse.StaticCollider;
        var halfExtents = staticCollider.bounds.extents;
        // Moves the collider centre's current offset from the horse root onto the candidate point
        // and keeps the collider's present rotation.
        var spawnCenter = spawnPosition + staticCollider.transform.TransformPoint(staticCollider.center) - horse.RootTransform.position;
        var rotation = staticCollider.transform.rotation;
        // Triggers are ignored; only colliders in SpawnCollisionMask block the point.
        return !Physics.CheckBox(spawnCenter, halfExtents, rotation, horse.SpawnCollisionMask, QueryTriggerInteraction.Ignore);
    }

    private void LoadHorseInternal(string prefabPath) {
        if (m_loadedHorse != null) {
            m_loadedHorse.OnDestroySelf();
        }

        var horsePrefab = Resources.Load<GameObject>(prefabPath);
        // If the prefab fails to load, no horse is created and the recorded path is not changed
        // here.
        if (horsePrefab != null) {
            var instance = Instantiate(horsePrefab);
            instance.transform.position = Vector3.zero;
            instance.transform.rotation = Quaternion.identity;

            // The HorseController may sit on a child of the prefab root.
            m_loadedHorse = instance.GetComponentInChildren<HorseController>();
            m_loadHorseResourcePath = prefabPath;

            m_loadedHorse.OnDespawn(false);
            // Handlers are attached only after the initial OnDespawn call, so loading into the
            // despawned state does not clear the fields. The identity check keeps a replaced
            // horse's events from clearing its successor.
            m_loadedHorse.Despawned += (hc) => {
                if (hc == m_loadedHorse) {
                    m_loadedHorse = null;
                    m_loadHorseResourcePath = null;
                }
            };

            m_loadedHorse.Destroyed += (hc) => {
                if (hc == m_loadedHorse) {
                    m_loadedHorse = null;
                    m_loadHorseResourcePath = null;
                }
            };
        }
    }

    private void SaveInternal(SaveState saveState) {
        // A missing or inactive horse writes nothing, leaving any earlier horseSaveData in place.
        if (m_loadedHorse != null && m_loadedHorse.IsActive) {
            var saveData = new HorseSaveData();
            saveData.resourcePath = m_loadHorseResourcePath;
            saveData.position = m_loadedHorse.RootTransform.position;
            saveData.rotation = m_loadedHorse.RootTransform.rotation;
            saveData.sceneName = SceneManager.ActiveSceneName;
            saveData.swimmingSaveData = m_loadedHorse.GetSwimmingSaveData();
            saveState.horseSaveData = saveData;
        }
    }

    private void LoadInternal(SaveState saveState) {
        if (saveState.horseSaveData != null) {
            if (saveState.horseSaveData.sceneName == SceneManager.ActiveSceneName) {
                SummonHorseInternal(saveState.horseSaveData);
                // Cleared so it is restored only once; data saved in another scene is kept until
                // that scene is active.
                saveState.horseSaveData = null;
            }
        }
    }

    public static HorseController SummonHorse(string prefabPath) {
        if (AllowHorseSummoning) {
            return m_instance.SummonHorseInternal(prefabPath);
        }
        return null;
    }

    public static HorseController SummonHorse(string prefabPath, Vector3 position, Quaternion rotation) {
        if (AllowHorseSummoning) {
            return m_instance.SummonHorseInternal(prefabPath, position, rotation);
        }
        return null;
    }

    public static void CacheEquippedHorse(string prefabPath) {
        // Swaps to the new prefab at the current horse's pose without following. With no horse
        // loaded, it only loads the prefab in the despawned state. Unlike SummonHorse, it ignores
        // AllowHorseSummoning.
        if (LoadedHorse != null) {
            if (LoadedHorseResourcePath != prefabPath) {
                var position = m_instance.m_loadedHorse.RootTransform.position;
                var rotation = m_instance.m_loadedHorse.RootTransform.rotation;
                m_instance.SummonHorseInternal(prefabPath, position, rotation, false);
            }
        } else {
            m_instance.LoadHorseInternal(prefabPath);
        }
    }

    public static void Save(SaveState saveState) {
        m_instance.SaveInternal(saveState);
    }

    public static void Load(SaveState saveState) {
        m_instance.LoadInternal(saveState);
    }
}
