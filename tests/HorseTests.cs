/*
 * Exercises the horse system through the player's input and HorseManager. It covers summoning with
 * a whistle, spawning behind the camera, following the player, the two spawn-location passes,
 * replacing and caching the loaded horse by resource path, falling, jumping, swimming and
 * mounting. HorseManager.LoadedHorse is the single horse every helper reads, so each replace or
 * re-summon changes what Horse returns. Distances are measured flat, ignoring height, and
 * positions are checked after fixed frame counts, so those counts are part of each expectation.
 */
using System;
using System.IO;
using RAIN.Navigation;
using TeamUtility.IO;
using UnityEngine;
using Xunit;

/// <summary>The horse: summoning, following, the spawn search, replacing and caching, motors, water, mounting.</summary>
public class HorseTests : SceneTest
{
    static PlayerController Player { get { return PlayerController.GetInstance(); } }

    static HorseController Horse { get { return HorseManager.LoadedHorse; } }

    static Vector3 HorsePosition { get { return Horse.RootTransform.position; } }

    static float FlatDistance(Vector3 a, Vector3 b)
    {
        // Flattens a by copying b's height. Since a is a copy, the caller's vector is unchanged.
        // For (3, 5, 4) and the origin the result is 5.
        a.y = b.y;
        return Vector3.Distance(a, b);
    }

    /// <summary>Summons the Warrior's horse and lets it come to the player.</summary>
    static HorseController Summon()
    {
        Frames(1);
        Press("SummonHorse");
        // 120 frames give the horse time to arrive. It must end within 2.1 units of the player,
        // measured flat.
        Frames(120);
        Assert.True(FlatDistance(HorsePosition, GameScene.Player.transform.position) < 2.1f);
        return Horse;
    }

    /// <summary>Records the water messages the horse receives.</summary>
    public class Probe : MonoBehaviour
    {
        /// <summary>
        /// Counts OnHorseEnterWater and OnHorseExitWater, which reach this component by name once
        /// it sits on the horse's object.
        /// </summary>
        public int Entered, Exited;
        void OnHorseEnterWater() { Entered++; }
        void OnHorseExitWater() { Exited++; }
    }

    [Fact]
    public void SummonSpawnsBehindTheCameraAndFollows()
    {
        Frames(1);
        // Summoning plays the HorseWhistle sound and loads Horses/Brown, the Warrior's horse.
        string output = Capture(() => Press("SummonHorse"));
        Assert.Contains("[audio] play HorseWhistle", output);
        Assert.Equal("Horses/Brown", HorseManager.LoadedHorseResourcePath);
        Assert.True(Horse.IsActive);
        Vector3 camera = GameScene.Camera.transform.position;
        // The spawn lies 4.9 to 9.1 units from the camera on the flat, behind it on z, and on the
        // ground at height 0.
        Assert.InRange(FlatDistance(HorsePosition, camera), 4.9f, 9.1f);
        Assert.True(HorsePosition.z < camera.z);
        Assert.Equal(0f, HorsePosition.y, 3);

        Frames(120);
        HorseController horse = Horse;
        Vector3 near = HorsePosition;
        // After 120 frames the horse has come to within 1.5 to 2.1 units of the player at the
        // origin. Summoning again while it is that near keeps the same horse at the same place.
        Assert.InRange(FlatDistance(near, Vector3.zero), 1.5f, 2.1f);
        Press("SummonHorse");
        Frames(5);
        Assert.Same(horse, Horse);
        Assert.Equal(near, HorsePosition);

        // Past the respawn distance it comes back behind the camera.
        Horse.RootTransform.position = new Vector3(-19f, 0f, -19f);
        // Horse and player are now 38 units apart on each axis, about 53.7 units on the flat.
        GameScene.Player.transform.position = new Vector3(19f, 0f, 19f);
        Press("SummonHorse");
        Assert.InRange(FlatDistance(HorsePosition, camera), 4.9f, 9.1f);

        // Nothing while riding.
        Player.OnForceMountHorse(horse);
        // A mounted player summons nothing, so no whistle is played.
        Assert.DoesNotContain("HorseWhistle", Capture(() => Press("SummonHorse")));
    }

    [Fact]
    public void NothingIsSummonedWhenNotAllowedOrWithoutMount()
    {
        Frames(1);
        // With summoning disallowed, and then as the Ranger, Press creates no horse at all.
        HorseManager.AllowHorseSummoning = false;
        Press("SummonHorse");
        Assert.Null(Horse);
        HorseManager.AllowHorseSummoning = true;
        Press("Class_Ranger");
        Press("SummonHorse");
        Assert.Null(Horse);
    }

