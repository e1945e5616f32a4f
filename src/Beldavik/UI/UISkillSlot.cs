using UnityEngine;
using UnityEngine.UI;

namespace Beldavik.UI
{
    /// <summary>
    /// One entry in the skill screen's ring of slots. It holds the skill index and equip slot index
    /// it shows, and plays the select and deselect animations.
    /// </summary>
    public class UISkillSlot : MonoBehaviour
    {
        /// <summary>
        /// Image used to display the skill icon.
        /// </summary>
        [SerializeField]
        private Image m_icon;

        /// <summary>
        /// Animation state name used in order to show a selected skill slot.
        /// </summary>
        [SerializeField]
        private string m_selectedAnimState;
		
		/// <summary>
        /// Animation state name used in order to show a deselected skill slot.
        /// </summary>
        [SerializeField]
        private string m_deselectedAnimState;

        /// <summary>
        /// Animator component assigned to the slot.
        /// </summary>
        private Animator m_animator;

        /// <summary>
        /// Gets the slot RectTransform component.
        /// </summary>
        public RectTransform RectTransform { get; private set; }

        /// <summary>
        /// The skill index assigned to the slot.
        /// </summary>
        public int SkillIndex { get; set; }

        /// <summary>
        /// The equip slot index where the skill is located (if it was set).
        /// </summary>
        public int EquipSlotIndex { get; set; }

        /// <summary>
        /// Indicates if the slot is currently hidden.
        /// </summary>
        public bool IsHidden { get; private set; }

        private void Awake()
        {
            RectTransform = GetComponent<RectTransform>();
            // Hide acts only when IsHidden is false, so this makes the next call really deactivate
            // the object.
            IsHidden = false;
            m_animator = GetComponent<Animator>();
            // Every slot starts hidden, with both indices at -1, until the screen shows it.
            Hide();
        }

        /// <summary>
        /// Indicates the slot should be visible.
        /// </summary>
        public void Show()
        {
            if (IsHidden)
            {
                gameObject.SetActive(true);
                IsHidden = false;
            }
        }

        /// <summary>
        /// Indicates the slot should be hidden.
        /// </summary>
        public void Hide()
        {
            if (!IsHidden)
            {
                gameObject.SetActive(false);
                // -1 means no skill and not equipped; the skill screen treats any negative
                // EquipSlotIndex as unequipped.
                SkillIndex = -1;
                EquipSlotIndex = -1;
                IsHidden = true;
            }
        }

        /// <summary>
        /// Set the skill icon to be shown in the slot.
        /// </summary>
        /// <param name="icon">The skill icon.</param>
        public void SetIcon(Sprite icon)
        {
            // overrideSprite changes the drawn sprite and leaves Image.sprite as it was set.
            m_icon.overrideSprite = icon;
        }

        /// <summary>
        /// Perform scaling transition to show a selected skill slot.
        /// </summary>
        public void OnSelect(bool smooth)
        {
            if (smooth)
            {
                // The smooth path fires the "Select" trigger, so the animator needs that
                // parameter. The other path uses Play to jump straight to the configured state.
                m_animator.SetTrigger("Select");
            }
            else
            {
                m_animator.Play(m_selectedAnimState);
            }
        }

        /// <summary>
        /// Perform scaling transition to show a deselected skill slot.
        /// </summary>
        public void OnDeselect(bool smooth)
        {
            if (smooth)
            {
                m_animator.SetTrigger("Deselect");
            }
            else
            {
                m_animator.Play(m_deselectedAnimState);
            }
        }
    }
}
