using UnityEngine;

/// <summary>
/// Marks a weapon or shield model that can block hits.
/// </summary>
public class BlockStatus : MonoBehaviour
{
}
