using UnityEngine.Events;

/// <summary>
/// A character that gains experience and levels up.
/// </summary>
public interface ILevelingCharacter
{
    event UnityAction<ILevelingCharacter> LeveledUp;
    event UnityAction<ILevelingCharacter> XPChanged;

    int Level { get; }
    int MaxLevel { get; }
    int AttributePointsPerLevel { get; }
    int Experience { get; }
    int NextLevelExperience { get; }
    int PreviousLevelExperience { get; }
}
