/*
 * Tests the player's motion controllers in a running scene by setting buttons and axes through
 * InputManager, stepping frames, and reading animator parameters and controller state. The Player,
 * Motion and Anim properties are evaluated on every use, so after a class switch they point at the
 * newly active class's controller and animator. Hold presses a button for a set number of frames,
 * and Unsheathe optionally switches class and then presses Attack to enter combat. Timing checks
 * count frames, for example the frame window in which the weapon is put away after the last
 * attack.
 */
using System;
using System.IO;
using TeamUtility.IO;
using UnityEngine;
using Xunit;

/// <summary>The class motion controllers, the motors and the input rules they follow.</summary>
public class MotionTests : SceneTest
{
    static PlayerController Player { get { return PlayerController.GetInstance(); } }

    static PlayerMotionController Motion { get { return Player.CurrentClass.controller; } }

    static Animator Anim { get { return Motion.GetComponent<Animator>(); } }

    /// <summary>
    /// Height of the player's root object, used as the ground reference in the jump and fall tests.
    /// </summary>
    static float Y { get { return GameScene.Player.transform.position.y; } }

    /// <summary>
    /// The button is released right after the last frame without stepping another one, so effects
    /// of the release appear only on the next Frames call.
    /// </summary>
    static void Hold(string button, int frames)
    {
        InputManager.SetButton(button, true);
        Frames(frames);
        InputManager.SetButton(button, false);
    }

    /// <summary>Starts as the given class, weapon drawn.</summary>
    static void Unsheathe(string classButton)
    {
        // One frame lets the scene finish setup. A null class button keeps the starting class.
        Frames(1);
        if (classButton != null) Press(classButton);
        // Out of combat, Attack draws the weapon rather than striking, which the combat-state
        // asserts confirm.
        Press("Attack");
        Assert.Equal(PlayerState.Combat, Motion.State);
        Assert.True(Player.IsInCombatStance);
    }

    [Fact]
    public void ExplorationMovesJumpsAndObeysControl()
    {
        Frames(2);
        float ground = Y;
        // Full forward input shows up as MoveVertical and InputMagnitude of 1 after 2 frames.
        InputManager.SetAxis("Vertical", 1f);
        Frames(2);
        Assert.Equal(1f, Anim.GetFloat("MoveVertical"));
        Assert.Equal(1f, Anim.GetFloat("InputMagnitude"));

        // The jump rises more than 0.5 within 5 frames and lands back on the same height, to 3
        // decimals, within 60.
        Press("JumpDodgeKick");
        Assert.True(Motion.IsJumping);
        Assert.True(Anim.GetBool("Jump"));
        Frames(5);
        Assert.True(Y > ground + 0.5f);
        Frames(60);
        Assert.True(Motion.IsGrounded);
        Assert.Equal(ground, Y, 3);

        InputManager.SetAxis("Mouse X", 1f);
        // Turning control off zeroes axes that were set earlier. Input set afterwards, including
        // the jump, is ignored as well.
        Player.SetControllable(false);
        Assert.Equal(0f, InputManager.GetAxis("Vertical"));
        Assert.Equal(0f, InputManager.GetAxis("Mouse X"));
        InputManager.SetAxis("Vertical", 1f);
        Press("JumpDodgeKick");
        Assert.Equal(0f, Anim.GetFloat("MoveVertical"));
        Assert.False(Motion.IsJumping);
    }

    [Fact]
    public void WarriorAttacksBlocksAndDodges()
    {
        Unsheathe(null);
        Press("Attack");
        Assert.True(Anim.GetBool("Attack"));

        // ShieldWeight is set on the animator directly. Layer 1's weight is expected to follow it
        // at 0.8 while blocking.
        Anim.SetFloat("ShieldWeight", 0.8f);
        InputManager.SetButton("Block", true);
        Frames(10);
        Assert.True(Player.Character.IsBlocking);
        Assert.True(Anim.GetFloat("Block") > 0.2f);
        Assert.Equal(0.8f, Anim.GetLayerWeight(1));
        InputManager.SetButton("Block", false);
        Frames(1);
        Assert.False(Player.Character.IsBlocking);

        InputManager.SetAxis("Horizontal", -1f);
        // In combat, JumpDodgeKick dodges rather than jumps, and DodgeHorizontal takes the -1
        // horizontal input.
        Press("JumpDodgeKick");
        Assert.True(Anim.GetBool("Dodge"));
        Assert.Equal(-1f, Anim.GetFloat("DodgeHorizontal"));
        Assert.False(Motion.IsJumping);

        // Still holding Block when the weapon is put away: no longer blocking.
        InputManager.SetAxis("Horizontal", 0f);
        InputManager.SetButton("Block", true);
        // 160 frames is past the sheathing window that the sheathing test measures after the last
        // attack.
        Frames(160);
        Assert.Equal(PlayerState.Exploration, Motion.State);
        Assert.False(Player.Character.IsBlocking);
        InputManager.SetButton("Block", false);

        // A shield and no weapon in combat.
        Unsheathe(null);
        Player.CurrentClass.ClearEquippedItem(PlayerEquipSlotType.Weapon);
        // Capture collects what those frames log. Its text is not checked here.
        Capture(() => Frames(2));
        Assert.Equal(0f, Anim.GetFloat("Block"));
    }

