/// <summary>
/// Feeds touch controls into the input manager. This build has no touch controls: the keyboard
/// configuration is always the active one and there is no buffered touch input to clear.
/// </summary>
public static class MobileInputAdapter
{
    public static bool IsKeyboardConfigurationActive
    {
        get { return true; }
    }

    /// <summary>
    /// Clears the touch joystick's movement.
    /// </summary>
    public static void ResetMotionInput()
    {
    }

    /// <summary>
    /// Clears the touch look input.
    /// </summary>
    public static void ResetMouseMotion()
    {
    }
}
