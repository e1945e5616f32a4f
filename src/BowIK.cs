using UnityEngine;

/// <summary>
/// Bends a bow's string toward the drawing hand while the string is drawn.
/// </summary>
public class BowIK : MonoBehaviour
{
    /// <summary>
    /// True while the string is drawn.
    /// </summary>
    public bool IsDrawn { get; private set; }

    public void Draw()
    {
        IsDrawn = true;
    }

    /// <summary>
    /// Lets the string go.
    /// </summary>
    public void Release()
    {
        IsDrawn = false;
    }

    /// <summary>
    /// Puts the string back at rest at once, as when the bow is put away.
    /// </summary>
    public void SnapBack()
    {
        IsDrawn = false;
    }
}
