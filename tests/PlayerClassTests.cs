/*
 * Tests the player class manager: the three class models, switching between them, and the UMA
 * avatar recipes that PlayerAvatarUtils.GenerateAvatar builds from each class's gender, template
 * and equipped items. Classes and Class find the manager on "Player" on every call. Wearable makes
 * an avatar slot and its overlay in memory and registers them in Resources under "Test/<slot>", so
 * GenerateAvatar loads a test item through the same path lookup as other items. Slots joins the
 * recipe's slot asset names in order, so assertions compare both which parts are present and where
 * they sit.
 */
using System;
using System.IO;
using System.Linq;
using Beldavik.Customization;
using RootMotion.FinalIK;
using UMA;
using UnityEngine;
using Xunit;

/// <summary>Player classes: setup, switching, avatar regeneration, customization and recipe rules.</summary>
public class PlayerClassTests : SceneTest
{
    /// <summary>
    /// One frame lets the classes and their avatars finish setup before each test.
    /// </summary>
    public PlayerClassTests() { Frames(1); }

    static readonly Color Red = new Color(1f, 0f, 0f, 1f);

    static PlayerClassManager Classes { get { return Find<PlayerClassManager>("Player"); } }

    static PlayerClass Class(PlayerClassType type) { return Classes.GetPlayerClass(type); }

    static string Slots(PlayerClass playerClass)
    {
        // Names keep the recipe's order, which the recipe tests rely on.
        return string.Join(",", playerClass.umaDynamicAvatar.umaData.umaRecipe.slotDataList.Select(s => s.asset.name));
    }

    /// <summary>An item whose male avatar slot (Resources Test/&lt;slot&gt;) inherits overlays from the given slot.</summary>
    static EquipableItem Wearable(EquipableType type, string slot, AvatarSlot inheritFrom)
    {
        // The slot data and overlay get the slot's name, which is what Slots and the overlay lists
        // show.
        AvatarSlot avatarSlot = ScriptableObject.CreateInstance<AvatarSlot>();
        avatarSlot.umaSlotData = ScriptableObject.CreateInstance<SlotDataAsset>();
        avatarSlot.umaSlotData.name = slot;
        avatarSlot.inheritOverlaysFrom = inheritFrom;
        avatarSlot.overlays = new[] { new AvatarOverlay { umaOverlay = ScriptableObject.CreateInstance<OverlayDataAsset>() } };
        avatarSlot.overlays[0].umaOverlay.name = slot;
        Resources.Register("Test/" + slot, avatarSlot);
        EquipableItem item = ScriptableObject.CreateInstance<EquipableItem>();
        item.type = type;
        item.maleAvatarSlotPath = "Test/" + slot;
        return item;
    }

    [Fact]
    public void Setup_BuildsThreeModels_ShowsTheWarrior_WithHelmetRecipeAndItemModels()
    {
        GameObject player = GameScene.Player;
        Assert.True(player.transform.Find("Warrior").gameObject.activeSelf);
        Assert.False(player.transform.Find("Ranger").gameObject.activeSelf);
        Assert.False(player.transform.Find("Mage").gameObject.activeSelf);
        PlayerClass warrior = Class(PlayerClassType.Warrior);
        Assert.Same(warrior, Classes.CurrentClass);
        Assert.Equal(warrior.Stats.MaxHealth, Find<PlayerCharacter>("Player").Stats.MaxHealth);
        // With a helmet equipped, the recipe has MaleHelmet and no hair slot.
        Assert.Equal("MaleTorso,MaleHands,MaleLegs,MaleFeet,MaleHead,Eyes,InnerMouth,MaleHelmet,MaleUnderwear", Slots(warrior));
        Assert.Equal("HumanMale", warrior.umaDynamicAvatar.umaData.umaRecipe.raceData.name);

        // Item models sit in the items' mount sockets and follow the slots.
        Assert.Equal("HipSocket", warrior.weaponModels.Single().parent.name);
        Assert.Equal("BackSocket", warrior.shieldModel.parent.name);
        Assert.Equal("QuiverSocket", Class(PlayerClassType.Ranger).quiverModel.parent.name);
        Assert.Equal("RifleModel", Class(PlayerClassType.Ranger).quickSwapWeaponModels.Single().name);
        Transform sword = warrior.weaponModels[0];
        // Equipping the Staff destroys the sword model. Unity's == reports a destroyed object as
        // null, which Assert.Null would not see.
        warrior.SetEquippedItem(GameScene.Staff, PlayerEquipSlotType.Weapon);
        Assert.True(sword == null);
        Assert.Equal("StaffModel", warrior.weaponModels.Single().name);
        // Clearing the shield removes its model, and no ShieldModel remains under the back socket.
        warrior.ClearEquippedItem(PlayerEquipSlotType.Shield);
        Assert.Null(warrior.shieldModel);
        Assert.Null(warrior.model.transform.Find("Hips/Spine/BackSocket/ShieldModel"));
    }

