using UnityEngine;

/// <summary>
/// A copy of a CombatProjectile in flight. Expiring puts it back in its pool.
/// </summary>
public class PooledProjectile : MonoBehaviour
{
    private bool m_isFlying;
    private Transform m_homingTarget;
    private Vector3 m_targetPosition;
    private float m_speed;
    private float m_timeLeft;

    /// <summary>
    /// Flies toward the homing target if one is given, else toward the position, until it arrives
    /// or its lifetime ends.
    /// </summary>
    public void Launch(Transform homingTarget, Vector3 targetPosition, float speed, float lifetime)
    {
        m_homingTarget = homingTarget;
        m_targetPosition = targetPosition;
        m_speed = speed;
        m_timeLeft = lifetime;
        m_isFlying = true;
    }

    private void Update()
    {
        if (!m_isFlying)
        {
            return;
        }

        if (m_homingTarget != null)
        {
            m_targetPosition = m_homingTarget.position;
        }

        transform.position = Vector3.MoveTowards(transform.position, m_targetPosition, m_speed * TimeManager.deltaTime);
        m_timeLeft -= TimeManager.deltaTime;
        if (Vector3.Distance(transform.position, m_targetPosition) < 0.01f || m_timeLeft <= 0f)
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
