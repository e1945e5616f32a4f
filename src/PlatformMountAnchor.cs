using UnityEngine;

/// <summary>
/// A spot on a platform where the player can hold on and ride along.
/// </summary>
public class PlatformMountAnchor : MonoBehaviour
{
}
