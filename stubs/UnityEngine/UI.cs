// Stands in for part of the Unity engine: the UI components (UnityEngine.UI) and Canvas.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>Root of a UI tree (drawing is not done; overlay mode is assumed).</summary>
    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of the drawn UI elements; adding one makes the object's transform a RectTransform.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        /// <summary>The object's transform as a RectTransform (null when it is a plain Transform).</summary>
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        private Sprite m_overrideSprite;
        private float m_fillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary>Drawn instead of sprite when set; reading gives the sprite drawn.</summary>
        public Sprite overrideSprite
        {
            get { return m_overrideSprite != null ? m_overrideSprite : sprite; }
            set { m_overrideSprite = value; }
        }

        /// <summary>Filled part, clamped to [0, 1].</summary>
        public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    /// <summary>A button; the host clicks it with onClick.Invoke().</summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }
}
