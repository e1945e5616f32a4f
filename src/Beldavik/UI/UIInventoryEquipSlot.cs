/*
 * An equipment slot in the inventory UI that shows one item icon, records the item type and id it
 * holds, and turns pointer input into events for listeners to act on. A press on an occupied slot
 * raises Clicked. Dragging an occupied slot moves a drag icon with the pointer and raises
 * DragStarted, unless the slot's type is primary usable, secondary usable or mount. Dropping an
 * item slot that has content onto this slot raises OnEquip with both slots. The slot never changes
 * its own content on a drop, and a content id of -1 marks it as empty throughout.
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
    public class UIInventoryEquipSlot : MonoBehaviour, IDropHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
    {
        #region Fields

        [SerializeField]
        private Image m_selectedOverlay;

        [SerializeField]
        private Canvas m_parentCanvas;

        [SerializeField]
        private GameObject m_dragIcon;

        [SerializeField]
        private PlayerEquipSlotType m_equipType;

        /// <summary>
        /// Cached in Awake, so SetContent and ClearContent rely on Awake having run first.
        /// </summary>
        private Image m_image;
        private Sprite m_icon;
        /// <summary>
        /// Fully transparent black, applied by ClearContent so an empty slot draws nothing while
        /// its Image stays in place.
        /// </summary>
        private Color m_clearColor;

        private ItemType m_content;
        /// <summary>
        /// -1 means empty, and OnPointerDown and OnBeginDrag ignore the slot while it holds -1.
        /// </summary>
        private int m_contentID;

        /// <summary>
        /// Set only when OnBeginDrag accepts a drag, so OnDrag and OnEndDrag ignore drags that
        /// began on an empty or usable slot.
        /// </summary>
        private bool m_isDragging;

        #endregion


        #region Events

        public event Action<UIInventoryEquipSlot> Clicked;

        public event Action<UIInventoryEquipSlot> DragStarted;

        /// <summary>
        /// Raised from OnDrop with this equip slot first and the dropped item slot second.
        /// </summary>
        public event Action<UIInventoryEquipSlot, UIInventoryItemSlot> OnEquip;

        #endregion


        #region Accessors

        public PlayerEquipSlotType EquipType
        {
            get
            {
                return m_equipType;
            }
        }

        public ItemType Content
        {
            get
            {
                return m_content;
            }
        }

        public int ContentID
        {
            get
            {
                return m_contentID;
            }
            // Changes only the id, unlike SetContent, so the displayed sprite and Content stay as
            // they were.
            set
            {
                m_contentID = value;
            }
        }

        public int ID { get; set; }

        public Sprite Icon
        {
            get
            {
                return m_icon;
            }
            set
            {
                // Stores the sprite used for the drag icon without changing the sprite the slot's
                // Image displays.
                m_icon = value;
            }
        }

        #endregion


        #region Methods

        private void Awake()
        {
            m_image = GetComponent<Image>();
            m_clearColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            // Usable paired with id -1 is the empty state, the same values ClearContent restores.
            m_content = ItemType.Usable;
            m_contentID = -1;
            m_isDragging = false;
        }

        public void SetContent(ItemType content, int contentID, Sprite icon)
        {
            m_image.sprite = icon;
            // Opaque white tint shows the icon in its own colours and undoes the transparent
            // colour set by ClearContent.
            m_image.color = Color.white;
            m_icon = icon;
            m_content = content;
            m_contentID = contentID;
        }

        public void ClearContent()
        {
            m_image.sprite = null;
            m_image.color = m_clearColor;
            m_icon = null;
            m_content = ItemType.Usable;
            m_contentID = -1;
        }

        public void OnSelected()
        {
            m_selectedOverlay.gameObject.SetActive(true);
            // With worldPositionStays false, the overlay keeps its local layout under the new
            // parent, so one overlay object moves to whichever slot was selected last.
            m_selectedOverlay.rectTransform.SetParent(this.transform, false);
        }

        public void OnDeselected()
        {
            m_selectedOverlay.gameObject.SetActive(false);
        }

        public void OnPointerDown(PointerEventData data)
        {
            if (m_contentID != -1)
            {
                RaiseClickedEvent();
            }
        }

        public void OnBeginDrag(PointerEventData data)
        {
			// Can't drag usable item slots (i.e. primary, secondary, and mount)
            if (m_contentID != -1 && !IsUsableItemSlot())
            {
                m_isDragging = true;

                m_dragIcon.SetActive(true);
                // overrideSprite replaces what the drag icon displays without touching its own
                // assigned sprite.
                m_dragIcon.GetComponent<Image>().overrideSprite = m_icon;

                // The icon is positioned before DragStarted is raised, so it already sits under
                // the pointer when listeners react.
                SetDraggedPosition(data);

                RaiseDragStartedEvent();
            }
        }

        public void OnDrag(PointerEventData data)
        {
            if (m_isDragging)
            {
                SetDraggedPosition(data);
            }
        }

        public void OnEndDrag(PointerEventData data)
        {
            if (m_isDragging)
            {
                m_isDragging = false;

                m_dragIcon.SetActive(false);
            }
        }

        private void SetDraggedPosition(PointerEventData data)
        {
            RectTransform dragTransform = m_dragIcon.transform as RectTransform;
            RectTransform slot = this.transform as RectTransform; 

            Vector3 worldPoint;
            // Converts the pointer's screen position to a world point on this slot's rectangle
            // plane, using the camera that received the press. If the conversion fails, the icon
            // keeps its last position.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(slot, data.position, data.pressEventCamera, out worldPoint))
            {
                dragTransform.position = worldPoint;
            }
        }

        public void OnDrop(PointerEventData data)
        {
            if (data.pointerDrag == null)
            {
                return;
            }

            UIInventoryItemSlot item = data.pointerDrag.GetComponent<UIInventoryItemSlot>();

            // Equip slots and empty item slots (id -1) dropped here are ignored. Compatibility is
            // not checked here; IsCompatibleWithItem is available for that.
            if (item != null && item.ContentID != -1)
            {
                RaiseOnEquipEvent(item);
            }
        }

        /// <summary>
        /// Both overloads pass this slot's equip type to PlayerEquipUtils and return its answer.
        /// </summary>
        public bool IsCompatibleWithItem(EquipableItem item)
        {
            return PlayerEquipUtils.IsItemCompatibleWithSlot(item, m_equipType);
        }

        public bool IsCompatibleWithItem(UsableItem item)
        {
            return PlayerEquipUtils.IsItemCompatibleWithSlot(item, m_equipType);
        }

        /// <summary>
        /// Determines whether this instance is a usable item slot
        /// (a slot that doesn't support dragging items out of it).
        /// </summary>
        private bool IsUsableItemSlot()
        {
            return (m_equipType == PlayerEquipSlotType.PrimaryUsable ||
                    m_equipType == PlayerEquipSlotType.SecondaryUsable ||
                    m_equipType == PlayerEquipSlotType.Mount);
        }

        /// <summary>
        /// Raises the clicked event.
        /// </summary>
        private void RaiseClickedEvent()
        {
            // With no subscribers the event is null, so the check skips raising it.
            if (Clicked != null)
            {
                Clicked(this);
            }
        }

        /// <summary>
        /// Raises the drag started event.
        /// </summary>
        private void RaiseDragStartedEvent()
        {
            if (DragStarted != null)
            {
                DragStarted(this);
            }
        }

        private void RaiseOnEquipEvent(UIInventoryItemSlot slot)
        {
            if (OnEquip != null)
            {
                OnEquip(this, slot);
            }
        }

        #endregion
    }
}
