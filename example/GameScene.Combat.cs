// The host's part for player combat: camera aim, projectile prefabs, blocking gear, a target dummy and the player's sounds.
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;

public static partial class GameScene
{
    /// <summary>The Ranger's arrow (Prefabs/Arrow), the Mage staff's bolt (Prefabs/MagicBolt), the rifle's bullet (Prefabs/Bullet).</summary>
    public static CombatProjectile Arrow { get; private set; }
    public static CombatProjectile MagicBolt { get; private set; }
    public static CombatProjectile Bullet { get; private set; }

    /// <summary>A target dummy ahead of the player, with its aim marker "hit_marker".</summary>
    public static GameObject Dummy { get; private set; }

    /// <summary>
    /// The camera's SimpleRpgCamera (one preset aiming through the screen centre, aim target
    /// Main Camera/AimTarget ahead); the projectile prefabs given to the classes; BlockStatus on the
    /// shield model; a CharacterHitbox "Hitbox" in each class prefab; Dummy at (0, 0, 8) on the
    /// player's aim layer; one sound group per PlayerAudioController field, named like the field
    /// ("MaleJump", "FemaleJump", "Landing"...).
    /// </summary>
    static partial void BuildCombat()
    {
        SimpleRpgCamera rpgCamera = Camera.GetComponent<SimpleRpgCamera>() ?? Camera.AddComponent<SimpleRpgCamera>();
        if (rpgCamera.presets.Count == 0) rpgCamera.presets.Add(new SimpleRpgCamera.Preset());
        rpgCamera.presets[0].rayOffset = new Vector2(0.5f, 0.5f);
        if (rpgCamera.aimTarget == null) rpgCamera.aimTarget = Child(Camera, "AimTarget").transform;
        rpgCamera.aimTarget.localPosition = new Vector3(0f, 0f, 20f);

        Arrow = Projectile("Arrow", 30f);
        MagicBolt = Projectile("MagicBolt", 15f);
        Bullet = Projectile("Bullet", 60f);
        PlayerClassManager manager = Player.GetComponent<PlayerClassManager>();
        PlayerClass ranger = manager.GetPlayerClass(PlayerClassType.Ranger);
        ranger.quiverProjectile = Arrow;
        ranger.quickSwapWeaponProjectile = Bullet;
        manager.GetPlayerClass(PlayerClassType.Mage).weaponProjectile = MagicBolt;

        if (Shield.modelPrefab.GetComponent<BlockStatus>() == null) Shield.modelPrefab.AddComponent<BlockStatus>();
        // Weapon and shield colliders hit only between the attack's animation events.
        foreach (EquipableItem item in new[] { Sword, Shield })
        {
            BoxCollider collider = item.modelPrefab.GetComponent<BoxCollider>();
            collider.isTrigger = true;
            collider.enabled = false;
        }
        foreach (PlayerClassType type in new[] { PlayerClassType.Warrior, PlayerClassType.Ranger, PlayerClassType.Mage })
        {
            GameObject hitbox = Child(ClassPrefab(type), "Hitbox", typeof(CharacterHitbox), typeof(BoxCollider));
            hitbox.GetComponent<BoxCollider>().isTrigger = true;
            hitbox.GetComponent<BoxCollider>().size = new Vector3(0.6f, 1.8f, 0.6f);
            hitbox.transform.localPosition = new Vector3(0f, 0.9f, 0f);
        }

        Dummy = Root("Dummy");
        Dummy.transform.position = new Vector3(0f, 0f, 8f);
        BoxCollider body = Dummy.AddComponent<BoxCollider>();
        body.center = new Vector3(0f, 1.25f, 0f);
        body.size = new Vector3(0.6f, 2.5f, 0.6f);
        Child(Dummy, "hit_marker").transform.localPosition = new Vector3(0f, 1.5f, 0f);
        Set(Player.GetComponent<PlayerAimController>(), "m_aimCollisionMask", (LayerMask)(1 << Dummy.layer));

        PlayerAudioController audio = Player.GetComponent<PlayerAudioController>();
        foreach (FieldInfo field in typeof(PlayerAudioController).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
        {
            if (field.FieldType != typeof(string) || !field.Name.EndsWith("Group")) continue;
            string group = char.ToUpperInvariant(field.Name[2]) + field.Name.Substring(3, field.Name.Length - 8);
            field.SetValue(audio, group);
            MasterAudio.AddSoundGroup(group, 0.5f);
        }
    }

    /// <summary>A projectile prefab (under Prefabs) with its speed.</summary>
    static CombatProjectile Projectile(string name, float speed)
    {
        CombatProjectile projectile = Child(Prefabs, name, typeof(CombatProjectile)).GetComponent<CombatProjectile>();
        Set(projectile, "m_speed", speed);
        return projectile;
    }
}