    [Fact]
    public void Switching_ChangesTheActiveModelStatsAndAim_RefusesLocked_AndCycles()
    {
        PlayerClass ranger = Class(PlayerClassType.Ranger);
        // An active skill instance on the ranger shows that switching to it ends the cast.
        ranger.castingSkillInstance = new SkillInstance();
        int messages = 0;
        Classes.gameObject.AddComponent<ClassChangeProbe>().Changed += () => messages++;
        Capture(() => Press("Class_Ranger"));
        Assert.Same(ranger, Classes.CurrentClass);
        Assert.True(ranger.model.activeSelf);
        Assert.False(Class(PlayerClassType.Warrior).model.activeSelf);
        Assert.Equal(ranger.Stats.MaxHealth, Find<PlayerCharacter>("Player").Stats.MaxHealth);
        Assert.False(ranger.castingSkillInstance.IsActive);
        Assert.Equal(1, messages);
        // Reflection reads the aim controller's private m_aimIK to check that it now targets the
        // ranger model's AimIK.
        AimIK aim = (AimIK)typeof(PlayerAimController).GetField("m_aimIK", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Find<PlayerAimController>("Player"));
        Assert.Same(ranger.model.GetComponent<AimIK>(), aim);

        // The locked mage is refused: the ranger stays current, the mage model stays hidden and no
        // message is sent.
        Capture(() => Press("Class_Mage"));
        Assert.Same(ranger, Classes.CurrentClass);
        Assert.False(Class(PlayerClassType.Mage).model.activeSelf);

        // Cycling goes ranger to warrior, then warrior to ranger. The count of 3 is one message
        // per successful switch.
        Capture(() => Press("CycleClass"));
        Assert.Same(Class(PlayerClassType.Warrior), Classes.CurrentClass);
        ranger.castingSkillInstance = new SkillInstance();
        Capture(() => Press("CycleClass"));
        Assert.Same(ranger, Classes.CurrentClass);
        Assert.False(ranger.castingSkillInstance.IsActive);
        Assert.Equal(3, messages);
    }

    /// <summary>Counts the OnPlayerClassChanged messages the player gets.</summary>
    class ClassChangeProbe : MonoBehaviour
    {
        /// <summary>
        /// Unity calls OnPlayerClassChanged by name when that message reaches the object, and this
        /// raises Changed.
        /// </summary>
        public event Action Changed;
        void OnPlayerClassChanged() { Changed(); }
    }

    [Fact]
    public void Regeneration_WithoutHelmet_RebuildsTheSameAvatarWithHair_AndLogsBadSlotPaths()
    {
        PlayerClass warrior = Class(PlayerClassType.Warrior);
        UMADynamicAvatar avatar = warrior.umaDynamicAvatar;
        // Without a helmet, regeneration reuses the same avatar object with a same-race update,
        // and MaleHair takes the helmet's place.
        warrior.ClearEquippedItem(PlayerEquipSlotType.Helmet);
        Capture(() => PlayerAvatarUtils.GenerateAvatar(warrior));
        Assert.Same(avatar, warrior.umaDynamicAvatar);
        Assert.Equal("SameRace", avatar.LastUpdate);
        Assert.Equal("MaleTorso,MaleHands,MaleLegs,MaleFeet,MaleHead,Eyes,InnerMouth,MaleHair,MaleUnderwear", Slots(warrior));

        EquipableItem hat = ScriptableObject.CreateInstance<EquipableItem>();
        hat.name = "Hat";
        warrior.helmet = hat;
        // A helmet with no slot path logs a warning, and a path that fails to load logs an error.
        // In both cases the hair stays, so only a loaded helmet hides it.
        Assert.Contains("[warning] You did not assign an avatar slot-data path for the item Hat", Capture(() => PlayerAvatarUtils.GenerateAvatar(warrior)));
        hat.maleAvatarSlotPath = "Avatar/Items/Missing";
        Assert.Contains("[error] Failed to load avatar slot-data for item Hat", Capture(() => PlayerAvatarUtils.GenerateAvatar(warrior)));
        Assert.Contains("MaleHair", Slots(warrior));
    }

