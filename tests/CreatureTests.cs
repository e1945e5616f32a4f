/*
 * Drives the Wolf, Deer and Dragon of the built scene in two ways: by Unity messages sent by name
 * and by direct calls on the creature controllers. It then checks the results in two places: the
 * RAIN working memory of each creature's AI rig, and the bool, float and speed values of its Model
 * animator. The helpers resolve paths under each creature, so Memory<bool>("Wolf", "isDead") reads
 * the item isDead from Wolf/AI. Every Capture in this class fails the test if the captured log
 * holds an error line.
 */
using System;
using System.IO;
using DarkTonic.MasterAudio;
using RAIN.Core;
using UnityEngine;
using Xunit;

/// <summary>The creatures (Wolf, Deer, Dragon): AI modules, hits, status effects and sounds.</summary>
public class CreatureTests : SceneTest
{
    /// <summary>
    /// Hides the base Capture for this class, so every captured block here also asserts that no
    /// "[error]" line was logged. The log is still returned for content checks.
    /// </summary>
    static new string Capture(Action action)
    {
        string log = SceneTest.Capture(action);
        Assert.DoesNotContain("[error]", log);
        return log;
    }

    public CreatureTests() { Frames(1); } // the rigs' AIInit

    /// <summary>
    /// Reads an item from the working memory of the AIRig found at creature + "/AI". The type
    /// argument must match what the module stored, for example bool for "inCombat" and GameObject
    /// for "opponent".
    /// </summary>
    static T Memory<T>(string creature, string item) { return Find<AIRig>(creature + "/AI").AI.WorkingMemory.GetItem<T>(item); }

    static Animator Model(string creature) { return Find<Animator>(creature + "/Model"); }

    static void Send(string path, string message, object value = null)
    {
        // RequireReceiver makes Unity report an error when no component on the object handles the
        // message, so a misspelled message name is not silently dropped.
        GameObject.Find(path).SendMessage(message, value, SendMessageOptions.RequireReceiver);
    }

    static Character PlayerCharacter { get { return GameScene.Player.GetComponent<Character>(); } }

    [Fact]
    public void Hit_SetsOpponentAndCombat_AndStaggeringHitTriggersHit()
    {
        // The Deer gets a non-staggering hit and the Wolf a staggering one. Both must record the
        // player as opponent and enter combat, but only a staggering hit sets the animator's Hit
        // bool.
        Capture(() =>
        {
            Send("Deer", "OnHitByAttack", new AttackHitInfo(PlayerCharacter, false));
            Send("Wolf", "OnHitByAttack", new AttackHitInfo(PlayerCharacter, true));
        });
        Assert.False(Model("Deer").GetBool("Hit"));
        foreach (string creature in new[] { "Wolf", "Deer" })
        {
            Assert.Same(GameScene.Player, Memory<GameObject>(creature, "opponent"));
            Assert.True(Memory<bool>(creature, "inCombat"));
            Assert.True(Find<CombatController>(creature).IsInCombat);
        }
        Assert.True(Model("Wolf").GetBool("Hit"));
        Send("Deer", "OnHitByAttack", new AttackHitInfo(PlayerCharacter, true));
        Assert.True(Model("Deer").GetBool("Hit"));
    }

    [Fact]
    public void AiFrame_CopiesAnimatorIntoMemory_AndMemoryIntoAnimator()
    {
        Animator wolf = Model("Wolf");
        wolf.SetBool("IsHit", true);
        wolf.SetFloat("MoveVertical", 0.06f);
        wolf.SetFloat("MoveHorizontal", 0.08f);
        // One frame copies the animator's IsHit into memory as isHit and writes memory back into
        // MoveInput, ShouldMove and ShouldFlee.
        Frames(1);
        Assert.True(Memory<bool>("Wolf", "isHit"));
        Assert.False(Memory<bool>("Wolf", "isAttacking"));
        // MoveInput is the length of the two move axes. Here it is sqrt(0.06² + 0.08²) = 0.1, and
        // after the change below it is sqrt(0.3² + 0.4²) = 0.5. A value of 0.1 leaves ShouldMove
        // false, while 0.5 sets it.
        Assert.Equal(0.1f, wolf.GetFloat("MoveInput"), 4);
        Assert.False(wolf.GetBool("ShouldMove"));
        Assert.False(wolf.GetBool("ShouldFlee"));
        wolf.SetFloat("MoveVertical", 0.3f);
        wolf.SetFloat("MoveHorizontal", 0.4f);
        // ShouldFlee is checked only after the following frame, once memory has been copied into
        // the animator.
        Send("Wolf", "OnFlee");
        Frames(1);
        Assert.Equal(0.5f, wolf.GetFloat("MoveInput"), 4);
        Assert.True(wolf.GetBool("ShouldMove"));
        Assert.True(wolf.GetBool("ShouldFlee"));
    }

