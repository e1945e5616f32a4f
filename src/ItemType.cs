namespace Symbiosis
{
    /// <summary>
    /// The two kinds of inventory item.
    /// </summary>
    public enum ItemType
    {
        Usable,
        Equipable
    }
}
