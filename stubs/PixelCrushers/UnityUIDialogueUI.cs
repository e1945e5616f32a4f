// Stand-in for the Dialogue System asset's Unity UI dialogue and bark UIs and their control sets.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>
    /// Dialogue UI on Unity UI. Subclasses show subtitles; HideResponses hides the response menu.
    /// </summary>
    public class UnityUIDialogueUI : MonoBehaviour
    {
        public UnityUIResponseMenuControls responseMenu = new UnityUIResponseMenuControls();

        /// <summary>Shows a line. The base shows nothing; subclasses decide where the line goes.</summary>
        public virtual void ShowSubtitle(Subtitle subtitle)
        {
        }

        /// <summary>Hides the response menu.</summary>
        public virtual void HideResponses()
        {
            if (responseMenu != null) responseMenu.SetActive(false);
        }
    }

    /// <summary>
    /// Shows barks in a Text (kept on a child object), hiding it again after duration seconds.
    /// </summary>
    public class UnityUIBarkUI : MonoBehaviour
    {
        public Text barkText;
        /// <summary>Seconds a bark stays shown.</summary>
        public float duration = 4f;

        private float m_hideTime;
        private bool m_showing;

        /// <summary>True while a bark is shown.</summary>
        public bool IsPlaying { get { return m_showing; } }

        /// <summary>Shows the subtitle's text.</summary>
        public void Bark(Subtitle subtitle)
        {
            if (barkText == null) return;
            barkText.text = subtitle.formattedText.text;
            barkText.gameObject.SetActive(true);
            m_showing = true;
            m_hideTime = Time.time + duration;
        }

        /// <summary>Ends the bark now: its text hides.</summary>
        public void Hide()
        {
            m_showing = false;
            if (barkText != null) barkText.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (m_showing && Time.time >= m_hideTime) Hide();
        }
    }

    /// <summary>A set of dialogue UI controls: a panel shown or hidden as a whole.</summary>
    [Serializable]
    public class UnityUIPanelControls
    {
        public GameObject panel;

        /// <summary>Shows or hides the panel.</summary>
        public void SetActive(bool value)
        {
            if (panel != null) panel.SetActive(value);
        }
    }

    /// <summary>Subtitle controls.</summary>
    [Serializable]
    public class UnityUISubtitleControls : UnityUIPanelControls { }

    /// <summary>Response menu controls.</summary>
    [Serializable]
    public class UnityUIResponseMenuControls : UnityUIPanelControls { }
}
