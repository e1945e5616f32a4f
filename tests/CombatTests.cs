/*
 * Drives the player's combat through messages, the same way animation events and combat code reach
 * it. Send delivers a named message to an object found by its path, Draw switches class by
 * pressing a UI button and enters combat, and Watch records the last projectile fired. Each test
 * then checks the result on PlayerController, the current PlayerClass, its weapon models and
 * sockets, the IK components, the animator or the playing MasterAudio voices. Messages sent to a
 * class model such as Player/Ranger are expected to reach the player as if sent to Player itself;
 * Recorder shows which ones are forwarded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;

/// <summary>Player combat: projectiles, bow, shield, aim, animation events, hits and death, sounds.</summary>
public class CombatTests : SceneTest
{
    /// <summary>
    /// The single player controller from PlayerController.GetInstance, looked up on each use.
    /// </summary>
    static PlayerController Player { get { return PlayerController.GetInstance(); } }

    static PlayerClass Class(PlayerClassType type) { return Player.ClassManager.GetPlayerClass(type); }

    /// <summary>
    /// DontRequireReceiver lets a message that has no handler pass without complaint.
    /// </summary>
    static void Send(string path, string message, object value = null)
    {
        GameObject.Find(path).SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Becomes the class (its model started) and draws its weapon.</summary>
    static void Draw(string classButton)
    {
        // One frame runs before the button press and another after it, so the new class's model
        // has started before combat begins.
        Frames(1);
        // A null button keeps the current class.
        if (classButton != null) Press(classButton);
        Frames(1);
        Send("Player", "OnPlayerEnterCombat");
        Assert.True(Player.IsInCombatStance);
    }

    /// <summary>
    /// Static and shared between tests. Watch resets it so a test can tell that nothing has been
    /// fired yet.
    /// </summary>
    static GameObject LastFired;

    /// <summary>
    /// The handler keeps only the most recent projectile.
    /// </summary>
    static void Watch() { Player.ProjectileFired += go => LastFired = go; LastFired = null; }

    [Fact]
    public void Arrow_IsHeldHiddenShownFiredAndCancelled()
    {
        Draw("Class_Ranger");
        Watch();
        // Sent to the Ranger model, this event puts an arrow into RightHandSocket.
        Send("Player/Ranger", "OnInstantiateProjectile");
        Assert.True(Player.HasArrowInHand);
        Assert.True(Player.IsProjectileVisible);
        Transform arrow = GameObject.Find("Player/Ranger/Hips/Spine/RightHand/RightHandSocket/Arrow").transform;

        // Hiding and showing change only visibility, and the arrow stays held.
        Send("Player", "OnHideProjectile");
        Assert.True(Player.HasArrowInHand);
        Assert.False(Player.IsProjectileVisible);
        Send("Player", "OnShowProjectile");
        Assert.True(Player.IsProjectileVisible);

        Vector3 start = arrow.position;
        // The shot is released on the next frame, not during the message, so LastFired is still
        // null right after it.
        Send("Player/Ranger", "OnFireProjectile");
        Assert.Null(LastFired);
        Frames(1);
        Assert.Same(arrow.gameObject, LastFired);
        Assert.False(Player.HasArrowInHand);
        // Once fired, the arrow is detached from the hand and moves more than 0.5 in a single
        // frame. It is inactive within 30 more frames.
        Assert.Null(arrow.parent);
        Frames(1);
        Assert.True(Vector3.Distance(arrow.position, start) > 0.5f);
        Frames(30);
        Assert.False(arrow.gameObject.activeSelf);

        // The same arrow object is taken back into the hand socket. Cancelling then drops and
        // hides it without firing.
        Send("Player/Ranger", "OnInstantiateProjectile");
        Assert.Same(arrow.parent, Player.CurrentClass.FindWeaponSocket("RightHandSocket"));
        Send("Player/Ranger", "OnCancelProjectile");
        Assert.False(Player.HasArrowInHand);
        Assert.False(arrow.gameObject.activeSelf);
    }

    [Fact]
    public void ProjectileChoice_BowPassiveStaffRangedWeaponAndOverride()
    {
        Draw("Class_Ranger");
        Watch();
        // A bow (its quiver arrow: see above) with nothing in hand fires the override from the socket.
        PlayerClass ranger = Player.CurrentClass;
        // MagicBolt is fired even though the bow has no arrow in hand.
        ranger.overrideProjectile = GameScene.MagicBolt;
        Send("Player", "OnFireProjectile");
        Frames(1);
        Assert.Equal("MagicBolt", LastFired.name);

        // A ranged weapon (the rifle) fires its own projectile, unless overridden.
        ranger.overrideProjectile = null;
        // With the rifle as the weapon, its weaponProjectile is fired, and an override still wins
        // over it.
        ranger.weapon = GameScene.Rifle;
        ranger.weaponProjectile = GameScene.Bullet;
        Send("Player", "OnFireProjectile");
        Frames(1);
        Assert.Equal("Bullet", LastFired.name);
        ranger.overrideProjectile = GameScene.MagicBolt;
        Send("Player", "OnFireProjectile");
        Frames(1);
        Assert.Equal("MagicBolt", LastFired.name);

        // A passive staff holds the weapon projectile in its hand socket.
        ranger.overrideProjectile = null;
        ranger.weapon = GameScene.Staff;
        ranger.weaponProjectile = GameScene.MagicBolt;
        // The staff puts a MagicBolt into LeftHandSocket, where it counts as held like an arrow,
        // and firing releases it.
        Send("Player", "OnInstantiateProjectile");
        Assert.True(Player.HasArrowInHand);
        Assert.NotNull(Player.CurrentClass.FindWeaponSocket("LeftHandSocket").Find("MagicBolt"));
        Send("Player", "OnFireProjectile");
        Frames(1);
        Assert.Equal("MagicBolt", LastFired.name);
        Assert.False(Player.HasArrowInHand);
    }

    [Fact]
    public void BowString_FollowsTheDrawEvents_AndSnapsBackOnClassChange()
    {
        Draw("Class_Ranger");
        // The bow is the Ranger's first weapon model.
        BowIK bow = Player.CurrentClass.weaponModels[0].GetComponent<BowIK>();
        Send("Player/Ranger", "OnDrawBowStringBegin");
        Assert.True(bow.IsDrawn);
        Send("Player/Ranger", "OnDrawBowStringEnd");
        Assert.False(bow.IsDrawn);
        Send("Player/Ranger", "OnDrawBowStringBegin");
        // A class change while the string is drawn and an arrow is held is expected to release
        // both.
        Send("Player/Ranger", "OnInstantiateProjectile");
        Press("Class_Warrior");
        Assert.False(bow.IsDrawn);
        Assert.False(Player.HasArrowInHand);
    }

    [Fact]
    public void Shield_GoesToTheHandWhenDrawn_AndBackToTheMountWhenSheathed()
    {
        // Sheathed, the Warrior's shield hangs on BackSocket, and drawing moves it to
        // LeftHandSocket.
        Transform shield = Class(PlayerClassType.Warrior).shieldModel;
        Assert.Equal("BackSocket", shield.parent.name);
        Draw(null);
        Assert.Equal("LeftHandSocket", shield.parent.name);
        // Leaving combat by message takes time, so 200 frames pass before the stance is gone and
        // the shield is back.
        Send("Player", "OnPlayerExitCombat");
        Frames(200);
        Assert.False(Player.IsInCombatStance);
        Assert.Equal("BackSocket", shield.parent.name);

        // Leaving combat at once, by a class change or death, puts it back too.
        Draw(null);
        Press("Class_Ranger");
        Assert.Equal("BackSocket", shield.parent.name);
        Draw("Class_Warrior");
        Assert.Equal("LeftHandSocket", shield.parent.name);
        // A hit far above any health kills the Warrior and puts the shield back on the back at
        // once.
        Player.Character.TakeDamage(null, 100000);
        Assert.Equal("BackSocket", shield.parent.name);
    }

    [Fact]
    public void Aim_FollowsTheRayHitOrCameraTarget_OrTheTargetsMarker()
    {
        // With no target in view, the aim point starts at (0, 2, 7.7).
        Frames(2);
        PlayerAimController aim = GameScene.Player.GetComponent<PlayerAimController>();
        Assert.Equal(new Vector3(0f, 2f, 7.7f), aim.AimTarget.position);

        // With the dummy moved aside, the aim point matches the camera's aim target.
        GameScene.Dummy.transform.position = new Vector3(10f, 0f, 8f);
        Frames(1);
        Vector3 cameraAim = GameScene.Camera.GetComponent<SimpleRpgCamera>().aimTarget.position;
        Assert.Equal(cameraAim, aim.AimTarget.position);

        // With smoothing on, one frame moves the aim point only 20/30 along z, from the camera's
        // point toward the new one. The check is to 3 decimals.
        GameScene.Set(aim, "m_smoothAiming", true);
        GameScene.Dummy.transform.position = new Vector3(0f, 0f, 8f);
        Frames(1);
        Assert.Equal(cameraAim.z - 20f / 30f, aim.AimTarget.position.z, 3);

        // With a current target, the aim point is the target's hit_marker child. The IK weight is
        // IKWeight scaled by a distance curve, so at distance 15 it would be 0.5 * 0.5 = 0.25.
        Player.CombatController.CurrentTarget = GameScene.Dummy;
        GameScene.Set(aim, "m_smoothAiming", false);
        aim.IKWeight = 0.5f;
        Frames(1);
        Assert.Equal(GameObject.Find("Dummy/hit_marker").transform.position, aim.AimTarget.position);
        float distance = Vector3.Distance(GameScene.Player.transform.position, GameScene.Dummy.transform.position);
        AimIK ik = Player.CurrentClass.model.GetComponent<AimIK>();
        Assert.Equal(0.5f * (1f - distance / 30f), ik.solver.IKPositionWeight, 3); // curve 1 at 0, 0 at 30

        // The rifle's aim bone, then the class default when the weapon's bone is missing.
        Draw("Class_Ranger");
        PlayerClass ranger = Player.CurrentClass;
        ik = ranger.model.GetComponent<AimIK>();
        // OnReadyToSwapWeapons completes the quick swap. After it, the rifle's aim bone, Head,
        // drives the AimIK solver.
        Press("QuickSwapWeapons");
        Send("Player/Ranger", "OnReadyToSwapWeapons");
        Assert.Same(GameScene.Rifle, ranger.weapon);
        Assert.Equal("Head", ik.solver.transform.name);
        // When the weapon names a bone the model lacks and the change is reapplied through
        // OnClassWeaponChanged, the class's default aim transform and axis are used.
        GameScene.Rifle.aimTransform = "Missing";
        Send("Player", "OnClassWeaponChanged", ranger);
        Assert.Same(ranger.defaultAimTransform, ik.solver.transform);
        Assert.Equal(ranger.defaultAimAxis, ik.solver.axis);
    }

    [Fact]
    public void AnimationEvents_ReachThePlayer_RequiredOnesWithoutErrors()
    {
        Frames(1);
        // The Recorder on the Player object receives what the Warrior model forwards, with each
        // argument turned to text.
        Recorder recorder = GameScene.Player.AddComponent<Recorder>();
        Send("Player/Warrior", "OnFootOnGround", 1);
        Send("Player/Warrior", "OnMeleeAttackBegin", "Swipe");
        Send("Player/Warrior", "OnCombatStanceEnter");
        Assert.Equal(new[] { "OnFootOnGround 1", "OnMeleeAttackBegin Swipe", "OnCombatStanceEnter" }, recorder.Got);

        PlayerClass warrior = Player.CurrentClass;
        Collider sword = warrior.weaponModels[0].GetComponent<Collider>();
        Collider shield = warrior.shieldModel.GetComponent<Collider>();
        CharacterHitbox hitbox = warrior.model.GetComponentInChildren<CharacterHitbox>();
        // Capture returns the log text, and the combined log is searched below for error and
        // exception markers.
        string log = Capture(() =>
        {
            // These events turn on the sword and shield colliders and hand the shield's
            // BlockStatus to the model's hitbox. The matching end events undo all three.
            Send("Player/Warrior", "OnEnableSwordCollision", 0);
            Send("Player/Warrior", "OnEnableShieldCollision");
            Send("Player/Warrior", "OnBlockingStart");
        });
        Assert.True(sword.enabled && shield.enabled);
        Assert.Same(warrior.shieldModel.GetComponent<BlockStatus>(), hitbox.BlockStatus);
        log += Capture(() =>
        {
            Send("Player/Warrior", "OnDisableSwordCollision", 0);
            Send("Player/Warrior", "OnDisableShieldCollision");
            Send("Player/Warrior", "OnBlockingEnd");
            Send("Player/Warrior", "OnAttackStart", "Slash");
            // This resurrection message goes to a living player here, and it must not log errors
            // either.
            Send("Player/Warrior", "OnResurected");
        });
        Assert.False(sword.enabled || shield.enabled);
        Assert.Null(hitbox.BlockStatus);
        Assert.DoesNotContain("[error]", log);
        Assert.DoesNotContain("[exception]", log);

        // A MecanimEventHandler on an object outside the player is expected to take the event
        // without writing anything to the log.
        GameObject loose = new GameObject("Loose", typeof(MecanimEventHandler));
        Frames(1);
        Assert.Equal("", Capture(() => loose.SendMessage("OnAttackStart", "Slash")));
    }

    [Fact]
    public void CombatState_Hits_Death_AndResurrection()
    {
        Frames(1);
        // Entering and leaving combat set the controller's flag and the CombatController's flag
        // together.
        Send("Player", "OnPlayerEnterCombat");
        Assert.True(Player.IsInCombat);
        Assert.True(Player.CombatController.IsInCombat);
        Send("Player", "OnPlayerExitCombat");
        Assert.False(Player.IsInCombat || Player.CombatController.IsInCombat);

        Animator animator = Player.CurrentClass.model.GetComponent<Animator>();
        // Only the AttackHitInfo built with true as its second argument sets the animator's Hit
        // flag.
        Send("Player", "OnHitByAttack", new AttackHitInfo(null, false));
        Assert.False(animator.GetBool("Hit"));
        Send("Player", "OnHitByAttack", new AttackHitInfo(null, true));
        Assert.True(animator.GetBool("Hit"));

        Recorder dummy = GameScene.Dummy.AddComponent<Recorder>();
        Player.CombatController.CurrentTarget = GameScene.Dummy;
        // With a current target, starting an attack passes the clip name on to that target as
        // OnSynchroniseWithOpponentAttack.
        Send("Player/Warrior", "OnAttackStart", "Slash");
        Assert.Equal(new[] { "OnSynchroniseWithOpponentAttack Slash" }, dummy.Got);

        Draw("Class_Ranger");
        BowIK bow = Player.CurrentClass.weaponModels[0].GetComponent<BowIK>();
        Send("Player/Ranger", "OnDrawBowStringBegin");
        // Dying while the bow is drawn takes control away, releases the string, sets Die and
        // leaves the combat stance.
        Player.Character.TakeDamage(null, 100000);
        Assert.False(Player.IsControllable);
        Assert.False(bow.IsDrawn);
        Assert.True(Player.CurrentClass.model.GetComponent<Animator>().GetBool("Die"));
        Assert.False(Player.IsInCombatStance);

        // OnResurected on the model brings the class back to life and gives control back.
        Send("Player/Ranger", "OnResurected");
        Assert.False(Player.CurrentClass.IsDead);
        Assert.True(Player.IsControllable);
    }

    [Fact]
    public void Sounds_PlayTheGenderedGroupAtThePlayer()
    {
        Frames(1);
        Send("Player/Warrior", "OnPlayJumpSound");
        // The newest playing voice is the jump sound, in the male group for the starting Warrior,
        // and it is parented to the player.
        SoundGroupVariation voice = MasterAudio.GetPlayingVoices().Last();
        Assert.Equal("MaleJump", voice.SoundGroup);
        Assert.Same(GameScene.Player.transform, voice.transform.parent);

        // Each voice handler plays its group for the class's gender.
        foreach (PlayerClassType type in new[] { PlayerClassType.Warrior, PlayerClassType.Ranger })
        {
            Player.ClassManager.ChangeClass(type);
            string gender = Player.CurrentClass.Gender.ToString();
            // Every non-public OnPlay...Sound handler except landing is called by reflection.
            // Substring(6, Length - 11) cuts off "OnPlay" (6 letters) and "Sound" (5), so
            // OnPlayJumpSound gives "Jump", and a male class expects "MaleJump".
            foreach (MethodInfo method in typeof(PlayerAudioController).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (!method.Name.StartsWith("OnPlay") || !method.Name.EndsWith("Sound") || method.Name == "OnPlayLandingSound") continue;
                Send("Player", method.Name);
                Assert.Equal(gender + method.Name.Substring(6, method.Name.Length - 11), PlayingSoundGroups().Last());
            }
        }

        Frames(1);
        // Landing plays the ungendered group Landing. After the player enters water, the handler
        // writes nothing to the log.
        Send("Player/Ranger", "OnPlayLandingSound");
        Assert.Equal("Landing", PlayingSoundGroups().Last());
        Send("Player", "OnCharacterEnterWater");
        Assert.Equal("", Capture(() => Send("Player", "OnPlayLandingSound")));
        Player.ClassManager.ChangeClass(PlayerClassType.Warrior);
        // Summoning the horse plays HorseWhistle.
        Send("Player", "OnHorseSummoned");
        Assert.Equal("HorseWhistle", PlayingSoundGroups().Last());
    }
}

/// <summary>Records the messages it receives.</summary>
public class Recorder : MonoBehaviour
{
    /// <summary>
    /// Messages that have no handler here are not recorded.
    /// </summary>
    public readonly List<string> Got = new List<string>();

    /// <summary>
    /// Each handler appends its message name and argument as one string, so tests can compare plain
    /// string arrays.
    /// </summary>
    void OnFootOnGround(int foot) { Got.Add("OnFootOnGround " + foot); }
    void OnMeleeAttackBegin(string trigger) { Got.Add("OnMeleeAttackBegin " + trigger); }
    void OnCombatStanceEnter() { Got.Add("OnCombatStanceEnter"); }
    void OnSynchroniseWithOpponentAttack(string clipID) { Got.Add("OnSynchroniseWithOpponentAttack " + clipID); }
}
