/*
 * Drives the skill screen only through its buttons and the SkillWindow key, then reads the texts,
 * button states and slot positions under UI/Menu/SkillScreen/Panel. Expected values come from
 * SkillDatabase lists, picked by class type, and from the player's Inventory gold. Browsing is
 * checked against a model index clamped to the list, so each Next or Previous must move the
 * on-screen selection and slots the same way. Unlock and Equip tests chain steps in order, because
 * rank, gold and equipped slots carry over from one click to the next.
 */
using System.Collections.Generic;
using Beldavik.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The skill screen (UI/Menu/SkillScreen) and the SkillManager rules behind it.</summary>
public class SkillTests : SceneTest
{
    const string Screen = "UI/Menu/SkillScreen/";
    const string Panel = Screen + "Panel/";

    static string TextOf(string name) { return Find<Text>(Panel + name).text; }

    /// <summary>
    /// UnityEvent.Invoke calls the listeners whatever the button's interactable flag says, so a
    /// click reaches the game logic even on a disabled button.
    /// </summary>
    static void Click(string name) { Find<Button>(Panel + name).onClick.Invoke(); }

    static bool Active(string name) { return GameObject.Find(Panel + name).activeSelf; }

    /// <summary>Clicks Next or Previous and runs the scroll (0.2 s) and the short delay after it.</summary>
    static void Browse(string button) { Click(button); Frames(12); }

    static PlayerClassType CurrentClass { get { return PlayerController.GetInstance().CurrentClass.Type; } }

    static List<Skill> Skills(PlayerClassType type)
    {
        // Any type other than Warrior or Ranger falls to the mage list.
        return type == PlayerClassType.Warrior ? SkillDatabase.WarriorSkills
            : type == PlayerClassType.Ranger ? SkillDatabase.RangerSkills : SkillDatabase.MageSkills;
    }

