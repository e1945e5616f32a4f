using UnityEngine;

/// <summary>
/// A character's derived stats. Used as a shared asset by generic characters and made per class
/// by PlayerClass; RPGUtils.CalculateStats and buffs write them.
/// </summary>
public class CharacterStats : ScriptableObject, ICharacterStats
{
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

    public int MaxHealth
    {
        get { return m_maxHealth; }
        set { m_maxHealth = value; }
    }

    public int MaxEnergy
    {
        get { return m_maxEnergy; }
        set { m_maxEnergy = value; }
    }

    /// <summary>
    /// Health restored per regeneration tick.
    /// </summary>
    public int HealthRegenRate
    {
        get { return m_healthRegenRate; }
        set { m_healthRegenRate = value; }
    }

    /// <summary>
    /// Energy restored per regeneration tick.
    /// </summary>
    public int EnergyRegenRate
    {
        get { return m_energyRegenRate; }
        set { m_energyRegenRate = value; }
    }

    /// <summary>
    /// Chance of a critical hit, in percent.
    /// </summary>
    public int CriticalChance
    {
        get { return m_criticalChance; }
        set { m_criticalChance = value; }
    }

    /// <summary>
    /// Extra damage of a critical hit, in percent.
    /// </summary>
    public int CriticalDamage
    {
        get { return m_criticalDamage; }
        set { m_criticalDamage = value; }
    }
}
