using UnityEngine;

/// <summary>
/// Points the current class's aim at a target.
/// </summary>
public interface IPlayerAimController
{
    Transform AimTarget { get; }
    float IKWeight { get; set; }

    void OnClassWeaponChanged(PlayerClass playerClass);
}