    [Fact]
    public void Customization_FromTheSession_OrTheTemplate()
    {
        PlayerClass ranger = Class(PlayerClassType.Ranger);
        // The ranger is female with a height of 0.7 and female hair.
        Assert.Equal(PlayerGender.Female, ranger.Gender);
        Assert.Equal("HumanFemale", ranger.umaDynamicAvatar.umaData.umaRecipe.raceData.name);
        Assert.Equal(0.7f, ranger.umaDynamicAvatar.umaData.umaRecipe.GetDna<UMADnaHumanoid>().height);
        Assert.Contains("FemaleHair", Slots(ranger));

        PlayerClass mage = Class(PlayerClassType.Mage);
        Assert.Equal(PlayerGender.Male, mage.Gender);
        UMADnaHumanoid dna = mage.umaDynamicAvatar.umaData.umaRecipe.GetDna<UMADnaHumanoid>();
        // The mage's height equals the male template's, 0.55, and its recipe has no hair slot.
        Assert.Equal(GameScene.MaleTemplate.dna.humanoidDNA.height, dna.height);
        Assert.Equal(0.55f, dna.height);
        Assert.DoesNotContain("Hair", Slots(mage));
    }

    [Fact]
    public void Recipe_TemplateFallbacks_Underwear_HelmetHidesHair_InheritedOverlays()
    {
        PlayerClass warrior = Class(PlayerClassType.Warrior);
        AvatarSlot skin = GameScene.MaleTemplate.skin;
        // The Tunic inherits overlays from the template's skin slot.
        warrior.torso = Wearable(EquipableType.Torso, "Tunic", skin);
        AvatarSlot baseSlot = ScriptableObject.CreateInstance<AvatarSlot>();
        baseSlot.overlays = new[] { new AvatarOverlay { umaOverlay = ScriptableObject.CreateInstance<OverlayDataAsset>(), overlayType = AvatarOverlay.OverlayType.Color, color = Red } };
        baseSlot.overlays[0].umaOverlay.name = "Cloth";
        Capture(() => PlayerAvatarUtils.GenerateAvatar(warrior));
        // Item slots replace the template part and come after the remaining ones; the legs are the
        // template's, so the underwear stays; the helmet keeps the hair out (stubble is an overlay).
        Assert.Equal("MaleHands,MaleLegs,MaleFeet,Tunic,MaleHead,Eyes,InnerMouth,MaleHelmet,MaleUnderwear", Slots(warrior));
        // Hands (index 0) and Tunic (index 3) share one overlay list object. It holds the skin
        // overlays with Tunic inserted after MaleBody.
        SlotData[] slots = warrior.umaDynamicAvatar.umaData.umaRecipe.slotDataList;
        Assert.Same(slots[0].GetOverlayList(), slots[3].GetOverlayList());
        Assert.Equal("MaleBody,Tunic,MaleHead,MaleEyebrows,MaleHairStubble,FaceMarking", string.Join(",", slots[3].GetOverlayList()));

        // Breeches replace MaleLegs. With the template's legs gone, the underwear slot is dropped.
        warrior.trousers = Wearable(EquipableType.Trousers, "Breeches", baseSlot);
        Capture(() => PlayerAvatarUtils.GenerateAvatar(warrior));
        Assert.Equal("MaleHands,MaleFeet,Tunic,Breeches,MaleHead,Eyes,InnerMouth,MaleHelmet", Slots(warrior));
        // Inheriting from a slot not yet in the recipe starts from that slot's own overlays.
        OverlayData[] breeches = warrior.umaDynamicAvatar.umaData.umaRecipe.slotDataList[3].GetOverlayList().ToArray();
        // Breeches start from the base slot's red Cloth overlay and then add their own overlay in
        // white.
        Assert.Equal("Cloth,Breeches", string.Join(",", (object[])breeches));
        Assert.Equal(Red, breeches[0].colorData.color);
        Assert.Equal(Color.white, breeches[1].colorData.color);
    }
}
