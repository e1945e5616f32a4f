using System.Collections.Generic;

/// <summary>
/// The game's level and stat formulas.
/// </summary>
public static class RPGUtils
{
    /// <summary>
    /// Total experience needed to reach the given level: 0, 100, 300, 600...
    /// </summary>
    public static int FORMULA_LevelUpExperience(int level)
    {
        return 50 * level * (level - 1);
    }

    /// <summary>
    /// Recomputes the stats from the start values, attributes, level and worn items (null slots
    /// skipped), then applies the buffs again.
    /// </summary>
    public static void CalculateStats(CharacterStats stats, CharacterAttributes attributes, int level, int startHealth, int startEnergy, int startCriticalChance, int startCriticalDamage, List<Buff> buffs, EquipableItem[] equipment)
    {
        int healthBonus = 0;
        int energyBonus = 0;
        foreach (EquipableItem item in equipment)
        {
            if (item != null)
            {
                healthBonus += item.healthBonus;
                energyBonus += item.energyBonus;
            }
        }

        stats.MaxHealth = startHealth + 10 * attributes.Vitality + 10 * (level - 1) + healthBonus;
        stats.MaxEnergy = startEnergy + 10 * attributes.Magic + 5 * (level - 1) + energyBonus;
        stats.HealthRegenRate = attributes.Recovery;
        stats.EnergyRegenRate = attributes.Recovery;
        stats.CriticalChance = startCriticalChance + attributes.Dexterity;
        stats.CriticalDamage = startCriticalDamage + attributes.Strength;

        foreach (Buff buff in buffs)
        {
            buff.Apply(stats);
        }
    }
}
