using System;
using UnityEngine;
using UnityEngine.UI;

namespace Beldavik.UI
{
    /// <summary>
    /// Tab of the skill screen showing one player class's skill list. A click on its Button
    /// raises Clicked while the tab is interactable.
    /// </summary>
    public class PlayerClassTab : MonoBehaviour
    {
        /// <summary>
        /// The player class this tab shows.
        /// </summary>
        [SerializeField]
        private PlayerClassType m_content;

        [SerializeField]
        private Button m_button;

        [SerializeField]
        private Image m_image;

        [SerializeField]
        private Sprite m_normalSprite;

        /// <summary>
        /// Sprite shown while this tab's class is the one displayed.
        /// </summary>
        [SerializeField]
        private Sprite m_selectedSprite;

        private bool m_interactable = true;

        public event Action<PlayerClassTab> Clicked;

        public PlayerClassType Content
        {
            get { return m_content; }
        }

        public bool Interactable
        {
            get { return m_interactable; }
            set
            {
                m_interactable = value;
                m_button.interactable = value;
            }
        }

        private void Awake()
        {
            m_button.onClick.AddListener(HandleButtonClicked);
        }

        /// <summary>
        /// Shows the selected sprite when the displayed class is this tab's, else the normal one.
        /// </summary>
        public void OnContentChanged(PlayerClassType content)
        {
            m_image.sprite = (content == m_content) ? m_selectedSprite : m_normalSprite;
        }

        private void HandleButtonClicked()
        {
            if (m_interactable && Clicked != null)
            {
                Clicked(this);
            }
        }
    }
}
