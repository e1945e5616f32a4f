using System.Collections.Generic;
using Beldavik.Customization;
using UMA;
using UnityEngine;

/// <summary>
/// Static helpers that turn a PlayerClass's gender, customization and worn gear into an UMA recipe
/// and a running UMADynamicAvatar.
/// </summary>
public static class PlayerAvatarUtils
{
	#region Static methods

	/// <summary>
	/// Generate the DynamicCharacterAvatar for the specified playerClass.
	/// </summary>
	/// <param name="playerClass">Player class.</param>
	public static void GenerateAvatar( PlayerClass playerClass )
	{
		var context = AvatarGeneratorContext.GetInstance();
		var umaGenerator = context.UMAGenerator;

		// Read before CreateDynamicAvatar assigns umaDynamicAvatar, so the later branch still
		// knows whether this call created the avatar.
		var newAvatar = playerClass.umaDynamicAvatar == null;
		// Create the dynamic avatar.
		if ( newAvatar )
		{
			// After this call umaDynamicAvatar is set, so the recipe line below can dereference it
			// on either path.
			CreateDynamicAvatar( playerClass, umaGenerator );
		}

		// Generate the character.
		GenerateCharacterRecipe( playerClass, playerClass.umaDynamicAvatar.umaData.umaRecipe );

		if ( newAvatar )
		{
			// A fresh avatar is built with UpdateNewRace. An existing one keeps its race and goes
			// through UpdateSameRace in the else branch.
			playerClass.umaDynamicAvatar.UpdateNewRace();

			// Acquire player-class references from race prefab.
			playerClass.controller = playerClass.umaDynamicAvatar.GetComponent<PlayerMotionController>();

			// Component references are picked up only when the avatar is first created. Later
			// calls keep the values cached on the class.
			var avatarProperties = playerClass.umaDynamicAvatar.GetComponent<AvatarPrefabSettings>();
			playerClass.avatarProperties = avatarProperties;
			if ( avatarProperties != null )
			{
				playerClass.model = avatarProperties.model;
				playerClass.defaultAimAxis = avatarProperties.defaultAimAxis;
				playerClass.defaultAimTransform = avatarProperties.defaultAimTransform;
				playerClass.defaultAimTarget = avatarProperties.defaultAimTarget;
				playerClass.weaponSockets = avatarProperties.weaponSockets;
				playerClass.aimTransforms = avatarProperties.aimTransforms;
			}
			else
			{
				// Only logged. The model, aim and socket fields stay unset, so FindWeaponSocket
				// and FindAimTransform return null.
				Debug.LogErrorFormat( "The race prefab for player class {0} does not have a UMAAvatarProperties component", playerClass.Type );
			}
		}
		else
		{
			playerClass.umaDynamicAvatar.UpdateSameRace();
		}
	}

	/// <summary>
	/// Create an UMADynamicAvatar at runtime for the specified playerClass.
	/// </summary>
	/// <param name="playerClass">Player class.</param>
	private static void CreateDynamicAvatar( PlayerClass playerClass, UMAGeneratorBase umaGenerator )
	{
		// Any gender other than Female uses the male prefab. This must match the template chosen
		// for the race below.
		var racePrefab = ( playerClass.Gender == PlayerGender.Female ) ? playerClass.FemalePrefab : playerClass.MalePrefab;
		var avatarGO = GameObject.Instantiate( racePrefab );
		avatarGO.name = playerClass.Type.ToString();

		playerClass.umaDynamicAvatar = avatarGO.AddComponent<UMADynamicAvatar>();
		playerClass.umaDynamicAvatar.umaGenerator = umaGenerator;
		playerClass.umaDynamicAvatar.Initialize(); // Force it to initialize so we can do stuff before it generates the avatar

		// The prefab's own animator controller stays unless the class supplies one.
		if ( playerClass.DefaultAnimatorController != null )
		{
			playerClass.umaDynamicAvatar.animationController = playerClass.DefaultAnimatorController;
		}

		var umaData = playerClass.umaDynamicAvatar.umaData;
		umaData.umaGenerator = umaGenerator;

		// Set the race and the initial recipe.
		var recipe = umaData.umaRecipe;
		if ( playerClass.Gender == PlayerGender.Female )
		{
			recipe.SetRace( playerClass.FemaleTemplate.race );
		}
		else
		{
			recipe.SetRace( playerClass.MaleTemplate.race );
		}

		// DNA is added only here, when the avatar is created. Later GenerateAvatar calls rebuild
		// the slot list but leave the DNA as it was.
		GenerateCharacterDNA( playerClass, recipe );
	}

