using System;
using UnityEngine;

/// <summary>
/// A timed change to a character's stats: flat bonuses that Apply adds and Remove takes off.
/// </summary>
[Serializable]
public class Buff
{
    [SerializeField]
    private float m_duration;

    [SerializeField]
    private int m_maxHealth;

    [SerializeField]
    private int m_maxEnergy;

    [SerializeField]
    private int m_healthRegenRate;

    [SerializeField]
    private int m_energyRegenRate;

    [SerializeField]
    private int m_criticalChance;

    [SerializeField]
    private int m_criticalDamage;

    private float m_elapsedTime;

    /// <summary>
    /// A buff lasting the given seconds (0 never expires) with the given flat bonuses.
    /// </summary>
    public Buff(float duration, int maxHealth, int maxEnergy = 0, int healthRegenRate = 0, int energyRegenRate = 0, int criticalChance = 0, int criticalDamage = 0)
    {
        m_duration = duration;
        m_maxHealth = maxHealth;
        m_maxEnergy = maxEnergy;
        m_healthRegenRate = healthRegenRate;
        m_energyRegenRate = energyRegenRate;
        m_criticalChance = criticalChance;
        m_criticalDamage = criticalDamage;
    }

    /// <summary>
    /// Adds the bonuses to the stats.
    /// </summary>
    public void Apply(CharacterStats stats)
    {
        AddBonuses(stats, 1);
    }

    /// <summary>
    /// Takes the bonuses off the stats.
    /// </summary>
    public void Remove(CharacterStats stats)
    {
        AddBonuses(stats, -1);
    }

    private void AddBonuses(CharacterStats stats, int sign)
    {
        stats.MaxHealth += sign * m_maxHealth;
        stats.MaxEnergy += sign * m_maxEnergy;
        stats.HealthRegenRate += sign * m_healthRegenRate;
        stats.EnergyRegenRate += sign * m_energyRegenRate;
        stats.CriticalChance += sign * m_criticalChance;
        stats.CriticalDamage += sign * m_criticalDamage;
    }

    /// <summary>
    /// Counts the frame's game time. Returns true once the duration has passed.
    /// </summary>
    public bool Update()
    {
        m_elapsedTime += TimeManager.deltaTime;
        return m_duration > 0f && m_elapsedTime >= m_duration;
    }
}
