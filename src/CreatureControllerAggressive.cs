/*
 * Relays combat and status events for an aggressive creature to combat and animation modules that
 * are custom elements of its RAIN AI, and skips any module the AI lacks. Hits, stuns and
 * knock-downs go to both modules, while assistance, flee, opponent validation and panic go only to
 * the combat module. Slow-down is handled here: it scales the animator speed and the
 * working-memory entries named in m_speedParameters. It saves the original values in
 * m_originalSpeedValues so that OnSlowDownEnd can write them back, which needs OnSlowDownBegin to
 * have run first.
 */
using UnityEngine;
using RAIN.AI;
using RAIN.Motion;
using Pathfinding;
using RAIN.Core;

public class CreatureControllerAggressive : MonoBehaviour, IStatusEffectHandler
{
    [SerializeField]
    private bool m_canBeStunned = false;

    [SerializeField]
    private string[] m_speedParameters;

    private Animator m_animator;
    private AIRig m_aiRig;
    private float[] m_originalSpeedValues;

    /// <summary>
    /// Each read looks the module up again from the AI and can return null, so every check and call
    /// below repeats the lookup.
    /// </summary>
    public CreatureAggressiveCombatModule CombatModule { get { return m_aiRig.AI.GetCustomElement<CreatureAggressiveCombatModule>(); } }
    public CreatureAggressiveAnimationModule AnimationModule { get { return m_aiRig.AI.GetCustomElement<CreatureAggressiveAnimationModule>(); } }

    private void Awake()
    {
        // GetComponentInChildren searches this object and its children, so the rig and animator
        // may sit on a child model.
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

    public void OnAssistanceRequested(GameObject opponent)
    {
        if (CombatModule != null)
            CombatModule.OnAssistanceRequested(opponent);
    }

    public void OnFlee()
    {
        if (CombatModule != null)
            CombatModule.OnFlee();
    }

    private void OnValidateOpponents()
    {
        if (CombatModule != null)
            CombatModule.OnValidateOpponents();
    }

    private void OnDead()
    {
        if (CombatModule != null)
            CombatModule.OnDead();

        if (AnimationModule != null)
            AnimationModule.OnDead();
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

    #endregion

    #region status effects

    /// <summary>
    /// Returns true only when this creature is stunnable and both modules exist, which tells the
    /// caller whether the stun took effect.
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
        // The int clamp keeps the factor between 0 and 1: percentage 150 gives 0 and percentage
        // -20 gives 1.
        m_animator.speed = Mathf.Clamp(100 - percentage, 0, 100) / 100.0f;

        // The array is reused across slow-downs and only reallocated when it is absent or the
        // parameter count has changed.
        if (m_originalSpeedValues == null || m_originalSpeedValues.Length != m_speedParameters.Length)
            m_originalSpeedValues = new float[m_speedParameters.Length];

        for (int i = 0; i < m_speedParameters.Length; i++)
        {
            m_originalSpeedValues[i] = m_aiRig.AI.WorkingMemory.GetItem<float>(m_speedParameters[i]);
            // Memory values get the animator factor, so percentage 30 stores 0.7 times the saved
            // value.
            m_aiRig.AI.WorkingMemory.SetItem(m_speedParameters[i], m_originalSpeedValues[i] * m_animator.speed);
        }

        return true;
    }

    public void OnSlowDownEnd()
    {
        m_animator.speed = 1.0f;
        for (int i = 0; i < m_speedParameters.Length; i++)
            m_aiRig.AI.WorkingMemory.SetItem(m_speedParameters[i], m_originalSpeedValues[i]);
    }

    /// <summary>
    /// Unlike stun, knock-down ignores m_canBeStunned and applies whenever both modules exist.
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
