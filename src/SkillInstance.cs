/// <summary>
/// A cast of a skill while its effect lasts.
/// </summary>
public class SkillInstance
{
    public SkillInstance()
    {
        IsActive = true;
    }

    /// <summary>
    /// False once the effect has ended or was cancelled.
    /// </summary>
    public bool IsActive { get; set; }
}
