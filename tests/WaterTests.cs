/*
 * Runs the lake scenarios: a player is moved to x 30 in the lake and held at a depth through
 * PlayerSwimmingMotor.DesiredDepth. The tests read state back from the motion controller, the
 * breath controller, the breath meter, sounds and IK. Swim must come before Dive, since Dive only
 * sets a depth on a player that is already swimming. The breath numbers trace to a full supply
 * lasting 10 seconds at 30 frames a second, then a health tick each second. Each helper reads the
 * current class's controller when called, so after a class change it sees the new one.
 */
using System.Collections.Generic;
using System.Linq;
using Beldavik.Saving;
using Beldavik.UI;
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;

/// <summary>The lake: deep water, breath, swim sounds, swim look IK and the swim save state.</summary>
public class WaterTests : SceneTest
{
    static PlayerController Player { get { return PlayerController.GetInstance(); } }

    static PlayerMotionController Motion { get { return Player.CurrentClass.controller; } }

    static PlayerSwimmingMotor SwimMotor { get { return Motion.GetComponent<PlayerSwimmingMotor>(); } }

    static PlayerBreathController Breath { get { return Player.GetComponent<PlayerBreathController>(); } }

    static UIBreathMeter Meter { get { return UIInterface.Instance.BreathMeter; } }

    /// <summary>
    /// The y of the root object, where -1.2 is the resting swim depth and -3 the diving depth.
    /// </summary>
    static float Y { get { return GameScene.Player.transform.position.y; } }

    static void MoveTo(float x, float y)
    {
        GameScene.Player.transform.position = new Vector3(x, y, 0f);
    }

    /// <summary>Drops the player into the lake and lets it settle at the swim depth.</summary>
    static void Swim()
    {
        Frames(2);
        MoveTo(30f, 0f);
        Frames(45);
        Assert.Equal(PlayerState.Swimming, Motion.State);
    }

    /// <summary>Holds the swimmer under water (DesiredDepth -3) until it is there.</summary>
    static void Dive()
    {
        SwimMotor.DesiredDepth = -3f;
        Frames(30);
        Assert.True(Motion.IsUnderWater);
    }

    /// <summary>Records the water messages the player's root receives.</summary>
    public class Probe : MonoBehaviour
    {
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Unity's SendMessage finds these methods by name, so they must keep the message names to
        /// be recorded.
        /// </summary>
        void OnCharacterEnterWater() { Messages.Add("enter"); }
        void OnPlayerDiveSplash() { Messages.Add("splash"); }
        void OnCharacterExitWater() { Messages.Add("exit"); }
    }

    [Fact]
    public void FallingIntoTheLakeSwimsUntilNearTheShore()
    {
        Probe probe = GameScene.Player.AddComponent<Probe>();
        Swim();
        Assert.Equal(new[] { "enter", "splash" }, probe.Messages);
        Assert.Equal(-1.2f, Y, 2);
        Assert.True(Player.IsSwimming);
        Assert.True(Motion.GetComponent<Animator>().GetBool("EnterSwimming"));

        // Entered falling: a dive, which its animation event turns into a push down.
        Assert.True(Motion.IsDiving);
        // Stands in for the animation event that ends the dive and pushes the swimmer down.
        Player.OnAcknowledgeJumpDive();
        Frames(10);
        Assert.False(Motion.IsDiving);
        Assert.True(Y < -1.8f);
        Frames(90);
        Assert.Equal(-1.2f, Y, 2);

        // Swimming east it stops at the bank, in the lake; swimming west it climbs the shore's steps.
        Animator animator = Motion.GetComponent<Animator>();
        // At 0.1 a frame, 120 frames would reach x 42, so ending at 39.7 shows the bank stopped
        // the swimmer.
        animator.deltaPosition = new Vector3(0.1f, 0f, 0f);
        Frames(120);
        Assert.Equal(39.7f, GameScene.Player.transform.position.x, 1);
        Assert.Equal(PlayerState.Swimming, Motion.State);
        // 220 frames at -0.1 cover 22 units from 39.7, far enough to leave the lake and climb onto
        // ground at y 0.
        animator.deltaPosition = new Vector3(-0.1f, 0f, 0f);
        Frames(220);
        Assert.Equal(PlayerState.Exploration, Motion.State);
        Assert.Equal(0f, Y, 2);
        Assert.Equal("exit", probe.Messages.Last());
    }

