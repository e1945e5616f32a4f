using UnityEngine;
using UnityEngine.UI;

namespace Beldavik.UI
{
    /// <summary>
    /// Generic message box: shows a text on its panel until its OK button closes it.
    /// </summary>
    public class UIDialogBox : MonoBehaviour
    {
        /// <summary>
        /// Buttons the box offers.
        /// </summary>
        public enum ButtonLayout
        {
            OK
        }

        /// <summary>
        /// Child object holding the box; hidden while closed.
        /// </summary>
        [SerializeField]
        private GameObject m_panel;

        [SerializeField]
        private Text m_text;

        /// <summary>
        /// Closes the box.
        /// </summary>
        [SerializeField]
        private Button m_okButton;

        private void Awake()
        {
            m_okButton.onClick.AddListener(Close);
        }

        /// <summary>
        /// Shows the text with the given buttons.
        /// </summary>
        public void Open(string text, ButtonLayout layout)
        {
            m_text.text = text;
            m_okButton.gameObject.SetActive(layout == ButtonLayout.OK);
            m_panel.SetActive(true);
        }

        /// <summary>
        /// Hides the box.
        /// </summary>
        public void Close()
        {
            m_panel.SetActive(false);
        }
    }
}
