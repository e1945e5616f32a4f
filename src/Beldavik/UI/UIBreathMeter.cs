using UnityEngine;
using UnityEngine.UI;

namespace Beldavik.UI
{
    /// <summary>
    /// Air bar: its object is shown while the player swims under water.
    /// </summary>
    public class UIBreathMeter : MonoBehaviour
    {
        /// <summary>
        /// Filled image showing the remaining air.
        /// </summary>
        [SerializeField]
        private Image m_fill;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets the remaining air fraction (0 empty, 1 full).
        /// </summary>
        public void SetFillAmount(float amount)
        {
            m_fill.fillAmount = amount;
        }
    }
}
