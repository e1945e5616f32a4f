// Stand-in for the Dialogue System asset's quest log: quests with title, state, tracking and numbered entries.
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>States of a quest or quest entry.</summary>
    public enum QuestState { Unassigned, Active, Success, Failure, Abandoned }

    /// <summary>
    /// The quests, in the order added. Entries are numbered from 1. The host adds and changes quests
    /// with AddQuest, SetQuestState, AddQuestEntry and SetQuestEntryState.
    /// </summary>
    public static class QuestLog
    {
        private static List<Quest> s_quests = new List<Quest>();

        static QuestLog()
        {
            EngineLoop.Resetting += () => { s_quests = new List<Quest>(); };
        }

        /// <summary>Names of every quest.</summary>
        public static string[] GetAllQuests()
        {
            return s_quests.ConvertAll(q => q.name).ToArray();
        }

        /// <summary>The quest's state (Unassigned when unknown).</summary>
        public static QuestState GetQuestState(string questName)
        {
            Quest quest = Find(questName);
            return quest != null ? quest.state : QuestState.Unassigned;
        }

        /// <summary>True when the quest is Active.</summary>
        public static bool IsQuestActive(string questName)
        {
            return GetQuestState(questName) == QuestState.Active;
        }

        /// <summary>True when the quest is shown in the tracker.</summary>
        public static bool IsQuestTrackingEnabled(string questName)
        {
            Quest quest = Find(questName);
            return quest != null && quest.tracking;
        }

        /// <summary>Number of entries of the quest.</summary>
        public static int GetQuestEntryCount(string questName)
        {
            Quest quest = Find(questName);
            return quest != null ? quest.entries.Count : 0;
        }

        /// <summary>State of entry entryNumber (from 1); Unassigned when missing.</summary>
        public static QuestState GetQuestEntryState(string questName, int entryNumber)
        {
            Entry entry = FindEntry(questName, entryNumber);
            return entry != null ? entry.state : QuestState.Unassigned;
        }

        /// <summary>Text of entry entryNumber (from 1); "" when missing.</summary>
        public static string GetQuestEntry(string questName, int entryNumber)
        {
            Entry entry = FindEntry(questName, entryNumber);
            return entry != null ? entry.text : string.Empty;
        }

        /// <summary>The quest's title (its name when it has none).</summary>
        public static string GetQuestTitle(string questName)
        {
            Quest quest = Find(questName);
            return quest != null && !string.IsNullOrEmpty(quest.title) ? quest.title : questName;
        }

        /// <summary>Host: adds the quest, or replaces one of that name.</summary>
        public static void AddQuest(string questName, string title, QuestState state, bool tracking)
        {
            Quest quest = Find(questName);
            if (quest == null)
            {
                quest = new Quest { name = questName };
                s_quests.Add(quest);
            }
            quest.title = title;
            quest.state = state;
            quest.tracking = tracking;
            quest.entries.Clear();
        }

        /// <summary>Host: sets the quest's state.</summary>
        public static void SetQuestState(string questName, QuestState state)
        {
            Quest quest = Get(questName);
            if (quest != null) quest.state = state;
        }

        /// <summary>Host: adds an entry to the quest; returns its number (from 1), 0 for an unknown quest.</summary>
        public static int AddQuestEntry(string questName, string text, QuestState state)
        {
            Quest quest = Get(questName);
            if (quest == null) return 0;
            quest.entries.Add(new Entry { text = text, state = state });
            return quest.entries.Count;
        }

        /// <summary>Host: sets the state of entry entryNumber (from 1).</summary>
        public static void SetQuestEntryState(string questName, int entryNumber, QuestState state)
        {
            Entry entry = FindEntry(questName, entryNumber);
            if (entry != null) entry.state = state;
            else Debug.LogWarning("QuestLog: quest '" + questName + "' has no entry " + entryNumber);
        }

        internal static List<Quest> Copy()
        {
            return s_quests.ConvertAll(q => q.Clone());
        }

        internal static void Restore(List<Quest> quests)
        {
            s_quests = quests.ConvertAll(q => q.Clone());
        }

        private static Quest Find(string questName)
        {
            return s_quests.Find(q => q.name == questName);
        }

        private static Quest Get(string questName)
        {
            Quest quest = Find(questName);
            if (quest == null) Debug.LogWarning("QuestLog: no quest named '" + questName + "'");
            return quest;
        }

        private static Entry FindEntry(string questName, int entryNumber)
        {
            Quest quest = Find(questName);
            return quest != null && entryNumber >= 1 && entryNumber <= quest.entries.Count ? quest.entries[entryNumber - 1] : null;
        }

        internal class Quest
        {
            public string name;
            public string title;
            public QuestState state;
            public bool tracking;
            public List<Entry> entries = new List<Entry>();

            public Quest Clone()
            {
                Quest clone = (Quest)MemberwiseClone();
                clone.entries = entries.ConvertAll(e => new Entry { text = e.text, state = e.state });
                return clone;
            }
        }

        internal class Entry
        {
            public string text;
            public QuestState state;
        }
    }
}
