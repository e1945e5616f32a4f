using UnityEngine;

/// <summary>
/// The game clock. Pausing stops scaled time; unscaled time keeps running.
/// </summary>
public static class TimeManager
{
    /// <summary>
    /// True while the game is paused.
    /// </summary>
    public static bool IsPaused
    {
        get { return Time.timeScale == 0f; }
    }

    public static float time
    {
        get { return Time.time; }
    }

    public static float deltaTime
    {
        get { return Time.deltaTime; }
    }

    public static float unscaledTime
    {
        get { return Time.unscaledTime; }
    }

    public static float unscaledDeltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }

    /// <summary>
    /// Stops scaled time.
    /// </summary>
    public static void Pause()
    {
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Lets scaled time run again.
    /// </summary>
    public static void UnPause()
    {
        Time.timeScale = 1f;
    }
}
