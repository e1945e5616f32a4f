/// <summary>
/// One rank of a skill: what it does, what it costs to unlock and to cast.
/// </summary>
public class SkillRank
{
    public SkillRank(string stats, int requiredLevel, int price, int energyCost)
    {
        Stats = stats;
        RequiredLevel = requiredLevel;
        Price = price;
        EnergyCost = energyCost;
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

    /// <summary>
    /// Energy spent to cast the skill at this rank.
    /// </summary>
    public int EnergyCost { get; private set; }
}
