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
            float Timeout = GetParameterAsFloat(0);

            if (DialogueDebug.LogInfo) Debug.Log(string.Format("{0}: Sequencer: SetTimeout({1})", new System.Object[] { "Dialogue System", Timeout }));

            if (DialogueManager.DisplaySettings != null && DialogueManager.DisplaySettings.inputSettings != null)
            {
                // Writes the shared display settings, so the value stays in effect for later
                // response menus until it is set again.
                DialogueManager.DisplaySettings.inputSettings.responseTimeout = Timeout;
            }

            Stop();
        }
    }
}
