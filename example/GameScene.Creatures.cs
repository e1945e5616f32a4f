// The host's part: the creatures of the example scene (Wolf, Deer, Dragon), their AI rigs and sounds.
using System;
using System.Reflection;
using DarkTonic.MasterAudio;
using RAIN.Core;
using UnityEngine;

public static partial class GameScene
{
    /// <summary>
    /// Wolf (aggressive, can be stunned) and Deer (passive), each with an "AI" child holding the AIRig
    /// and its two modules, a "Model" child with the Animator, GenericCharacter (onDead sends
    /// "OnDead" to the creature), CombatController and CreatureAudioController; the Wolf also
    /// regenerates. Dragon has DragonAudioController and a "Model" whose MecanimEventHandler relays to
    /// it. The main camera gets its SimpleRpgCamera (shakes) if no other part added it.
    /// </summary>
    static partial void BuildCreatures()
    {
        GameObject wolf = Creature("Wolf", new Vector3(5f, 0f, 10f), true, new CreatureAggressiveCombatModule(), new CreatureAggressiveAnimationModule());
        HealthAndEnergyRegen regen = wolf.AddComponent<HealthAndEnergyRegen>();
        Set(regen, "m_healthRegenRateOutsideCombat", 5);
        Set(regen, "m_energyRegenRateOutsideCombat", 5);
        CreatureControllerAggressive wolfController = wolf.AddComponent<CreatureControllerAggressive>();
        Set(wolfController, "m_canBeStunned", true);
        Set(wolfController, "m_speedParameters", new[] { "walkSpeed", "runSpeed" });

        GameObject deer = Creature("Deer", new Vector3(-5f, 0f, 10f), false, new CreaturePassiveCombatModule(), new CreaturePassiveAnimationModule());
        Set(deer.AddComponent<CreatureControllerPassive>(), "m_speedParameters", new[] { "walkSpeed", "runSpeed" });

        GameObject dragon = Root("Dragon");
        dragon.transform.position = new Vector3(0f, 0f, 20f);
        DragonAudioController dragonAudio = dragon.AddComponent<DragonAudioController>();
        foreach (string group in new[] { "Attack", "FireBreath", "Hit", "Die", "SpecialAttack", "SpecialShakeAttack" })
        {
            Set(dragonAudio, "m_" + char.ToLowerInvariant(group[0]) + group.Substring(1) + "Group", "Dragon_" + group);
            MasterAudio.AddSoundGroup("Dragon_" + group, 2f);
        }
        Child(dragon, "Model", typeof(Animator), typeof(MecanimEventHandler));
        dragon.AddComponent<FootOnGroundProbe>();

        if (Camera.GetComponent<SimpleRpgCamera>() == null)
            Camera.AddComponent<SimpleRpgCamera>();
    }

    /// <summary>A creature root with its character, rig (the two modules), model and sound groups.</summary>
    static GameObject Creature(string name, Vector3 position, bool aggressive, CustomAIElement combat, CustomAIElement animation)
    {
        GameObject creature = Root(name);
        creature.transform.position = position;

        CharacterStats stats = ScriptableObject.CreateInstance<CharacterStats>();
        stats.MaxHealth = 100;
        stats.MaxEnergy = 50;
        stats.HealthRegenRate = 2;
        stats.EnergyRegenRate = 2;
        GenericCharacter character = creature.AddComponent<GenericCharacter>();
        Set(character, "m_stats", stats);
        // The serialized onDead event, wired as in the inspector: GameObject.SendMessage("OnDead").
        FieldInfo onDead = typeof(GenericCharacter).GetField("m_onDead", BindingFlags.NonPublic | BindingFlags.Instance);
        Set(character, "m_onDead", Activator.CreateInstance(onDead.FieldType, true));
        character.HealthDepleted += c => creature.SendMessage("OnDead");
        creature.AddComponent<CombatController>();

        AIRig rig = Child(creature, "AI").AddComponent<AIRig>();
        rig.AI.AddCustomElement(combat);
        rig.AI.AddCustomElement(animation);
        rig.AI.WorkingMemory.SetItem("walkSpeed", aggressive ? 2f : 1.5f);
        rig.AI.WorkingMemory.SetItem("runSpeed", aggressive ? 6f : 8f);
        Child(creature, "Model", typeof(Animator));

        CreatureAudioController audio = creature.AddComponent<CreatureAudioController>();
        foreach (string group in new[] { "Attack", "Hit", "Die" })
        {
            Set(audio, "m_" + group.ToLowerInvariant() + "Group", name + "_" + group);
            MasterAudio.AddSoundGroup(name + "_" + group, 1f);
        }
        return creature;
    }
}

/// <summary>
/// The host's listener on the Dragon: prints the foot side DragonAudioController sends with
/// OnFootOnGround (no game component on the Dragon receives it).
/// </summary>
public class FootOnGroundProbe : MonoBehaviour
{
    private void OnFootOnGround(int side)
    {
        Debug.Log("Dragon OnFootOnGround " + side);
    }
}
