/*
 * Keeps a creature's Animator and its RAIN AI working memory in step: Pre copies the animator's
 * hit and attack flags into memory, Post writes movement size and the shouldFlee memory item back
 * to the animator, and the event methods set hit, stun and death parameters. AIInit must run
 * first, since every other method uses the animator it finds.
 */
using UnityEngine;
using RAIN.Serialization;
using RAIN.Core;

[RAINSerializableClass, RAINElement("CreatureAggressiveAnimationModule")]
public class CreatureAggressiveAnimationModule : CustomAIElement
{
    private Animator m_animator;

    public CreatureAggressiveAnimationModule()
    {
    }

    public override void AIInit()
    {
        base.AIInit();
        m_animator = AI.Body.GetComponentInChildren<Animator>();
    }

    public override void Pre()
    {
        base.Pre();
        AI.WorkingMemory.SetItem("isHit", m_animator.GetBool("IsHit"));
        AI.WorkingMemory.SetItem("isAttacking", m_animator.GetBool("IsAttacking"));
    }

    public override void Post()
    {
        base.Post();

        // Component order does not change the magnitude.
        Vector2 moveDirection = new Vector2(m_animator.GetFloat("MoveVertical"), m_animator.GetFloat("MoveHorizontal"));
        float moveInput = moveDirection.magnitude;
        m_animator.SetFloat("MoveInput", moveInput);
        // For example, inputs of 0.05 and 0.05 give about 0.07, so ShouldMove stays false.
        m_animator.SetBool("ShouldMove", Mathf.Abs(moveInput) > 0.1f);
        m_animator.SetBool("ShouldFlee", AI.WorkingMemory.GetItem<bool>("shouldFlee"));
    }

    public void OnHit(AttackHitInfo hitInfo)
    {
        // Hits that cannot stagger leave the animator unchanged.
        if (hitInfo.canStagger)
        {
            m_animator.SetTrigger("Hit");
        }
    }

    public void OnDead()
    {
        // Clears a pending Hit trigger so that it cannot fire after death.
        m_animator.ResetTrigger("Hit");
        m_animator.SetBool("Attack", false);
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
    }

    public void OnKnockDownEnd()
    {
    }
}
