// Stand-in for the TeamUtility input manager asset: named buttons and axes the host sets like a device.
using System.Collections.Generic;
using UnityEngine;

namespace TeamUtility.IO
{
    /// <summary>
    /// Named buttons and axes. The host presses buttons with SetButton and moves axes with SetAxis.
    /// </summary>
    public static class InputManager
    {
        private static readonly Dictionary<string, int> s_downFrame = new Dictionary<string, int>();
        private static readonly HashSet<string> s_held = new HashSet<string>();
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

        static InputManager()
        {
            EngineLoop.Resetting += () => { s_downFrame.Clear(); s_held.Clear(); s_axes.Clear(); };
        }

        /// <summary>True in the first frame run after the button went down.</summary>
        public static bool GetButtonDown(string name)
        {
            int frame;
            return name != null && s_downFrame.TryGetValue(name, out frame) && Time.frameCount == frame + 1;
        }

        /// <summary>True while the button is held.</summary>
        public static bool GetButton(string name)
        {
            return name != null && s_held.Contains(name);
        }

        /// <summary>The axis value (0 unless set).</summary>
        public static float GetAxis(string name)
        {
            float value;
            return name != null && s_axes.TryGetValue(name, out value) ? value : 0f;
        }

        /// <summary>The axis value, unsmoothed (same as GetAxis here).</summary>
        public static float GetAxisRaw(string name)
        {
            return GetAxis(name);
        }

        /// <summary>Host: presses (down) or releases the button. A press counts in the next frame run.</summary>
        public static void SetButton(string name, bool down)
        {
            if (down)
            {
                if (s_held.Add(name)) s_downFrame[name] = Time.frameCount;
            }
            else
            {
                s_held.Remove(name);
            }
        }

        /// <summary>Host: sets the axis value.</summary>
        public static void SetAxis(string name, float value)
        {
            s_axes[name] = value;
        }
    }
}
