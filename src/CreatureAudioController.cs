/*
 * Plays one of three MasterAudio sound groups, set in the Inspector for attack, hit and death, as
 * a 3D fire-and-forget sound placed at this object's transform.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class CreatureAudioController : MonoBehaviour
{
    [SerializeField]
    private string m_attackGroup;

    [SerializeField]
    private string m_hitGroup;

    [SerializeField]
    private string m_dieGroup;

    private void OnPlayAttackSound()
    {
        MasterAudio.PlaySound3DAndForget(m_attackGroup, this.transform);
    }

    private void OnPlayHitSound()
    {
        MasterAudio.PlaySound3DAndForget(m_hitGroup, this.transform);
    }

    private void OnPlayDieSound()
    {
        MasterAudio.PlaySound3DAndForget(m_dieGroup, this.transform);
    }
}
