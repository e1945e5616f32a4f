/*
 * A tab for one item category that reports presses and shows its selected sprite only while the
 * category passed to OnContentChanged matches its own. Pressing a tab raises Clicked but does not
 * change its look. For example, OnContentChanged(Usable) selects a tab whose content is Usable and
 * switches any other tab it is called on to its normal sprite.
 */
#region Imports

using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Symbiosis;

#endregion

namespace Beldavik.UI
{
    [RequireComponent(typeof(Image))]
    public class UIInventoryItemTab : MonoBehaviour, IPointerDownHandler
    {
        #region Fields

        [SerializeField]
        private Sprite m_normal;

        [SerializeField]
        private Sprite m_selected;

        [SerializeField]
        private ItemType m_content;

        private Image m_image;

        #endregion


        #region Events

        public event Action<UIInventoryItemTab> Clicked;

        #endregion


        #region Accessors

        public ItemType Content
        {
            get
            {
                return m_content;
            }
        }

        #endregion


        #region Methods

        private void Awake()
        {
            m_image = GetComponent<Image>();
            // Every tab starts with the selected sprite until OnContentChanged is first called on
            // it.
            m_image.overrideSprite = m_selected;
        }

        public void OnContentChanged(ItemType content)
        {
            if (content == m_content)
            {
                m_image.overrideSprite = m_selected;
            }
            else
            {
                m_image.overrideSprite = m_normal;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Raised on every press, including on the tab that is already selected.
            if (Clicked != null)
            {
                Clicked(this);
            }
        }

        #endregion
    }
}