    [Fact]
    public void StatusEffects_StunOnlyTheWolf_SlowDownAndBack_KnockDownBothModules()
    {
        var wolf = Find<CreatureControllerAggressive>("Wolf");
        var deer = Find<CreatureControllerPassive>("Deer");
        Assert.True(wolf.OnStunBegin(PlayerCharacter));
        Assert.True(Model("Wolf").GetBool("IsStunned") && Memory<bool>("Wolf", "isStunned"));
        // The Deer's controller refuses the stun and returns false, leaving both the animator flag
        // and memory untouched, while the Wolf accepts it.
        Assert.False(deer.OnStunBegin(PlayerCharacter));
        Assert.False(Model("Deer").GetBool("IsStunned") || Memory<bool>("Deer", "isStunned"));
        wolf.OnStunEnd();
        Assert.False(Model("Wolf").GetBool("IsStunned") || Memory<bool>("Wolf", "isStunned"));

        // A 30 percent slow-down scales everything by 1 - 0.30 = 0.7: animator speed becomes 0.7,
        // walkSpeed goes from 2 to 1.4 and runSpeed from 6 to 4.2. OnSlowDownEnd restores the
        // unscaled values.
        Assert.True(wolf.OnSlowDownBegin(PlayerCharacter, 30));
        Assert.Equal(0.7f, Model("Wolf").speed, 4);
        Assert.Equal(2f * 0.7f, Memory<float>("Wolf", "walkSpeed"), 4);
        Assert.Equal(6f * 0.7f, Memory<float>("Wolf", "runSpeed"), 4);
        wolf.OnSlowDownEnd();
        Assert.Equal(1f, Model("Wolf").speed);
        Assert.Equal(2f, Memory<float>("Wolf", "walkSpeed"));
        Assert.Equal(6f, Memory<float>("Wolf", "runSpeed"));

        Assert.True(wolf.OnKnockDownBegin(PlayerCharacter, Vector3.zero));
        Assert.True(deer.OnKnockDownBegin(PlayerCharacter, Vector3.zero));
        Assert.True(Memory<bool>("Wolf", "isKnockedDown") && Memory<bool>("Deer", "isKnockedDown"));
        Assert.True(Model("Deer").GetBool("KnockDown"));
    }

    [Theory]
    [InlineData(30, 0.7f)]
    [InlineData(150, 0f)]
    [InlineData(-20, 1f)]
    public void SlowDown_ClampsTheAnimatorSpeed_AndScalesMemoryAlike(int percentage, float speed)
    {
        // The factor 1 - percentage/100 is clamped to 0..1. So 30 gives 0.7, 150 would give -0.5
        // and becomes 0, and -20 would give 1.2 and becomes 1. The Deer's runSpeed of 8 is scaled
        // by the same factor, and a null attacker is accepted.
        Find<CreatureControllerPassive>("Deer").OnSlowDownBegin(null, percentage);
        Assert.Equal(speed, Model("Deer").speed, 4);
        Assert.Equal(8f * speed, Memory<float>("Deer", "runSpeed"), 4);
    }

    [Fact]
    public void Events_ReachTheModules_AndDeathComesThroughTheCharacter()
    {
        var wolf = Find<CreatureControllerAggressive>("Wolf");
        Capture(() =>
        {
            // The Deer's request makes it the Wolf's opponent and puts the Wolf in combat, which
            // the OnValidateOpponents checks below build on.
            wolf.OnAssistanceRequested(GameObject.Find("Deer"));
            wolf.OnAssistanceRequested(GameObject.Find("Dragon")); // it has one: kept
            Send("Wolf", "OnStartPanicking");
        });
        Assert.Same(GameObject.Find("Deer"), Memory<GameObject>("Wolf", "opponent"));
        Assert.True(Memory<bool>("Wolf", "isPanicking"));
        Send("Wolf", "OnStopPanicking");
        Assert.False(Memory<bool>("Wolf", "isPanicking"));

        Send("Wolf", "OnValidateOpponents"); // the Deer lives
        Assert.True(Memory<bool>("Wolf", "inCombat"));
        // 200 damage kills the Deer. Once its memory says isDead, validating opponents drops it,
        // clearing the Wolf's opponent and taking it out of combat in both memory and the
        // CombatController.
        Find<GenericCharacter>("Deer").TakeDamage(null, 200);
        Assert.True(Memory<bool>("Deer", "isDead"));
        Send("Wolf", "OnValidateOpponents");
        Assert.Null(Memory<GameObject>("Wolf", "opponent"));
        Assert.False(Memory<bool>("Wolf", "inCombat") || Find<CombatController>("Wolf").IsInCombat);

        // A staggering hit and a set Attack bool are put in place first, so the death below can be
        // seen to clear them. 150 damage kills the Wolf and resets Hit, Attack, inCombat and
        // opponent.
        Send("Wolf", "OnHitByAttack", new AttackHitInfo(PlayerCharacter, true));
        Model("Wolf").SetBool("Attack", true);
        Capture(() => Find<GenericCharacter>("Wolf").TakeDamage(null, 150));
        Assert.True(Memory<bool>("Wolf", "isDead"));
        Assert.False(Memory<bool>("Wolf", "inCombat"));
        Assert.Null(Memory<GameObject>("Wolf", "opponent"));
        Assert.False(Model("Wolf").GetBool("Hit") || Model("Wolf").GetBool("Attack"));
    }

