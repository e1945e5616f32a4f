using System;
using UnityEngine;

/// <summary>
/// Where an item sits on the avatar: a weapon socket's name and the offsets from it.
/// </summary>
[Serializable]
public class WeaponSocketInfo
{
    public string name;
    public Vector3 positionOffset;
    public Vector3 rotationOffset;
}
