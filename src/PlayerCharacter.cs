using UnityEngine;
using UnityEngine.Events;

using Beldavik.UI;

/// <summary>
/// A playable character.
/// </summary>
public class PlayerCharacter : Character, ILevelingCharacter, ILeveledCharacter
{
    private PlayerClass m_playerClass;
    private int m_experience;
    private bool m_doubleXP;
    private bool m_isBlocking;

    [SerializeField]
    private int m_maxLevel = 30;
    [SerializeField]
    private int m_attributePointsPerLevel = 3;

    /// <summary>
    /// Implements the LeveledUp event from the ILevelingCharacter interface.
    /// </summary>
    public event UnityAction<ILevelingCharacter> LeveledUp;

    /// <summary>
    /// Implements the XPChanged event from the ILevelingCharacter interface.
    /// </summary>
    public event UnityAction<ILevelingCharacter> XPChanged;

    /// <summary>
    /// Implements the Level property from the ILevelingCharacter interface.
    /// </summary>
    public int Level { get; set; }

    /// <summary>
    /// Implements the MaxLevel property from the ILevelingCharacter interface.
    /// </summary>
    public int MaxLevel => m_maxLevel;

    /// <summary>
    /// Implements the AttributePointsPerLevel property from the ILevelingCharacter interface.
    /// </summary>
    public int AttributePointsPerLevel => m_attributePointsPerLevel;

    /// <summary>
    /// Implements the Experience property from the ILevelingCharacter interface.
    /// </summary>
    public int Experience
    {
        get => m_experience;
        set => m_experience = value;
    }

    /// <summary>
    /// Implements the NextLevelExperience property from the ILevelingCharacter interface.
    /// </summary>
    public int NextLevelExperience => RPGUtils.FORMULA_LevelUpExperience(Level + 1);

    /// <summary>
    /// Implements the PreviousLevelExperience property from the ILevelingCharacter interface.
    /// </summary>
    public int PreviousLevelExperience => RPGUtils.FORMULA_LevelUpExperience(Level);

    /// <summary>
    /// Returns the maximum amount of damage that can be reduced through blocking and such.
    /// </summary>
    public override int MaxDamageReduction => m_playerClass.MaxDamageReduction;

    /// <summary>
    /// Returns if the character is blocking.
    /// </summary>
    public override bool IsBlocking
    {
        // Each read rolls again, so two reads in a row can differ. Random.Range with ints gives
        // 0..99, so a ChanceForRandomBlock of 25 blocks 25% of the time.
        get { return (m_isBlocking || Random.Range(0, 100) < m_playerClass.ChanceForRandomBlock); }
        set { m_isBlocking = value; }
    }

    /// <summary>
    /// Gets the character stats.
    /// </summary>
    public override ICharacterStats Stats => m_playerClass.Stats;

    /// <summary>
    /// Gets the faction this character belongs to.
    /// </summary>
    public override Faction Faction => Faction.Player;

    /// <summary>
    /// Gets the number of buffs this character has.
    /// </summary>
    public override int BuffCount => m_playerClass.BuffCount;