    [Fact]
    public void RangerInCombatEndsItsBowDrawWhenSwimming()
    {
        Frames(1);
        Press("Class_Ranger");
        Player.SendMessage("OnPlayerEnterCombat");
        Frames(1);
        Assert.Equal(PlayerState.Combat, Motion.State);
        BowIK bow = Player.CurrentClass.weaponModels[0].GetComponent<BowIK>();
        Player.SendMessage("OnDrawBowStringBegin");
        Assert.True(bow.IsDrawn);
        Swim();
        Assert.False(bow.IsDrawn);
        Assert.False(Player.IsInCombatStance);
    }

    [Fact]
    public void WarriorInCombatPutsItsShieldAwayWhenSwimming()
    {
        Frames(1);
        Press("Attack");
        Transform shield = Player.CurrentClass.shieldModel;
        Assert.Equal("LeftHandSocket", shield.parent.name);
        Swim();
        Assert.Equal("BackSocket", shield.parent.name);
        Assert.False(Player.IsInCombatStance);
    }

    [Fact]
    public void UnderWaterTheBreathRunsOutAndDrowns()
    {
        Swim();
        int started = 0, ended = 0;
        Player.UnderwaterSwimStarted += () => started++;
        Player.UnderwaterSwimEnded += () => ended++;
        Assert.False(Meter.gameObject.activeSelf);
        Dive();
        Assert.Equal(1, started);
        Assert.True(Meter.gameObject.activeSelf);
        Frames(150);
        // The dive's 30 frames plus these 150 are 6 seconds of a 10 second supply, leaving about
        // 0.4.
        Assert.InRange(Breath.GetAirSupply(), 0.35f, 0.55f);

        // A class change goes on swimming at the same depth, air and under-water state.
        float air = Breath.GetAirSupply();
        PlayerMotionController warrior = Motion;
        Press("Class_Ranger");
        // The class that was left goes back to exploration while the new class takes over the
        // swim.
        Assert.Equal(PlayerState.Exploration, warrior.State);
        Assert.Equal(PlayerState.Swimming, Motion.State);
        Assert.True(Motion.IsUnderWater);
        Assert.InRange(Breath.GetAirSupply(), air - 0.01f, air);
        Assert.Equal(-3f, Y, 2);
        Assert.True(Meter.gameObject.activeSelf);
        int health = Player.Character.Health;
        Frames(180);
        Assert.Equal(0f, Breath.GetAirSupply());
        // Integer division, so a MaxHealth of 95 ticks 9; one tick is expected in these 180
        // frames.
        Assert.Equal(health - Player.Character.Stats.MaxHealth / 10, Player.Character.Health);

        SwimMotor.DesiredDepth = -1.2f;
        Frames(30);
        Assert.Equal(1, ended);
        Assert.False(Motion.IsUnderWater);
        Assert.False(Meter.gameObject.activeSelf);
    }

    [Fact]
    public void SwimLoopFollowsTheDepth()
    {
        Swim();
        Motion.SendMessage("OnPlayerSwimStart");
        Assert.Equal(new[] { "WaterSwim" }, PlayingSoundGroups());
        Dive();
        Frames(30);
        // The array holds exactly one group, so the underwater loop replaces the surface loop and
        // does not play beside it.
        Assert.Equal(new[] { "UnderWaterSwim" }, PlayingSoundGroups());
        Motion.SendMessage("OnPlayerSwimEnd");
        Assert.Empty(PlayingSoundGroups());
    }

    [Fact]
    public void SwimLookIKFadesInAndOut()
    {
        Swim();
        LookAtIK look = Motion.GetComponent<LookAtIK>();
        Motion.GetComponent<Animator>().SetFloat("Swim_IKWeight", 0.4f);
        Frames(1);
        // One frame after the target of 0.4 is set, the weight is only part way there; five more
        // frames bring it to the target.
        Assert.InRange(look.solver.IKPositionWeight, 0.1f, 0.3f);
        Frames(5);
        Assert.Equal(0.4f, look.solver.IKPositionWeight, 3);
        Assert.True(look.enabled);

        // x 21 at -0.8 is shallow ground outside the swim state, so the weight fades out and the
        // IK is turned off.
        MoveTo(21f, -0.8f);
        Frames(1);
        Assert.True(look.solver.IKPositionWeight > 0f);
        Frames(10);
        Assert.Equal(0f, look.solver.IKPositionWeight);
        Assert.False(look.enabled);
    }

