/*
 * Sequencer command that sets the dialogue manager's response timeout to its first parameter read
 * as a float, then finishes at once. If the display or input settings are missing, nothing
 * changes, but the info log still shows the value.
 */
using PixelCrushers.DialogueSystem;
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    public class SequencerCommandSetTimeout : SequencerCommand
    {
        public SequencerCommandSetTimeout()
        {
        }

        public void Start()
        {
            float timeout = GetParameterAsFloat(0);

            if (DialogueDebug.LogInfo) Debug.Log(string.Format("{0}: Sequencer: SetTimeout({1})", new System.Object[] { "Dialogue System", timeout }));

            if (DialogueManager.DisplaySettings != null && DialogueManager.DisplaySettings.inputSettings != null)
            {
                DialogueManager.DisplaySettings.inputSettings.responseTimeout = timeout;
            }

            Stop();
        }
    }
}
