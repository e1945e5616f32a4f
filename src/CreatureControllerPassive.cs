/*
 * Relays combat and status events for a passive creature to the passive combat and animation
 * modules on its RAIN AI, and skips any module the AI lacks. Hits, stuns and knock-downs reach
 * both modules, while opponent validation, panic and death reach only the combat module. Slow-down
 * scales the animator and the named working-memory speeds and keeps the originals in
 * m_originalSpeedValues for OnSlowDownEnd, so that call needs an earlier OnSlowDownBegin.
 */
using UnityEngine;
using RAIN.AI;
using RAIN.Motion;
using Pathfinding;
using RAIN.Core;

public class CreatureControllerPassive : MonoBehaviour, IStatusEffectHandler
{
    [SerializeField]
    private bool m_canBeStunned = false;

    [SerializeField]
    private string[] m_speedParameters;

    private Animator m_animator;
    private AIRig m_aiRig;
    private float[] m_originalSpeedValues;

    /// <summary>
    /// Each read fetches the module anew from the AI and it may be null, which is why every handler
    /// checks it before calling.
    /// </summary>
    public CreaturePassiveCombatModule CombatModule { get { return m_aiRig.AI.GetCustomElement<CreaturePassiveCombatModule>(); } }
    public CreaturePassiveAnimationModule AnimationModule { get { return m_aiRig.AI.GetCustomElement<CreaturePassiveAnimationModule>(); } }

    private void Awake()
    {
        m_aiRig = this.GetComponentInChildren<AIRig>();
        m_animator = this.GetComponentInChildren<Animator>();
    }

    #region attacking, damage, physics

    public void OnHitByAttack(AttackHitInfo hitInfo)
    {
        if (CombatModule != null)
            CombatModule.OnHit(hitInfo.attacker);

        if (AnimationModule != null)
            AnimationModule.OnHit(hitInfo);
    }

    private void OnValidateOpponents()
    {
        if (CombatModule != null)
            CombatModule.OnValidateOpponents();
    }

    private void OnStartPanicking()
    {
        if (CombatModule != null)
            CombatModule.OnStartPanicking();
    }

    private void OnStopPanicking()
    {
        if (CombatModule != null)
            CombatModule.OnStopPanicking();
    }

    private void OnDead()
    {
        if (CombatModule != null)
            CombatModule.OnDead();
    }
    #endregion

    #region status effects

    /// <summary>
    /// Reports true only for a stunnable creature with both modules present; otherwise nothing is
    /// forwarded.
    /// </summary>
    public bool OnStunBegin(Character attacker)
    {
        if (m_canBeStunned && AnimationModule != null && CombatModule != null)
        {
            AnimationModule.OnStunBegin();
            CombatModule.OnStunBegin(attacker);
            return true;
        }
        else
            return false;
    }

    public void OnStunEnd()
    {
        if (m_canBeStunned && AnimationModule != null && CombatModule != null)
        {
            AnimationModule.OnStunEnd();
            CombatModule.OnStunEnd();
        }
    }

    public bool OnSlowDownBegin(Character attacker, int percentage)
    {
        // Percentage 0 keeps full speed 1.0, and any percentage of 100 or more stops the animator
        // at 0.
        m_animator.speed = Mathf.Clamp(100 - percentage, 0, 100) / 100.0f;

        // Reallocated only when missing or when the number of speed parameters no longer matches.
        if (m_originalSpeedValues == null || m_originalSpeedValues.Length != m_speedParameters.Length)
            m_originalSpeedValues = new float[m_speedParameters.Length];

        for (int i = 0; i < m_speedParameters.Length; i++)
        {
            m_originalSpeedValues[i] = m_aiRig.AI.WorkingMemory.GetItem<float>(m_speedParameters[i]);
            // Stored speeds scale by the animator factor, so percentage 30 leaves 0.7 of the saved
            // value.
            m_aiRig.AI.WorkingMemory.SetItem(m_speedParameters[i], m_originalSpeedValues[i] * m_animator.speed);
        }

        return true;
    }

    public void OnSlowDownEnd()
    {
        // Full speed is restored without condition, and the loop reads m_originalSpeedValues,
        // which only OnSlowDownBegin allocates and fills.
        m_animator.speed = 1.0f;
        for (int i = 0; i < m_speedParameters.Length; i++)
            m_aiRig.AI.WorkingMemory.SetItem(m_speedParameters[i], m_originalSpeedValues[i]);
    }

    /// <summary>
    /// Knock-down does not check m_canBeStunned and applies whenever both modules exist.
    /// </summary>
    public bool OnKnockDownBegin(Character attacker, Vector3 awayFrom)
    {
        if (AnimationModule != null && CombatModule != null)
        {
            AnimationModule.OnKnockDownBegin();
            CombatModule.OnKnockDownBegin(attacker);
            return true;
        }
        else
            return false;
    }

    public void OnKnockDownEnd()
    {

    }

    #endregion
}
