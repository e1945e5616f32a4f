using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// The generic character class is a character that uses the generic ICharacterStats implementation.
/// </summary>
public class GenericCharacter : Character, ILeveledCharacter
{
    /// <summary>
    /// Buffs apply to this asset directly, so characters sharing one CharacterStats asset also
    /// share buff effects.
    /// </summary>
    [SerializeField]
    private CharacterStats m_stats;

    [SerializeField, HeaderAttribute("Events")]
    private HealthDepletedEvent m_onDead;

    private List<Buff> m_buffs;
    private int m_health;
    private int m_energy;

    [SerializeField, MinValueAttribute(1.0f)]
    private int m_level = 1;

    [SerializeField, RangeAttribute(0.0f, 100.0f)]
    private int m_maxDamageReduction = 80;

    [SerializeField]
    private Faction m_faction = Faction.Neutral;

    /// <summary>
    /// The character's level.
    /// </summary>
    public int Level => m_level;

    /// <summary>
    /// The maximum percentage of damage that can be reduced through blocking, dodging, etc.
    /// </summary>
    public override int MaxDamageReduction => m_maxDamageReduction;

    /// <summary>
    /// The character's stats.
    /// </summary>
    public override ICharacterStats Stats => m_stats;

    /// <summary>
    /// The character's faction.
    /// </summary>
    public override Faction Faction => m_faction;

    /// <summary>
    /// The number of buffs the character currently has.
    /// </summary>
    public override int BuffCount => m_buffs.Count;

    /// <summary>
    /// The character's current health.
    /// </summary>
    public override int Health
    {
        get => m_health;

        set
        {
            // Health stays within 0..MaxHealth. Writing the current value raises no events, so
            // HealthDepleted fires only on the change to zero.
            value = Mathf.Clamp(value, 0, m_stats.MaxHealth);

            if(value != m_health)
            {
                m_health = value;

                RaiseHealthChangedEvent();

                if(m_health == 0)
                {
                    RaiseHealthDepletedEvent();
                }
            }
        }
    }

    /// <summary>
    /// The character's current energy.
    /// </summary>
    public override int Energy
    {
        get => m_energy;

        set
        {
            value = Mathf.Clamp(value, 0, m_stats.MaxEnergy);

            if(value != m_energy)
            {
                m_energy = value;

                RaiseEnergyChangedEvent();
            }
        }
    }

    /// <summary>
    /// The event sent when the character is killed.
    /// </summary>
    public override event UnityAction<Character> HealthDepleted
    {
        add => m_onDead.AddListener(value);
        remove => m_onDead.RemoveListener(value);
    }

    /// <summary>
    /// Initializes the component instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // BuffCount and the buff methods use this list, so they must not be called before Awake
        // runs.
        m_buffs = new List<Buff>();
        m_health = m_stats.MaxHealth;
        m_energy = m_stats.MaxEnergy;
    }

    private void Update()
    {
        UpdateBuffs();
    }

    /// <summary>
    /// Applies damage to the character.
    /// </summary>
    protected override void TakeDamage(int amount)
    {
        if(amount > 0)
        {
            // Unlike the Health setter, this raises HealthChanged on every positive hit, and
            // HealthDepleted on every hit that leaves health at zero, even if it was already zero.
            m_health = Mathf.Max(m_health - amount, 0);

            RaiseHealthChangedEvent();

            if(m_health == 0)
            {
                RaiseHealthDepletedEvent();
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
            // HealthChanged is raised even when health was already at MaxHealth.
            m_health = Mathf.Min(m_health + amount, m_stats.MaxHealth);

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
            m_energy = Mathf.Max(m_energy - amount, 0);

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
            m_energy = Mathf.Min(m_energy + amount, m_stats.MaxEnergy);

            RaiseEnergyChangedEvent();
        }
    }

    /// <summary>
    /// Adds a buff to the character.
    /// </summary>
    public override void AddBuff(Buff buff)
    {
        // A buff instance already on the list is ignored, so its stat changes are never applied
        // twice.
        if(!m_buffs.Contains(buff))
        {
            m_buffs.Add(buff);
            buff.Apply(m_stats);

            RaiseBuffsChangedEvent();
        }
    }

    /// <summary>
    /// Removes a buff from the character.
    /// </summary>
    public override void RemoveBuff(Buff buff)
    {
        if(m_buffs.Remove(buff))
        {
            buff.Remove(m_stats);

            RaiseBuffsChangedEvent();
        }
    }

    /// <summary>
    /// Remove a buff from the character.
    /// </summary>
    public override void RemoveBuff(int index)
    {
        if(index >= 0 && index < m_buffs.Count)
        {
            // The buff is taken off the stats before it leaves the list, so index still refers to
            // it.
            m_buffs[index].Remove(m_stats);
            m_buffs.RemoveAt(index);

            RaiseBuffsChangedEvent();
        }
    }

    /// <summary>
    /// Gets a buff by index.
    /// </summary>
    public override Buff GetBuff(int index)
    {
        // There is no range check here, so an out-of-range index throws from List.
        return m_buffs[index];
    }

    /// <summary>
    /// Updates all buffs.
    /// </summary>
    private void UpdateBuffs()
    {
        int previousCount = m_buffs.Count;

        for(int i = 0; i < m_buffs.Count; i++)
        {
            // A true result from Update means the buff is finished. The i-- makes the loop
            // re-check the element that shifts into slot i.
            if(m_buffs[i].Update())
            {
                m_buffs[i].Remove(m_stats);
                m_buffs.RemoveAt(i--);
            }
        }

        // BuffsChanged fires at most once per frame, however many buffs expired.
        if(m_buffs.Count != previousCount)
        {
            RaiseBuffsChangedEvent();
        }
    }

    /// <summary>
    /// Raises the HealthDepletedEvent.
    /// </summary>
    protected override void RaiseHealthDepletedEvent()
    {
        m_onDead.Invoke(this);
    }

    [System.Serializable]
    private class HealthDepletedEvent : UnityEvent<Character> {}
}
