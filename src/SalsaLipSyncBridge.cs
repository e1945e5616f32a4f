using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// On a speaker: moves its lips (Animator bool "IsTalking") while a voice line plays.
/// </summary>
public class SalsaLipSyncBridge : MonoBehaviour
{
    private SoundGroupVariation m_variation;

    /// <summary>
    /// Talks until the variation's sound finishes.
    /// </summary>
    public void Play(SoundGroupVariation variation)
    {
        if (m_variation != null)
        {
            m_variation.SoundFinished -= HandleSoundFinished;
        }
        m_variation = variation;
        m_variation.SoundFinished += HandleSoundFinished;
        GetComponentInChildren<Animator>().SetBool("IsTalking", true);
    }

    private void HandleSoundFinished()
    {
        m_variation.SoundFinished -= HandleSoundFinished;
        m_variation = null;
        GetComponentInChildren<Animator>().SetBool("IsTalking", false);
    }
}