    [Fact]
    public void WarriorTapAttacksAndHoldBlocksWithTouchInput()
    {
        // With the keyboard configuration off, a short AttackHold counts as a tap and a long one
        // as a hold.
        MobileInputAdapter.IsKeyboardConfigurationActive = false;
        Unsheathe(null);
        // A 3-frame hold is a tap: Attack is set only on the frame after release, and no block
        // starts.
        Hold("AttackHold", 3);
        Assert.False(Anim.GetBool("Attack"));
        Frames(1);
        Assert.True(Anim.GetBool("Attack"));
        Assert.False(Player.Character.IsBlocking);

        // Clearing the trigger left by the tap lets the later check see only the hold's effect.
        Anim.ResetTrigger("Attack");
        // A 12-frame hold blocks while held, and on release it neither attacks nor keeps blocking.
        Hold("AttackHold", 12);
        Assert.True(Player.Character.IsBlocking);
        Frames(1);
        Assert.False(Anim.GetBool("Attack"));
        Assert.False(Player.Character.IsBlocking);
    }

    [Fact]
    public void WarriorWalkAngleFollowsInputAndFreezesInTransitions()
    {
        Unsheathe(null);
        InputManager.SetAxis("Horizontal", 1f);
        Frames(1);
        // The values asserted below match the input's angle measured from forward toward the
        // right: (1,0) gives 90, (-1,-1) gives -135 and (0,-1) gives 180.
        Assert.Equal(90f, Anim.GetFloat("WalkAngle"), 3);

        // Reversing stops for a frame, then the new direction counts at once.
        InputManager.SetAxis("Horizontal", -1f);
        InputManager.SetAxis("Vertical", -1f);
        Frames(1);
        Assert.Equal(0f, Anim.GetFloat("InputMagnitude"));
        Frames(1);
        Assert.Equal(-135f, Anim.GetFloat("WalkAngle"), 3);

        // While the next state is tagged WalkTransition, the angle stays at -135 despite the new
        // input. Clearing the tag lets it move to 180.
        Anim.SetNextStateTag(0, "WalkTransition");
        InputManager.SetAxis("Horizontal", 0f);
        Frames(2);
        Assert.Equal(-135f, Anim.GetFloat("WalkAngle"), 3);
        Anim.SetNextStateTag(0, "");
        Frames(1);
        Assert.Equal(180f, Anim.GetFloat("WalkAngle"), 3);
    }

    [Fact]
    public void WeaponIsSheathedFiveSecondsAfterTheLastAttackOutOfCombat()
    {
        Unsheathe(null);
        // The 60 frames before this Attack do not count: the weapon is still out 140 frames after
        // it and put away by 152.
        Frames(60);
        Press("Attack");
        Frames(140);
        Assert.Equal(PlayerState.Combat, Motion.State);
        Frames(12);
        Assert.Equal(PlayerState.Exploration, Motion.State);
        Assert.False(Player.IsInCombatStance);

        Press("Attack");
        // OnPlayerEnterCombat keeps the weapon out well past that window. OnPlayerExitCombat puts
        // it away on the next frame.
        GameScene.Player.SendMessage("OnPlayerEnterCombat");
        Frames(200);
        Assert.Equal(PlayerState.Combat, Motion.State);
        GameScene.Player.SendMessage("OnPlayerExitCombat");
        Frames(1);
        Assert.Equal(PlayerState.Exploration, Motion.State);
    }

