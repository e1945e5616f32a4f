// The example's player: its components, the three class prefabs, the avatar templates and the starting gear.
using System;
using System.Collections.Generic;
using Beldavik.Customization;
using Beldavik.Saving;
using DarkTonic.MasterAudio;
using RootMotion.FinalIK;
using UMA;
using UnityEngine;

public static partial class GameScene
{
    /// <summary>
    /// Filled only by Class, one entry per class type, and read by ClassPrefab. BuildMotion asks
    /// for all three class types, so it needs BuildPlayer to have run first.
    /// </summary>
    static readonly Dictionary<PlayerClassType, GameObject> s_classPrefabs = new Dictionary<PlayerClassType, GameObject>();

    /// <summary>Starting gear (item assets); areas may extend them before the scene is switched on.</summary>
    public static EquipableItem Sword { get; private set; }
    public static EquipableItem Shield { get; private set; }
    public static EquipableItem Helmet { get; private set; }
    public static EquipableItem Bow { get; private set; }
    public static EquipableItem Quiver { get; private set; }
    public static EquipableItem Rifle { get; private set; }
    public static EquipableItem Staff { get; private set; }
    /// <summary>
    /// The mount is a UsableItem rather than an EquipableItem, so the Warrior equips it with
    /// SetEquippedUsableItem.
    /// </summary>
    public static UsableItem Mount { get; private set; }

    /// <summary>The male and female avatar templates.</summary>
    public static AvatarTemplate MaleTemplate { get; private set; }
    public static AvatarTemplate FemaleTemplate { get; private set; }

    /// <summary>The class prefab (under Prefabs) of the class: "Warrior", "Ranger" or "Mage".</summary>
    public static GameObject ClassPrefab(PlayerClassType type)
    {
        // The Dictionary indexer throws KeyNotFoundException for a type that no Class call has
        // stored yet.
        return s_classPrefabs[type];
    }

