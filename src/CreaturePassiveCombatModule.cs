using UnityEngine;
using RAIN.Serialization;
using RAIN.Core;

/// <summary>
/// Keeps a creature's combat state in the AI's working memory for its behaviour tree:
/// "opponent" (GameObject), "inCombat", "isPanicking", "isStunned", "isKnockedDown" (set on a knock
/// down; the behaviour tree clears it once the creature is up), "isDead". In-combat is also set on
/// the creature's CombatController.
/// </summary>
[RAINSerializableClass, RAINElement("CreaturePassiveCombatModule")]
public class CreaturePassiveCombatModule : CustomAIElement
{
    /// <summary>
    /// Takes the attacker as opponent and enters combat.
    /// </summary>
    public void OnHit(Character attacker)
    {
        if (attacker != null)
        {
            SetOpponent(attacker.gameObject);
        }
    }

    /// <summary>
    /// Drops a dead or destroyed opponent; without one the creature leaves combat.
    /// </summary>
    public void OnValidateOpponents()
    {
        var opponent = AI.WorkingMemory.GetItem<GameObject>("opponent");
        if (opponent != null)
        {
            var character = opponent.GetComponent<Character>();
            if (character == null || character.Health > 0)
            {
                return;
            }
        }
        AI.WorkingMemory.SetItem<GameObject>("opponent", null);
        SetInCombat(false);
    }

    public void OnDead()
    {
        AI.WorkingMemory.SetItem("isDead", true);
        AI.WorkingMemory.SetItem<GameObject>("opponent", null);
        SetInCombat(false);
    }

    public void OnStartPanicking()
    {
        AI.WorkingMemory.SetItem("isPanicking", true);
    }

    public void OnStopPanicking()
    {
        AI.WorkingMemory.SetItem("isPanicking", false);
    }

    public void OnStunBegin(Character attacker)
    {
        AI.WorkingMemory.SetItem("isStunned", true);
    }

    public void OnStunEnd()
    {
        AI.WorkingMemory.SetItem("isStunned", false);
    }

    public void OnKnockDownBegin(Character attacker)
    {
        AI.WorkingMemory.SetItem("isKnockedDown", true);
    }

    protected void SetOpponent(GameObject opponent)
    {
        AI.WorkingMemory.SetItem("opponent", opponent);
        SetInCombat(true);
    }

    private void SetInCombat(bool inCombat)
    {
        AI.WorkingMemory.SetItem("inCombat", inCombat);
        var combatController = AI.Body.GetComponent<CombatController>();
        if (combatController != null)
        {
            combatController.IsInCombat = inCombat;
        }
    }
}
