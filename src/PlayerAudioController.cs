/*
 * Plays the player character's voice, movement, ability and water sounds through MasterAudio,
 * picking each sound group by name from strings set in the Inspector. Most handlers read the
 * gender of the current class from PlayerClassManager and choose the female group when it is
 * Female and the male group otherwise. Swimming is the only stateful part: OnPlayerSwimStart turns
 * on a flag, Update then watches the controller's IsUnderWater each frame and swaps the
 * above-water and underwater swim loops on each change, and OnPlayerSwimEnd stops both loops. A
 * separate in-water flag, set by the enter and exit water handlers, silences the landing sound.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// Nothing in this class calls the On... handlers except the swim helpers and Update, so they take
/// effect only when entered from outside; each is parameterless and returns nothing.
/// </summary>
public class PlayerAudioController : MonoBehaviour {

    /// <summary>
    /// Each string is passed unchanged as the sound group name to a MasterAudio call, so it has to
    /// match a group configured in MasterAudio.
    /// </summary>
    [SerializeField] string m_femaleJumpGroup;
    [SerializeField] string m_maleJumpGroup;
    /// <summary>
    /// Used for every landing regardless of gender, and only while m_isInWater is false.
    /// </summary>
    [SerializeField] string m_landingGroup;
    /// <summary>
    /// Sheathe and unsheathe have one group each and are played whatever the class's gender.
    /// </summary>
    [SerializeField] string m_sheatheGroup;
    [SerializeField] string m_unsheatheGroup;
    [SerializeField] string m_waterExitGroup;
    [SerializeField] string m_underWaterEnterGroup;
    [SerializeField] string m_underWaterExitGroup;
    /// <summary>
    /// The two swim groups are looping sounds in the sense that this class stops them by group with
    /// StopAllOfSound instead of letting them finish.
    /// </summary>
    [SerializeField] string m_waterSwimGroup;
    [SerializeField] string m_underWaterSwimGroup;
    [SerializeField] string m_femaleIdleGroup;
    [SerializeField] string m_maleIdleGroup;
    [SerializeField] string m_femaleRunGroup;
    [SerializeField] string m_maleRunGroup;
    [SerializeField] string m_femaleHorseMountGroup;
    [SerializeField] string m_maleHorseMountGroup;
    [SerializeField] string m_femaleHorseRidingIdleGroup;
    [SerializeField] string m_maleHorseRidingIdleGroup;
    [SerializeField] string m_femaleHorseRidingGallopGroup;
    [SerializeField] string m_maleHorseRidingGallopGroup;
    [SerializeField] string m_femaleCombatStanceGroup;
    [SerializeField] string m_maleCombatStanceGroup;
    [SerializeField] string m_femaleAttackGroup;
    [SerializeField] string m_maleAttackGroup;
    [SerializeField] string m_femaleHitGroup;
    [SerializeField] string m_maleHitGroup;
    [SerializeField] string m_femaleDieGroup;
    [SerializeField] string m_maleDieGroup;
    /// <summary>
    /// From here the fields come in male and female pairs, each pair read by exactly one
    /// OnPlay...Sound handler.
    /// </summary>
    [SerializeField] string m_maleSlasherGroup;
    [SerializeField] string m_femaleSlasherGroup;
    [SerializeField] string m_maleHeavySmashGroup;
    [SerializeField] string m_femaleHeavySmashGroup;
    [SerializeField] string m_maleCourageGroup;
    [SerializeField] string m_femaleCourageGroup;
    [SerializeField] string m_maleLifeDeathGroup;
    [SerializeField] string m_femaleLifeDeathGroup;
    [SerializeField] string m_maleGroundBreakerGroup;
    [SerializeField] string m_femaleGroundBreakerGroup;
    [SerializeField] string m_maleExecuteGroup;
    [SerializeField] string m_femaleExecuteGroup;
    [SerializeField] string m_maleDefenceGroup;
    [SerializeField] string m_femaleDefenceGroup;
    [SerializeField] string m_maleSpinnerGroup;
    [SerializeField] string m_femaleSpinnerGroup;
    [SerializeField] string m_maleShieldBashGroup;
    [SerializeField] string m_femaleShieldBashGroup;
    [SerializeField] string m_maleIceShotGroup;
    [SerializeField] string m_femaleIceShotGroup;
    [SerializeField] string m_malePoisonShotGroup;
    [SerializeField] string m_femalePoisonShotGroup;
    [SerializeField] string m_maleBraveGroup;
    [SerializeField] string m_femaleBraveGroup;
    [SerializeField] string m_maleRainOfArrowsGroup;
    [SerializeField] string m_femaleRainOfArrowsGroup;
    [SerializeField] string m_maleDeadlyShotGroup;
    [SerializeField] string m_femaleDeadlyShotGroup;
    [SerializeField] string m_maleShackleGroup;
    [SerializeField] string m_femaleShackleGroup;
    [SerializeField] string m_maleFireShotGroup;
    [SerializeField] string m_femaleFireShotGroup;
    [SerializeField] string m_maleRiflePrecisionShotGroup;
    [SerializeField] string m_femaleRiflePrecisionShotGroup;
    [SerializeField] string m_maleRifleBlastGroup;
    [SerializeField] string m_femaleRifleBlastGroup;
    [SerializeField] string m_maleRifleIncinerateGroup;
    [SerializeField] string m_femaleRifleIncinerateGroup;
    [SerializeField] string m_maleProtectionGroup;
    [SerializeField] string m_femaleProtectionGroup;
    [SerializeField] string m_maleFireBallGroup;
    [SerializeField] string m_femaleFireBallGroup;
    [SerializeField] string m_maleFaithGroup;
    [SerializeField] string m_femaleFaithGroup;
    [SerializeField] string m_maleSkyOnFireGroup;
    [SerializeField] string m_femaleSkyOnFireGroup;
    [SerializeField] string m_maleLifeGroup;
    [SerializeField] string m_femaleLifeGroup;
    [SerializeField] string m_maleDeepBurnGroup;
    [SerializeField] string m_femaleDeepBurnGroup;
    [SerializeField] string m_maleStormGroup;
    [SerializeField] string m_femaleStormGroup;
    [SerializeField] string m_maleBurnDownGroup;
    [SerializeField] string m_femaleBurnDownGroup;
    [SerializeField] string m_maleShockWaveGroup;
    [SerializeField] string m_femaleShockWaveGroup;
    [SerializeField] string m_maleIceFissureGroup;
    [SerializeField] string m_femaleIceFissureGroup;
    [SerializeField] string m_maleLightningStrikeGroup;
    [SerializeField] string m_femaleLightningStrikeGroup;

    /// <summary>
    /// Serialized, but Awake overwrites whatever was assigned in the Inspector with the
    /// PlayerClassManager on the same GameObject, so one must exist there; the handlers use it
    /// without a null check.
    /// </summary>
    [SerializeField] private PlayerClassManager m_classManager;

	/// <summary>
	/// True between OnCharacterEnterWater and OnCharacterExitWater; only OnPlayLandingSound reads
	/// it.
	/// </summary>
	bool m_isInWater;
	/// <summary>
	/// Gates the per-frame depth check in Update, so no swim loop is switched while the character
	/// is not swimming.
	/// </summary>
	bool m_isSwimming;
	/// <summary>
	/// The depth last acted on, so Update reacts only to a change and does not restart a loop every
	/// frame.
	/// </summary>
	bool m_isUnderWater;

    /// <summary>
    /// Awake runs before the first Update, so m_classManager is set before Update or any handler
    /// reads it.
    /// </summary>
    void Awake () {
        m_classManager = GetComponent<PlayerClassManager>();
    }

    /// <summary>
    /// Edge detection on depth while swimming. Example: swimming at the surface with m_isUnderWater
    /// false, the controller starts reporting IsUnderWater true; this frame sets the flag and
    /// switches to the underwater loop, and on the next frame both are true so nothing more
    /// happens.
    /// </summary>
    void Update () {
        if (m_isSwimming) {
            // The flag is set before the helper runs, so the helper starts exactly one underwater
            // loop per descent.
            if (m_classManager.CurrentClass.controller.IsUnderWater && !m_isUnderWater) {
                m_isUnderWater = true;
                OnPlayerUnderWaterSwimStart();
            }
            else if (!m_classManager.CurrentClass.controller.IsUnderWater && m_isUnderWater) {
                // The reverse transition: on surfacing, the underwater loop is stopped and the
                // surface loop started once.
                m_isUnderWater = false;
                OnPlayerAboveWaterSwimStart();
            }
        }
    }

    /// <summary>
    /// Same shape as every gendered handler below: PlayerGender.Female selects the female group,
    /// and any other gender value falls through to the male group. PlaySound3DAndForget returns
    /// nothing kept here, so these one-shot sounds cannot be stopped individually.
    /// </summary>
    void OnPlayJumpSound () {

        if (m_classManager.CurrentClass.Gender == PlayerGender.Female) {
            // Gendered and equipment sounds pass true as the third argument, while landing and the
            // water enter and exit sounds pass false.
            MasterAudio.PlaySound3DAndForget(m_femaleJumpGroup, transform, true);
        }
        else {
            MasterAudio.PlaySound3DAndForget(m_maleJumpGroup, transform, true);
        }
    }

    void OnPlayAttackSound () {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female) {
            MasterAudio.PlaySound3DAndForget(m_femaleAttackGroup, transform, true);
        }
        else {
            MasterAudio.PlaySound3DAndForget(m_maleAttackGroup, transform, true);
        }
    }

    void OnPlayHitSound () {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female) {
            MasterAudio.PlaySound3DAndForget(m_femaleHitGroup, transform, true);
        }
        else {
            MasterAudio.PlaySound3DAndForget(m_maleHitGroup, transform, true);
        }
    }

    void OnPlayDieSound () {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female) {
            MasterAudio.PlaySound3DAndForget(m_femaleDieGroup, transform, true);
        }
        else {
            MasterAudio.PlaySound3DAndForget(m_maleDieGroup, transform, true);
        }
    }

    /// <summary>
    /// Only the choice of group differs between this and the other gendered handlers; the gender is
    /// read fresh on each call, so a class change takes effect on the next sound.
    /// </summary>
    void OnPlayIdleSound () {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female) {
            MasterAudio.PlaySound3DAndForget(m_femaleIdleGroup, transform, true);
        }
        else {
            MasterAudio.PlaySound3DAndForget(m_maleIdleGroup, transform, true);
        }
    }

    void OnPlayCombatStanceSound () {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female) {
            MasterAudio.PlaySound3DAndForget(m_femaleCombatStanceGroup, transform, true);
        }
        else {
            MasterAudio.PlaySound3DAndForget(m_maleCombatStanceGroup, transform, true);
        }
    }

    void OnPlayRunSound () {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female) {
            MasterAudio.PlaySound3DAndForget(m_femaleRunGroup, transform, true);
        }
        else {
            MasterAudio.PlaySound3DAndForget(m_maleRunGroup, transform, true);
        }
    }

    void OnPlayHorseMountSound () {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female) {
            MasterAudio.PlaySound3DAndForget(m_femaleHorseMountGroup, transform, true);
        }
        else {
            MasterAudio.PlaySound3DAndForget(m_maleHorseMountGroup, transform, true);
        }
    }

    void OnPlayHorseRidingIdleSound () {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female) {
            MasterAudio.PlaySound3DAndForget(m_femaleHorseRidingIdleGroup, transform, true);
        }
        else {
            MasterAudio.PlaySound3DAndForget(m_maleHorseRidingIdleGroup, transform, true);
        }
    }

    void OnPlayHorseRidingGallopSound () {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female) {
            MasterAudio.PlaySound3DAndForget(m_femaleHorseRidingGallopGroup, transform, true);
        }
        else {
            MasterAudio.PlaySound3DAndForget(m_maleHorseRidingGallopGroup, transform, true);
        }
    }
    /// <summary>
    /// Ability handlers follow the same rule; adding an ability sound needs a male and female field
    /// pair plus a handler in this form.
    /// </summary>
    void OnPlaySlasherSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleSlasherGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleSlasherGroup, transform, true);
        }
    }
    void OnPlayHeavySmashSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleHeavySmashGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleHeavySmashGroup, transform, true);
        }
    }
    void OnPlayCourageSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleCourageGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleCourageGroup, transform, true);
        }
    }
    void OnPlayLifeDeathSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleLifeDeathGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleLifeDeathGroup, transform, true);
        }
    }
    void OnPlayGroundBreakerSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleGroundBreakerGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleGroundBreakerGroup, transform, true);
        }
    }
    void OnPlayExecuteSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleExecuteGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleExecuteGroup, transform, true);
        }
    }
    void OnPlayDefenceSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleDefenceGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleDefenceGroup, transform, true);
        }
    }
    void OnPlaySpinnerSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleSpinnerGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleSpinnerGroup, transform, true);
        }
    }
    void OnPlayShieldBashSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleShieldBashGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleShieldBashGroup, transform, true);
        }
    }
    void OnPlayIceShotSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleIceShotGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleIceShotGroup, transform, true);
        }
    }
    void OnPlayPoisonShotSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femalePoisonShotGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_malePoisonShotGroup, transform, true);
        }
    }
    void OnPlayBraveSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleBraveGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleBraveGroup, transform, true);
        }
    }
    void OnPlayRainOfArrowsSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleRainOfArrowsGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleRainOfArrowsGroup, transform, true);
        }
    }
    void OnPlayDeadlyShotSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleDeadlyShotGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleDeadlyShotGroup, transform, true);
        }
    }
    void OnPlayShackleSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleShackleGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleShackleGroup, transform, true);
        }
    }
    void OnPlayFireShotSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleFireShotGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleFireShotGroup, transform, true);
        }
    }
    /// <summary>
    /// Rifle abilities share the gendered layout with the others; nothing here depends on the
    /// weapon type.
    /// </summary>
    void OnPlayRiflePrecisionShotSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleRiflePrecisionShotGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleRiflePrecisionShotGroup, transform, true);
        }
    }
    void OnPlayRifleBlastSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleRifleBlastGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleRifleBlastGroup, transform, true);
        }
    }
    void OnPlayRifleIncinerateSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleRifleIncinerateGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleRifleIncinerateGroup, transform, true);
        }
    }
    void OnPlayProtectionSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleProtectionGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleProtectionGroup, transform, true);
        }
    }
    void OnPlayFireBallSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleFireBallGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleFireBallGroup, transform, true);
        }
    }
    void OnPlayFaithSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleFaithGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleFaithGroup, transform, true);
        }
    }
    void OnPlaySkyOnFireSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleSkyOnFireGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleSkyOnFireGroup, transform, true);
        }
    }
    /// <summary>
    /// Has its own Life pair, kept apart from the LifeDeath pair used by OnPlayLifeDeathSound.
    /// </summary>
    void OnPlayLifeSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleLifeGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleLifeGroup, transform, true);
        }
    }
    void OnPlayDeepBurnSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleDeepBurnGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleDeepBurnGroup, transform, true);
        }
    }
    void OnPlayStormSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleStormGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleStormGroup, transform, true);
        }
    }
    void OnPlayBurnDownSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleBurnDownGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleBurnDownGroup, transform, true);
        }
    }
    void OnPlayShockWaveSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleShockWaveGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleShockWaveGroup, transform, true);
        }
    }
    void OnPlayIceFissureSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleIceFissureGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleIceFissureGroup, transform, true);
        }
    }
    /// <summary>
    /// Last of the gendered ability handlers; every handler above reads CurrentClass, so all of
    /// them depend on the class manager having a current class.
    /// </summary>
    void OnPlayLightningStrikeSound()
    {
        if (m_classManager.CurrentClass.Gender == PlayerGender.Female)
        {
            MasterAudio.PlaySound3DAndForget(m_femaleLightningStrikeGroup, transform, true);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget(m_maleLightningStrikeGroup, transform, true);
        }
    }
    /// <summary>
    /// Landing is the one movement sound not split by gender.
    /// </summary>
    void OnPlayLandingSound () {
        // Skipped while m_isInWater is true, so entering water from a jump gives no ground landing
        // sound.
        if (!m_isInWater) {
            MasterAudio.PlaySound3DAndForget(m_landingGroup, transform, false);
        }
    }

    /// <summary>
    /// Both weapon handlers play fixed groups with no gender check and no state change.
    /// </summary>
    void OnPutWeaponInMountSlot () {
        MasterAudio.PlaySound3DAndForget(m_sheatheGroup, transform, true);
    }

    void OnTakeWeaponFromMountSlot () {
        MasterAudio.PlaySound3DAndForget(m_unsheatheGroup, transform, true);
    }

    /// <summary>
    /// Uses the mount item's own inventoryUseSoundGroup, so the sound follows whichever mount the
    /// current class holds.
    /// </summary>
    void OnHorseSummoned () {
        UsableItem mount = m_classManager.CurrentClass.mount;
        // A class without a mount plays nothing instead of passing a null item's group.
        if (mount != null) {
            // Plain PlaySound with no transform, unlike every other call here, so this sound is
            // not placed at the player.
            MasterAudio.PlaySound(mount.inventoryUseSoundGroup);
        }
    }

    //Water Audio
    void OnPlayerClimbOutOfWater () {
        // The three water transition sounds are one-shots and change none of the swim flags; swim
        // loop state is handled only by the swim handlers and Update.
        MasterAudio.PlaySound3DAndForget(m_waterExitGroup, transform, false);
    }

    void OnPlayerUnderwaterEnter () {
        // Plays the entry sound only; switching to the underwater swim loop is left to Update's
        // depth check.
        MasterAudio.PlaySound3DAndForget(m_underWaterEnterGroup, transform, false);
    }

    void OnPlayerUnderwaterExit () {
        // Mirrors OnPlayerUnderwaterEnter; the surface loop is restarted by Update, not here.
        MasterAudio.PlaySound3DAndForget(m_underWaterExitGroup, transform, false);
    }

	/// <summary>
	/// Starts the swim state and samples the current depth once, so Update's first comparison
	/// starts from the real depth and does not fire an extra switch.
	/// </summary>
	void OnPlayerSwimStart () {
		m_isSwimming = true;
		m_isUnderWater = m_classManager.CurrentClass.controller.IsUnderWater;
		// Plays whichever loop matches the sampled depth; the helper also stops the other loop
		// first.
		if (m_isUnderWater) {
			OnPlayerUnderWaterSwimStart();
		}
		else {
			OnPlayerAboveWaterSwimStart();
		}
	}

	/// <summary>
	/// Clears both flags so Update stops polling, then stops both loops, since either one may be
	/// playing depending on where swimming ended.
	/// </summary>
	void OnPlayerSwimEnd () {
		m_isSwimming = false;
		m_isUnderWater = false;
		// StopAllOfSound works on the whole group, which is how the forget-style loops started by
		// the helpers are ended.
		MasterAudio.StopAllOfSound(m_waterSwimGroup);
		MasterAudio.StopAllOfSound(m_underWaterSwimGroup);
	}

	/// <summary>
	/// Stops the surface loop before starting the underwater one so the two never play together.
	/// </summary>
	void OnPlayerUnderWaterSwimStart () {
		MasterAudio.StopAllOfSound(m_waterSwimGroup);
		MasterAudio.PlaySound3DAndForget(m_underWaterSwimGroup, transform, true);
	}

	/// <summary>
	/// Only stops the loop; m_isSwimming and m_isUnderWater stay as they were, so Update does not
	/// start another loop until the depth changes.
	/// </summary>
	void OnPlayerUnderWaterSwimEnd () {
		MasterAudio.StopAllOfSound(m_underWaterSwimGroup);
	}

	/// <summary>
	/// Counterpart of OnPlayerUnderWaterSwimStart: stops the underwater loop, then starts the
	/// surface loop.
	/// </summary>
	void OnPlayerAboveWaterSwimStart () {
		MasterAudio.StopAllOfSound(m_underWaterSwimGroup);
		MasterAudio.PlaySound3DAndForget(m_waterSwimGroup, transform, true);
	}

	/// <summary>
	/// Like OnPlayerUnderWaterSwimEnd, leaves the flags untouched and only stops its own group.
	/// </summary>
	void OnPlayerAboveWaterSwimEnd () {
		MasterAudio.StopAllOfSound(m_waterSwimGroup);
	}

	/// <summary>
	/// Only sets the flag; no sound is played on entering water.
	/// </summary>
	void OnCharacterEnterWater () {
		m_isInWater = true;
	}

	/// <summary>
	/// Clearing the flag lets OnPlayLandingSound play again on land; it does not end swimming,
	/// which only OnPlayerSwimEnd does.
	/// </summary>
	void OnCharacterExitWater () {
		m_isInWater = false;
	}
}