    /// <summary>
    /// Player (CharacterController, PlayerCharacter, PlayerClassManager, PlayerHumanoidController,
    /// PlayerCombatController, PlayerHealthAndEnergyRegen, PlayerAimController, PlayerAudioController,
    /// PlayerBreathController, Inventory, SkillManager); at start the class models Player/Warrior,
    /// Player/Ranger and Player/Mage are made from Prefabs/Warrior, Ranger, Mage. AvatarGeneratorContext
    /// holds the UMA generator. Item models are Prefabs/SwordModel, ShieldModel, HelmetModel... Helmet
    /// avatar slots are in Resources as Avatar/Items/MaleHelmet and FemaleHelmet.
    /// </summary>
    static partial void BuildPlayer()
    {
        // Clearing first means ClassPrefab answers only for classes built in this call. Class
        // writes through the indexer, so building the same type twice overwrites the entry instead
        // of throwing.
        s_classPrefabs.Clear();

        // Made active at once: the class manager's Awake looks it up while the roots switch on.
        GameObject context = new GameObject("AvatarGeneratorContext");
        // The generator is a second component on the same object, linked into the context's
        // private field through Set.
        Set(context.AddComponent<AvatarGeneratorContext>(), "m_umaGenerator", context.AddComponent<UMAGeneratorBase>());

        // Reuses the camera's SimpleRpgCamera when it has one; otherwise one is added.
        SimpleRpgCamera rpgCamera = Camera.GetComponent<SimpleRpgCamera>() ?? Camera.AddComponent<SimpleRpgCamera>();
        // At least one preset must exist. A default one is added only when the list is empty, so
        // existing presets are kept.
        if (rpgCamera.presets.Count == 0) rpgCamera.presets.Add(new SimpleRpgCamera.Preset());
        // The aim target is created only when absent, but the next step resets its local position
        // every time, to 10 units ahead of the camera.
        if (rpgCamera.aimTarget == null) rpgCamera.aimTarget = Child(Camera, "AimTarget").transform;
        rpgCamera.aimTarget.localPosition = new Vector3(0f, 0f, 10f);

        // Templates come before Class, which copies MaleTemplate and FemaleTemplate into every
        // class. Template also registers the Avatar/Hair slots that Customization's paths name.
        MaleTemplate = Template("Male");
        FemaleTemplate = Template("Female");
        // Items must exist before the SetEquippedItem calls below, which read these static
        // properties.
        BuildItems();

        // The character creator's part, kept in the session: the Warrior's hair, the Ranger made
        // female (height 0.7) with her hair; the Mage has none and keeps the template's look.
        SaveSystem.Session.SetCustomization(PlayerClassType.Warrior, Customization(PlayerGender.Male, 0.5f));
        SaveSystem.Session.SetCustomization(PlayerClassType.Ranger, Customization(PlayerGender.Female, 0.7f));
        SaveSystem.Session.SetCustomization(PlayerClassType.Mage, null);

        // The centre is half the height (0.9 = 1.8 / 2), so the capsule's bottom sits at the
        // player's origin. The radius and height match the class prefabs' land motor values.
        CharacterController controller = Player.AddComponent<CharacterController>();
        controller.radius = 0.3f;
        controller.height = 1.8f;
        controller.center = new Vector3(0f, 0.9f, 0f);
        Player.AddComponent<PlayerCharacter>();
        PlayerClassManager manager = Player.AddComponent<PlayerClassManager>();
        PlayerHumanoidController humanoid = Player.AddComponent<PlayerHumanoidController>();
        Set(humanoid, "m_camera", Camera.GetComponent<Camera>());
        Player.AddComponent<PlayerCombatController>();
        // AddComponent returns the new regen component, and the next line fetches that same
        // component again to set the energy rate; both rates are 5.
        Set(Player.AddComponent<PlayerHealthAndEnergyRegen>(), "m_healthRegenRateOutsideCombat", 5);
        Set(Player.GetComponent<PlayerHealthAndEnergyRegen>(), "m_energyRegenRateOutsideCombat", 5);
        PlayerAimController aim = Player.AddComponent<PlayerAimController>();
        // Aim strength is full at distance 0 and none at 30. Keys built from time and value have
        // flat tangents, so at 15 the curve evaluates to 0.5.
        Set(aim, "m_aimStrengthByDistance", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(30f, 0f)));
        Set(aim, "m_aimSmoothness", 20f);
        Player.AddComponent<PlayerAudioController>();
        PlayerBreathController breath = Player.AddComponent<PlayerBreathController>();
        Set(breath, "m_breathDuration", 10f);
        Set(breath, "m_drowningDamage", 10);
        Player.AddComponent<Inventory>();
        Player.AddComponent<SkillManager>();

        // The last three arguments are start health, start energy and vitality: Warrior 200/50/5,
        // Ranger 150/80/3, Mage 120/120/2. Each call also stores the class prefab for ClassPrefab.
        PlayerClass warrior = Class(PlayerClassType.Warrior, PlayerGender.Male, typeof(WarriorMotionController), 200, 50, 5);
        warrior.SetEquippedItem(Sword, PlayerEquipSlotType.Weapon);
        warrior.SetEquippedItem(Shield, PlayerEquipSlotType.Shield);
        warrior.SetEquippedItem(Helmet, PlayerEquipSlotType.Helmet);
        warrior.SetEquippedUsableItem(Mount, PlayerEquipSlotType.Mount);
        PlayerClass ranger = Class(PlayerClassType.Ranger, PlayerGender.Male, typeof(RangerMotionController), 150, 80, 3);
        ranger.SetEquippedItem(Bow, PlayerEquipSlotType.Weapon);
        ranger.SetEquippedItem(Quiver, PlayerEquipSlotType.Quiver);
        // The Ranger holds the bow as its weapon and the rifle in the quick-swap slot, with the
        // quiver in its own slot.
        ranger.SetEquippedItem(Rifle, PlayerEquipSlotType.QuickSwapWeapon);
        PlayerClass mage = Class(PlayerClassType.Mage, PlayerGender.Male, typeof(MageMotionController), 120, 120, 2);
        mage.SetEquippedItem(Staff, PlayerEquipSlotType.Weapon);

