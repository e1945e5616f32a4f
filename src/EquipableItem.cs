using UnityEngine;

/// <summary>
/// An item asset that a player class wears or wields.
/// </summary>
public class EquipableItem : ScriptableObject
{
    public EquipableType type;
    public bool dualWield;
    public bool twoHanded;

    /// <summary>
    /// A mage weapon that holds its projectile in hand before firing.
    /// </summary>
    public bool isPassive;

    /// <summary>
    /// Bonuses added to the wearer's stats.
    /// </summary>
    public int healthBonus;
    public int energyBonus;

    /// <summary>
    /// Socket of the other hand: a bow's arrow, a mage's projectile, a shield held in hand.
    /// </summary>
    public WeaponSocketInfo secondaryHandSocket;

    /// <summary>
    /// Socket the item rests in while not in hand (a sheathed shield).
    /// </summary>
    public WeaponSocketInfo mountSocket;

    /// <summary>
    /// Model shown on the avatar: a copy sits in the mount socket while the item is equipped.
    /// </summary>
    public GameObject modelPrefab;

    /// <summary>
    /// Resources paths of the avatar slot the item shows.
    /// </summary>
    public string femaleAvatarSlotPath;
    public string maleAvatarSlotPath;

    /// <summary>
    /// Name of the aim transform and the axis the aim IK uses with this weapon.
    /// </summary>
    public string aimTransform;
    public Vector3 aimAxis;

    public bool IsMeleeWeapon
    {
        get
        {
            return type == EquipableType.Sword || type == EquipableType.Axe || type == EquipableType.Mace || type == EquipableType.Dagger;
        }
    }

    public bool IsRangedWeapon
    {
        get
        {
            return type == EquipableType.Bow || type == EquipableType.Rifle || type == EquipableType.Staff || type == EquipableType.SpellBook;
        }
    }
}
