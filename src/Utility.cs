using System.Collections;

/// <summary>
/// Small coroutine helpers.
/// </summary>
public static class Utility
{
    /// <summary>
    /// Waits the given seconds of unscaled time, so it also ends while the game is paused.
    /// </summary>
    public static IEnumerator WaitForSecondsUnscaled(float seconds)
    {
        float end = TimeManager.unscaledTime + seconds;
        while (TimeManager.unscaledTime < end)
        {
            yield return null;
        }
    }
}