        Set(manager, "m_warrior", warrior);
        Set(manager, "m_ranger", ranger);
        Set(manager, "m_mage", mage);
        Set(manager, "m_isWarriorUnlocked", true);
        Set(manager, "m_isRangerUnlocked", true);
        // Warrior and Ranger start unlocked; the Mage is built and configured but starts locked.
        Set(manager, "m_isMageUnlocked", false);
    }

    /// <summary>A saved customization: the given gender and height, hair Avatar/Hair/&lt;Gender&gt;Hair and HairStubble.</summary>
    public static CustomizationSaveData Customization(PlayerGender gender, float height)
    {
        // Every body slider is 0.5 except height. The hair paths come from the enum name, so
        // PlayerGender.Female gives "Avatar/Hair/FemaleHair", which is the key Template("Female")
        // registers.
        CustomizationSaveData data = new CustomizationSaveData();
        data.gender = gender;
        // A chained assignment: all four fields get 0.5.
        data.breastSize = data.upperWeight = data.lowerWeight = data.waist = 0.5f;
        data.noseSize = data.noseInclination = data.jawSize = data.mouthSize = 0.5f;
        data.height = height;
        data.hairSlotPath = "Avatar/Hair/" + gender + "Hair";
        data.hairStubbleSlotPath = "Avatar/Hair/" + gender + "HairStubble";
        return data;
    }

    /// <summary>A player class with its prefab (Prefabs/&lt;Type&gt;) and both templates.</summary>
    static PlayerClass Class(PlayerClassType type, PlayerGender gender, Type motion, int health, int energy, int vitality)
    {
        // The prefab is stored before the class object is built, so ClassPrefab can return it even
        // though the class holds it only through Set.
        GameObject prefab = ClassModel(type, motion);
        s_classPrefabs[type] = prefab;
        // Only vitality differs between classes. Recovery 2, Strength 10 and Dexterity 5 are the
        // same for all three.
        CharacterAttributes attributes = new CharacterAttributes();
        attributes.Vitality = vitality;
        attributes.Recovery = 2;
        attributes.Strength = 10;
        attributes.Dexterity = 5;

        PlayerClass playerClass = new PlayerClass();
        Set(playerClass, "m_type", type);
        Set(playerClass, "m_gender", gender);
        // The same prefab serves both genders; only the template differs between male and female.
        Set(playerClass, "m_malePrefab", prefab);
        Set(playerClass, "m_femalePrefab", prefab);
        Set(playerClass, "m_maleTemplate", MaleTemplate);
        Set(playerClass, "m_femaleTemplate", FemaleTemplate);
        Set(playerClass, "m_startHealth", health);
        Set(playerClass, "m_startEnergy", energy);
        Set(playerClass, "m_startCriticalChance", 5);
        Set(playerClass, "m_startCriticalDamage", 150);
        Set(playerClass, "m_startAttributes", attributes);
        return playerClass;
    }

    /// <summary>
    /// A class prefab: Animator, motion controller, motors, swim IK, aim IK, animation event relay
    /// and AvatarPrefabSettings; bones Hips/Spine/Head, hands and feet; sockets RightHandSocket,
    /// LeftHandSocket, BackSocket, HipSocket, QuiverSocket; aim transforms Spine and Head.
    /// </summary>
    static GameObject ClassModel(PlayerClassType type, Type motion)
    {
        // The motion type is the class-specific controller passed in. That is why the Warrior
        // branch below finds a WarriorMotionController, and the other classes have none.
        GameObject model = Prefab(type.ToString(), typeof(Animator), motion, typeof(PlayerLandMotor),
            typeof(PlayerSwimmingMotor), typeof(GravityWeightAdapter), typeof(PlayerSwimIKController),
            typeof(LookAtIK), typeof(AimIK), typeof(MecanimEventHandler), typeof(AvatarPrefabSettings));
        // Radius 0.3 and height 1.8 match the player's CharacterController. The swimming motor
        // below uses a shorter 1.2 capsule.
        Set(model.GetComponent<PlayerLandMotor>(), "m_colliderRadius", 0.3f);
        Set(model.GetComponent<PlayerLandMotor>(), "m_colliderHeight", 1.8f);
        Set(model.GetComponent<PlayerLandMotor>(), "m_jumpHeight", 1f);
        // Gravity pulls down: the motor subtracts it from the vertical speed.
        Set(model.GetComponent<PlayerLandMotor>(), "m_gravity", 20f);
        // Caps the falling speed at 30, lower than the 50 used by the horse and humanoid motors.
        Set(model.GetComponent<PlayerLandMotor>(), "m_terminalVelocity", 30f);
        Set(model.GetComponent<PlayerSwimmingMotor>(), "m_colliderRadius", 0.3f);
        Set(model.GetComponent<PlayerSwimmingMotor>(), "m_colliderHeight", 1.2f);
        Set(model.GetComponent<PlayerSwimmingMotor>(), "m_buoyancyForce", 2f);
        Set(model.GetComponent<PlayerSwimIKController>(), "m_lookAtSmoothing", 5f);
        Set(model.GetComponent<PlayerSwimIKController>(), "m_clampIKWeight", 0.5f);

        // Positions are local to each parent. The hips sit at 1, the spine at 1.3 and the head at
        // 1.7; the feet, at the hips' -1, land at 0, on the ground. The hands hang off the spine,
        // 0.4 to each side and 0.2 forward.
        GameObject hips = Bone(model, "Hips", 0f, 1f, 0f);
        GameObject spine = Bone(hips, "Spine", 0f, 0.3f, 0f);
        GameObject head = Bone(spine, "Head", 0f, 0.4f, 0f);
        GameObject rightHand = Bone(spine, "RightHand", 0.4f, 0f, 0.2f);
        GameObject leftHand = Bone(spine, "LeftHand", -0.4f, 0f, 0.2f);
        GameObject leftFoot = Bone(hips, "LeftFoot", -0.15f, -1f, 0f);
        GameObject rightFoot = Bone(hips, "RightFoot", 0.15f, -1f, 0f);
        // Placed 1.5 up and 10 ahead, the same forward distance the camera's aim target uses.
        GameObject aimTarget = Bone(model, "AimTarget", 0f, 1.5f, 10f);

        AvatarPrefabSettings settings = model.GetComponent<AvatarPrefabSettings>();
        settings.model = model;
        settings.defaultAimAxis = Vector3.forward;
        settings.defaultAimTransform = spine.transform;
        settings.defaultAimTarget = aimTarget.transform;
        // BuildItems names these sockets by string (HipSocket, RightHandSocket, BackSocket,
        // LeftHandSocket, QuiverSocket), so the bone names here and the strings there must stay
        // equal.
        settings.weaponSockets = new[]
        {
            Bone(rightHand, "RightHandSocket", 0f, 0f, 0f).transform, Bone(leftHand, "LeftHandSocket", 0f, 0f, 0f).transform,
            Bone(spine, "BackSocket", 0f, 0f, -0.2f).transform, Bone(hips, "HipSocket", -0.2f, 0f, 0f).transform,
            Bone(spine, "QuiverSocket", 0.1f, 0.1f, -0.2f).transform
        };
        // Bow.aimTransform and Rifle.aimTransform name "Spine" and "Head", the two transforms
        // listed here.
        settings.aimTransforms = new[] { spine.transform, head.transform };

        // AimIK bends the spine toward the aim target, and LookAtIK shares the same target.
        AimIK aimIK = model.GetComponent<AimIK>();
        aimIK.solver.transform = spine.transform;
        aimIK.solver.target = aimTarget.transform;
        model.GetComponent<LookAtIK>().solver.target = aimTarget.transform;

        if (type == PlayerClassType.Warrior)
        {
            WarriorMotionController warrior = model.GetComponent<WarriorMotionController>();
            Set(warrior, "m_leftFoot", leftFoot.transform);
            Set(warrior, "m_rightFoot", rightFoot.transform);
            // Starts as an empty lookup. BuildMotion's SetUpMotionPrefab later reads it back
            // through MotionField and appends the two creature entries, so it is never null there.
            Set(warrior, "m_attackToParryLookup", new AnimationSyncLookup());
            Set(warrior, "m_blockSpeed", 1f);
            Set(warrior, "m_minHoldTimeToBlock", 0.2f);
        }
        return model;
    }

    /// <summary>A prefab under Prefabs; its components are added there, so none of them wakes up.</summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject prefab = Child(Prefabs, name);
        // Components are added in the order given. With no types, as for the Rifle's and Staff's
        // models, the prefab is a bare object.
        foreach (Type type in components) prefab.AddComponent(type);
        return prefab;
    }

    static GameObject Bone(GameObject parent, string name, float x, float y, float z)
    {
        GameObject bone = Child(parent, name);
        // The position is local to the parent bone, so offsets add up down the chain.
        bone.transform.localPosition = new Vector3(x, y, z);
        return bone;
    }

    /// <summary>
    /// The classes' starting items (in Resources as Items/&lt;Name&gt;: Sword, Shield, Helmet, Bow,
    /// Quiver, Rifle, Staff, HorseWhistle) and their model prefabs (Prefabs/&lt;Item&gt;Model).
    /// </summary>
    static void BuildItems()
    {
        Sword = Item("Sword", EquipableType.Sword, "HipSocket", "RightHandSocket", typeof(BoxCollider));
        Shield = Item("Shield", EquipableType.Shield, "BackSocket", "LeftHandSocket", typeof(BoxCollider));
        Shield.healthBonus = 20;
        // The helmet has no mount socket, so Item makes no model prefab for it. It appears on the
        // avatar through the two registered slots instead.
        Helmet = Item("Helmet", EquipableType.Helmet, null, null);
        Helmet.healthBonus = 10;
        Helmet.maleAvatarSlotPath = "Avatar/Items/MaleHelmet";
        Helmet.femaleAvatarSlotPath = "Avatar/Items/FemaleHelmet";
        // Each gender gets its own slot with a UMA slot asset of that name. The two
        // Overlay("Helmet") calls make two separate overlay assets that share a name.
        Resources.Register(Helmet.maleAvatarSlotPath, Slot("MaleHelmet", null, Overlay("Helmet")));
        Resources.Register(Helmet.femaleAvatarSlotPath, Slot("FemaleHelmet", null, Overlay("Helmet")));
        // The bow's model prefab carries a BowIK component; the sword and shield models carry a
        // BoxCollider.
        Bow = Item("Bow", EquipableType.Bow, "BackSocket", "RightHandSocket", typeof(BowIK));
        Bow.aimTransform = "Spine";
        Bow.aimAxis = Vector3.forward;
        Quiver = Item("Quiver", EquipableType.Quiver, "QuiverSocket", null);
        Rifle = Item("Rifle", EquipableType.Rifle, "BackSocket", "RightHandSocket");
        Rifle.twoHanded = true;
        Rifle.aimTransform = "Head";
        Rifle.aimAxis = Vector3.forward;
        Staff = Item("Staff", EquipableType.Staff, "BackSocket", "LeftHandSocket");
        Staff.isPassive = true;
        Staff.twoHanded = true;
        // Built by hand instead of through Item because it is a UsableItem. It is registered as
        // Items/HorseWhistle, and its mount path "Horses/Brown" is the key the horse prefab is
        // registered under.
        Mount = ScriptableObject.CreateInstance<UsableItem>();
        Mount.name = "HorseWhistle";
        Resources.Register("Items/" + Mount.name, Mount);
        Mount.mountPrefabPath = "Horses/Brown";
        Mount.inventoryUseSoundGroup = "HorseWhistle";
        // Adds a MasterAudio sound group named like inventoryUseSoundGroup, so the item's use
        // sound names an existing group.
        MasterAudio.AddSoundGroup(Mount.inventoryUseSoundGroup, 1f);
    }

    /// <summary>
    /// The item asset is registered under Items/&lt;name&gt;. Sockets are stored by name only, and
    /// a model prefab, &lt;name&gt;Model, is made only when a mount socket is given. The Quiver
    /// gets one with no hand socket, while the Helmet gets neither.
    /// </summary>
    static EquipableItem Item(string name, EquipableType type, string mountSocket, string handSocket, params Type[] modelComponents)
    {
        EquipableItem item = ScriptableObject.CreateInstance<EquipableItem>();
        item.name = name;
        item.type = type;
        Resources.Register("Items/" + name, item);
        if (mountSocket != null) item.mountSocket = new WeaponSocketInfo { name = mountSocket };
        if (handSocket != null) item.secondaryHandSocket = new WeaponSocketInfo { name = handSocket };
        if (mountSocket != null) item.modelPrefab = Prefab(name + "Model", modelComponents);
        return item;
    }

    /// <summary>
    /// A template: race Human&lt;Gender&gt;; a skin slot whose overlay the body parts, head, eyebrows and
    /// face marking share; eyes, inner mouth and underwear with their own overlays. Its hair slot and
    /// hair stubble (an overlay on the skin) are in Resources as Avatar/Hair/&lt;Gender&gt;Hair and
    /// &lt;Gender&gt;HairStubble.
    /// </summary>
    static AvatarTemplate Template(string gender)
    {
        AvatarTemplate template = ScriptableObject.CreateInstance<AvatarTemplate>();
        template.name = gender + "Template";
        template.race = Named<RaceData>("Human" + gender);
        // The skin slot has no name, so it becomes "Overlays" with no UMA slot data. Its single
        // body-colour overlay is what the torso, hands, legs, feet, head, eyebrows, face marking
        // and hair stubble inherit.
        template.skin = Slot(null, null, Overlay(gender + "Body", new Color(0.9f, 0.7f, 0.6f, 1f)));
        // Passing no overlays gives an empty array, so these body parts carry only the skin's
        // inherited overlay.
        template.torso = Slot(gender + "Torso", template.skin);
        template.hands = Slot(gender + "Hands", template.skin);
        template.legs = Slot(gender + "Legs", template.skin);
        template.feet = Slot(gender + "Feet", template.skin);
        // The head both inherits the skin overlay and adds its own head overlay.
        template.head = Slot(gender + "Head", template.skin, Overlay(gender + "Head"));
        template.eyes = Slot("Eyes", null, Overlay("EyeIris", new Color(0.3f, 0.4f, 0.8f, 1f)));
        template.innerMouth = Slot("InnerMouth", null, Overlay("InnerMouth"));
        template.eyebrows = Slot(null, template.skin, Overlay(gender + "Eyebrows", new Color(0.3f, 0.2f, 0.1f, 1f)));
        template.faceMarking = Slot(null, template.skin, Overlay("FaceMarking"));
        template.underwear = Slot(gender + "Underwear", null, Overlay(gender + "Underwear"));
        Resources.Register("Avatar/Hair/" + gender + "Hair", Slot(gender + "Hair", null, Overlay(gender + "Hair", new Color(0.4f, 0.25f, 0.1f, 1f))));
        Resources.Register("Avatar/Hair/" + gender + "HairStubble", Slot(null, template.skin, Overlay(gender + "HairStubble")));
        if (gender == "Female") template.dna.humanoidDNA.breastSize = 0.6f;
        // The female template is 0.45 tall and the male 0.55. The female alone also gets a breast
        // size of 0.6.
        template.dna.humanoidDNA.height = gender == "Female" ? 0.45f : 0.55f;
        return template;
    }

    /// <summary>An avatar slot (its UMA slot asset named like it; none when name is null).</summary>
    static AvatarSlot Slot(string name, AvatarSlot inheritFrom, params AvatarOverlay[] overlays)
    {
        AvatarSlot slot = ScriptableObject.CreateInstance<AvatarSlot>();
        // A null name gives the slot the name "Overlays" and, on the next line, no UMA slot asset.
        slot.name = name ?? "Overlays";
        slot.umaSlotData = name != null ? Named<SlotDataAsset>(name) : null;
        slot.inheritOverlaysFrom = inheritFrom;
        slot.overlays = overlays;
        return slot;
    }

    static AvatarOverlay Overlay(string name, Color? color = null)
    {
        AvatarOverlay overlay = new AvatarOverlay();
        overlay.umaOverlay = Named<OverlayDataAsset>(name);
        // Passing a colour makes a Color overlay with that colour. Passing none makes a Texture
        // overlay with white.
        overlay.overlayType = color.HasValue ? AvatarOverlay.OverlayType.Color : AvatarOverlay.OverlayType.Texture;
        overlay.color = color ?? Color.white;
        return overlay;
    }

    static T Named<T>(string name) where T : ScriptableObject
    {
        // Each call creates a fresh, nameable instance; nothing is cached, so equal names still
        // give distinct assets.
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }
}
