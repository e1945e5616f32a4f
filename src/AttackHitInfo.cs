/// <summary>
/// What a landed attack tells the character it hit.
/// </summary>
public class AttackHitInfo
{
    /// <summary>
    /// The attacking character; may be null.
    /// </summary>
    public Character attacker;

    /// <summary>
    /// Whether the hit makes the target stagger.
    /// </summary>
    public bool canStagger;

    public AttackHitInfo(Character attacker, bool canStagger)
    {
        this.attacker = attacker;
        this.canStagger = canStagger;
    }
}
