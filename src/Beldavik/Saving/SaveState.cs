using System;
using System.Collections.Generic;
using UnityEngine;

namespace Beldavik.Saving
{
    /// <summary>
    /// Contents of a save file: where the player is, as which class, each class's health and
    /// energy, the swimming state and the summoned horse.
    /// </summary>
    [Serializable]
    public class SaveState
    {
        /// <summary>
        /// Scene the player was in.
        /// </summary>
        public string sceneName;
        public Vector3 position;
        public Quaternion rotation;
        public PlayerClassType currentClass;
        public List<PlayerClassSaveData> classes = new List<PlayerClassSaveData>();

        /// <summary>
        /// Null when the player was not swimming.
        /// </summary>
        public PlayerSwimmingSaveData swimmingSaveData;

        /// <summary>
        /// The horse to restore, or null.
        /// </summary>
        public HorseSaveData horseSaveData;
    }
}
