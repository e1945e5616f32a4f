// Stands in for part of the Unity engine: the Animator as a parameter store with host-set states.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A snapshot of one layer's state: its tag (set by the host).</summary>
    public struct AnimatorStateInfo
    {
        private readonly string m_tag;

        internal AnimatorStateInfo(string tag)
        {
            m_tag = tag;
        }

        /// <summary>True when the state has this tag (an empty or missing state matches nothing).</summary>
        public bool IsTag(string tag) { return !string.IsNullOrEmpty(m_tag) && m_tag == tag; }
    }

    /// <summary>
    /// Stores bool, float, int and trigger parameters, speed and layer weights. Triggers are read
    /// through GetBool and stay set until ResetTrigger. State tags come from the host
    /// (SetStateTag/SetNextStateTag; current default "Idle", next default none).
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
        private readonly Dictionary<int, float> m_layerWeights = new Dictionary<int, float>();
        private readonly Dictionary<int, string> m_stateTags = new Dictionary<int, string>();
        private readonly Dictionary<int, string> m_nextStateTags = new Dictionary<int, string>();

        public float speed { get; set; } = 1f;

        /// <summary>Root motion of the last frame; zero unless the host sets it.</summary>
        public Vector3 deltaPosition { get; set; }

        /// <summary>Root rotation of the last frame; identity unless the host sets it.</summary>
        public Quaternion deltaRotation { get; set; } = Quaternion.identity;

        public bool GetBool(string name) { bool v; return m_bools.TryGetValue(name, out v) && v; }
        public void SetBool(string name, bool value) { m_bools[name] = value; }
        public float GetFloat(string name) { float v; return m_floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public int GetInteger(string name) { int v; return m_ints.TryGetValue(name, out v) ? v : 0; }
        public void SetInteger(string name, int value) { m_ints[name] = value; }
        public void SetTrigger(string name) { m_bools[name] = true; }
        public void ResetTrigger(string name) { m_bools[name] = false; }

        /// <summary>Layer 0 weighs 1 and other layers 0 until set.</summary>
        public float GetLayerWeight(int layerIndex)
        {
            float w;
            return m_layerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f);
        }

        public void SetLayerWeight(int layerIndex, float weight) { m_layerWeights[layerIndex] = weight; }

        /// <summary>Starts a state by name (recorded for the host; clips are art).</summary>
        public void Play(string stateName) { CurrentStateName = stateName; }

        /// <summary>Host: the state last started with Play.</summary>
        public string CurrentStateName { get; private set; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string tag;
            if (!m_stateTags.TryGetValue(layerIndex, out tag)) tag = "Idle";
            return new AnimatorStateInfo(tag);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            string tag;
            m_nextStateTags.TryGetValue(layerIndex, out tag);
            return new AnimatorStateInfo(tag ?? "");
        }

        /// <summary>Host side: the tag of the layer's current state.</summary>
        public void SetStateTag(int layer, string tag) { m_stateTags[layer] = tag; }

        /// <summary>Host side: the tag of the state the layer moves to ("" for none).</summary>
        public void SetNextStateTag(int layer, string tag) { m_nextStateTags[layer] = tag; }
    }
}
