using UnityEngine;

/// <summary>
/// A body of water. Its trigger box tells each collider entering or leaving it, and the
/// collider's parents (a character's root holds its controller), through
/// OnWaterVolumeEnter/OnWaterVolumeExit(WaterVolume).
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class WaterVolume : MonoBehaviour
{
    /// <summary>
    /// World height of the water surface.
    /// </summary>
    [SerializeField]
    private float m_waterLevel;

    public float WaterLevel
    {
        get { return m_waterLevel; }
    }

    private void Awake()
    {
        GetComponent<BoxCollider>().isTrigger = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        SendUpwards(other, "OnWaterVolumeEnter");
    }

    private void OnTriggerExit(Collider other)
    {
        SendUpwards(other, "OnWaterVolumeExit");
    }

    private void SendUpwards(Collider other, string message)
    {
        for (var target = other.transform; target != null; target = target.parent)
        {
            target.gameObject.SendMessage(message, this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
