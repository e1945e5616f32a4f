// The host's part: the example scene's horse manager, horse prefabs and the horses' navigation graph.
using RAIN.Core;
using RAIN.Navigation;
using UnityEngine;

public static partial class GameScene
{
    /// <summary>The horse prefabs (under Prefabs), in Resources as "Horses/Brown" and "Horses/Black".</summary>
    public static GameObject BrownHorse { get; private set; }
    public static GameObject BlackHorse { get; private set; }

    /// <summary>
    /// HorseManager (spawn distance 5, respawn distance 30, spawn radius 2), the horse prefabs
    /// Prefabs/Brown and Prefabs/Black (their RAIN rig on the child AI), and a navigation graph
    /// tagged "Horse" over the ground.
    /// </summary>
    static partial void BuildHorse()
    {
        HorseManager manager = Root("HorseManager").AddComponent<HorseManager>();
        Set(manager, "m_spawnDistance", 5f);
        Set(manager, "m_respawnDistance", 30f);
        Set(manager, "m_spawnRadius", 2f);
        HorseManager.AllowHorseSummoning = true;

        BrownHorse = Horse("Brown");
        BlackHorse = Horse("Black");
        NavigationManager.Instance.AddGraph(Vector3.zero, new Vector3(40f, 0.2f, 40f), "Horse", NavigationManager.GraphType.NavMesh);
    }

    /// <summary>A horse prefab registered in Resources as "Horses/&lt;name&gt;".</summary>
    static GameObject Horse(string name)
    {
        GameObject horse = Child(Prefabs, name, typeof(Animator));
        CharacterController body = horse.AddComponent<CharacterController>();
        body.radius = 0.5f;
        body.height = 1.6f;
        body.center = new Vector3(0f, 0.8f, 0f);
        BoxCollider box = horse.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 0.8f, 0f);
        box.size = new Vector3(1f, 1.6f, 2.4f);

        HorseLandMotor land = horse.AddComponent<HorseLandMotor>();
        Set(land, "m_characterController", body);
        Set(land, "m_jumpHeight", 1.5f);
        Set(land, "m_gravity", 20f);
        Set(land, "m_terminalVelocity", 50f);
        HorseSwimmingMotor swimming = horse.AddComponent<HorseSwimmingMotor>();
        Set(swimming, "m_characterController", body);
        Set(swimming, "m_groundMask", (LayerMask)1);
        Set(swimming, "m_grounCheckOffset", 0.2f);
        Set(swimming, "m_pushForce", -4f);
        Set(swimming, "m_buoyancyForce", 4f);
        Set(swimming, "m_adjustmentForce", 2f);

        AIRig rig = Child(horse, "AI").AddComponent<AIRig>();
        ((BasicNavigator)rig.AI.Navigator).GraphTags = new[] { "Horse" };

        HorseController controller = horse.AddComponent<HorseController>();
        Set(controller, "m_rootTransform", horse.transform);
        Set(controller, "m_landMotor", land);
        Set(controller, "m_swimmingMotor", swimming);
        Set(controller, "m_aiRig", rig);
        Set(controller, "m_staticCollider", box);
        Set(controller, "m_spawnCollisionMask", (LayerMask)1);
        Set(controller, "m_startSwimDepth", 1.4f);
        Set(controller, "m_stopSwimDepth", 1.0f);
        Set(controller, "m_stopGallopDepth", 0.8f);
        Set(controller, "m_followDistance", 2f);
        horse.AddComponent<HorseSwimmingStarter>();

        Resources.Register("Horses/" + name, horse);
        return horse;
    }
}
