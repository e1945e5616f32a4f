// Stand-in for the Dialogue System asset's persistent data manager and level manager: quest states kept across a scene change.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>
    /// Keeps the quest log across a scene change: Record copies it, Apply puts the copy back.
    /// </summary>
    public static class PersistentDataManager
    {
        private static List<QuestLog.Quest> s_record;

        static PersistentDataManager()
        {
            EngineLoop.Resetting += () => { s_record = null; };
        }

        /// <summary>Copies the quest states.</summary>
        public static void Record()
        {
            s_record = QuestLog.Copy();
        }

        /// <summary>
        /// Announces that the scene is about to unload. This stand-in keeps no per-scene state, so
        /// there is nothing to let go of.
        /// </summary>
        public static void LevelWillBeUnloaded()
        {
        }

        /// <summary>Puts the recorded quest states back (nothing when none was recorded).</summary>
        public static void Apply()
        {
            if (s_record != null) QuestLog.Restore(s_record);
        }
    }

    /// <summary>
    /// Changes scenes keeping the dialogue data.
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        /// <summary>Records the data, loads the scene, then applies the data.</summary>
        public void LoadLevel(string levelName)
        {
            PersistentDataManager.Record();
            PersistentDataManager.LevelWillBeUnloaded();
            SceneManager.LoadScene(levelName);
            PersistentDataManager.Apply();
        }
    }
}