    [Fact]
    public void SwimmingStartsAndStopsAtTwoDepths()
    {
        Swim();
        SwimMotor.DesiredDepth = -1.1f;
        Frames(10);
        Assert.Equal(-1.1f, Y, 2);
        Assert.Equal(PlayerState.Swimming, Motion.State);

        // Out at 1.0 under; back in only at 1.2 under (gravity off holds the player where put).
        MoveTo(21f, -0.8f);
        Frames(2);
        Assert.Equal(PlayerState.Exploration, Motion.State);
        // Gravity off keeps each MoveTo depth in place, so entry is tested at a fixed depth.
        Player.SetGravityEnabled(false);
        MoveTo(30f, -1.1f);
        Frames(5);
        // -1.1 is between the two limits: a swimmer stays swimming there, but a player moved in
        // from outside does not start.
        Assert.Equal(-1.1f, Y, 2);
        Assert.Equal(PlayerState.Exploration, Motion.State);
        MoveTo(30f, -1.25f);
        Frames(1);
        Assert.Equal(PlayerState.Swimming, Motion.State);

        // Put onto the ground while deep: out of the lake, out of the water.
        MoveTo(10f, 0f);
        Frames(2);
        Assert.Equal(PlayerState.Exploration, Motion.State);
    }

    [Fact]
    public void DrowningTicksEachSecondAndAirRules()
    {
        Swim();
        // The static flag is reset in finally, so a failed assert cannot leave infinite air on for
        // the rest of the run.
        PlayerBreathController.InfiniteAir = true;
        try
        {
            Dive();
            Frames(60);
            Assert.Equal(1f, Breath.GetAirSupply());
        }
        finally { PlayerBreathController.InfiniteAir = false; }

        Frames(270);
        // 270 frames are 9 seconds of the 10 second supply, leaving about 0.1.
        Assert.InRange(Breath.GetAirSupply(), 0.05f, 0.15f);
        // RestoreAir takes percent points: 50 takes 0.1 to 0.6, and 80 more is capped at 1.
        Breath.RestoreAir(50);
        Assert.InRange(Breath.GetAirSupply(), 0.55f, 0.65f);
        Breath.RestoreAir(80);
        Assert.Equal(1f, Breath.GetAirSupply());

        // Out of breath at 10 s; the first tick a full second later, then one a second.
        int health = Player.Character.Health, tick = Player.Character.Stats.MaxHealth / 10;
        // 300 frames use the air, and a tick is due 30 frames later; after 329 frames none has
        // landed, after 331 one has.
        Frames(300 + 29);
        Assert.Equal(health, Player.Character.Health);
        Frames(2);
        Assert.Equal(health - tick, Player.Character.Health);
        Frames(30);
        Assert.Equal(health - 2 * tick, Player.Character.Health);

        // Air given back ends the drowning, and the meter runs down again.
        Breath.RestoreAir(50);
        Frames(60);
        Assert.Equal(health - 2 * tick, Player.Character.Health);
        // Restoring 50 gives 0.5 air; two seconds of use leave about 0.3 in the meter's fill.
        Assert.InRange(Find<UnityEngine.UI.Image>("UI/Interface/BreathMeter/Fill").fillAmount, 0.25f, 0.35f);
        Frames(125);
        // 0.3 air lasts 90 frames, and the tick 30 frames later falls within these 125.
        Assert.Equal(health - 3 * tick, Player.Character.Health);
        // SetAirSupply takes a fraction, not percent points, so 0.5 means half the supply.
        Breath.SetAirSupply(0.5f);
        Frames(60);
        Assert.Equal(health - 3 * tick, Player.Character.Health);

        // A set supply is where the next dive starts.
        SwimMotor.DesiredDepth = -1.2f;
        Frames(30);
        Breath.SetAirSupply(0.5f);
        Dive();
        // The 30 dive frames spend a tenth of the supply, so about 0.4 of the 0.5 is left.
        Assert.InRange(Breath.GetAirSupply(), 0.4f, 0.5f);
    }
}
