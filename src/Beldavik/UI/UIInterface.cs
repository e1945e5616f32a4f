using UnityEngine;
using UnityEngine.UI;

namespace Beldavik.UI
{
    /// <summary>
    /// The in-game interface (one per scene): notifications and the breath meter.
    /// </summary>
    public class UIInterface : MonoBehaviour
    {
        /// <summary>
        /// Text showing the last notification.
        /// </summary>
        [SerializeField]
        private Text m_notificationText;

        /// <summary>
        /// Air bar shown while the player swims under water.
        /// </summary>
        [SerializeField]
        private UIBreathMeter m_breathMeter;

        private static UIInterface m_instance;

        /// <summary>
        /// The scene's interface, set in Awake.
        /// </summary>
        public static UIInterface Instance
        {
            get { return m_instance; }
        }

        public UIBreathMeter BreathMeter
        {
            get { return m_breathMeter; }
        }

        private void Awake()
        {
            m_instance = this;
        }

        private void OnDestroy()
        {
            if (m_instance == this)
            {
                m_instance = null;
            }
        }

        /// <summary>
        /// Shows the message in the notification text and logs it.
        /// </summary>
        public void PushNotification(string message)
        {
            if (m_notificationText != null)
            {
                m_notificationText.text = message;
            }
            Debug.Log(message);
        }

        /// <summary>
        /// Shows a message built with string.Format.
        /// </summary>
        public void PushNotification(string format, params object[] args)
        {
            PushNotification(string.Format(format, args));
        }
    }
}
