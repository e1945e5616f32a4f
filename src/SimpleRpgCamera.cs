using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The third-person camera: its view presets, the point it looks at, and camera shakes.
/// </summary>
public class SimpleRpgCamera : MonoBehaviour
{
    [Serializable]
    public class Preset
    {
        /// <summary>
        /// Viewport point the aim ray goes through (0.5, 0.5 is the screen centre).
        /// </summary>
        public Vector2 rayOffset = new Vector2(0.5f, 0.5f);
    }

    public List<Preset> presets = new List<Preset>();

    /// <summary>
    /// The point the camera looks at.
    /// </summary>
    public Transform aimTarget;

    [SerializeField]
    private int m_currentPreset;

    [SerializeField]
    private float m_shakeDuration = 0.5f;

    private float m_shakeEndTime;

    public int CurrentPreset
    {
        get { return m_currentPreset; }
    }

    /// <summary>
    /// The last shake started ("GroundShake", "SwordShake"...).
    /// </summary>
    public string CurrentShake { get; private set; }

    public bool IsShaking
    {
        get { return TimeManager.time < m_shakeEndTime; }
    }

    /// <summary>
    /// Starts the named shake.
    /// </summary>
    private void OnCameraShake(string shake)
    {
        CurrentShake = shake;
        m_shakeEndTime = TimeManager.time + m_shakeDuration;
    }
}