	/// <summary>
	/// Generate the UMARecipe for the specified playerClass.
	/// </summary>
	/// <param name="playerClass">Player class.</param>
	/// <param name="umaRecipe">Uma recipe.</param>
	private static void GenerateCharacterRecipe( PlayerClass playerClass, UMAData.UMARecipe umaRecipe )
	{
		// Keep track of the lists.
		var umaSlotDataList = new List<SlotData>();
		// Overlay lists keyed by AvatarSlot let a later slot append to an earlier slot's list
		// through inheritOverlaysFrom, so registration order decides which list exists first.
		var umaOverlayDataLookup = new Dictionary<AvatarSlot, List<OverlayData>>();

		// Acquire the player customization and the template prefab.
		var customization = playerClass.customization;
		var template = ( playerClass.Gender == PlayerGender.Female ) ? playerClass.FemaleTemplate : playerClass.MaleTemplate;

		// Load the necessary avatar-slots from equipable items.
		var torsoSlotData = LoadAvatarSlotData( playerClass, playerClass.torso );
		var glovesSlotData = LoadAvatarSlotData( playerClass, playerClass.gloves );
		var trousersSlotData = LoadAvatarSlotData( playerClass, playerClass.trousers );
		var bootsSlotData = LoadAvatarSlotData( playerClass, playerClass.boots );
		var helmetSlotData = LoadAvatarSlotData( playerClass, playerClass.helmet );
		var shouldersSlotData = LoadAvatarSlotData( playerClass, playerClass.shoulders );

		// Process all data.
		var skinOverlayList = new List<OverlayData>();
		// Skin goes in first so slots inheriting from template.skin extend this list rather than
		// seeding a new one. Customization bodyType replaces the template's skin overlays.
		InstantiateOverlays( skinOverlayList, (customization.bodyType != null) ? customization.bodyType : template.skin.overlays );
		umaOverlayDataLookup.Add( template.skin, skinOverlayList );

		// If the torso does not provide data, then use the default one...
		if (torsoSlotData == null)
		{
			// Template body parts are used only where no item slot loaded. They are registered
			// before the gear, so they come first in the slot list.
			RegisterSlotData( template.torso, umaSlotDataList, umaOverlayDataLookup );
		}

		// If the gloves does not provide data, then use the default one...
		if (glovesSlotData == null)
		{
			RegisterSlotData( template.hands, umaSlotDataList, umaOverlayDataLookup );
		}

		// If the trousers does not provide data, then use the default one...
		if (trousersSlotData == null)
		{
			RegisterSlotData( template.legs, umaSlotDataList, umaOverlayDataLookup );
		}

		// If the boots does not provide data, then use the default one...
		if (bootsSlotData == null)
		{
			RegisterSlotData( template.feet, umaSlotDataList, umaOverlayDataLookup );
		}

		// Equip equippable items.
		RegisterSlotData( torsoSlotData, umaSlotDataList, umaOverlayDataLookup );
		RegisterSlotData( glovesSlotData, umaSlotDataList, umaOverlayDataLookup );
		RegisterSlotData( trousersSlotData, umaSlotDataList, umaOverlayDataLookup );
		RegisterSlotData( bootsSlotData, umaSlotDataList, umaOverlayDataLookup );

		// Process the rest...

		// Face
		RegisterSlotData( template.head, umaSlotDataList, umaOverlayDataLookup, customization.faceType );

		// Eyes
		RegisterSlotData( template.eyes, umaSlotDataList, umaOverlayDataLookup );

		// Mounth
		RegisterSlotData( template.innerMouth, umaSlotDataList, umaOverlayDataLookup );

		// Beard and stubble
		RegisterSlotData( customization.beardStubbleSlot, umaSlotDataList, umaOverlayDataLookup, customization.beardStubbleOverlay );
		// Customization slots may be null and are then skipped by RegisterSlotData.
		RegisterSlotData( customization.beardSlot, umaSlotDataList, umaOverlayDataLookup, customization.beardOverlay );

		// Eyebrows
		RegisterSlotData( template.eyebrows, umaSlotDataList, umaOverlayDataLookup, customization.eyebrows );

		// Hair - some helmet do not show the hair, so do a cheap check.
		if ( helmetSlotData == null )
		{
			// Hair and hair-stubble
			RegisterSlotData( customization.hairStubbleSlot, umaSlotDataList, umaOverlayDataLookup, customization.hairStubbleOverlay );
			// With a helmet, hairSlot is never registered and only the stubble slot is drawn.
			RegisterSlotData( customization.hairSlot, umaSlotDataList, umaOverlayDataLookup, customization.hairOverlay );
		}
		else
		{
			// Only hair types that are designed to be worn with a helmet will be displayed.
			RegisterSlotData( customization.hairStubbleSlot, umaSlotDataList, umaOverlayDataLookup, customization.hairStubbleOverlay );
		}

		// Mask
		RegisterSlotData( template.faceMarking, umaSlotDataList, umaOverlayDataLookup, customization.faceMarkings );

		// Helmet
		RegisterSlotData( helmetSlotData, umaSlotDataList, umaOverlayDataLookup );

		// Shoulders
		RegisterSlotData( shouldersSlotData, umaSlotDataList, umaOverlayDataLookup );

		// Underwear is added whenever the default torso or the default legs are shown. Helmet and
		// shoulders above have no template fallback.
		if ( torsoSlotData == null || trousersSlotData == null )
		{
			RegisterSlotData( template.underwear, umaSlotDataList, umaOverlayDataLookup );
		}

		// Replaces the recipe's slots wholesale, in the order they were registered above.
		umaRecipe.slotDataList = umaSlotDataList.ToArray();
	}