    /// <summary>
    /// Gets or sets the character's current health. Raises the associated events.
    /// </summary>
    public override int Health
    {
        get => m_playerClass.Health;

        set
        {
            // Clamped against the current class's MaxHealth. Writing the current value raises no
            // events.
            value = Mathf.Clamp(value, 0, m_playerClass.Stats.MaxHealth);

            if(value != m_playerClass.Health)
            {
                m_playerClass.Health = value;

                RaiseHealthChangedEvent();

                if(m_playerClass.Health == 0)
                {
                    RaiseHealthDepletedEvent();
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the character's current energy. Raises the associated events.
    /// </summary>
    public override int Energy
    {
        get => m_playerClass.Energy;

        set
        {
            value = Mathf.Clamp(value, 0, m_playerClass.Stats.MaxEnergy);

            if(value != m_playerClass.Energy)
            {
                m_playerClass.Energy = value;

                RaiseEnergyChangedEvent();
            }
        }
    }

    /// <summary>
    /// Gets or sets if this character should gain double XP.
    /// </summary>
    public bool DoubleXP
    {
        get => m_doubleXP;
        set => m_doubleXP = value;
    }

    /// <summary>
    /// Initializes the instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        Level = 1;
        m_experience = 0;
        m_doubleXP = false;
    }

    /// <summary>
    /// Assigns a player class to this character.
    /// </summary>
    public void SetPlayerClass(PlayerClass playerClass)
    {
        // Unsubscribe from the old class so its buff changes no longer reach this character.
        if(m_playerClass != null)
        {
            m_playerClass.BuffsChanged -= this.HandlePlayerClassBuffsChanged;
        }

        m_playerClass = playerClass;
        // playerClass must not be null here.
        m_playerClass.BuffsChanged += this.HandlePlayerClassBuffsChanged;

        // The buff list now comes from the new class, so listeners must refresh.
        RaiseBuffsChangedEvent();
    }

    /// <summary>
    /// Adds experience.
    /// </summary>
    public void GainXP(int amount)
    {
        // Negative amounts become 0. Doubling applies after that.
        amount = Mathf.Max(amount, 0);
        amount = (m_doubleXP) ? (amount * 2) : (amount);

        // A negative m_maxLevel means there is no level cap.
        if(Level < m_maxLevel || m_maxLevel < 0)
        {
            if(amount > 0)
            {
                // Experience is a running total, compared with the total needed for each level. If
                // the next level needs 100 and experience is 90, gaining 30 raises the level once
                // and leaves 120, as long as the next level needs more than 120.
                int totalNeeded = RPGUtils.FORMULA_LevelUpExperience(Level + 1);
                int prevLevelXP = m_experience;
                int addXP = amount;

                while(addXP >= (totalNeeded - prevLevelXP))
                {
                    Level++;
                    addXP -= (totalNeeded - prevLevelXP);
                    prevLevelXP = totalNeeded;
                    totalNeeded = RPGUtils.FORMULA_LevelUpExperience(Level + 1);

                    RaiseLeveledUpEvent();

                    // Reaching the cap resets experience to 0 and returns early, so XPChanged and
                    // the notification are not raised.
                    if(Level == m_maxLevel)
                    {
                        m_experience = 0;

                        return;
                    }
                }

                m_experience = prevLevelXP + addXP;

                RaiseXPChangedEvent();

                // The notification shows the amount after doubling.
                UIInterface.Instance.PushNotification("+{0} XP", amount);
            }
        }
    }

    /// <summary>
    /// Applies damage to the character.
    /// </summary>
    protected override void TakeDamage(int amount)
    {
        if(amount > 0)
        {
            // Hits on a class with no health left raise no events.
            if(m_playerClass.Health > 0)
            {
                m_playerClass.Health -= amount;

                RaiseHealthChangedEvent();

                if(m_playerClass.Health == 0)
                {
                    RaiseHealthDepletedEvent();
                }
            }
        }
    }

    /// <summary>
    /// Heals the character.
    /// </summary>
    public override void Heal(int amount)
    {
        if(amount > 0)
        {
            // This writes through PlayerClass.Health, not this class's Health setter, so the range
            // check here is whatever PlayerClass applies.
            m_playerClass.Health += amount;

            RaiseHealthChangedEvent();
        }
    }

    /// <summary>
    /// Uses energy.
    /// </summary>
    public override void ConsumeEnergy(int amount)
    {
        if(amount > 0)
        {
            m_playerClass.Energy -= amount;

            RaiseEnergyChangedEvent();
        }
    }

    /// <summary>
    /// Replenishes energy.
    /// </summary>
    public override void RestoreEnergy(int amount)
    {
        if(amount > 0)
        {
            m_playerClass.Energy += amount;

            RaiseEnergyChangedEvent();
        }
    }

    /// <summary>
    /// Applies a buff to the character.
    /// </summary>
    public override void AddBuff(Buff buff)
    {
        // Buffs live on the player class. Changes come back through HandlePlayerClassBuffsChanged.
        m_playerClass.AddBuff(buff);
    }

    /// <summary>
    /// Removes a buff from the character.
    /// </summary>
    public override void RemoveBuff(Buff buff)
    {
        m_playerClass.RemoveBuff(buff);
    }

    /// <summary>
    /// Remove a buff from the character.
    /// </summary>
    public override void RemoveBuff(int index)
    {
        m_playerClass.RemoveBuff(index);
    }

    /// <summary>
    /// Gets a buff by index.
    /// </summary>
    public override Buff GetBuff(int index)
    {
        return m_playerClass.GetBuff(index);
    }

    private void HandlePlayerClassBuffsChanged(PlayerClass playerClass)
    {
        RaiseBuffsChangedEvent();
    }

    private void RaiseLeveledUpEvent()
    {
        // The events have no subscribers until something adds one.
        if(LeveledUp != null)
        {
            LeveledUp.Invoke(this);
        }
    }

    private void RaiseXPChangedEvent()
    {
        if(XPChanged != null)
        {
            XPChanged.Invoke(this);
        }
    }
}
