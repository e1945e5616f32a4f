/*
 * Tests drive the attribute and inventory screens of a loaded scene with text commands sent
 * through Commands.Run, then check the events, text and sprites that result. Each test gets
 * components by scene path with Find and hooks counters or lists to their events. It then issues
 * click, pointer or call commands and steps frames where timing matters. Item sprites and assets
 * are loaded from Resources under Inventory/. xUnit builds a new instance for each test, so the
 * constructor's frame runs before every test body.
 */
using System;
using System.Collections.Generic;
using Beldavik.UI;
using Symbiosis;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Attribute rows, inventory item and equip slots and tabs, through UI/Attributes and UI/Inventory.</summary>
public class InventoryUITests : SceneTest
{
    /// <summary>
    /// Scene paths are built as Inv + "Slot0", so the prefix must keep its trailing slash.
    /// </summary>
    const string Inv = "UI/Inventory/";

    public InventoryUITests()
    {
        Frames(1); // the screens set themselves up when they start
    }

    /// <summary>
    /// Commands are plain text, such as "click &lt;path&gt;", "pointer down &lt;path&gt;", "pointer
    /// drop &lt;target&gt; &lt;source&gt;" or "call &lt;path&gt;:&lt;Component&gt; &lt;Method&gt;
    /// &lt;args&gt;".
    /// </summary>
    static void Run(string command) { Commands.Run(command); }

    /// <summary>
    /// Item("Icons/Axe") loads "Inventory/Icons/Axe", the same resource path that the SetContent
    /// call further down passes as text.
    /// </summary>
    static T Item<T>(string name) where T : UnityEngine.Object { return Resources.Load<T>("Inventory/" + name); }

    /// <summary>
    /// The Strength row spends and refunds the current class's attribute points, and the row's
    /// events count each real change.
    /// </summary>
    [Fact]
    public void LevelUpGivesEveryClassPointsAndStats_TheRowSpendsThemAndRefunds()
    {
        AttributeField row = Find<AttributeField>("UI/Attributes/Strength");
        PlayerClass playerClass = Find<AttributeScreen>("UI/Attributes").PlayerClass;
        PlayerClass ranger = Find<PlayerClassManager>("Player").GetPlayerClass(PlayerClassType.Ranger);
        // The screen must show the controller's current class, or the points granted below would
        // land on a different object.
        Assert.Same(PlayerController.GetInstance().CurrentClass, playerClass);
        Text value = Find<Text>("UI/Attributes/Strength/Value");
        int start = playerClass.Attributes.Strength, changed = 0, tooltips = 0;
        row.ValueChanged += f => changed++;
        row.ShowingTooltip += f => tooltips++;
        Assert.Equal(start.ToString(), value.text);
        Assert.Equal("Strength", Find<Text>("UI/Attributes/Strength/Name").text);
        Run("click UI/Attributes/Strength/Plus"); // level 1: no points
        Assert.Equal(start, playerClass.Attributes.Strength);

        int health = playerClass.Health, maxHealth = playerClass.Stats.MaxHealth;
        // Granting 130 XP gives 3 points to the current class and also to the ranger. It raises
        // max health by 10 but leaves current health where it was.
        Run("call Player:PlayerCharacter GainXP 130");
        Assert.Equal(3, playerClass.AttributePoints);
        Assert.Equal(3, ranger.AttributePoints);
        Assert.Equal(maxHealth + 10, playerClass.Stats.MaxHealth);
        Assert.Equal(health, playerClass.Health);
        // Four Plus clicks with only 3 points: the fourth is refused, so strength rises by 3,
        // points fall to 0 and ValueChanged fires 3 times, not 4.
        for (int i = 0; i < 4; i++) Run("click UI/Attributes/Strength/Plus");
        Assert.Equal((start + 3).ToString(), value.text);
        Assert.Equal(start + 3, playerClass.Attributes.Strength);
        Assert.Equal(0, playerClass.AttributePoints);
        Assert.Equal(3, changed);

        // Four Minus clicks refund the 3 points. The fourth finds strength back at its start value
        // and changes nothing, so changed goes from 3 to 6.
        for (int i = 0; i < 4; i++) Run("click UI/Attributes/Strength/Minus");
        Assert.Equal(start.ToString(), value.text);
        Assert.Equal(3, playerClass.AttributePoints);
        Assert.Equal(6, changed);

        // Clicking the Name label raises ShowingTooltip, not a value change.
        Run("click UI/Attributes/Strength/Name");
        Assert.Equal(1, tooltips);

        // Points are still 3 here, so Plus does nothing only because the row no longer has a
        // class, and ValueChanged stays at 6.
        row.OnPlayerClassChanged(null);
        Run("click UI/Attributes/Strength/Plus");
        Assert.Equal(start, playerClass.Attributes.Strength);
        Assert.Equal(6, changed);
    }

