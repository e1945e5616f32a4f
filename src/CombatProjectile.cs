using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A projectile prefab (arrow, bullet, spell). Spawns pooled copies of its object and launches
/// them.
/// </summary>
public class CombatProjectile : MonoBehaviour
{
    [SerializeField]
    private float m_speed = 20f;

    private readonly List<PooledProjectile> m_pool = new List<PooledProjectile>();

    /// <summary>
    /// An idle copy from the pool, or a new one, active and not yet launched.
    /// </summary>
    public PooledProjectile Spawn()
    {
        PooledProjectile projectile = m_pool.Find((PooledProjectile p) => p != null && !p.gameObject.activeSelf);
        if (projectile == null)
        {
            GameObject instance = Instantiate(gameObject);
            instance.name = name;
            projectile = instance.GetComponent<PooledProjectile>();
            if (projectile == null)
            {
                projectile = instance.AddComponent<PooledProjectile>();
            }
            m_pool.Add(projectile);
        }

        projectile.gameObject.SetActive(true);
        return projectile;
    }

    /// <summary>
    /// Launches a spawned copy straight toward the position. The copy only flies; what it hits is
    /// not worked out here, so owner, target and homing target go unused.
    /// </summary>
    public void Fire(PooledProjectile projectile, Character owner, Character target, Transform homingTarget, Vector3 targetPosition)
    {
        projectile.transform.SetParent(null, true);
        projectile.Launch(targetPosition, m_speed);
    }

    /// <summary>
    /// Spawns a copy at the position and launches it.
    /// </summary>
    public PooledProjectile SpawnAndFire(Character owner, Vector3 position, Character target, Vector3 targetPosition)
    {
        PooledProjectile projectile = Spawn();
        projectile.transform.position = position;
        Fire(projectile, owner, target, null, targetPosition);
        return projectile;
    }
}
