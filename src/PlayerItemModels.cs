using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a class's weapon, quick-swap weapon, shield and quiver models (PlayerClass.weaponModels,
/// quickSwapWeaponModels, shieldModel, quiverModel) in step with its items: each item's model
/// prefab sits in the avatar's socket named by the item's mount socket.
/// </summary>
public static class PlayerItemModels
{
    /// <summary>
    /// Makes the models of every modelled slot; called once the class's avatar (and its sockets)
    /// exists.
    /// </summary>
    public static void CreateAll(PlayerClass playerClass)
    {
        Refresh(playerClass, PlayerEquipSlotType.Weapon);
        Refresh(playerClass, PlayerEquipSlotType.QuickSwapWeapon);
        Refresh(playerClass, PlayerEquipSlotType.Shield);
        Refresh(playerClass, PlayerEquipSlotType.Quiver);
    }

    /// <summary>
    /// Replaces the slot's model with one of its current item (none when empty). Does nothing
    /// before the avatar exists.
    /// </summary>
    public static void Refresh(PlayerClass playerClass, PlayerEquipSlotType slot)
    {
        if (playerClass.weaponSockets == null)
        {
            return;
        }

        switch (slot)
        {
            case PlayerEquipSlotType.Weapon:
                Replace(playerClass.weaponModels, Create(playerClass, playerClass.weapon));
                break;
            case PlayerEquipSlotType.QuickSwapWeapon:
                Replace(playerClass.quickSwapWeaponModels, Create(playerClass, playerClass.quickSwapWeapon));
                break;
            case PlayerEquipSlotType.Shield:
                Destroy(playerClass.shieldModel);
                playerClass.shieldModel = Create(playerClass, playerClass.shield);
                break;
            case PlayerEquipSlotType.Quiver:
                Destroy(playerClass.quiverModel);
                playerClass.quiverModel = Create(playerClass, playerClass.quiver);
                break;
        }
    }

    private static void Replace(List<Transform> models, Transform model)
    {
        foreach (Transform old in models)
        {
            Destroy(old);
        }
        models.Clear();
        if (model != null)
        {
            models.Add(model);
        }
    }

    /// <summary>
    /// Puts the model in the class's socket that the socket info names, at its offsets. Returns
    /// false, leaving the model where it is, when the avatar has no such socket.
    /// </summary>
    public static bool Attach(PlayerClass playerClass, Transform model, WeaponSocketInfo socketInfo)
    {
        Transform socket = playerClass.FindWeaponSocket(socketInfo.name);
        if (socket == null)
        {
            return false;
        }

        model.SetParent(socket, false);
        model.localPosition = socketInfo.positionOffset;
        model.localRotation = Quaternion.Euler(socketInfo.rotationOffset);
        return true;
    }

    private static Transform Create(PlayerClass playerClass, EquipableItem item)
    {
        if (item == null || item.modelPrefab == null || item.mountSocket == null)
        {
            return null;
        }

        Transform model = Object.Instantiate(item.modelPrefab).transform;
        model.name = item.modelPrefab.name;
        if (!Attach(playerClass, model, item.mountSocket))
        {
            Destroy(model);
            return null;
        }
        return model;
    }

    private static void Destroy(Transform model)
    {
        if (model != null)
        {
            Object.Destroy(model.gameObject);
        }
    }
}
