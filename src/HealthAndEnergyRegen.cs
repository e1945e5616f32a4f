/*
 * Once per second of TimeManager time, heals the Character on the same object and restores its
 * energy, each only if the character allows that kind of regeneration. In combat the amounts come
 * straight from the character's stats; outside combat each is raised to at least the configured
 * out-of-combat rate.
 */
using UnityEngine;

/// <summary>
/// A simple class that regenerates a character's health and energy over time.
/// </summary>
public class HealthAndEnergyRegen : MonoBehaviour
{
    [SerializeField, MinValueAttribute(0.0f)]
    protected int m_healthRegenRateOutsideCombat;

    [SerializeField, MinValueAttribute(0.0f)]
    protected int m_energyRegenRateOutsideCombat;

    protected CombatController m_combatController;
    protected Character m_character;

    private float m_lastRegenTime;

    protected virtual void Start()
    {
        m_combatController = GetComponent<CombatController>();
        m_character = GetComponent<Character>();
        m_lastRegenTime = TimeManager.time;
    }

    private void Update()
    {
        if(TimeManager.time >= m_lastRegenTime + 1.0f)
        {
            RegenerateHealthAndEnergy();
            // The timestamp is reset to the current time rather than advanced by one second, so a
            // late frame delays later ticks instead of causing catch-up ticks.
            m_lastRegenTime = TimeManager.time;
        }
    }

    protected virtual void RegenerateHealthAndEnergy()
    {
        if(m_combatController.IsInCombat)
        {
            if(m_character.AllowHealthRegen)
            {
                m_character.Heal(m_character.Stats.HealthRegenRate);
            }

            if(m_character.AllowEnergyRegen)
            {
                m_character.RestoreEnergy(m_character.Stats.EnergyRegenRate);
            }
        }
        else
        {
            // Example: a stats rate of 2 with an out-of-combat rate of 5 gives 5; a stats rate of
            // 8 gives 8.
            int healthRegenRate = Mathf.Max(m_character.Stats.HealthRegenRate, m_healthRegenRateOutsideCombat);
            int energyRegenRate = Mathf.Max(m_character.Stats.EnergyRegenRate, m_energyRegenRateOutsideCombat);

            if(m_character.AllowHealthRegen)
            {
                m_character.Heal(healthRegenRate);
            }

            if(m_character.AllowEnergyRegen)
            {
                m_character.RestoreEnergy(energyRegenRate);
            }
        }
    }
}
