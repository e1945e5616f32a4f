using TeamUtility.IO;

/// <summary>
/// Switches between the keyboard input configuration and the touch one, and clears the touch
/// controls' axes in the input manager when control is taken away.
/// </summary>
public static class MobileInputAdapter
{
    /// <summary>
    /// True while the keyboard configuration is the active one (the default); false for touch.
    /// </summary>
    public static bool IsKeyboardConfigurationActive { get; set; } = true;

    /// <summary>
    /// Zeroes the movement axes.
    /// </summary>
    public static void ResetMotionInput()
    {
        InputManager.SetAxis("Horizontal", 0f);
        InputManager.SetAxis("Vertical", 0f);
    }

    /// <summary>
    /// Zeroes the look axes.
    /// </summary>
    public static void ResetMouseMotion()
    {
        InputManager.SetAxis("Mouse X", 0f);
        InputManager.SetAxis("Mouse Y", 0f);
    }
}
