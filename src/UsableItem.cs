using UnityEngine;

/// <summary>
/// An item asset that is used from a usable slot, or ridden from the mount slot.
/// </summary>
public class UsableItem : ScriptableObject
{
    /// <summary>
    /// Sound group played when the item is used from the inventory.
    /// </summary>
    public string inventoryUseSoundGroup;

    /// <summary>
    /// Resources path of the horse prefab; set only on mounts.
    /// </summary>
    public string mountPrefabPath;
}
