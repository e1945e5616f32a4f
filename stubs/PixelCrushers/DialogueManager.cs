// Stand-in for the Dialogue System asset's manager: database, display settings, debug levels and sequence playing.
using System;
using System.Collections.Generic;
using System.Reflection;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>
    /// The dialogue settings and the sequencer.
    /// </summary>
    public static class DialogueManager
    {
        private static readonly Dictionary<string, Type> s_commandTypes = new Dictionary<string, Type>();
        private static DialogueDatabase s_database;
        private static DisplaySettings s_displaySettings;
        private static GameObject s_sequencer;

        static DialogueManager()
        {
            EngineLoop.Resetting += () => { s_database = null; s_displaySettings = null; s_sequencer = null; };
        }

        /// <summary>The loaded dialogue database.</summary>
        public static DialogueDatabase MasterDatabase
        {
            get { return s_database ?? (s_database = new DialogueDatabase()); }
        }

        /// <summary>Display settings shared by every conversation.</summary>
        public static DisplaySettings DisplaySettings
        {
            get { return s_displaySettings ?? (s_displaySettings = new DisplaySettings()); }
        }

        /// <summary>
        /// Plays a sequence such as "Speak(Hello); SetTimeout(5)": each command Name(p1, p2) adds a
        /// SequencerCommandName component to the "Sequencer" object. Commands start in the next frame
        /// and remove themselves when they stop. An unknown command is skipped with a warning.
        /// </summary>
        public static void PlaySequence(string sequence, Transform speaker, Transform listener)
        {
            if (string.IsNullOrEmpty(sequence)) return;
            if (s_sequencer == null) s_sequencer = new GameObject("Sequencer");
            foreach (string part in sequence.Split(';'))
            {
                string command = part.Trim();
                if (command.Length == 0) continue;
                string name;
                string[] parameters = Lua.SplitCall(command, out name);

                Type type = FindCommandType(name);
                if (type == null)
                {
                    if (DialogueDebug.LogWarnings) Debug.LogWarning("Dialogue System: Sequencer: unknown command '" + name + "'");
                    continue;
                }
                SequencerCommand sequencerCommand = (SequencerCommand)s_sequencer.AddComponent(type);
                sequencerCommand.Initialize(parameters, speaker, listener);
            }
        }

        /// <summary>Host: names of the sequencer commands still running, e.g. "Speak".</summary>
        public static string[] RunningCommands
        {
            get
            {
                if (s_sequencer == null) return new string[0];
                return Array.ConvertAll(s_sequencer.GetComponents<SequencerCommand>(), c => c.GetType().Name.Substring("SequencerCommand".Length));
            }
        }

        /// <summary>Host: shows a conversation line spoken by speaker through the scene's dialogue UI.</summary>
        public static void ShowSubtitle(Transform speaker, string text)
        {
            UnityUIDialogueUI dialogueUI = UnityEngine.Object.FindObjectOfType<UnityUIDialogueUI>();
            if (dialogueUI == null) Debug.LogWarning("Dialogue System: no dialogue UI in the scene");
            else dialogueUI.ShowSubtitle(new Subtitle(speaker, text));
        }

        private static Type FindCommandType(string name)
        {
            Type found;
            if (s_commandTypes.TryGetValue(name, out found)) return found;
            string typeName = "SequencerCommand" + name;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type type in types)
                {
                    if (type != null && type.Name == typeName && type.IsSubclassOf(typeof(SequencerCommand)) && !type.IsAbstract)
                    {
                        s_commandTypes[name] = type;
                        return type;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>Dialogue content settings.</summary>
    public class DialogueDatabase
    {
        /// <summary>Styles of the [em1]..[em4] tags.</summary>
        public EmphasisSetting[] emphasisSettings = { new EmphasisSetting(), new EmphasisSetting(), new EmphasisSetting(), new EmphasisSetting() };
    }

    /// <summary>The style of one emphasis tag.</summary>
    public class EmphasisSetting { }

    /// <summary>How conversations are shown.</summary>
    public class DisplaySettings
    {
        public InputSettings inputSettings = new InputSettings();

        /// <summary>Response menu input settings.</summary>
        public class InputSettings
        {
            /// <summary>Seconds a response menu waits before it times out (0: no timeout).</summary>
            public float responseTimeout;
        }
    }

    /// <summary>Which dialogue messages are logged.</summary>
    public static class DialogueDebug
    {
        static DialogueDebug()
        {
            EngineLoop.Resetting += () => { LogInfo = false; LogWarnings = true; };
        }

        /// <summary>Log informational lines (false by default).</summary>
        public static bool LogInfo { get; set; }

        /// <summary>Log warnings (true by default).</summary>
        public static bool LogWarnings { get; set; } = true;
    }
}