    [Fact]
    public void SpawnSearchUsesNavmeshThenEmptyBoxThenGivesUp()
    {
        Frames(1);
        GameObject rock = new GameObject("Rock");
        BoxCollider box = rock.AddComponent<BoxCollider>();
        // The box spans x -5..5, y 0.5..3 and z -18..-8.
        box.center = new Vector3(0f, 1.75f, -13f);
        box.size = new Vector3(10f, 2.5f, 10f);

        // The navmesh pass takes a point on the graph, rock or not.
        HorseManager.SummonHorse("Horses/Brown");
        Assert.True(Horse.IsActive);
        Horse.OnDespawn(false);

        // Without graphs, the empty-box pass (two frames later) refuses the rock's points.
        NavigationManager.Instance.NavigationGraphs.Clear();
        HorseManager.SummonHorse("Horses/Brown");
        string output = Capture(() => Frames(2));
        // Every sampled point is refused, so a warning is logged and the horse stays inactive.
        Assert.Contains("[warning] Failed to find a valid spawn location for the horse", output);
        Assert.False(Horse.IsActive);

        // With the rock gone, the same pass finds a point and puts the horse on the ground.
        UnityEngine.Object.Destroy(rock);
        HorseManager.SummonHorse("Horses/Brown");
        Frames(2);
        Assert.True(Horse.IsActive);
        Assert.Equal(0f, HorsePosition.y, 3);
        Horse.OnDespawn(false);

        // No ground under the samples.
        GameScene.Ground.SetActive(false);
        HorseManager.SummonHorse("Horses/Brown");
        output = Capture(() => Frames(2));
        Assert.Contains("Failed to find a valid spawn location for the horse", output);
        Assert.False(Horse.IsActive);
    }

    [Fact]
    public void AnotherPathReplacesTheHorseAndCachingSwapsIt()
    {
        Frames(1);
        // Caching loads the horse but leaves it inactive. Caching the same path again keeps that
        // instance.
        HorseManager.CacheEquippedHorse("Horses/Brown");
        HorseController brown = Horse;
        Assert.False(brown.IsActive);
        HorseManager.CacheEquippedHorse("Horses/Brown");
        Assert.Same(brown, Horse);

        Press("SummonHorse");
        Frames(10);
        brown.RootTransform.position = new Vector3(5f, 0f, 5f);
        Quaternion rotation = brown.RootTransform.rotation;
        int destroyed = 0;
        // Destroyed fires once when a different path replaces the horse. brown == null uses
        // Unity's overloaded equality, which is true after the object is destroyed.
        brown.Destroyed += (h) => destroyed++;
        HorseManager.CacheEquippedHorse("Horses/Black");
        Assert.Equal(1, destroyed);
        Assert.True(brown == null);
        Assert.Equal("Horses/Black", HorseManager.LoadedHorseResourcePath);
        Assert.True(Horse.IsActive);
        Frames(30);
        // The Black horse takes the Brown one's place at (5, 0, 5) and its rotation, compared here
        // by the quaternion's y component.
        Assert.Equal(new Vector3(5f, 0f, 5f), HorsePosition);
        Assert.Equal(rotation.y, Horse.RootTransform.rotation.y, 3);

        HorseController black = Horse;
        // SummonHorse with another path also replaces the loaded horse, destroying the Black one.
        HorseManager.SummonHorse("Horses/Brown");
        Assert.True(black == null);
        Assert.Equal("Horses/Brown", HorseManager.LoadedHorseResourcePath);
        Assert.True(Horse.IsActive);
    }

