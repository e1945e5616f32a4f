/*
 * Exercises character behaviour in a loaded scene: a Wolf run by GenericCharacter, and a Player
 * whose health, energy and stats live in the current PlayerClass of its PlayerClassManager. Each
 * test finds these objects by name, acts on them directly or by letting frames pass, and checks
 * the numbers that result. The expected values trace back to the scene's starting stats: the Wolf
 * has 100 health and 50 energy, and the Warrior has 280 max health and 50 max energy. Capture runs
 * calls whose log text a test can inspect, and GameScene.Set changes named fields between steps.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Characters: health, energy, damage, buffs, leveling and regeneration (Wolf and Player).</summary>
public class CharacterTests : SceneTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test begins after one frame has run.
    /// </summary>
    public CharacterTests() { Frames(1); }

    /// <summary>
    /// Found again on every access rather than cached in a field.
    /// </summary>
    static GenericCharacter Wolf { get { return Find<GenericCharacter>("Wolf"); } }

    static PlayerCharacter Player { get { return Find<PlayerCharacter>("Player"); } }

    /// <summary>
    /// The class manager sits on the same Player object as PlayerCharacter.
    /// </summary>
    static PlayerClassManager Classes { get { return Find<PlayerClassManager>("Player"); } }

    /// <summary>Counts the OnDead messages its object gets.</summary>
    class DeathProbe : MonoBehaviour
    {
        /// <summary>
        /// The first test expects exactly one OnDead from a single lethal hit.
        /// </summary>
        public int Deaths;
        void OnDead() { Deaths++; }
    }

    [Fact]
    public void Creature_TakesDamage_Heals_UsesEnergy_AndDiesOnce()
    {
        // Added to the Wolf's object so that an OnDead message sent to that object reaches it.
        DeathProbe probe = GameObject.Find("Wolf").AddComponent<DeathProbe>();
        Capture(() =>
        {
            // Worked from 100 health and 50 energy: 30 damage leaves 70, healing 50 stops at the
            // 100 maximum, spending 20 energy leaves 30, and restoring 100 stops at 50.
            Wolf.TakeDamage(null, 30);
            Assert.Equal(70, Wolf.Health);
            Wolf.Heal(50);
            Assert.Equal(100, Wolf.Health);
            Wolf.ConsumeEnergy(20);
            Assert.Equal(30, Wolf.Energy);
            Wolf.RestoreEnergy(100);
            Assert.Equal(50, Wolf.Energy);
            // 150 damage against 70 health is expected to clamp at 0 rather than go negative.
            Wolf.TakeDamage(null, 150);
        });
        Assert.Equal(0, Wolf.Health);
        Assert.Equal(1, probe.Deaths);
    }

    [Fact]
    public void Buff_RaisesMaxHealthOnce_ZeroDurationStays_SameFrameExpiriesRaiseOnce()
    {
        int changes = 0;
        // This same instance is added again below, and that second add is expected to change
        // nothing.
        Buff buff = new Buff(2f, 50);
        Wolf.AddBuff(buff);
        Wolf.AddBuff(new Buff(0f, 10));
        Wolf.AddBuff(new Buff(2f, 20));
        // Subscribed after the first three adds, so only the repeated add and the later expiries
        // could raise it.
        Wolf.BuffsChanged += c => changes++;
        Wolf.AddBuff(buff);
        // The 100 base plus 50, 10 and 20 from the three distinct buffs gives 180.
        Assert.Equal(180, Wolf.Stats.MaxHealth);
        Assert.Equal(3, Wolf.BuffCount);
        Assert.Equal(0, changes);

        // After 90 frames both two-second buffs have expired together. The zero-duration buff
        // remains, which leaves 100 + 10 = 110 and a single BuffsChanged for both expiries.
        Frames(90);
        Assert.Equal(1, Wolf.BuffCount);
        Assert.Equal(110, Wolf.Stats.MaxHealth);
        Assert.Equal(1, changes);
    }

    [Fact]
    public void PlayerBuffsExpireOnTheCurrentClass()
    {
        int before = Player.Stats.MaxHealth;
        // The bonus shows in Player.Stats. After 40 frames the one-second buff has lapsed and the
        // maximum is back where it started.
        Player.AddBuff(new Buff(1f, 40));
        Assert.Equal(before + 40, Player.Stats.MaxHealth);
        Frames(40);
        Assert.Equal(0, Player.BuffCount);
        Assert.Equal(before, Player.Stats.MaxHealth);
    }

    [Fact]
    public void GainXP_LevelsUp_Notifies_Doubles_AndIgnoresNegative()
    {
        // 130 XP passes the 100 needed for level 2 but not the 300 needed for level 3. Experience
        // is kept as a running total, not reset at each level.
        Capture(() => Player.GainXP(130));
        Assert.Equal(2, Player.Level);
        Assert.Equal(130, Player.Experience);
        Assert.Equal("+130 XP", Find<UnityEngine.UI.Text>("UI/Interface/Notification").text);

        // With DoubleXP on, 50 counts as 100, so 130 becomes 230. A negative amount is expected to
        // leave the total unchanged.
        Player.DoubleXP = true;
        Capture(() => Player.GainXP(50));
        Assert.Equal(230, Player.Experience);
        Capture(() => Player.GainXP(-5));
        Assert.Equal(230, Player.Experience);
    }

    [Fact]
    public void XPTable_ChainsLevelUps_AndStopsAtTheCap()
    {
        // These are the total experience figures needed to reach levels 1 to 4.
        Assert.Equal(new[] { 0, 100, 300, 600 }, new[] { 1, 2, 3, 4 }.Select(RPGUtils.FORMULA_LevelUpExperience));
        int levelUps = 0;
        Player.LeveledUp += c => levelUps++;
        // 650 clears the thresholds for levels 2, 3 and 4 in one call, so LeveledUp is expected
        // three times while the total stays at 650.
        Capture(() => Player.GainXP(650));
        Assert.Equal(4, Player.Level);
        Assert.Equal(650, Player.Experience);
        Assert.Equal(3, levelUps);

        // With the cap set to 5, a large gain stops at level 5. Experience is expected to read 0
        // at the cap, and to stay 0 after a further gain.
        GameScene.Set(Player, "m_maxLevel", 5);
        Capture(() => Player.GainXP(5000));
        Assert.Equal(5, Player.Level);
        Assert.Equal(0, Player.Experience);
        Capture(() => Player.GainXP(5000));
        Assert.Equal(5, Player.Level);
        Assert.Equal(0, Player.Experience);
    }

    [Fact]
    public void PlayerHealth_GoesThroughTheCurrentClass_WithBlockingAndRevive()
    {
        // Player calls are expected to act on this class: 280 - 100 = 180, healing stops at 280,
        // and energy stops at 0 on the way down.
        PlayerClass warrior = Classes.CurrentClass;
        Capture(() =>
        {
            Player.TakeDamage(null, 100);
            Assert.Equal(180, warrior.Health);
            Player.Heal(500);
            Assert.Equal(280, warrior.Health);
            Player.ConsumeEnergy(500);
            Assert.Equal(0, warrior.Energy);
            Player.RestoreEnergy(20);
            Assert.Equal(20, warrior.Energy);

            // A blocked 100-point hit costs only 20.
            Player.IsBlocking = true;
            Player.TakeDamage(null, 100);
            Assert.Equal(260, warrior.Health);
            Player.IsBlocking = false;

            // Reviving a living class is expected to do nothing. After a lethal hit it comes back
            // at 70, a quarter of the 280 maximum.
            warrior.Revive();
            Assert.Equal(260, warrior.Health);
            Player.TakeDamage(null, 1000);
            Assert.Equal(0, warrior.Health);
            warrior.Revive();
        });
        Assert.Equal(70, warrior.Health);
    }

    [Fact]
    public void BlockedHit_IsCutByMaxDamageReduction()
    {
        // The blocked 100-point hit costs 20, an 80 percent cut. The 7-point hit costs 2 rather
        // than 1.4, so the reduced damage is rounded up to a whole point.
        Wolf.IsBlocking = true;
        Wolf.TakeDamage(null, 100);
        Assert.Equal(80, Wolf.Health);
        Wolf.TakeDamage(Player, 7);
        Assert.Equal(78, Wolf.Health);
        // With the reduction at 0, a blocked hit costs its full 10. Without blocking, the
        // reduction of 80 has no effect either.
        GameScene.Set(Wolf, "m_maxDamageReduction", 0);
        Wolf.TakeDamage(null, 10);
        Assert.Equal(68, Wolf.Health);
        Wolf.IsBlocking = false;
        GameScene.Set(Wolf, "m_maxDamageReduction", 80);
        Wolf.TakeDamage(null, 10);
        Assert.Equal(58, Wolf.Health);
    }

    [Fact]
    public void PlayerClassStats_FollowTheFormula_Items_Slots_AndSockets()
    {
        PlayerClass warrior = Classes.GetPlayerClass(PlayerClassType.Warrior);
        // 200 start + 10 * Vitality 5 + shield 20 + helmet 10; energy 50 start, Magic 0.
        Assert.Equal(280, warrior.Stats.MaxHealth);
        Assert.Equal(50, warrior.Stats.MaxEnergy);
        Assert.Equal(280, Player.Stats.MaxHealth);
        Capture(() => Player.GainXP(100));
        // One level, reached with the 100 XP, adds 10 max health and 5 max energy.
        Assert.Equal(290, warrior.Stats.MaxHealth);
        Assert.Equal(55, warrior.Stats.MaxEnergy);

        // A fresh torso item worth 40 health. Stats are recomputed by the explicit CalculateStats
        // call before the check, giving 290 + 40 = 330.
        EquipableItem armour = ScriptableObject.CreateInstance<EquipableItem>();
        armour.type = EquipableType.Torso;
        armour.healthBonus = 40;
        Assert.True(warrior.SetEquippedItem(armour, PlayerEquipSlotType.Torso));
        warrior.CalculateStats(Player);
        Assert.Equal(330, warrior.Stats.MaxHealth);
        Assert.Same(armour, warrior.GetEquippedItem(PlayerEquipSlotType.Torso));
        warrior.ClearEquippedItem(PlayerEquipSlotType.Torso);
        Assert.Null(warrior.GetEquippedItem(PlayerEquipSlotType.Torso));

        // Slots check the kind of item: the Mount slot refuses an equipable item, and the Weapon
        // slot refuses the scene's mount, which is a usable item.
        Assert.False(warrior.SetEquippedItem(armour, PlayerEquipSlotType.Mount));
        Assert.Null(warrior.GetEquippedItem(PlayerEquipSlotType.Mount));
        Assert.Same(GameScene.Mount, warrior.GetEquippedUsableItem(PlayerEquipSlotType.Mount));
        Assert.False(warrior.SetEquippedUsableItem(GameScene.Mount, PlayerEquipSlotType.Weapon));
        // Clearing the Mount usable slot also clears the class's mount field.
        warrior.ClearEquippedUsableItem(PlayerEquipSlotType.Mount);
        Assert.Null(warrior.mount);

        // Socket and aim lookups match names exactly, so a different case or a prefix finds
        // nothing.
        Assert.Equal("HipSocket", warrior.FindWeaponSocket("HipSocket").name);
        Assert.Null(warrior.FindWeaponSocket("hipsocket"));
        Assert.Equal("Head", warrior.FindAimTransform("Head").name);
        Assert.Null(warrior.FindAimTransform("Hea"));
    }

    [Fact]
    public void Regeneration_TicksEachSecond_WithOutsideCombatFloor_AndPlayerRules()
    {
        // The Wolf is at 50 health. One tick after 32 frames out of combat adds 5, while one tick
        // in combat adds only 2.
        Wolf.TakeDamage(null, 50);
        Frames(32);
        Assert.Equal(55, Wolf.Health);
        Wolf.GetComponent<CombatController>().IsInCombat = true;
        Frames(32);
        Assert.Equal(57, Wolf.Health);

        PlayerClass warrior = Classes.GetPlayerClass(PlayerClassType.Warrior);
        PlayerClass ranger = Classes.GetPlayerClass(PlayerClassType.Ranger);
        int healthEvents = 0;
        Player.HealthChanged += c => healthEvents++;
        // The Warrior at 180 and the inactive Ranger at 100 each gain 5 in one tick, while the
        // Mage at 0 health stays at 0. Two HealthChanged events are expected across the hit and
        // the tick.
        Player.TakeDamage(null, 100);
        ranger.Health = 100;
        Classes.GetPlayerClass(PlayerClassType.Mage).Health = 0;
        Frames(32);
        Assert.Equal(185, warrior.Health);
        Assert.Equal(105, ranger.Health);
        Assert.Equal(0, Classes.GetPlayerClass(PlayerClassType.Mage).Health);
        Assert.Equal(2, healthEvents);

        // Under water (the lake, 3 below the surface) health holds, energy still comes back.
        GameScene.Player.transform.position = new Vector3(30f, 0f, 0f);
        // Frames let the player settle at the lake before the swimming motor is sent 3 below the
        // surface. 90 more frames let it get under water.
        Frames(30);
        warrior.model.GetComponent<PlayerSwimmingMotor>().DesiredDepth = -3f;
        Frames(90);
        Assert.True(warrior.controller.IsUnderWater);
        int health = warrior.Health, rangerHealth = ranger.Health;
        // Energy goes from 50 - 30 = 20 to 25 after one tick, while neither class's health moves.
        Player.ConsumeEnergy(30);
        Frames(32);
        Assert.Equal(health, warrior.Health);
        Assert.Equal(rangerHealth, ranger.Health);
        Assert.Equal(25, warrior.Energy);
    }
}
