using UnityEngine;

/// <summary>
/// Marks a serialized number that the inspector keeps at or above a minimum.
/// </summary>
public class MinValueAttribute : PropertyAttribute
{
    public readonly float min;

    public MinValueAttribute(float min)
    {
        this.min = min;
    }
}
