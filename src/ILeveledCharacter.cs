/// <summary>
/// A character that has a level.
/// </summary>
public interface ILeveledCharacter
{
    int Level { get; }
}
