/*
 * Creates the warrior, ranger and mage skill lists when the class is first touched, and again on
 * each Reset. Every call to Build gives each skill its own rank list, and all ranks of a class
 * share one effect word. Callers look skills up through GetSkills.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every class's skills. Each skill has a blank icon named after it and three ranks
/// unlocked at levels 1, 5 and 10.
/// </summary>
public static class SkillDatabase
{
    private static List<Skill> m_warriorSkills;
    private static List<Skill> m_rangerSkills;
    private static List<Skill> m_mageSkills;

    static SkillDatabase()
    {
        // Runs Reset so the three lists exist before any property or GetSkills call reads them.
        Reset();
    }

    public static List<Skill> WarriorSkills
    {
        get { return m_warriorSkills; }
    }

    public static List<Skill> RangerSkills
    {
        get { return m_rangerSkills; }
    }

    public static List<Skill> MageSkills
    {
        get { return m_mageSkills; }
    }

    /// <summary>
    /// The skill list of a class.
    /// </summary>
    public static List<Skill> GetSkills(PlayerClassType playerClass)
    {
        switch (playerClass)
        {
            case PlayerClassType.Warrior: return m_warriorSkills;
            case PlayerClassType.Ranger: return m_rangerSkills;
        }

        // Every class value other than Warrior or Ranger gets the mage list.
        return m_mageSkills;
    }

    /// <summary>
    /// Rebuilds the lists with every skill locked, for a new game.
    /// </summary>
    public static void Reset()
    {
        // Each call makes new lists and Skill objects, so lists fetched before a Reset keep their
        // old ranks.
        m_warriorSkills = Build("Damage", "Slasher", "Heavy Smash", "Courage", "Life or Death", "Ground Breaker", "Execute", "Defence", "Spinner", "Shield Bash");
        m_rangerSkills = Build("Damage", "Ice Shot", "Poison Shot", "Brave", "Rain of Arrows", "Deadly Shot", "Shackle", "Fire Shot", "Precision Shot", "Blast", "Incinerate");
        m_mageSkills = Build("Power", "Protection", "Fire Ball", "Faith", "Sky on Fire", "Life", "Deep Burn", "Storm", "Burn Down", "Shock Wave", "Ice Fissure", "Lightning Strike");
    }

    private static List<Skill> Build(string effect, params string[] names)
    {
        var skills = new List<Skill>();
        for (int i = 0; i < names.Length; ++i)
        {
            // For the warriors, "Damage" gives ranks "Damage 120%" (level 1, 100 gold) up to
            // "Damage 200%" (level 10, 600 gold).
            var ranks = new List<SkillRank>
            {
                new SkillRank(string.Format("{0} 120%", effect), 1, 100),
                new SkillRank(string.Format("{0} 150%", effect), 5, 300),
                new SkillRank(string.Format("{0} 200%", effect), 10, 600)
            };
            // ID is the name's position, so warrior ID 2 is "Courage".
            skills.Add(new Skill(i, names[i], new Sprite { name = names[i] }, ranks));
        }
        return skills;
    }
}
