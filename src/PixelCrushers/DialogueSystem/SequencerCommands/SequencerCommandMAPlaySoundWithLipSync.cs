/*
 * Sequencer command that plays the Master Audio sound named by its first parameter at the subject
 * named by its second. It passes the playing variation to that subject's SalsaLipSyncBridge if one
 * exists, and stays active until the variation's SoundFinished event calls Stop. With no subject,
 * the sound plays at the world origin without lip sync. An empty name stops it at once.
 */
using DarkTonic.MasterAudio;
using PixelCrushers.DialogueSystem;
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    public class SequencerCommandMAPlaySoundWithLipSync : SequencerCommand
    {
        public SequencerCommandMAPlaySoundWithLipSync()
        {
        }

        public void Start()
        {
            string title = GetParameter(0);
            string speakerName = GetParameter(1);
            // The subject is looked up before the name check, so the lookup runs even when the
            // sound name turns out to be empty.
            Transform subject = GetSubject(speakerName, null);
            if (!string.IsNullOrEmpty(title))
            {
                if (DialogueDebug.LogInfo) Debug.Log(string.Format("{0}: Sequencer: MAPlaySoundWithLipSync({1})", new System.Object[] { "Dialogue System", title }));

                if (subject != null)
                {
                    PlaySoundResult result = MasterAudio.PlaySound3DAtVector3(title, subject.position, 1f, null, 0.2f);
                    // A null result means nothing played, so the command stops at once.
                    if (result == null)
                    {
                        Stop();
                        return;
                    }
                    SalsaLipSyncBridge bridge = subject.GetComponent<SalsaLipSyncBridge>();
                    if (bridge != null) bridge.Play(result.ActingVariation);
                    // This handler is the only thing that ends the command on this path, so the
                    // sequencer waits for as long as the variation plays.
                    result.ActingVariation.SoundFinished += () =>
                    {
                        Stop();
                    };
                }
                else
                {
                    PlaySoundResult result = MasterAudio.PlaySound3DAtVector3(title, Vector3.zero, 1f, null, 0.2f);
                    if (result == null) Stop();
                    else result.ActingVariation.SoundFinished += () =>
                    {
                        Stop();
                    };
                    // This error is logged whenever the speaker is missing, whatever the
                    // DialogueDebug settings, and only after playback has already started.
                    Debug.LogError("Play sound with lip sync has no speaker");
                }
            }
            else
            {
                if (DialogueDebug.LogWarnings) Debug.LogWarning(string.Format("{0}: Sequencer: MAPlaySoundWithLipSync() sound name is an empty string", new System.Object[] { "Dialogue System" }));
                Stop();
            }
        }
    }
}
