// The host's part: the skill screen (UI/Menu/SkillScreen), the dialog box and the player's gold.
using Beldavik.UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    /// <summary>ID the menu state machine opens the skill screen by.</summary>
    const int SkillScreenID = 1;

    /// <summary>
    /// Builds the skill screen and the dialog box it uses under the shared UI root, and readies the
    /// Player with an Inventory and a SkillManager. Every serialized field is set through Set while
    /// the roots are still inactive, so each component has its references before the final
    /// activation in Build wakes it.
    /// </summary>
    static partial void BuildSkillScreen()
    {
        // Reuses an Inventory that an earlier area may have put on the Player, or adds one, then
        // sets its private m_gold to 1000 as the starting gold.
        Inventory inventory = Player.GetComponent<Inventory>() ?? Player.AddComponent<Inventory>();
        Set(inventory, "m_gold", 1000);
        // Adds a SkillManager only when none is present, so one added by another area is kept.
        if (Player.GetComponent<SkillManager>() == null) Player.AddComponent<SkillManager>();

        // Transform.Find matches direct children by name, so an existing UI/Menu made by another
        // area is reused and only one is ever created here.
        Transform found = UI.transform.Find("Menu");
        GameObject menu = found != null ? found.gameObject : Child(UI, "Menu", typeof(RectTransform));
        // The skill screen receives this machine through m_menuStateMachine and is registered
        // under SkillScreenID, so other screens on Menu can share the same machine.
        MenuStateMachine machine = menu.GetComponent<MenuStateMachine>() ?? menu.AddComponent<MenuStateMachine>();

        // UI/DialogBox: its panel (text and OK button) stays hidden until Open.
        GameObject box = Child(UI, "DialogBox", typeof(RectTransform));
        GameObject boxPanel = Child(box, "Panel", typeof(RectTransform));
        // The dialog starts with its panel inactive; UIDialogBox is given the panel, its Text and
        // its OK Button as its own fields.
        boxPanel.SetActive(false);
        UIDialogBox dialog = box.AddComponent<UIDialogBox>();
        Set(dialog, "m_panel", boxPanel);
        Set(dialog, "m_text", Child(boxPanel, "Text", typeof(RectTransform)).AddComponent<Text>());
        Set(dialog, "m_okButton", Child(boxPanel, "OK", typeof(RectTransform)).AddComponent<Button>());

        // UI/Menu/SkillScreen: the state runs on the screen object, its content is on Panel.
        GameObject screenObject = Child(menu, "SkillScreen", typeof(RectTransform));
        GameObject panel = Child(screenObject, "Panel", typeof(RectTransform));
        // Only Panel is hidden. The UISkillScreen component sits on its active parent, so the
        // screen state still runs while its content is off.
        panel.SetActive(false);
        UISkillScreen screen = screenObject.AddComponent<UISkillScreen>();
        Set(screen, "m_id", SkillScreenID);
        Set(screen, "m_panel", panel);
        Set(screen, "m_menuStateMachine", machine);
        Set(screen, "m_dialogBox", dialog);
        // Each pair is the UISkillScreen field name and the Panel child name. For example,
        // m_playerGold gets a Text on Panel/Gold.
        foreach (string[] text in new[] {
            new[] { "m_playerGold", "Gold" }, new[] { "m_skillName", "Name" }, new[] { "m_skillRank", "Rank" },
            new[] { "m_currentRankStats", "CurrentStats" }, new[] { "m_nextRankStats", "NextStats" },
            new[] { "m_nextRankRequiredLevel", "RequiredLevel" }, new[] { "m_nextRankRequiredGold", "RequiredGold" } })
        {
            // Set throws ArgumentException when UISkillScreen has no field with that name, so a
            // misspelled pair stops the build.
            Set(screen, text[0], Child(panel, text[1], typeof(RectTransform)).AddComponent<Text>());
        }
        Set(screen, "m_nextRankRequiredGoldIcon", Child(panel, "RequiredGoldIcon", typeof(RectTransform)).AddComponent<Image>());
        // The unlock, equip and unequip buttons are stored on the screen as well as wired. Next,
        // Previous and Close are only wired to their handlers.
        Set(screen, "m_unlockRankButton", SkillButton(panel, "Unlock", screen.UnlockNextRank));
        Set(screen, "m_equipSkillButton", SkillButton(panel, "Equip", screen.EquipCurrentSkill));
        Set(screen, "m_unequipSkillButton", SkillButton(panel, "Unequip", screen.UnequipCurrentSkill));
        SkillButton(panel, "Next", screen.SelectNextSkill);
        SkillButton(panel, "Previous", screen.SelectPreviousSkill);
        SkillButton(panel, "Close", screen.Close);

        // Five slots in a row, each with its icon Image and the select/deselect Animator.
        GameObject slots = Child(panel, "Slots", typeof(RectTransform));
        // Five slots, named Slot0 to Slot4. The Animator is added before UISkillSlot, and each
        // slot names the states it plays as "Selected" and "Deselected".
        UISkillSlot[] slotArray = new UISkillSlot[5];
        for (int i = 0; i < slotArray.Length; i++)
        {
            GameObject slotObject = Child(slots, "Slot" + i, typeof(RectTransform));
            slotObject.AddComponent<Animator>();
            UISkillSlot slot = slotObject.AddComponent<UISkillSlot>();
            Set(slot, "m_icon", slotObject.AddComponent<Image>());
            Set(slot, "m_selectedAnimState", "Selected");
            Set(slot, "m_deselectedAnimState", "Deselected");
            slotArray[i] = slot;
        }
        Set(screen, "m_slots", slotArray);

        // One tab per class; the image shows the selected sprite for the class on screen.
        GameObject tabs = Child(panel, "Tabs", typeof(RectTransform));
        // One tab per entry, in this order, each named by the enum's ToString, for example
        // Tabs/Ranger.
        PlayerClassType[] classes = { PlayerClassType.Warrior, PlayerClassType.Ranger, PlayerClassType.Mage };
        PlayerClassTab[] tabArray = new PlayerClassTab[classes.Length];
        // The same two sprites are shared by every tab. Each tab swaps its Image between them.
        Sprite normal = new Sprite { name = "TabNormal" }, selected = new Sprite { name = "TabSelected" };
        for (int i = 0; i < classes.Length; i++)
        {
            GameObject tabObject = Child(tabs, classes[i].ToString(), typeof(RectTransform));
            PlayerClassTab tab = tabObject.AddComponent<PlayerClassTab>();
            Set(tab, "m_content", classes[i]);
            Set(tab, "m_button", tabObject.AddComponent<Button>());
            Set(tab, "m_image", tabObject.AddComponent<Image>());
            Set(tab, "m_normalSprite", normal);
            Set(tab, "m_selectedSprite", selected);
            tabArray[i] = tab;
        }
        Set(screen, "m_tabs", tabArray);
        // Sets the spacing between slots to 100 and their scroll speed to 5.
        Set(screen, "m_slotSpacing", 100f);
        Set(screen, "m_slotScrollSpeed", 5f);
    }

    /// <summary>A button of the skill screen, its click wired as in the inspector.</summary>
    static Button SkillButton(GameObject panel, string name, UnityEngine.Events.UnityAction onClick)
    {
        // Adds the Button on a new child of the panel named by name, attaches the handler to
        // onClick and returns the Button so the caller can store it.
        Button button = Child(panel, name, typeof(RectTransform)).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }
}
