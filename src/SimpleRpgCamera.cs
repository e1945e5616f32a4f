using System;
using System.Collections;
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

    /// <summary>
    /// A named camera shake: how long it lasts and how far the camera moves from its place.
    /// </summary>
    [Serializable]
    public class ShakePreset
    {
        public string name;
        public float duration;
        public float amplitude;
    }

    [SerializeField]
    private List<ShakePreset> m_shakePresets = new List<ShakePreset>
    {
        new ShakePreset { name = "GroundShake", duration = 1.0f, amplitude = 0.3f },
        new ShakePreset { name = "SwordShake", duration = 0.4f, amplitude = 0.15f },
    };

    private ShakePreset m_shake;
    private float m_shakeEndTime;
    private Vector3 m_shakeOrigin;
    private Vector3 m_shakenPosition;
    private bool m_shaking;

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
    /// Starts the named shake preset (a running shake takes the new one's strength and end).
    /// </summary>
    private void OnCameraShake(string shake)
    {
        ShakePreset preset = m_shakePresets.Find(p => p.name == shake);
        if (preset == null)
        {
            Debug.LogWarning("SimpleRpgCamera: no shake preset named " + shake);
            return;
        }

        CurrentShake = shake;
        m_shake = preset;
        m_shakeEndTime = TimeManager.time + preset.duration;
        if (!m_shaking)
        {
            StartCoroutine(Shake());
        }
    }

    /// <summary>
    /// Moves the camera by a random offset each frame until the shake ends, then puts it back.
    /// </summary>
    private IEnumerator Shake()
    {
        m_shaking = true;
        while (IsShaking)
        {
            SetShakeOffset(UnityEngine.Random.insideUnitSphere * m_shake.amplitude);
            yield return null;
        }

        SetShakeOffset(Vector3.zero);
        m_shaking = false;
    }

    /// <summary>
    /// Puts the camera at its place plus the offset; if something else has placed the camera since
    /// the last shake step, that is its place now.
    /// </summary>
    private void SetShakeOffset(Vector3 offset)
    {
        if (!transform.position.Equals(m_shakenPosition))
        {
            m_shakeOrigin = transform.position;
        }

        transform.position = m_shakeOrigin + offset;
        m_shakenPosition = transform.position;
    }
}