    [Fact]
    public void RigMissingAModule_TurnsItsCallsIntoNothing()
    {
        GameObject pup = new GameObject("Pup");
        // The Pup's rig carries only the aggressive combat module. Hit, stun and knock-down calls
        // must therefore do nothing, even though m_canBeStunned is set true, while OnDead still
        // records isDead in memory.
        GameScene.Child(pup, "AI", typeof(AIRig)).GetComponent<AIRig>().AI.AddCustomElement(new CreatureAggressiveCombatModule());
        GameScene.Child(pup, "Model", typeof(Animator));
        var controller = pup.AddComponent<CreatureControllerAggressive>();
        GameScene.Set(controller, "m_canBeStunned", true);
        Frames(1);
        Capture(() =>
        {
            Send("Pup", "OnHitByAttack", new AttackHitInfo(PlayerCharacter, true));
            Assert.False(controller.OnStunBegin(null));
            Assert.False(controller.OnKnockDownBegin(null, Vector3.zero));
            Send("Pup", "OnDead");
        });
        Assert.False(Model("Pup").GetBool("Hit") || Model("Pup").GetBool("IsStunned"));
        Assert.True(Memory<bool>("Pup", "isDead"));
        Assert.False(Memory<bool>("Pup", "isStunned"));
    }

    [Fact]
    public void Sounds_PlayAtTheCreature_AndDragonBreathShakesTheCamera()
    {
        Capture(() =>
        {
            // Plays the attack, hit and die sounds in that order. The third playing voice, the Die
            // sound, must sit at the Wolf's position (5, 0, 10).
            foreach (string sound in new[] { "Attack", "Hit", "Die" }) Send("Wolf", "OnPlay" + sound + "Sound");
        });
        Assert.Equal(new[] { "Wolf_Attack", "Wolf_Hit", "Wolf_Die" }, PlayingSoundGroups());
        Assert.Equal(new Vector3(5f, 0f, 10f), MasterAudio.GetPlayingVoices()[2].transform.position);

        Transform camera = GameScene.Camera.transform;
        Vector3 place = camera.position;
        // The breath is sent to Dragon/Model rather than Dragon. Besides the sound, it starts a
        // camera shake that moves the camera by no more than 0.3 units (plus a float tolerance)
        // and then returns it exactly to its place.
        Capture(() => Send("Dragon/Model", "OnPlayFireBreathSound"));
        Assert.Contains("Dragon_FireBreath", PlayingSoundGroups());
        Frames(2);
        Assert.NotEqual(place, camera.position);
        Assert.True((camera.position - place).magnitude <= 0.3f + 1e-4f);
        Frames(30); // GroundShake lasts 1 s
        Assert.Equal(place, camera.position);

        // OnPlayShakeCamera starts the shake named SwordShake, which has ended and put the camera
        // back within 13 frames.
        Capture(() => Send("Dragon", "OnPlayShakeCamera"));
        Assert.Equal("SwordShake", GameScene.Camera.GetComponent<SimpleRpgCamera>().CurrentShake);
        Frames(13);
        Assert.Equal(place, camera.position);
    }

    [Theory]
    [InlineData(6, 1)]
    [InlineData(1, 0)]
    [InlineData(12, 0)]
    [InlineData(8, 1)]
    [InlineData(0, -1)]
    public void DragonFoot_FrontWins_LeftIsZero_NoneIsMinusOne(int feet, int side)
    {
        // Each case pairs the feet value sent with the side the handler must log: 6 and 8 report
        // 1, 1 and 12 report 0, and 0 reports -1. Carriage returns are removed so the check works
        // with either line ending.
        string log = Capture(() => Send("Dragon", "OnDragonFootOnGround", feet));
        Assert.Contains("Dragon OnFootOnGround " + side + "\n", log.Replace("\r", ""));
    }
}
