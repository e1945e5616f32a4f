/*
 * Plays the dragon's configured MasterAudio groups as 3D fire-and-forget sounds at its transform.
 * Fire breath and the shake attack also trigger a main-camera shake. A foot bitmask is turned into
 * a footstep side and passed on to this object's components.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class DragonAudioController : MonoBehaviour
{
    [SerializeField]
    private string m_attackGroup;

    [SerializeField]
    private string m_fireBreathGroup;

    [SerializeField]
    private string m_hitGroup;

    [SerializeField]
    private string m_dieGroup;

    [SerializeField]
    private string m_specialAttackGroup;

    [SerializeField]
    private string m_specialShakeAttackGroup;

    void OnPlayAttackSound()
    {
        MasterAudio.PlaySound3DAndForget(m_attackGroup, this.transform);
    }

    void OnPlayFireBreathSound()
    {
        MasterAudio.PlaySound3DAndForget(m_fireBreathGroup, this.transform);

        // Sends OnCameraShake to the main camera with GroundShake; the shake attack sends
        // SwordShake instead.
        Camera.main.SendMessage("OnCameraShake", "GroundShake");
    }

    void OnPlayHitSound()
    {
        MasterAudio.PlaySound3DAndForget(m_hitGroup, this.transform);
    }

    void OnPlayDieSound()
    {
        MasterAudio.PlaySound3DAndForget(m_dieGroup, this.transform);
    }

    void OnPlaySpecialAttackSound()
    {
        MasterAudio.PlaySound3DAndForget(m_specialAttackGroup, this.transform);
    }

    void OnPlayShakeCamera()
    {
        MasterAudio.PlaySound3DAndForget(m_specialShakeAttackGroup, this.transform);
        Camera.main.SendMessage("OnCameraShake", "SwordShake");
    }

    /// <summary>
    /// Bits 1, 2, 4 and 8 mark front-left, front-right, back-left and back-right. The first set bit
    /// in that order decides the side, with left giving 0 and right 1, so foot 6 yields 1 and foot
    /// 0 yields -1.
    /// </summary>
    void OnDragonFootOnGround(int foot)
    {
        bool frontLeft = (1 & foot) != 0;
        bool frontRight = (2 & foot) != 0;
        bool backLeft = (4 & foot) != 0;
        bool backRight = (8 & foot) != 0;

        int footStepSide = -1;

        if (frontLeft)
            footStepSide = 0;
        else if (frontRight)
            footStepSide = 1;
        else if (backLeft)
            footStepSide = 0;
        else if (backRight)
            footStepSide = 1;
        
        // DontRequireReceiver lets the message go out even when no component handles it.
        SendMessage("OnFootOnGround", footStepSide, SendMessageOptions.DontRequireReceiver);
    }
}
