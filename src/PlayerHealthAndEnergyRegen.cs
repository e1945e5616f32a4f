/*
 * Replaces the base regeneration step so every class held by the PlayerClassManager regenerates,
 * not only the active one. Inactive classes have their Health and Energy written directly, while
 * the active class goes through the Character's Heal and RestoreEnergy. Classes at zero health get
 * neither health nor energy, and health regeneration pauses entirely while the active class's
 * controller reports being under water.
 */
using UnityEngine;

using System.Linq;

/// <summary>
/// A specialized HealthAndEnergyRegen class that regenerates the active PlayerClass.
/// </summary>
public class PlayerHealthAndEnergyRegen : HealthAndEnergyRegen
{
    private PlayerClassManager m_playerClassManager;

    protected override void Start()
    {
        base.Start();

        m_playerClassManager = GetComponent<PlayerClassManager>();
    }

    protected override void RegenerateHealthAndEnergy()
    {
        if(m_character.AllowHealthRegen && !m_playerClassManager.CurrentClass.controller.IsUnderWater)
        {
            m_playerClassManager.ForEachClass((PlayerClass pc) => 
                {
                    // Classes are matched by Type, so any class whose Type equals the active one's
                    // is skipped here and left to the Heal call below.
                    if(pc.Type != m_playerClassManager.CurrentClass.Type && pc.Health > 0)
                    {
                        pc.Health += GetHealthRegenRate(pc);
                    }
                });

            if(m_playerClassManager.CurrentClass.Health > 0)
            {
                m_character.Heal(GetHealthRegenRate(m_playerClassManager.CurrentClass));
            }
        }

        if(m_character.AllowEnergyRegen)
        {
            m_playerClassManager.ForEachClass((PlayerClass pc) =>
                {
                    if(pc.Type != m_playerClassManager.CurrentClass.Type && pc.Health > 0)
                    {
                        pc.Energy += GetEnergyRegenRate(pc);
                    }
                });

            if(m_playerClassManager.CurrentClass.Health > 0)
            {        
                m_character.RestoreEnergy(GetEnergyRegenRate(m_playerClassManager.CurrentClass));
            }
        }
    }

    /// <summary>
    /// The in-combat check uses this object's combat controller for every class, so inactive
    /// classes follow the player's current combat state.
    /// </summary>
    private int GetHealthRegenRate(PlayerClass playerClass)
    {
        if(m_combatController.IsInCombat)
        {
            return playerClass.Stats.HealthRegenRate;
        }

        return Mathf.Max(playerClass.Stats.HealthRegenRate, m_healthRegenRateOutsideCombat);
    }

    private int GetEnergyRegenRate(PlayerClass playerClass)
    {
        if(m_combatController.IsInCombat)
        {
            return playerClass.Stats.EnergyRegenRate;
        }

        return Mathf.Max(playerClass.Stats.EnergyRegenRate, m_energyRegenRateOutsideCombat);
    }
}