	/// <summary>
	/// A null slot is a no-op. A slot with its own UMA slot data gets a new SlotData with an
	/// overlay list that is either taken from the lookup (inherited) or created and stored. A slot
	/// without slot data only appends overlays to an already registered inherited list.
	/// Dependencies are then registered with their own overlays, never the override.
	/// </summary>
	private static void RegisterSlotData( AvatarSlot avatarSlotData, List<SlotData> umaSlotDataList, Dictionary<AvatarSlot, List<OverlayData>> umaOverlayDataLookup, AvatarOverlay[] overlayOverride = null )
	{
		if (avatarSlotData == null)
		{
			return;
		}

		// Instantiate the overlay-list and register it.
        if ( avatarSlotData.umaSlotData != null )
        {
            var umaSlotData = new SlotData( avatarSlotData.umaSlotData );
            List<OverlayData> umaOverlayDataList = null;
            // The existing List is taken from the lookup and appended to. Overlays added here are
            // therefore in the same list any other slot inheriting from that key receives.
            if ( avatarSlotData.inheritOverlaysFrom != null && umaOverlayDataLookup.ContainsKey( avatarSlotData.inheritOverlaysFrom ) )
            {
                umaOverlayDataList = umaOverlayDataLookup[avatarSlotData.inheritOverlaysFrom];
            }
            else
            {
                umaOverlayDataList = new List<OverlayData>();
                if ( avatarSlotData.inheritOverlaysFrom != null )
                {
                    // The first slot to inherit from an unregistered key seeds the list with that
                    // key's own overlays. This slot's overlays are appended after them.
                    InstantiateOverlays( umaOverlayDataList, avatarSlotData.inheritOverlaysFrom.overlays );
                    umaOverlayDataLookup.Add( avatarSlotData.inheritOverlaysFrom, umaOverlayDataList );
                }
                else
                {
                    // Keyed by the slot itself so later slots can inherit from it. Dictionary.Add
                    // throws on a duplicate key, so such a slot can be registered only once per
                    // recipe.
                    umaOverlayDataLookup.Add( avatarSlotData, umaOverlayDataList );
                }
            }

            // An override replaces only this slot's own overlays. Inherited overlays already in
            // the list stay.
            if ( overlayOverride != null )
            {
                InstantiateOverlays( umaOverlayDataList, overlayOverride );
            }
            else
            {
                InstantiateOverlays( umaOverlayDataList, avatarSlotData.overlays );
            }

            umaSlotData.SetOverlayList( umaOverlayDataList );

            umaSlotDataList.Add( umaSlotData );
        }
        else if ( avatarSlotData.inheritOverlaysFrom != null && umaOverlayDataLookup.ContainsKey( avatarSlotData.inheritOverlaysFrom ) )
        {
            var umaOverlayDataList = umaOverlayDataLookup[avatarSlotData.inheritOverlaysFrom];
            if ( overlayOverride != null )
            {
                InstantiateOverlays( umaOverlayDataList, overlayOverride );
            }
            else
            {
                InstantiateOverlays( umaOverlayDataList, avatarSlotData.overlays );
            }
        }

		// Instantiate dependencies.
		foreach( var dependency in avatarSlotData.dependencies )
		{
			RegisterSlotData( dependency, umaSlotDataList, umaOverlayDataLookup );
		}
	}

