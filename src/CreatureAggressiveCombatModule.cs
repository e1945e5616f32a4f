using UnityEngine;
using RAIN.Serialization;
using RAIN.Core;

/// <summary>
/// Combat state of a creature that fights back: the passive state plus help requests and
/// "shouldFlee".
/// </summary>
[RAINSerializableClass, RAINElement("CreatureAggressiveCombatModule")]
public class CreatureAggressiveCombatModule : CreaturePassiveCombatModule
{
    /// <summary>
    /// Takes the opponent of an ally asking for help, unless it already has one.
    /// </summary>
    public void OnAssistanceRequested(GameObject opponent)
    {
        if (AI.WorkingMemory.GetItem<GameObject>("opponent") == null)
        {
            SetOpponent(opponent);
        }
    }

    public void OnFlee()
    {
        AI.WorkingMemory.SetItem("shouldFlee", true);
    }
}
