using UnityEngine;

/// <summary>
/// Unlocks skill ranks for gold and equips skills in each class's four skill slots
/// (PlayerClass.skills). Sits on the player with PlayerCharacter, PlayerClassManager and
/// Inventory.
/// </summary>
public class SkillManager : MonoBehaviour
{
    /// <summary>
    /// Number of skill slots per class.
    /// </summary>
    public const int EquipSlotCount = 4;

    private PlayerCharacter m_playerCharacter;
    private PlayerClassManager m_classManager;
    private Inventory m_inventory;

    private void Awake()
    {
        m_playerCharacter = GetComponent<PlayerCharacter>();
        m_classManager = GetComponent<PlayerClassManager>();
        m_inventory = GetComponent<Inventory>();
        // A new game starts with every skill locked.
        SkillDatabase.Reset();
    }

    /// <summary>
    /// True when the skill has a next rank, the player has its level and the gold.
    /// </summary>
    public bool CanUnlockNextRank(PlayerClassType playerClass, int skillID)
    {
        Skill skill = FindSkill(playerClass, skillID);
        if (skill == null || skill.CurrentRankIndex >= skill.NumberOfRanks - 1)
        {
            return false;
        }

        SkillRank rank = skill.GetRank(skill.CurrentRankIndex + 1);
        return m_playerCharacter.Level >= rank.RequiredLevel && m_inventory.Gold >= rank.Price;
    }

    /// <summary>
    /// Spends the gold and unlocks the next rank. False when it can't be unlocked.
    /// </summary>
    public bool UnlockNextRank(PlayerClassType playerClass, int skillID)
    {
        if (!CanUnlockNextRank(playerClass, skillID))
        {
            return false;
        }

        Skill skill = FindSkill(playerClass, skillID);
        m_inventory.Gold -= skill.GetRank(skill.CurrentRankIndex + 1).Price;
        skill.CurrentRankIndex++;
        return true;
    }

    /// <summary>
    /// The slot holding the skill, or -1.
    /// </summary>
    public int FindEquipSlotBySkill(PlayerClassType playerClass, int skillID)
    {
        Skill[] slots = GetSlots(playerClass);
        for (int i = 0; i < slots.Length; ++i)
        {
            if (slots[i] != null && slots[i].ID == skillID)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Puts an unlocked skill in the first free slot and returns it; -1 when the skill is locked
    /// or every slot is taken. An equipped skill returns its slot.
    /// </summary>
    public int EquipSkill(PlayerClassType playerClass, int skillID)
    {
        Skill skill = FindSkill(playerClass, skillID);
        if (skill == null || skill.CurrentRankIndex < 0)
        {
            return -1;
        }

        int equipped = FindEquipSlotBySkill(playerClass, skillID);
        if (equipped >= 0)
        {
            return equipped;
        }

        Skill[] slots = GetSlots(playerClass);
        for (int i = 0; i < slots.Length; ++i)
        {
            if (slots[i] == null)
            {
                slots[i] = skill;
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Empties a slot.
    /// </summary>
    public void UnequipSkill(PlayerClassType playerClass, int equipSlot)
    {
        Skill[] slots = GetSlots(playerClass);
        if (equipSlot >= 0 && equipSlot < slots.Length)
        {
            slots[equipSlot] = null;
        }
    }

    private static Skill FindSkill(PlayerClassType playerClass, int skillID)
    {
        return SkillDatabase.GetSkills(playerClass).Find((Skill skill) => skill.ID == skillID);
    }

    private Skill[] GetSlots(PlayerClassType playerClass)
    {
        return m_classManager.GetPlayerClass(playerClass).skills;
    }
}
