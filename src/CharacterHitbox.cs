using UnityEngine;

/// <summary>
/// The box where a character is hit; blocks with the item whose BlockStatus it holds.
/// </summary>
public class CharacterHitbox : MonoBehaviour
{
    /// <summary>
    /// The blocking item, or null when nothing blocks.
    /// </summary>
    public BlockStatus BlockStatus { get; set; }
}
