using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Beldavik.SceneManagement;
using Beldavik.UI;
using UnityEngine;

namespace Beldavik.Saving
{
    /// <summary>
    /// Entry point of saving: the session data and the quick save slot, an XML file in the
    /// persistent data folder.
    /// </summary>
    public static class SaveSystem
    {
        private const string QuickSaveFileName = "quicksave.xml";

        private static readonly SaveSession m_session = new SaveSession();

        /// <summary>
        /// State of the running game, as last saved to or loaded from the quick save slot. Later
        /// saves update it while the slot holds it, so horse data for another scene stays until
        /// that scene loads it or a summoned horse is saved over it.
        /// </summary>
        private static SaveState m_state;

        /// <summary>
        /// Data of the running game session.
        /// </summary>
        public static SaveSession Session
        {
            get { return m_session; }
        }

        private static string QuickSavePath
        {
            get { return Path.Combine(Application.persistentDataPath, QuickSaveFileName); }
        }

        /// <summary>
        /// Saves the scene, the player's pose, class, class health and energy, swimming state and
        /// the horse to the quick save slot.
        /// </summary>
        public static void QuickSave()
        {
            PlayerController player = PlayerController.GetInstance();
            SaveState state = m_state != null && File.Exists(QuickSavePath) ? m_state : new SaveState();
            state.sceneName = SceneManager.ActiveSceneName;
            state.position = player.transform.position;
            state.rotation = player.transform.rotation;
            state.currentClass = player.CurrentClass.Type;
            state.classes.Clear();
            player.ClassManager.ForEachClass((PlayerClass playerClass) =>
            {
                var classData = new PlayerClassSaveData();
                classData.type = playerClass.Type;
                classData.health = playerClass.Health;
                classData.energy = playerClass.Energy;
                state.classes.Add(classData);
            });
            state.swimmingSaveData = player.GetSwimmingSaveData();
            HorseManager.Save(state);

            Write(state, QuickSavePath);
            m_state = state;
            Debug.Log("Quick save written to " + QuickSavePath);
            Notify("Game saved.");
        }

        /// <summary>
        /// Loads the quick save slot: its scene first when another is active, then the class,
        /// health and energy, the player's pose, swimming state and the horse. Without a quick
        /// save nothing changes.
        /// </summary>
        public static void QuickLoad()
        {
            if (!File.Exists(QuickSavePath))
            {
                Notify("No quick save to load.");
                return;
            }

            SaveState state = Read(QuickSavePath);
            if (state.sceneName != SceneManager.ActiveSceneName)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(state.sceneName);
            }

            PlayerController player = PlayerController.GetInstance();
            player.ClassManager.ChangeClass(state.currentClass);
            foreach (PlayerClassSaveData classData in state.classes)
            {
                PlayerClass playerClass = player.ClassManager.GetPlayerClass(classData.type);
                playerClass.Health = classData.health;
                playerClass.Energy = classData.energy;
            }

            player.transform.position = state.position;
            player.transform.rotation = state.rotation;
            if (state.swimmingSaveData != null)
            {
                player.OnRestoreSwimState(state.swimmingSaveData);
            }

            m_state = state;
            HorseManager.Load(state);
            Notify("Game loaded.");
        }

        /// <summary>
        /// Writes the state as ChatMapperTools writes its projects: XML, UTF-16, replacing the file.
        /// </summary>
        private static void Write(SaveState state, string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SaveState));
            using (StreamWriter streamWriter = new StreamWriter(filename, false, Encoding.Unicode))
            {
                serializer.Serialize(streamWriter, state);
            }
        }

        private static SaveState Read(string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SaveState));
            XmlReaderSettings settings = new XmlReaderSettings();
            // No resolver: nothing named in the file is fetched while reading it.
            settings.XmlResolver = null;
            using (StreamReader streamReader = new StreamReader(filename))
            {
                return (SaveState)serializer.Deserialize(XmlReader.Create(streamReader, settings));
            }
        }

        private static void Notify(string message)
        {
            if (UIInterface.Instance != null)
            {
                UIInterface.Instance.PushNotification(message);
            }
            else
            {
                Debug.Log(message);
            }
        }
    }
}
