using UnityEngine;

namespace PixelCrushers.DialogueSystem {
    /// <summary>
    /// This is a helper script that allows you to override the dialogue controls Unity UI
    /// for a specific dialogue when it involves this actor. For example, you can choose
    /// to display dialogue for an actor involved on a bigger subtitle panel by 
    /// applying this component prefab and overriding the subtitle controls.
    /// </summary>
    [AddComponentMenu("Dialogue System/UI/Unity UI/Dialogue/Override/Override Unity UI Dialogue Controls")]
    public class OverrideUnityUIDialogueControls : MonoBehaviour {

        [Tooltip("Use these controls when playing subtitles through this actor")]
        public UnityUISubtitleControls subtitle;

        [Tooltip("Use these controls when showing subtitle reminders for actor")]
        public UnityUISubtitleControls subtitleReminder;

        [Tooltip("Use these controls when showing a response menu involving this actor")]
        public UnityUIResponseMenuControls responseMenu;

        /// <summary>
        /// Hides every assigned control set at start so none shows until a dialogue involving this
        /// actor uses it. Unassigned fields are skipped. Virtual so subclasses can add steps.
        /// </summary>
        public virtual void Start() {
            if (subtitle != null) subtitle.SetActive(false);
            if (subtitleReminder != null) subtitleReminder.SetActive(false);
            if (responseMenu != null) responseMenu.SetActive(false);
        }

    }
}
