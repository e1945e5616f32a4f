using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PixelCrushers.DialogueSystem {
    /// <summary>
    /// Unity UI dialogue UI that shows subtitles through the speaker's bark UI.
    /// </summary>
    [AddComponentMenu("Dialogue System/UI/Unity UI/Dialogue/Bark Subtitle Dialogue UI")]
    public class UnityUIBarkSubtitleDialogueUI : UnityUIDialogueUI
    {
        /// <summary>
        /// Shows the subtitle through the speaker's bark UI and hides the responses.
        /// </summary>
        /// <param name="subtitle">Subtitle to show.</param>
        public override void ShowSubtitle(Subtitle subtitle)
        {
            // Searches the speaker and its children. With no bark UI, the line is only logged and
            // never shown.
            UnityUIBarkUI barkUI = subtitle.speakerInfo.transform.GetComponentInChildren<UnityUIBarkUI>();
            if (barkUI == null)
            {
                Debug.Log("Null bark UI: " + subtitle.formattedText.text);
            }
            else
            {
                barkUI.Bark(subtitle);
            }

            // Runs for every subtitle, so the response menu is hidden while any line is displayed.
            HideResponses();
        }
    }
}
