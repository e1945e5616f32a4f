// Stand-in for the RAIN AI asset's RAIN.AI namespace: imported by the creature controllers, nothing in it is used.
namespace RAIN.AI
{
    /// <summary>An empty namespace is not visible from another assembly; this type keeps it there.</summary>
    internal static class NamespaceMarker { }
}
