using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A class skill with ranks that are unlocked one after another.
/// </summary>
public class Skill
{
    private readonly List<SkillRank> m_ranks;

    public Skill(int id, string name, Sprite skillWindowIcon, List<SkillRank> ranks)
    {
        ID = id;
        Name = name;
        SkillWindowIcon = skillWindowIcon;
        m_ranks = ranks;
        CurrentRankIndex = -1;
    }

    /// <summary>
    /// Index of the skill in its class's list.
    /// </summary>
    public int ID { get; private set; }

    public string Name { get; private set; }

    /// <summary>
    /// Icon shown in the skill screen's slots.
    /// </summary>
    public Sprite SkillWindowIcon { get; private set; }

    /// <summary>
    /// Index of the highest unlocked rank; -1 while the skill is locked.
    /// </summary>
    public int CurrentRankIndex { get; internal set; }

    public int NumberOfRanks
    {
        get { return m_ranks.Count; }
    }

    /// <summary>
    /// The highest unlocked rank, or null while the skill is locked.
    /// </summary>
    public SkillRank CurrentRank
    {
        get { return CurrentRankIndex >= 0 ? m_ranks[CurrentRankIndex] : null; }
    }

    public SkillRank GetRank(int index)
    {
        return m_ranks[index];
    }
}