    /// <summary>
    /// Item slots hold back a single press to see whether a second one follows.
    /// </summary>
    [Fact]
    public void ItemSlotTellsClicksFromDoubleClicks()
    {
        UIInventoryItemSlot slot = Find<UIInventoryItemSlot>(Inv + "Slot0");
        UIInventoryItemSlot hidden = Find<UIInventoryItemSlot>(Inv + "Slot3");
        int clicks = 0, doubles = 0;
        slot.Clicked += s => clicks++;
        slot.DoubleClicked += s => doubles++;
        hidden.Clicked += s => clicks++;
        hidden.DoubleClicked += s => doubles++;

        // After one press, Clicked has not fired by frame 5 but has fired by frame 8, so the click
        // is delayed to wait for a possible second press.
        Run("pointer down " + Inv + "Slot0");
        Frames(5);
        Assert.Equal(0, clicks);
        Frames(3);
        Assert.Equal(1, clicks);

        // Two presses 3 frames apart give one DoubleClicked and no extra Clicked, so clicks stays
        // at 1.
        Run("pointer down " + Inv + "Slot0");
        Frames(3);
        Run("pointer down " + Inv + "Slot0");
        Frames(10);
        Assert.Equal(1, doubles);
        Assert.Equal(1, clicks);

        // Slot3 gets two presses in the same frame, yet neither of its handlers is raised, and
        // both counts stay at 1.
        Run("pointer down " + Inv + "Slot3");
        Run("pointer down " + Inv + "Slot3");
        Frames(10);
        Assert.Equal(1, doubles);
        Assert.Equal(1, clicks);

        Text stack = Find<Text>(Inv + "Slot0/Stack");
        Assert.True(stack.gameObject.activeSelf);
        Assert.Equal("3", stack.text);
        Assert.False(GameObject.Find(Inv + "Slot1/Stack").activeSelf); // equipable
        // A stack size of 0 hides the stack label that showed "3".
        slot.SetStackSize(0);
        Assert.False(stack.gameObject.activeSelf);
    }

    [Fact]
    public void ItemSlotDragsAndDrops()
    {
        GameObject icon = GameObject.Find(Inv + "DragIcon");
        UIInventoryItemSlot armour = Find<UIInventoryItemSlot>(Inv + "Slot1");
        // Starting a drag on Slot1 shows the shared DragIcon with Slot1's armour icon, placed on
        // Slot1.
        Run("pointer begin " + Inv + "Slot1");
        Assert.True(icon.activeSelf);
        Assert.Same(Item<Sprite>("Icons/Armour"), icon.GetComponent<Image>().overrideSprite);
        Assert.Equal(armour.transform.position, icon.transform.position);
        // While dragging, the icon follows the pointer's slot (Slot3) rather than the dragged one.
        Run("pointer drag " + Inv + "Slot3 " + Inv + "Slot1"); // the pointer over Slot3
        Assert.Equal(GameObject.Find(Inv + "Slot3").transform.position, icon.transform.position);
        Run("pointer end " + Inv + "Slot1");
        Assert.False(icon.activeSelf);

        // Both drop events log "source>target", with the dragged slot named first.
        List<string> drops = new List<string>();
        foreach (string name in new[] { "Slot1", "Slot2", "Slot3" })
        {
            UIInventoryItemSlot slot = Find<UIInventoryItemSlot>(Inv + name);
            slot.ItemDropReceived += (s, t) => drops.Add(s.name + ">" + t.name);
            slot.EquipDropReceived += (e, t) => drops.Add(e.name + ">" + t.name);
        }
        // Of the four drops, only Slot1 onto Slot2 and Weapon onto Slot3 log anything. Slot1 onto
        // itself and Weapon onto Slot2 raise nothing.
        Run("pointer drop " + Inv + "Slot2 " + Inv + "Slot1");
        Run("pointer drop " + Inv + "Slot1 " + Inv + "Slot1");
        Run("pointer drop " + Inv + "Slot2 " + Inv + "Weapon");
        Run("pointer drop " + Inv + "Slot3 " + Inv + "Weapon");
        Assert.Equal(new[] { "Slot1>Slot2", "Weapon>Slot3" }, drops);
    }