    [Fact]
    public void SkillWindowOpensPausedAndCloseResumes()
    {
        UISkillScreen screen = Find<UISkillScreen>("UI/Menu/SkillScreen");
        Press("SkillWindow");
        Assert.True(screen.IsOpen);
        Assert.True(GameObject.Find(Screen + "Panel").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("1000", TextOf("Gold"));
        Assert.Equal(Skills(CurrentClass)[0].Name, TextOf("Name"));
        Assert.Equal("Rank 0/3", TextOf("Rank"));
        Assert.False(Find<Button>(Panel + "Tabs/Mage").interactable);

        // A second press of the key leaves the screen open; only the Close button closes it and
        // sets timeScale back to 1.
        Press("SkillWindow");
        Assert.True(screen.IsOpen);
        Click("Close");
        Assert.False(screen.IsOpen);
        Assert.False(GameObject.Find(Screen + "Panel").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void NextAndPreviousBrowseTheRingOfSlotsAndTabsSwitchClass()
    {
        Press("SkillWindow");
        // Turns back in the middle of the list and at both ends.
        BrowseSteps(Skills(CurrentClass), "PNNNNPPPPNPNNNN" + new string('N', 10) + "P");

        Find<Button>(Panel + "Tabs/Ranger").onClick.Invoke();
        Assert.Equal(SkillDatabase.RangerSkills[0].Name, TextOf("Name"));
        AssertSlotsShow(SkillDatabase.RangerSkills, 0);
        BrowseSteps(SkillDatabase.RangerSkills, "NNPNNN");
    }

    /// <summary>Browses N(ext) and P(revious) steps; each selects the skill at Nexts less Previouses, held within the list.</summary>
    static void BrowseSteps(List<Skill> skills, string steps)
    {
        int selected = 0;
        foreach (char step in steps)
        {
            Browse(step == 'N' ? "Next" : "Previous");
            // The clamp copies the screen's ends: at index 0 a Previous gives Max(0, -1) = 0; at
            // the last index a Next stays at Count - 1.
            selected = System.Math.Max(0, System.Math.Min(skills.Count - 1, selected + (step == 'N' ? 1 : -1)));
            Assert.Equal(skills[selected].Name, TextOf("Name"));
            AssertSlotsShow(skills, selected);
        }
    }

    /// <summary>Every slot on screen (two spacings either side of the selection) shows the skill at its place.</summary>
    static void AssertSlotsShow(List<Skill> skills, int selected)
    {
        var shown = new HashSet<int>();
        for (int i = 0; i < 5; i++)
        {
            UISkillSlot slot = Find<UISkillSlot>(Panel + "Slots/Slot" + i);
            // Slots sit 100 units apart, so an x of -200 rounds to offset -2 and an x of 0 to the
            // selected skill.
            int offset = (int)System.Math.Round(slot.RectTransform.anchoredPosition.x / 100f);
            // Hidden slots, and slots scrolled past two spacings, take no part in the check.
            if (!slot.gameObject.activeSelf || offset < -2 || offset > 2) continue;
            Assert.Equal(selected + offset, slot.SkillIndex);
            Assert.Same(skills[selected + offset].SkillWindowIcon, slot.GetComponent<Image>().overrideSprite);
            shown.Add(offset);
        }
        for (int offset = -2; offset <= 2; offset++)
        {
            int index = selected + offset;
            // Each offset must be shown exactly when its index is in the list; at selection 0,
            // offsets -2 and -1 must be empty.
            Assert.Equal(index >= 0 && index < skills.Count, shown.Contains(offset));
        }
    }

    [Fact]
    public void UnlockSpendsGoldAndShowsTheNextRank()
    {
        Press("SkillWindow");
        Skill skill = Skills(CurrentClass)[0];
        Click("Unlock");
        // The first rank costs 100 here, taking the starting 1000 gold down to 900.
        Assert.Equal(900, GameScene.Player.GetComponent<Inventory>().Gold);
        Assert.Equal("900", TextOf("Gold"));
        Assert.Equal("Rank 1/3", TextOf("Rank"));
        Assert.Equal(skill.GetRank(0).Stats, TextOf("CurrentStats"));
        Assert.Equal("Next Rank: " + skill.GetRank(1).Stats, TextOf("NextStats"));
        Assert.Equal(skill.GetRank(1).Price.ToString(), TextOf("RequiredGold"));
        Assert.True(Active("RequiredLevel"));
        Assert.Equal("Reach level 5 to unlock the next rank", TextOf("RequiredLevel"));
        Assert.False(Find<Button>(Panel + "Unlock").interactable);

        // The click goes through despite the disabled button, so the unchanged gold and rank show
        // that the skill logic itself refuses the rank.
        Click("Unlock"); // above the player's level
        Assert.Equal("900", TextOf("Gold"));
        Assert.Equal("Rank 1/3", TextOf("Rank"));

        Browse("Next");
        GameScene.Player.GetComponent<Inventory>().Gold = 50;
        // The next skill is still at rank 0, and 50 gold does not buy it, so neither gold nor rank
        // change.
        Click("Unlock"); // not enough gold
        Assert.Equal("50", TextOf("Gold"));
        Assert.Equal("Rank 0/3", TextOf("Rank"));
    }

    [Fact]
    public void EquipFillsFourSlotsThenTheDialogTellsAllAreFull()
    {
        Press("SkillWindow");
        PlayerClass playerClass = PlayerController.GetInstance().CurrentClass;
        List<Skill> skills = Skills(playerClass.Type);
        Assert.False(Find<Button>(Panel + "Equip").interactable); // locked
        for (int i = 0; i < 5; i++)
        {
            if (i > 0) Browse("Next");
            Click("Unlock");
            Assert.True(Find<Button>(Panel + "Equip").interactable);
            Click("Equip");
            // Only four slots exist: the first four equips fill slots 0 to 3 in order, and the
            // fifth opens the full-slots dialog.
            if (i < 4)
            {
                Assert.Same(skills[i], playerClass.skills[i]);
                Assert.False(Active("Equip"));
                Assert.True(Active("Unequip"));
            }
        }
        Assert.True(GameObject.Find("UI/DialogBox/Panel").activeSelf);
        Assert.Equal("All skill slots are full. Free one of the slots in order to equip a new skill.",
            Find<Text>("UI/DialogBox/Panel/Text").text);
        // After the refused equip the Equip button stays, because the skill was not equipped.
        Assert.True(Active("Equip"));
        Find<Button>("UI/DialogBox/Panel/OK").onClick.Invoke();
        Assert.False(GameObject.Find("UI/DialogBox/Panel").activeSelf);

        // Going back to skill 3 and unequipping it frees slot 3, which the fifth skill then takes.
        Browse("Previous");
        Click("Unequip");
        Assert.Null(playerClass.skills[3]);
        Assert.True(Active("Equip"));
        Browse("Next");
        Click("Equip");
        Assert.Same(skills[4], playerClass.skills[3]);
    }
}
