/*
 * Sequencer command that plays the Master Audio sound named by its first parameter and finishes
 * immediately; an empty name logs a warning instead of playing.
 */
using DarkTonic.MasterAudio;
using PixelCrushers.DialogueSystem;
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    public class SequencerCommandMAPlaySound : SequencerCommand
    {
        public SequencerCommandMAPlaySound()
        {
        }

        public void Start()
        {
            string title = GetParameter(0);
            if (!string.IsNullOrEmpty(title))
            {
                if (DialogueDebug.LogInfo) Debug.Log(string.Format("{0}: Sequencer: MAPlaySound({1})", new System.Object[] { "Dialogue System", title }));

                // The command does not wait for the sound to end.
                MasterAudio.PlaySound(title);
            }
            else
            {
                // Whether the name is null or empty, nothing is played, and the command still
                // stops below.
                if (DialogueDebug.LogWarnings) Debug.LogWarning(string.Format("{0}: Sequencer: MAPlaySound() sound name is an empty string", new System.Object[] { "Dialogue System" }));
            }
            Stop();
        }
    }
}
