using Beldavik.Saving;
using System;
using UnityEngine;

/// <summary>
/// Holds the player's three classes, builds their avatars under the player at start and switches
/// between the unlocked ones. Sits on the player root after PlayerCharacter (whose Awake sets the
/// level the classes' stats are calculated with).
/// </summary>
public class PlayerClassManager : MonoBehaviour
{
    [SerializeField]
    private PlayerClass m_warrior;

    [SerializeField]
    private PlayerClass m_ranger;

    [SerializeField]
    private PlayerClass m_mage;

    [SerializeField]
    private bool m_isWarriorUnlocked = true;

    [SerializeField]
    private bool m_isRangerUnlocked = true;

    [SerializeField]
    private bool m_isMageUnlocked = true;

    /// <summary>
    /// The class the player starts as.
    /// </summary>
    [SerializeField]
    private PlayerClassType m_startClass = PlayerClassType.Warrior;

    private PlayerClass m_currentClass;
    private PlayerCharacter m_character;

    public PlayerClass CurrentClass
    {
        get { return m_currentClass; }
    }

    /// <summary>
    /// Initializes every class, generates its avatar as a child of the player and shows only the
    /// start class's model.
    /// </summary>
    private void Awake()
    {
        m_character = GetComponent<PlayerCharacter>();
        m_character.LeveledUp += HandleLeveledUp;

        ForEachClass((PlayerClass playerClass) =>
        {
            playerClass.skills = new Skill[SkillManager.EquipSlotCount];
            playerClass.Initialize(m_character);
            PlayerAvatarUtils.GenerateAvatar(playerClass);
            PlayerItemModels.CreateAll(playerClass);

            Transform avatar = playerClass.umaDynamicAvatar.transform;
            avatar.SetParent(transform, false);
            avatar.localPosition = Vector3.zero;
            avatar.localRotation = Quaternion.identity;
            avatar.gameObject.SetActive(false);
        });

        m_currentClass = GetPlayerClass(m_startClass);
        Activate(m_currentClass);
    }

    /// <summary>
    /// Counts down every class's buffs; expired ones are removed.
    /// </summary>
    private void Update()
    {
        ForEachClass((PlayerClass playerClass) => playerClass.UpdateBuffs());
    }

    public PlayerClass GetPlayerClass(PlayerClassType type)
    {
        switch (type)
        {
            case PlayerClassType.Warrior: return m_warrior;
            case PlayerClassType.Ranger: return m_ranger;
        }

        return m_mage;
    }

    public bool IsPlayerClassUnlocked(PlayerClassType type)
    {
        switch (type)
        {
            case PlayerClassType.Warrior: return m_isWarriorUnlocked;
            case PlayerClassType.Ranger: return m_isRangerUnlocked;
        }

        return m_isMageUnlocked;
    }

    /// <summary>
    /// Switches to an unlocked class and sends OnPlayerClassChanged to the player. Choosing the
    /// current class, or a locked one, does nothing. A held projectile is dropped; the new class
    /// goes on swimming (same depth, air and under-water state) or riding where the old one was.
    /// </summary>
    public void ChangeClass(PlayerClassType type)
    {
        PlayerClass playerClass = GetPlayerClass(type);
        if (playerClass == null || playerClass == m_currentClass || !IsPlayerClassUnlocked(type))
        {
            return;
        }

        PlayerController player = GetComponent<PlayerController>();
        PlayerSwimmingSaveData swimState = player.GetSwimmingSaveData();
        bool isRiding = player.IsRiding;
        player.OnCancelProjectile();

        PlayerClass previousClass = m_currentClass;
        m_currentClass = playerClass;
        HorseController horse = previousClass.controller.OnClassDeactivated();
        previousClass.umaDynamicAvatar.gameObject.SetActive(false);
        Activate(m_currentClass);
        if (swimState != null)
        {
            player.OnRestoreSwimState(swimState);
        }
        if (isRiding)
        {
            player.OnForceMountHorse(horse);
        }

        SendMessage("OnPlayerClassChanged", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Switches to the next unlocked class, in Warrior, Ranger, Mage order.
    /// </summary>
    public void CycleClass()
    {
        int count = Enum.GetValues(typeof(PlayerClassType)).Length;
        for (int i = 1; i < count; ++i)
        {
            var type = (PlayerClassType)(((int)m_currentClass.Type + i) % count);
            if (GetPlayerClass(type) != null && IsPlayerClassUnlocked(type))
            {
                ChangeClass(type);
                return;
            }
        }
    }

    /// <summary>
    /// Runs the action on every class the player has.
    /// </summary>
    public void ForEachClass(Action<PlayerClass> action)
    {
        foreach (PlayerClass playerClass in new PlayerClass[] { m_warrior, m_ranger, m_mage })
        {
            if (playerClass != null)
            {
                action(playerClass);
            }
        }
    }

    /// <summary>
    /// The level is the player's, so every class gets the level's attribute points and its stats
    /// recalculated with the new level. Health and energy stay as they are.
    /// </summary>
    private void HandleLeveledUp(ILevelingCharacter character)
    {
        ForEachClass((PlayerClass playerClass) =>
        {
            playerClass.AttributePoints += character.AttributePointsPerLevel;
            playerClass.CalculateStats(m_character);
        });
    }

    private void Activate(PlayerClass playerClass)
    {
        m_character.SetPlayerClass(playerClass);
        playerClass.umaDynamicAvatar.gameObject.SetActive(true);
        playerClass.controller.OnClassActivated();
    }
}
