// Stand-in for the pathfinding asset's namespace: imported by the creature controllers, nothing in it is used.
namespace Pathfinding
{
    /// <summary>An empty namespace is not visible from another assembly; this type keeps it there.</summary>
    internal static class NamespaceMarker { }
}
