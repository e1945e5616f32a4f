// Stand-in for the Dialogue System asset's sequencer command base: parameters, subjects and Stop.
using System;
using System.Globalization;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    /// <summary>
    /// Base of sequencer commands. DialogueManager.PlaySequence adds the command with its parameters,
    /// speaker and listener; the command runs until it calls Stop, which removes it.
    /// </summary>
    public class SequencerCommand : MonoBehaviour
    {
        private Transform m_speaker;
        private Transform m_listener;
        private bool m_stopped;

        /// <summary>The command's parameters as written in the sequence.</summary>
        protected string[] parameters { get; private set; } = new string[0];

        internal void Initialize(string[] parameters, Transform speaker, Transform listener)
        {
            this.parameters = parameters;
            m_speaker = speaker;
            m_listener = listener;
        }

        /// <summary>The parameter at the index, or "" when missing.</summary>
        protected string GetParameter(int i)
        {
            return parameters != null && i >= 0 && i < parameters.Length && parameters[i] != null ? parameters[i] : string.Empty;
        }

        /// <summary>The parameter at the index as a number, or 0 when missing or not a number.</summary>
        protected float GetParameterAsFloat(int i)
        {
            float value;
            return float.TryParse(GetParameter(i), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
        }

        /// <summary>
        /// "speaker" or "listener" gives that participant, any other text the object found by that
        /// name; defaultSubject when empty or not found.
        /// </summary>
        protected Transform GetSubject(string specifier, Transform defaultSubject = null)
        {
            if (string.IsNullOrEmpty(specifier)) return defaultSubject;
            if (string.Equals(specifier, "speaker", StringComparison.OrdinalIgnoreCase)) return m_speaker ?? defaultSubject;
            if (string.Equals(specifier, "listener", StringComparison.OrdinalIgnoreCase)) return m_listener ?? defaultSubject;
            GameObject found = GameObject.Find(specifier);
            return found != null ? found.transform : defaultSubject;
        }

        /// <summary>Ends the command and removes it.</summary>
        protected void Stop()
        {
            if (m_stopped) return;
            m_stopped = true;
            Destroy(this);
        }
    }
}
