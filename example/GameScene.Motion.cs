// The host's part for player motion: what the class prefabs' motion needs, and a humanoid motor with its caller.
using System.Collections.Generic;
using UnityEngine;

public static partial class GameScene
{
    /// <summary>A humanoid motor with its caller, standing on the ground beside the player.</summary>
    public static GameObject Humanoid { get; private set; }

    /// <summary>
    /// Sets on the class prefabs the animator parameters their controllers read (gravity, shield
    /// and aim weights), the land motors' gravity and the Warrior's parry lookup, and the player's
    /// sheathe delay (its feet and block come with the prefab); then adds the humanoid motor.
    /// </summary>
    static partial void BuildMotion()
    {
        MobileInputAdapter.IsKeyboardConfigurationActive = true;
        PlayerController controller = Player.GetComponent<PlayerController>();
        if (controller != null) Set(controller, "m_sheatheWeaponDelay", 5f);

        foreach (PlayerClassType type in new[] { PlayerClassType.Warrior, PlayerClassType.Ranger, PlayerClassType.Mage })
        {
            SetUpMotionPrefab(ClassPrefab(type));
        }

        Humanoid = Root("Humanoid");
        Humanoid.transform.position = new Vector3(4f, 3f, 4f);
        CharacterController body = Humanoid.AddComponent<CharacterController>();
        body.center = new Vector3(0f, 1f, 0f);
        HumanoidMotor motor = Humanoid.AddComponent<HumanoidMotor>();
        Set(motor, "m_jumpHeight", 1.5f);
        Set(motor, "m_gravity", 20f);
        Set(motor, "m_terminalVelocity", 50f);
        Humanoid.AddComponent<HumanoidMotorCaller>();
    }

    static void SetUpMotionPrefab(GameObject prefab)
    {
        Animator animator = prefab.GetComponent<Animator>();
        animator.SetFloat("GravityWeight", 1f);
        animator.SetFloat("ShieldWeight", 1f);
        animator.SetFloat("AimIKWeight", 1f);

        WarriorMotionController warrior = prefab.GetComponent<WarriorMotionController>();
        if (warrior == null) return;
        AnimationSyncLookup parries = (AnimationSyncLookup)MotionField(warrior, "m_attackToParryLookup") ?? new AnimationSyncLookup();
        List<AnimationSyncLookup.Entry> entries = (List<AnimationSyncLookup.Entry>)MotionField(parries, "m_entries");
        entries.Add(new AnimationSyncLookup.Entry { clipID = "Creature_Bite", value = 1 });
        entries.Add(new AnimationSyncLookup.Entry { clipID = "Creature_Swipe", value = 2 });
        Set(warrior, "m_attackToParryLookup", parries);
    }

    /// <summary>Reads a serialized field, as the inspector shows it.</summary>
    static object MotionField(object target, string field)
    {
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        throw new System.ArgumentException("no field " + field + " on " + target.GetType().Name);
    }
}

/// <summary>
/// The host's caller of a HumanoidMotor: each frame updates the motor, jumps when asked, and moves
/// it by the (zero) root motion.
/// </summary>
public class HumanoidMotorCaller : MonoBehaviour
{
    private bool m_jumpRequested;

    /// <summary>Jumps in the next frame.</summary>
    public void Jump()
    {
        m_jumpRequested = true;
    }

    private void Update()
    {
        HumanoidMotor motor = GetComponent<HumanoidMotor>();
        motor.OnUpdate();
        if (m_jumpRequested)
        {
            m_jumpRequested = false;
            motor.Jump();
        }
        motor.Move(Vector3.zero);
    }
}
