/// <summary>
/// One rank of a skill: what it does, what it costs to unlock.
/// </summary>
public class SkillRank
{
    public SkillRank(string stats, int requiredLevel, int price)
    {
        Stats = stats;
        RequiredLevel = requiredLevel;
        Price = price;
    }

    /// <summary>
    /// The rank's effect, as shown on the skill screen.
    /// </summary>
    public string Stats { get; private set; }

    /// <summary>
    /// Player level needed to unlock the rank.
    /// </summary>
    public int RequiredLevel { get; private set; }

    /// <summary>
    /// Gold spent to unlock the rank.
    /// </summary>
    public int Price { get; private set; }
}
