using UnityEngine;

namespace Beldavik.Customization
{
    /// <summary>
    /// On a class's race prefab: the references PlayerAvatarUtils copies to the PlayerClass when
    /// the avatar is created.
    /// </summary>
    public class AvatarPrefabSettings : MonoBehaviour
    {
        public GameObject model;
        public Vector3 defaultAimAxis;
        public Transform defaultAimTransform;
        public Transform defaultAimTarget;
        public Transform[] weaponSockets;
        public Transform[] aimTransforms;
    }
}