    [Fact]
    public void HorseFallsJumpsAndSwims()
    {
        Frames(1);
        // Spawned at height 3, the horse falls to the ground within 30 frames.
        HorseManager.SummonHorse("Horses/Brown", new Vector3(3f, 3f, -3f), Quaternion.identity);
        Probe probe = Horse.gameObject.AddComponent<Probe>();
        Frames(30);
        Assert.Equal(0f, HorsePosition.y, 3);
        Horse.Jump();
        float top = 0f;
        // Tracks the highest point reached over 30 frames. The jump must peak between 1.4 and 1.7.
        for (int i = 0; i < 30; i++) { Frames(1); top = Math.Max(top, HorsePosition.y); }
        Assert.InRange(top, 1.4f, 1.7f);

        // It follows the player into the lake.
        GameScene.Player.transform.position = new Vector3(30f, 0f, 0f);
        Frames(200);
        // Following the player to x 30 brings the horse into the lake. It enters the water once,
        // cannot gallop and floats at height -1.4.
        Assert.Equal(HorseState.Swimming, Horse.State);
        Assert.Equal(1, probe.Entered);
        Assert.False(Horse.CanGallop);
        Assert.Equal(-1.4f, HorsePosition.y, 2);
        // PushDown sinks the horse below -2 within 10 frames, and it rises back to -1.4 within 80
        // more.
        Horse.GetComponent<HorseSwimmingMotor>().PushDown();
        Frames(10);
        Assert.True(HorsePosition.y < -2f);
        Frames(80);
        Assert.Equal(-1.4f, HorsePosition.y, 2);

        // The player swims past it and ashore; the horse follows it out onto the ground.
        Animator animator = Player.CurrentClass.controller.GetComponent<Animator>();
        // Setting the animator's deltaPosition moves the player, first along z and then toward -x
        // for 140 frames, and zeroing it stops the player.
        animator.deltaPosition = new Vector3(0f, 0f, 0.1f);
        Frames(30);
        animator.deltaPosition = new Vector3(-0.1f, 0f, 0f);
        Frames(140);
        animator.deltaPosition = Vector3.zero;
        Frames(60);
        // Out of the water the horse is exploring again on the ground, has exited once and can
        // gallop.
        Assert.Equal(HorseState.Exploration, Horse.State);
        Assert.Equal(0f, HorsePosition.y, 3);
        Assert.Equal(1, probe.Exited);
        Assert.True(Horse.CanGallop);

        // Put onto the ground while swimming: out of the lake, out of the water.
        GameScene.Player.transform.position = new Vector3(30f, 0f, 0f);
        Frames(200);
        Assert.Equal(HorseState.Swimming, Horse.State);
        // Moving the swimming horse straight onto dry ground at x 10 ends swimming within two
        // frames.
        Horse.RootTransform.position = new Vector3(10f, 0f, 0f);
        Frames(2);
        Assert.Equal(HorseState.Exploration, Horse.State);
    }

    [Fact]
    public void InteractMountsAndRidesTheHorse()
    {
        HorseController horse = Summon();
        // A summoned horse next to the player is its interaction target, so Interact mounts it.
        Assert.Same(horse, Player.InteractionTarget);
        Press("Interact");
        PlayerMotionController motion = Player.CurrentClass.controller;
        Assert.True(Player.IsRiding);
        Assert.Equal(PlayerState.HorseRiding, motion.State);
        Assert.True(motion.GetComponent<Animator>().GetBool("MountHorse"));
        // Riding puts the player at the horse's position, and the player stays there as the horse
        // moves.
        Assert.Equal(HorsePosition, GameScene.Player.transform.position);

        InputManager.SetAxis("Vertical", 1f);
        Vector3 start = HorsePosition;
        Frames(30);
        // Full Vertical input moves the horse 3 to 9 units along z in 30 frames.
        Assert.InRange(HorsePosition.z - start.z, 3f, 9f);
        Assert.Equal(HorsePosition, GameScene.Player.transform.position);

        // The new class rides on (sideways, clear of the Dummy); the old one is off the horse.
        Press("Class_Ranger");
        Assert.True(Player.IsRiding);
        // The Warrior's motion controller leaves HorseRiding when the class changes, while the
        // player stays mounted. Horizontal input now moves the horse along x.
        Assert.Equal(PlayerState.Exploration, motion.State);
        InputManager.SetAxis("Vertical", 0f);
        InputManager.SetAxis("Horizontal", 1f);
        start = HorsePosition;
        Frames(30);
        Assert.InRange(HorsePosition.x - start.x, 3f, 9f);
        Assert.Equal(HorsePosition, GameScene.Player.transform.position);

        // A swimmer cannot mount, but a forced mount seats it at once.
        EngineLoop.Reset();
        GameScene.Build();
        horse = Summon();
        GameScene.Player.transform.position = new Vector3(30f, 0f, 0f);
        Frames(30);
        // In the lake the player cannot ride, so MountHorse does nothing. OnForceMountHorse seats
        // the player at once without setting the MountHorse animator bool.
        Assert.False(Player.CanRideHorse);
        Player.MountHorse(horse);
        Assert.False(Player.IsRiding);
        Player.OnForceMountHorse(horse);
        Assert.True(Player.IsRiding);
        Assert.False(Player.CurrentClass.controller.GetComponent<Animator>().GetBool("MountHorse"));
        Assert.Equal(HorsePosition, GameScene.Player.transform.position);
    }
}
