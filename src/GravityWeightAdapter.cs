using UnityEngine;

/// <summary>
/// Modifies the gravity weight that ground motors use based on the value of a named animator float.
/// </summary> 
public class GravityWeightAdapter : MonoBehaviour
{
    private Animator m_animator;
    private PlayerLandMotor m_motor;

    private void Start()
    {
        m_animator = GetComponent<Animator>();
        m_motor = GetComponent<PlayerLandMotor>();
    }

    private void Update()
    {
        if(m_motor != null)
        {
            // The Animator is looked up again each frame until one is found, but the motor is only
            // looked up in Start.
            if(m_animator == null)
            {
                m_animator = GetComponent<Animator>();
            }

            if(m_animator != null)
            {
                // The animator needs a float parameter with exactly this name.
                m_motor.GravityWeight = m_animator.GetFloat("GravityWeight");
            }
        }
    }
}
