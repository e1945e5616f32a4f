using UnityEngine;

/// <summary>
/// A copy of a CombatProjectile in flight. Expiring puts it back in its pool.
/// </summary>
public class PooledProjectile : MonoBehaviour
{
    private bool m_isFlying;
    private Vector3 m_targetPosition;
    private float m_speed;

    /// <summary>
    /// Flies straight toward the position until it arrives.
    /// </summary>
    public void Launch(Vector3 targetPosition, float speed)
    {
        m_targetPosition = targetPosition;
        m_speed = speed;
        m_isFlying = true;
    }

    private void Update()
    {
        if (!m_isFlying)
        {
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, m_targetPosition, m_speed * TimeManager.deltaTime);
        if (Vector3.Distance(transform.position, m_targetPosition) < 0.01f)
        {
            Expire();
        }
    }

    /// <summary>
    /// Stops and hides it so its pool can hand it out again.
    /// </summary>
    public void Expire()
    {
        m_isFlying = false;
        transform.SetParent(null, true);
        gameObject.SetActive(false);
    }
}