	/// <summary>
	/// Entries without an umaOverlay are skipped. Color overlays take their colour, and every other
	/// type is reset to white. overlayData must not be null, or foreach throws.
	/// </summary>
	private static void InstantiateOverlays( List<OverlayData> overlayList, AvatarOverlay[] overlayData )
	{
		foreach( var overlay in overlayData )
		{
			if (overlay.umaOverlay == null)
			{
				// Not a valid overlay - skip it...
				continue;
			}
				
			var umaOverlayData = new OverlayData( overlay.umaOverlay );
			if (overlay.overlayType == AvatarOverlay.OverlayType.Color)
			{
				umaOverlayData.colorData.color = overlay.color;
			}
			else
			{
				umaOverlayData.colorData.color = Color.white;
			}
			overlayList.Add( umaOverlayData );
		}
	}

	/// <summary>
	/// Generates the character DNA based on attributes and customization values for the specified playerClass.
	/// </summary>
	/// <param name="playerClass">Player class.</param>
	/// <param name="recipe">Recipe.</param>
	private static void GenerateCharacterDNA( PlayerClass playerClass, UMAData.UMARecipe recipe )
	{
		// Starts from the template DNA, then overrides the customizable fields.
		var dna = new UMADnaHumanoid();
		UMADnaHumanoid templateDNA = null;
		var customization = playerClass.customization;
		// Gender must be Female or Male here. Otherwise templateDNA stays null and GetValue
		// throws.
		if ( playerClass.Gender == PlayerGender.Female )
		{
			templateDNA = playerClass.FemaleTemplate.dna.humanoidDNA;
		}
		else if ( playerClass.Gender == PlayerGender.Male )
		{
			templateDNA = playerClass.MaleTemplate.dna.humanoidDNA;
		}

		// Acquire default setting from race-prefab dna.
		for (var i = 0; i < dna.Count; i++)
		{
			// Copies every value by index, so fields not set below, such as waist and leg length,
			// keep the template's values.
			dna.SetValue( i, templateDNA.GetValue( i ) );
		}			

		// Acquire character customization.
		dna.breastSize = customization.breastSize;
		dna.upperWeight = customization.upperWeight;
		dna.lowerWeight = customization.lowerWeight;

		// We do not want the player to customize the leg-length, because it does not look nice in the game.
		dna.noseSize = customization.noseSize;
		dna.noseInclination = customization.noseInclination;
		dna.jawsSize = customization.jawSize;
		dna.mouthSize = customization.mouthSize;
		dna.height = customization.height;

		recipe.AddDna( dna );
	}

	/// <summary>
	/// Load character slot data for the specified equippable item.
	/// </summary>
	/// <returns>The load character slot data.</returns>
	/// <param name="playerClass">Player class.</param>
	/// <param name="item">Item.</param>
	private static AvatarSlot LoadAvatarSlotData( PlayerClass playerClass, EquipableItem item )
	{
		// Null means "use the default". The caller then shows the template body part, or full hair
		// when it is the helmet.
		if (item == null)
		{
			return null;
		}

		var path = ( playerClass.Gender == PlayerGender.Female ) ? item.femaleAvatarSlotPath : item.maleAvatarSlotPath;
		if (!string.IsNullOrEmpty( path ))
		{
			// The path is relative to a Resources folder and has no file extension.
			var slotData = Resources.Load<AvatarSlot>( path );
			if (slotData == null)
			{
				Debug.LogError( "Failed to load avatar slot-data for item " + item.name );
				return null;
			}
			return slotData;
		}
		Debug.LogWarning( "You did not assign an avatar slot-data path for the item " + item.name );
		return null;
	}
	#endregion
}
