/*
 * Relays named events from this object up to a root object in the hierarchy. Each method has no
 * parameter or one parameter, can be reached by name from animation events or other SendMessage
 * calls, and re-sends the same message name, with any argument unchanged, to every component on
 * m_root's GameObject. Start fills m_root with the direct parent when none is set in the
 * Inspector, and every relay checks m_root before sending. The collision, attack-start, blocking
 * and resurrection messages require a receiver; all the others may go unhandled without complaint.
 */
using UnityEngine;

public class MecanimEventHandler : MonoBehaviour {

    [SerializeField]
    Transform m_root = null;

    // Use this for initialization
    void Start()
    {
        // Only fills the gap left by the Inspector, so an explicitly assigned root is kept. Until
        // Start has run, an unassigned m_root is still null, so any event that arrives earlier is
        // dropped.
        if (m_root == null)
        {
            // Takes only the immediate parent, not the top of the hierarchy. If the object that
            // handles the messages sits two levels above, m_root must be assigned by hand.
            m_root = this.transform.parent;
        }
    }

    /// <summary>
    /// Every relay shares this guard. A null root skips the send, and Unity's equality also treats
    /// a destroyed Transform as null. The self check matters because SendMessage reaches all
    /// components on the target GameObject, including this one, so sending to its own transform
    /// would call this same method again and recurse without end.
    /// </summary>
    void OnTakeWeaponFromMountSlot()
    {
        if (m_root != null && m_root != this.transform)
        {
            // DontRequireReceiver lets the message vanish silently when no component on m_root's
            // GameObject defines a method with this exact name.
            m_root.SendMessage("OnTakeWeaponFromMountSlot", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPutWeaponInMountSlot()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPutWeaponInMountSlot", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// No state is kept between calls, so paired messages such as enter and exit are forwarded
    /// independently. Any pairing or ordering is left to the receiver.
    /// </summary>
    void OnCombatStanceEnter()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnCombatStanceEnter", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnCombatStanceExit()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnCombatStanceExit", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The projectile relays carry no argument, so anything the receiver needs for them has to come
    /// from its own state.
    /// </summary>
    void OnInstantiateProjectile()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnInstantiateProjectile", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnCancelProjectile()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnCancelProjectile", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnFireProjectile()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnFireProjectile", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The event's integer is boxed and passed as the single SendMessage argument. The receiver's
    /// method must therefore take one parameter compatible with int. What the value means is
    /// defined only by that receiver.
    /// </summary>
    void OnEnableSwordCollision(int sword)
    {
        if (m_root != null && m_root != this.transform)
        {
            // RequireReceiver makes Unity log an error when no component on m_root's GameObject
            // has a method of this name. A root without collision handling then shows up in the
            // console instead of the event being lost silently.
            m_root.SendMessage("OnEnableSwordCollision", sword, SendMessageOptions.RequireReceiver);
        }
    }

    /// <summary>
    /// Sends the same boxed int shape as the enable relay. A receiver can match a disable to its
    /// enable only if the clip's two events carry the same value.
    /// </summary>
    void OnDisableSwordCollision(int sword)
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnDisableSwordCollision", sword, SendMessageOptions.RequireReceiver);
        }
    }

    /// <summary>
    /// Unlike the sword relays, the shield relays pass no argument, so the receiving methods must
    /// be parameterless.
    /// </summary>
    void OnEnableShieldCollision()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnEnableShieldCollision", SendMessageOptions.RequireReceiver);
        }
    }

    void OnDisableShieldCollision()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnDisableShieldCollision", SendMessageOptions.RequireReceiver);
        }
    }

    /// <summary>
    /// The clip identifier is forwarded as is, with no check here. A null or empty string from the
    /// event still reaches the receiver.
    /// </summary>
    void OnAttackStart(string clipID)
    {
        if (m_root != null && m_root != this.transform)
        {
            // As with the collision relays, an unhandled message logs an error. The message is
            // still delivered to every component on the root that does define the method.
            m_root.SendMessage("OnAttackStart", clipID, SendMessageOptions.RequireReceiver);
        }
    }

    /// <summary>
    /// Blocking start and end also require a receiver, so both methods must exist on the root's
    /// GameObject to avoid console errors.
    /// </summary>
    void OnBlockingStart()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnBlockingStart", SendMessageOptions.RequireReceiver);
        }
    }

    void OnBlockingEnd()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnBlockingEnd", SendMessageOptions.RequireReceiver);
        }
    }

    /// <summary>
    /// SendMessage matches by string, so the receiver's method name must equal this spelling
    /// character for character. Otherwise it is never called and RequireReceiver logs an error.
    /// </summary>
    void OnResurected()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnResurected", SendMessageOptions.RequireReceiver);
        }
    }

    /// <summary>
    /// From here to the end, every relay uses DontRequireReceiver. The foot integer is boxed and
    /// forwarded unchanged.
    /// </summary>
    void OnFootOnGround(int foot)
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnFootOnGround", foot, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The sound relays that follow all share one shape: no argument and no receiver required. A
    /// root that plays none of these sounds simply ignores them.
    /// </summary>
    void OnPlayAttackSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayAttackSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayJumpSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayJumpSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayLandingSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayLandingSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayHitSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayHitSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayDieSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayDieSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnTauntOpponent()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnTauntOpponent", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The trigger string is forwarded unchanged. Unlike OnAttackStart, this string-carrying relay
    /// does not require a receiver, so a missing handler goes unreported.
    /// </summary>
    void OnMeleeAttackBegin(string meleeTrigger)
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnMeleeAttackBegin", meleeTrigger, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnMeleeAttackEnd()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnMeleeAttackEnd", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Begin and end both carry the hand integer, so the receiver can pair them per hand. Nothing
    /// here checks that an end follows a begin.
    /// </summary>
    void OnPlayerMeleeAttackBegin(int hand)
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayerMeleeAttackBegin", hand, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayerMeleeAttackEnd(int hand)
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayerMeleeAttackEnd", hand, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The fire breath begin and end relays carry no argument and keep no state between them.
    /// </summary>
    void OnFireBreathAttackBegin()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnFireBreathAttackBegin", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnFireBreathAttackEnd()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnFireBreathAttackEnd", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayFireBreathSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayFireBreathSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Sends a distinct message name from the projectile relays, so the root must handle
    /// OnSpawnFireball separately even if the behaviour is similar.
    /// </summary>
    void OnSpawnFireball()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnSpawnFireball", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Uses a separate message name from OnFootOnGround. A root can therefore handle the two in
    /// different methods even though both carry an int.
    /// </summary>
    void OnDragonFootOnGround(int foot)
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnDragonFootOnGround", foot, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The bow string begin and end relays are parameterless and forwarded independently, like the
    /// other pairs.
    /// </summary>
    void OnDrawBowStringBegin()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnDrawBowStringBegin", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDrawBowStringEnd()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnDrawBowStringEnd", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Swim start and end are relayed as they arrive. Nothing here prevents a swim message and a
    /// fall message from overlapping.
    /// </summary>
    void OnPlayerSwimStart()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayerSwimStart", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayerSwimEnd()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayerSwimEnd", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Fall start and end follow the same independent relay rule as the swim pair.
    /// </summary>
    void OnPlayerFallStart()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayerFallStart", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayerFallEnd()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayerFallEnd", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlaySpecialAttackSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlaySpecialAttackSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Only m_root's own GameObject receives this message. SendMessage does not search its children
    /// or parents, so a handler elsewhere in the hierarchy is never reached.
    /// </summary>
    void OnPlayShakeCamera()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayShakeCamera", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Idle, combat-stance and run sound relays fire as often as the animation raises them. Any
    /// limit on repeats belongs to the receiver.
    /// </summary>
    void OnPlayIdleSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayIdleSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayCombatStanceSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayCombatStanceSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayRunSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayRunSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The horse sound relays go to the same root as every other message, not to a separate mount
    /// object.
    /// </summary>
    void OnPlayHorseMountSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayHorseMountSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayHorseRidingIdleSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayHorseRidingIdleSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayHorseRidingGallopSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayHorseRidingGallopSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Each skill sound below has its own message name, so the root needs one matching method per
    /// sound it wants to play. Any it lacks are ignored.
    /// </summary>
    void OnPlaySlasherSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlaySlasherSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayHeavySmashSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayHeavySmashSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayCourageSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayCourageSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayLifeDeathSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayLifeDeathSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayGroundBreakerSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayGroundBreakerSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayExecuteSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayExecuteSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayDefenceSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayDefenceSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlaySpinnerSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlaySpinnerSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayShieldBashSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayShieldBashSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Ice and poison shot relays follow the same parameterless, optional-receiver shape as the
    /// other skill sounds.
    /// </summary>
    void OnPlayIceShotSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayIceShotSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayPoisonShotSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayPoisonShotSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayBraveSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayBraveSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayRainOfArrowsSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayRainOfArrowsSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayDeadlyShotSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayDeadlyShotSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayShackleSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayShackleSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayFireShotSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayFireShotSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The rifle sound relays are separate names as well, so a root handling one rifle sound gets
    /// nothing for the others.
    /// </summary>
    void OnPlayRiflePrecisionShotSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayRiflePrecisionShotSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayRifleBlastSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayRifleBlastSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayRifleIncinerateSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayRifleIncinerateSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayProtectionSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayProtectionSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// OnPlayFireBallSound is a different message from OnSpawnFireball; playing the sound does not
    /// trigger a spawn or the reverse.
    /// </summary>
    void OnPlayFireBallSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayFireBallSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayFaithSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayFaithSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlaySkyOnFireSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlaySkyOnFireSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayLifeSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayLifeSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayDeepBurnSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayDeepBurnSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The storm, burn-down and shock-wave relays are handled in the same way as the skill sounds
    /// above.
    /// </summary>
    void OnPlayStormSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayStormSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayBurnDownSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayBurnDownSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayShockWaveSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayShockWaveSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPlayIceFissureSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayIceFissureSound", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// This is the last relay. A new event needs its own method here with the same guard, or it
    /// will never reach the root.
    /// </summary>
    void OnPlayLightningStrikeSound()
    {
        if (m_root != null && m_root != this.transform)
        {
            m_root.SendMessage("OnPlayLightningStrikeSound", SendMessageOptions.DontRequireReceiver);
        }
    }
}