    [Fact]
    public void EquipSlotHoldsContentAndTakesDrops()
    {
        UIInventoryEquipSlot weapon = Find<UIInventoryEquipSlot>(Inv + "Weapon");
        UIInventoryEquipSlot torso = Find<UIInventoryEquipSlot>(Inv + "Torso");
        Image image = weapon.GetComponent<Image>();
        // The Weapon slot starts with content ID 1 and the sword sprite.
        Assert.Equal(1, weapon.ContentID);
        Assert.Same(Item<Sprite>("Icons/Sword"), image.sprite);
        // Clearing sets the ID to -1 and the Icon to null, and makes the image fully transparent
        // instead of removing its sprite.
        weapon.ClearContent();
        Assert.Equal(-1, weapon.ContentID);
        Assert.Null(weapon.Icon);
        Assert.Equal(0f, image.color.a);
        // The call command passes the item type, the ID and the resource path, which together set
        // all three of Content, ContentID and the sprite.
        Run("call " + Inv + "Weapon:UIInventoryEquipSlot SetContent Equipable 4 Inventory/Icons/Axe");
        Assert.Equal(4, weapon.ContentID);
        Assert.Equal(ItemType.Equipable, weapon.Content);
        Assert.Same(Item<Sprite>("Icons/Axe"), image.sprite);

        List<string> events = new List<string>();
        // Each slot logs clicks, drag starts and equips; OnEquip entries read "item>equip slot".
        foreach (UIInventoryEquipSlot slot in new[] { weapon, torso, Find<UIInventoryEquipSlot>(Inv + "Mount"), Find<UIInventoryEquipSlot>(Inv + "PrimaryUsable") })
        {
            slot.Clicked += s => events.Add("click " + s.name);
            slot.DragStarted += s => events.Add("drag " + s.name);
            slot.OnEquip += (e, i) => events.Add(i.name + ">" + e.name);
        }
        // Only Weapon, which has content after the SetContent call, logs a click and a drag start.
        // The press on Torso and the drag starts on Mount and PrimaryUsable log nothing and leave
        // the DragIcon hidden.
        Run("pointer down " + Inv + "Weapon");
        Run("pointer down " + Inv + "Torso");
        Run("pointer begin " + Inv + "Mount");
        Run("pointer begin " + Inv + "PrimaryUsable");
        Assert.False(GameObject.Find(Inv + "DragIcon").activeSelf);
        Run("pointer begin " + Inv + "Weapon");
        Assert.True(GameObject.Find(Inv + "DragIcon").activeSelf);
        Run("pointer end " + Inv + "Weapon");
        // Slot1 dropped on Torso equips ("Slot1>Torso"), while Slot3 dropped on Torso adds no
        // entry.
        Run("pointer drop " + Inv + "Torso " + Inv + "Slot1");
        Run("pointer drop " + Inv + "Torso " + Inv + "Slot3");
        Assert.Equal(new[] { "click Weapon", "drag Weapon", "Slot1>Torso" }, events);

        // Torso accepts the Armour asset but refuses the Sword.
        Assert.True(torso.IsCompatibleWithItem(Item<EquipableItem>("Armour")));
        Assert.False(torso.IsCompatibleWithItem(Item<EquipableItem>("Sword")));
    }

