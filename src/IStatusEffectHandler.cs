using UnityEngine;

/// <summary>
/// Receives status effects (stun, slow down, knock down). A Begin method returns false when the
/// effect is not applied.
/// </summary>
public interface IStatusEffectHandler
{
    bool OnStunBegin(Character attacker);

    void OnStunEnd();

    /// <summary>
    /// Slows the character down by percentage (0 to 100).
    /// </summary>
    bool OnSlowDownBegin(Character attacker, int percentage);

    void OnSlowDownEnd();

    bool OnKnockDownBegin(Character attacker, Vector3 awayFrom);

    void OnKnockDownEnd();
}
