/*
 * Sequencer command for barks that plays the Master Audio sound named by its first parameter at
 * the speaker's position and drives the speaker's SalsaLipSyncBridge if present. When the
 * variation finishes, it tells the speaker's BarkBridge that the bark ended and then stops.
 * Without a speaker, the sound plays at the world origin, no BarkBridge is told, and the command
 * still waits for the sound. A null play result or an empty name stops it at once.
 */
using DarkTonic.MasterAudio;
using PixelCrushers.DialogueSystem;
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    public class SequencerCommandSpeakBark : SequencerCommand
    {
        public SequencerCommandSpeakBark()
        {
        }

        public void Start()
        {
            string title = GetParameter(0);
            Transform speaker = GetSubject("speaker");
            if (!string.IsNullOrEmpty(title))
            {
                if (DialogueDebug.LogInfo) Debug.Log(string.Format("{0}: Sequencer: SpeakBark({1})", new System.Object[] { "Dialogue System", title }));

                if (speaker)
                {
                    PlaySoundResult result = MasterAudio.PlaySound3DAtVector3(title, speaker.position, 1f, null, 0.2f);
                    if (result != null)
                    {
                        SalsaLipSyncBridge bridge = speaker.GetComponent<SalsaLipSyncBridge>();
                        if (bridge != null) bridge.Play(result.ActingVariation);

                        result.ActingVariation.SoundFinished += () =>
                        {
                            // GetComponentInChildren also checks the speaker's own object, and the
                            // lookup runs only when the sound finishes, so a BarkBridge added
                            // during playback is still found.
                            BarkBridge barkBridge = speaker.GetComponentInChildren<BarkBridge>();
                            if (barkBridge != null)
                            {
                                barkBridge.OnBarkEnd();
                            }
                            else
                            {
                                if (DialogueDebug.LogWarnings) Debug.LogWarning(string.Format("{0}: Sequencer: SpeakBark() speaker has no BarkBridge component", new System.Object[] { "Dialogue System" }));
                            }

                            // Stop runs whether or not a BarkBridge was found, so a missing bridge
                            // never leaves the command waiting.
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

                    // Here the warning respects DialogueDebug.LogWarnings, and playback has
                    // already begun with no bark-end notification to follow.
                    if (DialogueDebug.LogWarnings) Debug.LogWarning(string.Format("{0}: Sequencer: SpeakBark() has no speaker", new System.Object[] { "Dialogue System" }));
                }
            }
            else
            {
                if (DialogueDebug.LogWarnings) Debug.LogWarning(string.Format("{0}: Sequencer: SpeakBark() sound name is an empty string", new System.Object[] { "Dialogue System" }));
                Stop();
            }
        }
    }
}