    [Fact]
    public void RangerShootsWithAQuiverAndAsksForOneWithout()
    {
        Unsheathe("Class_Ranger");
        // The bow gives WeaponType 0. The quick-swap test expects 1 after switching to the rifle.
        Assert.Equal(0, Anim.GetInteger("WeaponType"));
        // IsAttacking is set during the hold and cleared on the next frame. While the state is
        // tagged Attacking, a new hold does not set it.
        Hold("AttackHold", 2);
        Assert.True(Anim.GetBool("IsAttacking"));
        Frames(1);
        Assert.False(Anim.GetBool("IsAttacking"));
        Anim.SetStateTag(0, "Attacking");
        Hold("AttackHold", 2);
        Assert.False(Anim.GetBool("IsAttacking"));
        Anim.SetStateTag(0, "Idle");
        Frames(1);

        // With no quiver, each hold prints the notice to the console. Console output is redirected
        // to count it and restored in finally, even if a hold throws.
        Player.CurrentClass.quiver = null;
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Hold("AttackHold", 5);
            Frames(1);
            Hold("AttackHold", 5);
        }
        finally
        {
            Console.SetOut(console);
        }
        string notice = "You need to equip a quiver to fire arrows.";
        // Splitting on the notice gives one more piece than the number of times it appears, so 3
        // pieces mean 2 notices, one per hold.
        Assert.Equal(2, output.ToString().Split(notice).Length - 1);
    }

    [Fact]
    public void MageAttacksWhileHoldingAndFollowsTheAimWeight()
    {
        // Sets the private unlock field, because the mage cannot be selected while locked, as the
        // class-switching test shows.
        GameScene.Set(Player.ClassManager, "m_isMageUnlocked", true);
        Unsheathe("Class_Mage");
        InputManager.SetButton("AttackHold", true);
        Anim.SetFloat("AimIKWeight", 0.4f);
        Frames(1);
        Assert.True(Anim.GetBool("Attack"));
        // The mage attacks on the first held frame, PassiveWeaponWeight reads 1, and the aim
        // controller's IKWeight copies the animator's AimIKWeight of 0.4.
        Assert.Equal(1f, Anim.GetFloat("PassiveWeaponWeight"));
        Assert.Equal(0.4f, Player.GetComponent<PlayerAimController>().IKWeight);
    }

    [Fact]
    public void QuickSwapTradesTheRangersWeapons()
    {
        Frames(1);
        Press("Class_Ranger");
        PlayerClass ranger = Player.CurrentClass;
        EquipableItem bow = ranger.weapon, rifle = ranger.quickSwapWeapon;
        Press("QuickSwapWeapons");
        Assert.True(Motion.IsSwappingWeapons);
        Assert.True(Anim.GetBool("SwapWeapons"));
        // The swap completes only when the Ranger model receives OnReadyToSwapWeapons. The weapons
        // are then exchanged and WeaponType becomes 1.
        GameObject.Find("Player/Ranger").SendMessage("OnReadyToSwapWeapons");
        Frames(1);
        Assert.False(Motion.IsSwappingWeapons);
        Assert.Same(rifle, ranger.weapon);
        Assert.Same(bow, ranger.quickSwapWeapon);
        Assert.Equal(1, Anim.GetInteger("WeaponType"));
    }

    [Fact]
    public void EquippedSkillIsCastAndAnEmptySlotDoesNothing()
    {
        Frames(1);
        SkillManager skills = Player.GetComponent<SkillManager>();
        // The skill equipped at index 0 answers to Skill_0, so Skill_1 finds an empty slot and
        // starts no cast.
        Assert.True(skills.UnlockNextRank(PlayerClassType.Warrior, 0));
        Assert.Equal(0, skills.EquipSkill(PlayerClassType.Warrior, 0));
        Press("Skill_1");
        Assert.Null(Player.CurrentClass.castingSkill);
        Assert.False(Anim.GetBool("CastSkill"));

        Press("Skill_0");
        Assert.Same(SkillDatabase.WarriorSkills[0], Player.CurrentClass.castingSkill);
        Assert.True(Player.CurrentClass.castingSkillInstance.IsActive);
        Assert.True(Anim.GetBool("CastSkill"));
    }

    [Fact]
    public void GravityWeightAndHumanoidMotorFallAndJump()
    {
        Frames(1);
        // The animator's GravityWeight float reaches the land motor after one frame.
        Anim.SetFloat("GravityWeight", 0.5f);
        Frames(1);
        Assert.Equal(0.5f, Motion.GetComponent<PlayerLandMotor>().GravityWeight);

        HumanoidMotor motor = GameScene.Humanoid.GetComponent<HumanoidMotor>();
        Transform body = GameScene.Humanoid.transform;
        Frames(30);
        Assert.True(motor.IsGrounded);
        Assert.Equal(0f, body.position.y, 3);
        GameScene.Humanoid.GetComponent<HumanoidMotorCaller>().Jump();
        float top = 0f;
        // The highest point over 30 frames is kept, and it must fall between 1.4 and 1.7 before
        // the body lands at 0 again.
        for (int i = 0; i < 30; i++) { Frames(1); top = Math.Max(top, body.position.y); }
        Assert.InRange(top, 1.4f, 1.7f);
        Assert.True(motor.IsGrounded);
        Assert.Equal(0f, body.position.y, 3);
    }

    [Fact]
    public void FallDistanceCountsFromTheHighestPointAndIsZeroOnTheGround()
    {
        Frames(2);
        float ground = Y;
        Press("JumpDodgeKick");
        Frames(3);
        // Three frames into a jump the player is still rising, so FallDistance stays 0.
        Assert.Equal(0f, Anim.GetFloat("FallDistance"));

        Frames(60);
        Vector3 position = GameScene.Player.transform.position;
        // The player is lifted 4 above the ground. FallDistance must then match the drop from that
        // top point to within 0.5, and return to 0 on landing.
        GameScene.Player.transform.position = new Vector3(position.x, ground + 4f, position.z);
        Frames(8);
        Assert.True(Anim.GetFloat("FallDistance") > 0.5f);
        Assert.InRange(ground + 4f - Y - Anim.GetFloat("FallDistance"), 0f, 0.5f);
        Frames(60);
        Assert.Equal(ground, Y, 3);
        Assert.Equal(0f, Anim.GetFloat("FallDistance"));
    }
}
