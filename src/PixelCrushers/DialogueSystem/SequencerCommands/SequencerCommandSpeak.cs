/*
 * Sequencer command that plays the Master Audio sound named by its first parameter at the
 * speaker's position and starts the speaker's SalsaLipSyncBridge on the playing variation if
 * present. It stays active until that variation reports SoundFinished. With no speaker, the sound
 * plays at the world origin and a warning is logged. When nothing plays, or the name is empty, it
 * stops at once.
 */
using DarkTonic.MasterAudio;
using PixelCrushers.DialogueSystem;
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    public class SequencerCommandSpeak : SequencerCommand
    {
        public SequencerCommandSpeak()
        {
        }

        public void Start()
        {
            string title = GetParameter(0);
            // The subject is always looked up under the fixed name "speaker"; no parameter selects
            // a different one.
            Transform speaker = GetSubject("speaker");
            if (!string.IsNullOrEmpty(title))
            {
                if (DialogueDebug.LogInfo) Debug.Log(string.Format("{0}: Sequencer: Speak({1})", new System.Object[] { "Dialogue System", title }));

                // Unity's bool conversion treats a destroyed Transform as false, just like a null
                // one, so either case takes the world-origin path.
                if (speaker)
                {
                    PlaySoundResult result = MasterAudio.PlaySound3DAtVector3(title, speaker.position, 1f, null, 0.2f);
                    if (result != null)
                    {
                        SalsaLipSyncBridge bridge = speaker.GetComponent<SalsaLipSyncBridge>();
                        if (bridge != null) bridge.Play(result.ActingVariation);

                        result.ActingVariation.SoundFinished += () =>
                        {
                            Stop();
                        };
                    }
                    else
                    {
                        Stop();
                    }
                }
                else
                {
                    PlaySoundResult result = MasterAudio.PlaySound3DAtVector3(title, Vector3.zero, 1f, null, 0.2f);

                    if (result != null)
                    {
                        result.ActingVariation.SoundFinished += () =>
                        {
                            Stop();
                        };
                    }
                    else
                    {
                        Stop();
                    }
                   
                    // Unlike the empty-name warning, this one is not gated by
                    // DialogueDebug.LogWarnings, so it appears at every debug level.
                    Debug.LogWarning(string.Format("{0}: Sequencer: Speak() has no speaker", new System.Object[] { "Dialogue System" }));
                }
                
            }
            else
            {
                if (DialogueDebug.LogWarnings) Debug.LogWarning(string.Format("{0}: Sequencer: Speak() sound name is an empty string", new System.Object[] { "Dialogue System" }));
                Stop();
            }
        }
    }
}