    [Fact]
    public void TabsShowTheSelectedContent()
    {
        UIInventoryItemTab usable = Find<UIInventoryItemTab>(Inv + "Usable");
        UIInventoryItemTab equipable = Find<UIInventoryItemTab>(Inv + "Equipable");
        // At start the Usable tab shows its selected sprite and the Equipable tab its plain one.
        Assert.Same(Item<Sprite>("Icons/UsableTabSelected"), usable.GetComponent<Image>().overrideSprite);
        Assert.Same(Item<Sprite>("Icons/EquipableTab"), equipable.GetComponent<Image>().overrideSprite);
        // Each tab compares the content type with its own, so the same call deselects Usable and
        // selects Equipable.
        usable.OnContentChanged(ItemType.Equipable);
        equipable.OnContentChanged(ItemType.Equipable);
        Assert.Same(Item<Sprite>("Icons/UsableTab"), usable.GetComponent<Image>().overrideSprite);
        Assert.Same(Item<Sprite>("Icons/EquipableTabSelected"), equipable.GetComponent<Image>().overrideSprite);

        int clicks = 0;
        usable.Clicked += t => clicks++;
        // Tabs raise Clicked at once on each press, so two presses in one frame count 2 with no
        // double-click handling.
        Run("pointer down " + Inv + "Usable");
        Run("pointer down " + Inv + "Usable");
        Assert.Equal(2, clicks);
    }

    [Fact]
    public void EquipUtilsPutEachItemKindInItsSlots()
    {
        PlayerEquipSlotType[] all = (PlayerEquipSlotType[])Enum.GetValues(typeof(PlayerEquipSlotType));
        PlayerEquipSlotType[] weaponSlots = { PlayerEquipSlotType.Weapon, PlayerEquipSlotType.QuickSwapWeapon };
        // Sword, Bow and Staff fit both weapon slots, and every other type fits exactly one.
        // Necklace maps to the slot named Neckless.
        var expected = new Dictionary<EquipableType, PlayerEquipSlotType[]>
        {
            { EquipableType.Sword, weaponSlots }, { EquipableType.Bow, weaponSlots }, { EquipableType.Staff, weaponSlots },
            { EquipableType.Torso, new[] { PlayerEquipSlotType.Torso } }, { EquipableType.Helmet, new[] { PlayerEquipSlotType.Helmet } },
            { EquipableType.Trousers, new[] { PlayerEquipSlotType.Trousers } }, { EquipableType.Boots, new[] { PlayerEquipSlotType.Boots } },
            { EquipableType.Gloves, new[] { PlayerEquipSlotType.Gloves } }, { EquipableType.Shoulders, new[] { PlayerEquipSlotType.Shoulders } },
            { EquipableType.Shield, new[] { PlayerEquipSlotType.Shield } }, { EquipableType.Quiver, new[] { PlayerEquipSlotType.Quiver } },
            { EquipableType.Necklace, new[] { PlayerEquipSlotType.Neckless } }, { EquipableType.Ring, new[] { PlayerEquipSlotType.Ring } },
        };
        // One item instance is reused, and only its type changes on each pass.
        EquipableItem item = ScriptableObject.CreateInstance<EquipableItem>();
        foreach (var pair in expected)
        {
            item.type = pair.Key;
            // Every slot is checked for every type, so a type must be accepted in its listed slots
            // and refused in all the others.
            foreach (PlayerEquipSlotType slot in all)
                Assert.True(Array.IndexOf(pair.Value, slot) >= 0 == PlayerEquipUtils.IsItemCompatibleWithSlot(item, slot), pair.Key + " in " + slot);
        }

        // Whistle fits only Mount, and Potion only the Primary and Secondary usable slots.
        UsableItem mount = Item<UsableItem>("Whistle"), potion = Item<UsableItem>("Potion");
        foreach (PlayerEquipSlotType slot in all)
        {
            Assert.Equal(slot == PlayerEquipSlotType.Mount, PlayerEquipUtils.IsItemCompatibleWithSlot(mount, slot));
            Assert.Equal(slot == PlayerEquipSlotType.PrimaryUsable || slot == PlayerEquipSlotType.SecondaryUsable,
                PlayerEquipUtils.IsItemCompatibleWithSlot(potion, slot));
        }
    }
}
