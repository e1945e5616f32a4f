using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;

namespace Beldavik.UI
{
    /// <summary>
    /// Shows one quest at a time: its title and every entry currently in the Active state, one per
    /// line. Dialogue Lua can ask for a refresh by calling UpdateQuestTracker().
    /// </summary>
    public class UIQuestTracker : MonoBehaviour
    {
        /// <summary>
        /// Text to show the quest title.
        /// </summary>
        [SerializeField]
        private Text m_questTitle;

        /// <summary>
        /// Text to show the active quest entry description.
        /// </summary>
        [SerializeField]
        private Text m_activeEntryDescription;

        /// <summary>
        /// Gets the tracked quest title.
        /// </summary>
        public string TrackedQuest { get; private set; }

        private void Start()
        {
            // UpdateTracker is overloaded, so the empty type array selects the parameterless
            // version. GetMethod by name alone would throw AmbiguousMatchException.
            MethodInfo updateMethod = typeof(UIQuestTracker).GetMethod("UpdateTracker", new System.Type[0]);
            Lua.RegisterFunction("UpdateQuestTracker", this, updateMethod);
            UpdateTracker();
        }

        private void OnDestroy()
        {
            // Removes the Lua function so scripts can no longer call into this component after it
            // is destroyed.
            Lua.UnregisterFunction("UpdateQuestTracker");
        }

        /// <summary>
        /// Search the first active and tracked quest and shows the quest title
        /// and active quest entry description.
        /// </summary>
        public void UpdateTracker()
        {
            ClearTracker();
            string[] questList = QuestLog.GetAllQuests();
            for (int i = 0; i < questList.Length; ++i)
            {
                string quest = questList[i];
                // The overload checks the same two conditions and then returns true, so the loop
                // stops at the first active, tracked quest in GetAllQuests order.
                if (QuestLog.IsQuestActive(quest) &&
                    QuestLog.IsQuestTrackingEnabled(quest) && UpdateTracker(quest))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Show in the tracker the specified quest if valid and active.
        /// Return false if the quest can't be switched to or it's invalid.
        /// </summary>
        public bool UpdateTracker(string quest)
        {
            // Everything is reset first. A false return then leaves the tracker hidden with
            // TrackedQuest null, and the description starts empty for the appending below.
            TrackedQuest = null;
            m_questTitle.gameObject.SetActive(false);
            m_activeEntryDescription.gameObject.SetActive(false);
            m_activeEntryDescription.text = null;
            if (QuestLog.IsQuestActive(quest) && QuestLog.IsQuestTrackingEnabled(quest))
            {
                int entryCount = QuestLog.GetQuestEntryCount(quest);
                for (int entryID = 0; entryID < entryCount; ++entryID)
                {
                    // Quest entry numbers are 1-based, so loop index 0 reads entry 1. With 3
                    // entries, entries 1 to 3 are checked.
                    QuestState entryState = QuestLog.GetQuestEntryState(quest, entryID + 1);
                    if (entryState == QuestState.Active)
                    {
                        m_activeEntryDescription.gameObject.SetActive(true);

                        // The first active entry sets the text and each later one is appended on a
                        // new line. For example, if entries 1 and 3 are active, the text is entry
                        // 1, a line break, then entry 3.
                        if (string.IsNullOrEmpty(m_activeEntryDescription.text))
                        {
                            m_activeEntryDescription.text = FormattedText.Parse(
                                QuestLog.GetQuestEntry(quest, entryID + 1),
                                DialogueManager.MasterDatabase.emphasisSettings).text;
                        }
                        else
                        {
                            m_activeEntryDescription.text = m_activeEntryDescription.text + "\n" +
                                FormattedText.Parse(
                                    QuestLog.GetQuestEntry(quest, entryID + 1),
                                    DialogueManager.MasterDatabase.emphasisSettings).text;
                        }

                    }
                }

                // The title is shown even when no entry is active; the description then stays
                // hidden.
                m_questTitle.gameObject.SetActive(true);
                m_questTitle.text = QuestLog.GetQuestTitle(quest);
                TrackedQuest = quest;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Hide the quest title and active entry description.
        /// </summary>
        public void ClearTracker()
        {
            TrackedQuest = null;
            m_questTitle.gameObject.SetActive(false);
            m_activeEntryDescription.gameObject.SetActive(false);
        }
    }
}
