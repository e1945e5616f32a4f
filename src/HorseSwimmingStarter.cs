/*
 * Tracks the single water volume the horse is inside and whether it is deep enough to swim,
 * calling the HorseController's deep-water enter and exit handlers. Volume changes arrive through
 * OnWaterVolumeEnter and OnWaterVolumeExit. Depth is checked every unpaused frame while the horse
 * is exploring or swimming, using separate start and stop depths.
 */
using UnityEngine;

public class HorseSwimmingStarter : MonoBehaviour {

    private HorseController m_horseController;

    private WaterVolume m_waterVolume;

    private bool m_isInDeepWater;

    private void Awake() {
        m_horseController = GetComponent<HorseController>();
        m_waterVolume = null;
        m_isInDeepWater = false;
    }

    private void Update() {
        if (!TimeManager.IsPaused) {
            if (m_horseController.State == HorseState.Exploration || m_horseController.State == HorseState.Swimming) {
                CheckWaterLevel();
            }
        }
    }

    private void CheckGallopAvailability () {
        if (m_waterVolume == null) {
            return;
        }

        if (transform.position.y <= m_waterVolume.WaterLevel - m_horseController.StopGallopDepth && m_horseController.CanGallop) {
            m_horseController.SetGallopEnabled(false);
        }
    }

    private void CheckWaterLevel() {
        if (m_waterVolume == null) {
            return;
        }

        if (m_isInDeepWater) {
            // Example: water level 10, StartSwimDepth 1.5 and StopSwimDepth 1 mean swimming starts
            // at y 8.5 or lower and stops at y 9 or higher; between those heights the state holds.
            if (transform.position.y >= m_waterVolume.WaterLevel - m_horseController.StopSwimDepth) {
                m_isInDeepWater = false;
                m_horseController.OnDeepWaterExit(m_waterVolume);
            }
        } else {
            var currentDepth = transform.position.y;
            var requiredDepth = m_waterVolume.WaterLevel - m_horseController.StartSwimDepth;
            if (currentDepth <= requiredDepth) {
                m_isInDeepWater = true;
                m_horseController.OnDeepWaterEnter(m_waterVolume);
            }
        }
    }

    public void OnWaterVolumeEnter(WaterVolume volume) {
        // Only the first volume is tracked. A second overlapping volume's enter is ignored, and so
        // is its exit, since exit compares against the stored volume.
        if (m_waterVolume == null) {
            // disable gallop if it is enabled without resseting anything else
            m_horseController.SetGallopEnabled(false);
            m_waterVolume = volume;
            // SendMessage reaches every component on the horse's GameObject; having no receiver is
            // not an error.
            m_horseController.gameObject.SendMessage("OnHorseEnterWater", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnWaterVolumeExit(WaterVolume volume) {
        if (m_waterVolume == volume) {
            // Leaving the volume while deep in it also leaves the deep water.
            if (m_isInDeepWater) {
                m_isInDeepWater = false;
                m_horseController.OnDeepWaterExit(m_waterVolume);
            }
            m_waterVolume = null;
            // enable gallop again without resetting anything else
            m_horseController.SetGallopEnabled(true);
            m_horseController.gameObject.SendMessage("OnHorseExitWater", SendMessageOptions.DontRequireReceiver);
        }
    }
}
