/// <summary>
/// Read access to a character's derived stats.
/// </summary>
public interface ICharacterStats
{
    int MaxHealth { get; }
    int MaxEnergy { get; }
    int HealthRegenRate { get; }
    int EnergyRegenRate { get; }
}
