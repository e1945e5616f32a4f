// Stand-in for the MasterAudio asset's sound player: named sound groups whose plays become timed voice objects.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    /// <summary>
    /// Plays sound groups the scene declares with AddSoundGroup. Each play makes a voice object that
    /// lives for the group's clip length (after any delay) and prints an "[audio] play" line.
    /// </summary>
    public static class MasterAudio
    {
        private static readonly Dictionary<string, float> s_groups = new Dictionary<string, float>();
        internal static readonly List<SoundGroupVariation> s_voices = new List<SoundGroupVariation>();

        static MasterAudio()
        {
            EngineLoop.Resetting += () => { s_groups.Clear(); s_voices.Clear(); };
        }

        /// <summary>Host: declares a sound group whose clip lasts clipLength seconds.</summary>
        public static void AddSoundGroup(string name, float clipLength)
        {
            s_groups[name] = clipLength;
        }

        /// <summary>Host: the voices playing now, in play order.</summary>
        public static SoundGroupVariation[] GetPlayingVoices()
        {
            return s_voices.ToArray();
        }

        /// <summary>Plays the group without a position.</summary>
        public static PlaySoundResult PlaySound(string sType)
        {
            SoundGroupVariation voice = Play(sType, Vector3.zero, null, 0f);
            return voice == null ? null : new PlaySoundResult(voice);
        }

        /// <summary>Plays the group at a position after delaySoundTime seconds (volume and pitch are the mixer's).</summary>
        public static PlaySoundResult PlaySound3DAtVector3(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f)
        {
            SoundGroupVariation voice = Play(sType, sourcePosition, null, delaySoundTime);
            return voice == null ? null : new PlaySoundResult(voice);
        }

        /// <summary>Plays the group at the transform, following it when attachToSource is set.</summary>
        public static bool PlaySound3DAndForget(string sType, Transform sourceTrans, bool attachToSource = false)
        {
            Vector3 position = sourceTrans != null ? sourceTrans.position : Vector3.zero;
            return Play(sType, position, attachToSource ? sourceTrans : null, 0f) != null;
        }

        /// <summary>Stops every voice of the group.</summary>
        public static void StopAllOfSound(string sType)
        {
            foreach (SoundGroupVariation voice in s_voices.ToArray())
            {
                if (voice.SoundGroup == sType) voice.Stop();
            }
        }

        private static SoundGroupVariation Play(string group, Vector3 position, Transform parent, float delay)
        {
            float length;
            if (group == null || !s_groups.TryGetValue(group, out length))
            {
                Debug.LogWarning("MasterAudio: no sound group named '" + group + "'");
                return null;
            }
            Console.Out.WriteLine("[audio] play " + group);
            GameObject voiceObject = new GameObject(group);
            voiceObject.transform.position = position;
            if (parent != null) voiceObject.transform.SetParent(parent, true);
            SoundGroupVariation voice = voiceObject.AddComponent<SoundGroupVariation>();
            voice.Begin(group, length, delay);
            s_voices.Add(voice);
            return voice;
        }
    }

    /// <summary>
    /// Outcome of a play that found its group.
    /// </summary>
    public class PlaySoundResult
    {
        internal PlaySoundResult(SoundGroupVariation variation)
        {
            ActingVariation = variation;
        }

        /// <summary>The voice that plays the sound.</summary>
        public SoundGroupVariation ActingVariation { get; private set; }
    }

    /// <summary>Raised when a voice finishes or is stopped.</summary>
    public delegate void SoundFinishedEventHandler();

    /// <summary>
    /// One playing voice. Raises SoundFinished once delay plus clip length has passed (Time.time) or
    /// when stopped, then destroys its object.
    /// </summary>
    public class SoundGroupVariation : MonoBehaviour
    {
        private float m_endTime;
        private bool m_playing;

        /// <summary>Raised once when the voice finishes or is stopped.</summary>
        public event SoundFinishedEventHandler SoundFinished;

        /// <summary>Name of the group this voice plays.</summary>
        public string SoundGroup { get; private set; }

        internal void Begin(string group, float length, float delay)
        {
            SoundGroup = group;
            m_endTime = Time.time + delay + length;
            m_playing = true;
        }

        private void Update()
        {
            if (m_playing && Time.time >= m_endTime) Stop();
        }

        /// <summary>Ends the voice: raises SoundFinished and destroys the voice object.</summary>
        public void Stop()
        {
            if (!m_playing) return;
            m_playing = false;
            MasterAudio.s_voices.Remove(this);
            if (SoundFinished != null) SoundFinished();
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            m_playing = false;
            MasterAudio.s_voices.Remove(this);
        }
    }
}
