/*
 * Maps a creature's hit, stun and knock-down events onto its Animator: triggers for staggering
 * hits and knock downs, and a bool while stunned.
 */
using UnityEngine;
using RAIN.Serialization;
using RAIN.Core;

/// <summary>
/// Plays a passive creature's hit, stun and knock-down reactions on its Animator.
/// </summary>
[RAINSerializableClass, RAINElement("CreaturePassiveAnimationModule")]
public class CreaturePassiveAnimationModule : CustomAIElement
{
    private Animator m_animator;

    public override void AIInit()
    {
        base.AIInit();
        // The handlers use this Animator, so AIInit must run before them.
        m_animator = AI.Body.GetComponentInChildren<Animator>();
    }

    public void OnHit(AttackHitInfo hitInfo)
    {
        // Hits that cannot stagger leave the Animator unchanged.
        if (hitInfo.canStagger)
        {
            m_animator.SetTrigger("Hit");
        }
    }

    public void OnStunBegin()
    {
        m_animator.SetBool("IsStunned", true);
    }

    public void OnStunEnd()
    {
        m_animator.SetBool("IsStunned", false);
    }

    public void OnKnockDownBegin()
    {
        m_animator.SetTrigger("KnockDown");
    }
}
