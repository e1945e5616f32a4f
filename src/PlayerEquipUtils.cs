namespace Symbiosis
{
    /// <summary>
    /// Which item kinds fit which equip slot.
    /// </summary>
    public static class PlayerEquipUtils
    {
        /// <summary>
        /// Weapons fit the two weapon slots; every other kind fits the slot of its name.
        /// </summary>
        public static bool IsItemCompatibleWithSlot(EquipableItem item, PlayerEquipSlotType slot)
        {
            if (item == null)
            {
                return false;
            }

            switch (slot)
            {
                case PlayerEquipSlotType.Weapon:
                case PlayerEquipSlotType.QuickSwapWeapon:
                    // The weapon kinds come first in EquipableType.
                    return item.type <= EquipableType.SpellBook;
                case PlayerEquipSlotType.Torso: return item.type == EquipableType.Torso;
                case PlayerEquipSlotType.Helmet: return item.type == EquipableType.Helmet;
                case PlayerEquipSlotType.Trousers: return item.type == EquipableType.Trousers;
                case PlayerEquipSlotType.Boots: return item.type == EquipableType.Boots;
                case PlayerEquipSlotType.Gloves: return item.type == EquipableType.Gloves;
                case PlayerEquipSlotType.Shoulders: return item.type == EquipableType.Shoulders;
                case PlayerEquipSlotType.Shield: return item.type == EquipableType.Shield;
                case PlayerEquipSlotType.Quiver: return item.type == EquipableType.Quiver;
                case PlayerEquipSlotType.Neckless: return item.type == EquipableType.Necklace;
                case PlayerEquipSlotType.Ring: return item.type == EquipableType.Ring;
            }

            return false;
        }

        /// <summary>
        /// Mounts fit the mount slot; other usable items fit the two usable slots.
        /// </summary>
        public static bool IsItemCompatibleWithSlot(UsableItem item, PlayerEquipSlotType slot)
        {
            if (item == null)
            {
                return false;
            }

            bool isMount = !string.IsNullOrEmpty(item.mountPrefabPath);
            switch (slot)
            {
                case PlayerEquipSlotType.PrimaryUsable:
                case PlayerEquipSlotType.SecondaryUsable:
                    return !isMount;
                case PlayerEquipSlotType.Mount:
                    return isMount;
            }

            return false;
        }
    }
}
