// The host's part: the example scene's lake and what the player needs to swim in it.
using DarkTonic.MasterAudio;
using RootMotion.FinalIK;
using UnityEngine;

public static partial class GameScene
{
    /// <summary>The lake east of the ground (x 20..40): its WaterVolume trigger and its floor.</summary>
    public static GameObject Lake { get; private set; }

    /// <summary>
    /// Lake (WaterVolume, level 0, trigger box down to the floor) with Lake/Floor 10 below the
    /// surface and Lake/Shelf 0.8 below it along the shore; the ground (x -20..20) stops at the shore. Lake/Shore
    /// steps up from the swimming depths to the shelf and from it to the ground; Lake/Banks close the
    /// other sides. On each class prefab the swim depths (start 1.2, stop 1.0, under water past 1.5),
    /// the swimming motor's forces and the swim look IK off; on the Player the swim sound groups.
    /// Built after the player and its combat sounds.
    /// </summary>
    static partial void BuildWater()
    {
        Lake = Root("Lake");
        Lake.transform.position = new Vector3(30f, 0f, 0f);
        BoxCollider volume = Lake.AddComponent<BoxCollider>();
        volume.center = new Vector3(0f, -5f, 0f);
        volume.size = new Vector3(20f, 10f, 40f);
        Set(Lake.AddComponent<WaterVolume>(), "m_waterLevel", 0f);

        BoxCollider floor = Child(Lake, "Floor").AddComponent<BoxCollider>();
        floor.center = new Vector3(0f, -10.5f, 0f);
        floor.size = new Vector3(20f, 1f, 40f);
        // A shallow shelf along the shore (x 20..22), 0.8 under the surface: too shallow to swim.
        BoxCollider shelf = Child(Lake, "Shelf").AddComponent<BoxCollider>();
        shelf.center = new Vector3(-9f, -5.4f, 0f);
        shelf.size = new Vector3(2f, 9.2f, 40f);
        // Steps 0.2 apart, within the step offset: 1.2 and 1.0 under lakeward of the shelf, 0.6 to
        // 0.2 under between it and the ground.
        GameObject shore = Child(Lake, "Shore");
        Solid(shore, new Vector3(22.5f, -10f, -20f), new Vector3(23f, -1.2f, 20f));
        Solid(shore, new Vector3(22f, -10f, -20f), new Vector3(22.5f, -1f, 20f));
        Solid(shore, new Vector3(20.4f, -10f, -20f), new Vector3(20.6f, -0.6f, 20f));
        Solid(shore, new Vector3(20.2f, -10f, -20f), new Vector3(20.4f, -0.4f, 20f));
        Solid(shore, new Vector3(20f, -10f, -20f), new Vector3(20.2f, -0.2f, 20f));
        // Banks up to the surface on the open sides (x 40, z -20 and 20).
        GameObject banks = Child(Lake, "Banks");
        Solid(banks, new Vector3(40f, -10f, -21f), new Vector3(41f, 0f, 21f));
        Solid(banks, new Vector3(20f, -10f, 20f), new Vector3(40f, 0f, 21f));
        Solid(banks, new Vector3(20f, -10f, -21f), new Vector3(40f, 0f, -20f));

        foreach (PlayerClassType type in new[] { PlayerClassType.Warrior, PlayerClassType.Ranger, PlayerClassType.Mage })
        {
            GameObject prefab = ClassPrefab(type);
            PlayerMotionController motion = prefab.GetComponent<PlayerMotionController>();
            Set(motion, "m_startSwimDepth", 1.2f);
            Set(motion, "m_stopSwimDepth", 1.0f);
            Set(motion, "m_underWaterDepth", 1.5f);
            PlayerSwimmingMotor swimming = prefab.GetComponent<PlayerSwimmingMotor>();
            Set(swimming, "m_pushForce", -3f);
            Set(swimming, "m_adjustmentForce", 2f);
            Set(swimming, "m_groundMask", (LayerMask)1);
            Set(swimming, "m_grounCheckOffset", 0.2f);
            LookAtIK look = prefab.GetComponent<LookAtIK>();
            look.solver.IKPositionWeight = 0f;
            look.enabled = false;
        }

        // The swim loops last a minute; the other water sounds half a second.
        PlayerAudioController audio = Player.GetComponent<PlayerAudioController>();
        SwimSound(audio, "m_waterExitGroup", "WaterExit", 0.5f);
        SwimSound(audio, "m_underWaterEnterGroup", "UnderWaterEnter", 0.5f);
        SwimSound(audio, "m_underWaterExitGroup", "UnderWaterExit", 0.5f);
        SwimSound(audio, "m_waterSwimGroup", "WaterSwim", 60f);
        SwimSound(audio, "m_underWaterSwimGroup", "UnderWaterSwim", 60f);
    }

    /// <summary>A box collider on the object from min to max (world corners).</summary>
    static void Solid(GameObject owner, Vector3 min, Vector3 max)
    {
        BoxCollider box = owner.AddComponent<BoxCollider>();
        box.center = (min + max) * 0.5f - owner.transform.position;
        box.size = max - min;
    }

    static void SwimSound(PlayerAudioController audio, string field, string group, float length)
    {
        Set(audio, field, group);
        MasterAudio.AddSoundGroup(group, length);
    }
}
