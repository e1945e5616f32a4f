// The example's inventory screen: UI/Inventory with tabs, item slots, equip slots and a drag icon.
using System;
using System.Collections.Generic;
using Beldavik.UI;
using Symbiosis;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class GameScene
{
    /// <summary>
    /// UI/Inventory (Canvas, InventoryScreen) holding the tabs Usable and Equipable, the item slots
    /// Slot0..Slot3 (each with a Stack Text), the equip slots Weapon, Torso, Mount and PrimaryUsable,
    /// the shared Selection overlay and the DragIcon (both hidden). Items and icons are in Resources
    /// as Inventory/&lt;Item&gt; and Inventory/Icons/&lt;Item&gt;; the content IDs index InventoryScreen.Items.
    /// </summary>
    static partial void BuildInventory()
    {
        Sprite Icon(string name)
        {
            Sprite sprite = new Sprite();
            sprite.name = name;
            Resources.Register("Inventory/Icons/" + name, sprite);
            return sprite;
        }
        EquipableItem Equipable(string name, EquipableType type)
        {
            EquipableItem item = ScriptableObject.CreateInstance<EquipableItem>();
            item.name = name;
            item.type = type;
            Resources.Register("Inventory/" + name, item);
            return item;
        }
        UsableItem Usable(string name, string mountPrefabPath)
        {
            UsableItem item = ScriptableObject.CreateInstance<UsableItem>();
            item.name = name;
            item.mountPrefabPath = mountPrefabPath;
            Resources.Register("Inventory/" + name, item);
            return item;
        }

        Object[] items =
        {
            Usable("Potion", null), Equipable("Sword", EquipableType.Sword), Usable("Whistle", "Horses/Brown"),
            Equipable("Armour", EquipableType.Torso), Equipable("Axe", EquipableType.Axe)
        };
        List<Sprite> icons = new List<Sprite>();
        foreach (Object item in items) icons.Add(Icon(item.name));

        GameObject screen = Child(UI, "Inventory", typeof(RectTransform), typeof(Canvas));
        Canvas canvas = screen.GetComponent<Canvas>();
        GameObject dragIcon = Child(screen, "DragIcon", typeof(Image));
        dragIcon.SetActive(false);
        Image overlay = Child(screen, "Selection", typeof(Image)).GetComponent<Image>();
        overlay.gameObject.SetActive(false);

        List<UIInventoryItemTab> tabs = new List<UIInventoryItemTab>();
        foreach (ItemType content in Enum.GetValues(typeof(ItemType)))
        {
            UIInventoryItemTab tab = Child(screen, content.ToString(), typeof(Image)).AddComponent<UIInventoryItemTab>();
            Set(tab, "m_normal", Icon(content + "Tab"));
            Set(tab, "m_selected", Icon(content + "TabSelected"));
            Set(tab, "m_content", content);
            tabs.Add(tab);
        }

        List<UIInventoryItemSlot> slots = new List<UIInventoryItemSlot>();
        for (int i = 0; i < 4; i++)
        {
            GameObject go = Child(screen, "Slot" + i, typeof(Image));
            ((RectTransform)go.transform).anchoredPosition = new Vector2(80f * (i + 1), 0f);
            Text stack = Child(go, "Stack", typeof(Text)).GetComponent<Text>();
            UIInventoryItemSlot slot = go.AddComponent<UIInventoryItemSlot>();
            Set(slot, "m_selectedOverlay", overlay);
            Set(slot, "m_parentCanvas", canvas);
            Set(slot, "m_dragIcon", dragIcon);
            Set(slot, "m_stackSizeText", stack);
            slot.ID = i;
            slots.Add(slot);
        }

        List<UIInventoryEquipSlot> equipSlots = new List<UIInventoryEquipSlot>();
        foreach (PlayerEquipSlotType type in new[] { PlayerEquipSlotType.Weapon, PlayerEquipSlotType.Torso, PlayerEquipSlotType.Mount, PlayerEquipSlotType.PrimaryUsable })
        {
            UIInventoryEquipSlot slot = Child(screen, type.ToString(), typeof(Image)).AddComponent<UIInventoryEquipSlot>();
            Set(slot, "m_selectedOverlay", overlay);
            Set(slot, "m_parentCanvas", canvas);
            Set(slot, "m_dragIcon", dragIcon);
            Set(slot, "m_equipType", type);
            equipSlots.Add(slot);
        }

        InventoryScreen inventory = screen.AddComponent<InventoryScreen>();
        Set(inventory, "m_items", items);
        Set(inventory, "m_icons", icons.ToArray());
        Set(inventory, "m_tabs", tabs.ToArray());
        Set(inventory, "m_slots", slots.ToArray());
        Set(inventory, "m_equipSlots", equipSlots.ToArray());
    }
}

/// <summary>
/// The example's inventory screen. When it starts (after the slots' Awake hid them) it selects
/// the Usable tab, fills Slot0 with 3 potions, Slot1 with the armour and Slot2 with the axe
/// (Slot3 stays hidden), and equips the sword, the whistle (Mount) and a potion (PrimaryUsable),
/// leaving Torso empty.
/// </summary>
public class InventoryScreen : MonoBehaviour
{
    [SerializeField]
    private Object[] m_items;

    [SerializeField]
    private Sprite[] m_icons;

    [SerializeField]
    private UIInventoryItemTab[] m_tabs;

    [SerializeField]
    private UIInventoryItemSlot[] m_slots;

    [SerializeField]
    private UIInventoryEquipSlot[] m_equipSlots;

    /// <summary>The equip slot each of the first three items starts in.</summary>
    static readonly PlayerEquipSlotType[] s_equipped = { PlayerEquipSlotType.PrimaryUsable, PlayerEquipSlotType.Weapon, PlayerEquipSlotType.Mount };

    /// <summary>The items, indexed by content ID (EquipableItem or UsableItem).</summary>
    public Object[] Items { get { return m_items; } }

    private void Start()
    {
        foreach (UIInventoryItemTab tab in m_tabs)
        {
            tab.OnContentChanged(ItemType.Usable);
        }
        Fill(m_slots[0], 0, 3);
        Fill(m_slots[1], 3, 1);
        Fill(m_slots[2], 4, 1);
        foreach (UIInventoryEquipSlot slot in m_equipSlots)
        {
            int id = Array.IndexOf(s_equipped, slot.EquipType);
            if (id < 0) slot.ClearContent();
            else slot.SetContent(ContentOf(id), id, m_icons[id]);
        }
    }

    private ItemType ContentOf(int id)
    {
        return m_items[id] is UsableItem ? ItemType.Usable : ItemType.Equipable;
    }

    /// <summary>Shows the item in the slot with its stack size.</summary>
    private void Fill(UIInventoryItemSlot slot, int id, int stackSize)
    {
        slot.Show();
        slot.Content = ContentOf(id);
        slot.ContentID = id;
        slot.SetIcon(m_icons[id]);
        slot.EquipSlotIcon = m_icons[id];
        slot.SetStackSize(stackSize);
    }
}
