/// <summary>
/// A cast of a skill while its effect lasts.
/// </summary>
public class SkillInstance
{
    public SkillInstance(Skill skill)
    {
        Skill = skill;
        IsActive = true;
    }

    public Skill Skill { get; private set; }

    /// <summary>
    /// False once the effect has ended or was cancelled.
    /// </summary>
    public bool IsActive { get; set; }
}
