using System;
using UnityEngine;

namespace Beldavik.Saving
{
    /// <summary>
    /// Saved summoned horse: its prefab, pose, scene and swimming state.
    /// </summary>
    [Serializable]
    public class HorseSaveData
    {
        /// <summary>
        /// Resources path of the horse prefab.
        /// </summary>
        public string resourcePath;
        public Vector3 position;
        public Quaternion rotation;
        public string sceneName;

        /// <summary>
        /// Null when the horse was not swimming.
        /// </summary>
        public HorseSwimmingSaveData swimmingSaveData;
    }
}
