/// <summary>
/// The three playable classes.
/// </summary>
public enum PlayerClassType
{
    Warrior,
    Ranger,
    Mage
}

/// <summary>
/// Gender of a class's avatar.
/// </summary>
public enum PlayerGender
{
    Male,
    Female
}

/// <summary>
/// The player's equip slots. The necklace slot keeps its old spelling.
/// </summary>
public enum PlayerEquipSlotType
{
    Weapon,
    QuickSwapWeapon,
    Torso,
    Helmet,
    Trousers,
    Boots,
    Gloves,
    Shoulders,
    Shield,
    Quiver,
    Neckless,
    Ring,
    PrimaryUsable,
    SecondaryUsable,
    Mount
}

/// <summary>
/// Kind of an equipable item: weapons first, then the armour and jewellery kinds.
/// </summary>
public enum EquipableType
{
    Fists,
    Sword,
    Axe,
    Mace,
    Dagger,
    Bow,
    Rifle,
    Staff,
    SpellBook,
    Shield,
    Quiver,
    Helmet,
    Torso,
    Trousers,
    Boots,
    Gloves,
    Shoulders,
    Necklace,
    Ring
}

/// <summary>
/// The side a character is on.
/// </summary>
public enum Faction
{
    Player,
    Neutral
}

/// <summary>
/// State of a class's motion controller.
/// </summary>
public enum PlayerState
{
    Exploration,
    Combat,
    Swimming,
    HorseRiding
}

/// <summary>
/// The six character attributes.
/// </summary>
public enum CharacterAttributeID
{
    Strength,
    Magic,
    Dexterity,
    Defence,
    Vitality,
    Recovery
}
