/// <summary>
/// What a HorseController is doing; decides which motor moves it.
/// </summary>
public enum HorseState
{
    Exploration,
    Swimming
}
