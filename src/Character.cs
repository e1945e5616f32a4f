using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of every character that has health, energy and buffs.
/// </summary>
public abstract class Character : MonoBehaviour
{
    [SerializeField]
    private bool m_allowHealthRegen = true;

    [SerializeField]
    private bool m_allowEnergyRegen = true;

    private bool m_isBlocking;

    public event UnityAction<Character> HealthChanged;
    public event UnityAction<Character> EnergyChanged;
    public event UnityAction<Character> BuffsChanged;

    /// <summary>
    /// Raised when health reaches zero.
    /// </summary>
    public virtual event UnityAction<Character> HealthDepleted;

    /// <summary>
    /// Percentage a blocked hit is cut by.
    /// </summary>
    public abstract int MaxDamageReduction { get; }

    public virtual bool IsBlocking
    {
        get { return m_isBlocking; }
        set { m_isBlocking = value; }
    }

    public abstract ICharacterStats Stats { get; }
    public abstract Faction Faction { get; }
    public abstract int BuffCount { get; }
    public abstract int Health { get; set; }
    public abstract int Energy { get; set; }

    /// <summary>
    /// Whether regeneration may restore health.
    /// </summary>
    public bool AllowHealthRegen
    {
        get { return m_allowHealthRegen; }
        set { m_allowHealthRegen = value; }
    }

    /// <summary>
    /// Whether regeneration may restore energy.
    /// </summary>
    public bool AllowEnergyRegen
    {
        get { return m_allowEnergyRegen; }
        set { m_allowEnergyRegen = value; }
    }

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Deals a hit. A blocked hit is cut by MaxDamageReduction percent (100 at 80 % leaves 20).
    /// </summary>
    public void TakeDamage(Character attacker, int amount)
    {
        if (IsBlocking)
        {
            amount -= amount * MaxDamageReduction / 100;
        }

        TakeDamage(amount);
    }

    protected abstract void TakeDamage(int amount);
    public abstract void Heal(int amount);
    public abstract void ConsumeEnergy(int amount);
    public abstract void RestoreEnergy(int amount);
    public abstract void AddBuff(Buff buff);
    public abstract void RemoveBuff(Buff buff);
    public abstract void RemoveBuff(int index);
    public abstract Buff GetBuff(int index);

    protected void RaiseHealthChangedEvent()
    {
        if (HealthChanged != null)
        {
            HealthChanged(this);
        }
    }

    protected void RaiseEnergyChangedEvent()
    {
        if (EnergyChanged != null)
        {
            EnergyChanged(this);
        }
    }

    protected void RaiseBuffsChangedEvent()
    {
        if (BuffsChanged != null)
        {
            BuffsChanged(this);
        }
    }

    protected virtual void RaiseHealthDepletedEvent()
    {
        if (HealthDepleted != null)
        {
            HealthDepleted(this);
        }
    }
}
