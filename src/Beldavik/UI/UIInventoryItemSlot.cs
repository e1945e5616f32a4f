/*
 * An inventory item slot that shows an icon and an optional stack count, can be hidden to mark it
 * empty, and turns pointer input into click, double-click, drag and drop events. OnPointerDown
 * only counts presses; Update resolves them later. One press followed by 0.2 seconds of unscaled
 * time without another raises Clicked, and a second press inside that window raises DoubleClicked.
 * Dragging a visible slot shows a drag icon with EquipSlotIcon. A drop onto this slot raises
 * ItemDropReceived for another item slot, or EquipDropReceived for an equip slot if this slot is
 * hidden. The slot moves no content itself; it only reports events.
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
    public class UIInventoryItemSlot : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        #region Constants

        /// <summary>
        /// Window in unscaled seconds, measured from the first press. For example, a press at 10.0
        /// with no second press is reported as Clicked by the first Update after 10.2.
        /// </summary>
        private const float DOUBLE_CLICK_TIMEOUT = 0.2f;

        #endregion


        #region Fields

        [SerializeField]
        private Image m_selectedOverlay;

        [SerializeField]
        private Canvas m_parentCanvas;

        [SerializeField]
        private GameObject m_dragIcon;

        [SerializeField]
        private Text m_stackSizeText;

        private Image m_image;
        private Sprite m_icon;
        /// <summary>
        /// Transparent colour applied by Hide, so a hidden slot draws nothing.
        /// </summary>
        private Color m_hiddenColor;

        /// <summary>
        /// Time of the first press in the current sequence; later presses don't move it.
        /// </summary>
        private float m_clickTime;
        /// <summary>
        /// Presses in the current sequence, capped at 2 by OnPointerDown and reset to 0 by Update
        /// or Show.
        /// </summary>
        private int m_clickCount;

        private bool m_isDragging;

        #endregion


        #region Events

        public event Action<UIInventoryItemSlot> Clicked;

        public event Action<UIInventoryItemSlot> DoubleClicked;

        public event Action<UIInventoryItemSlot> DragStarted;

        public event Action<UIInventoryItemSlot, UIInventoryItemSlot> ItemDropReceived;

        public event Action<UIInventoryEquipSlot, UIInventoryItemSlot> EquipDropReceived;

        #endregion


        #region Accessors

		/// <summary>
		/// Shown on the drag icon in place of the slot's own icon, and cleared by Hide.
		/// </summary>
		public Sprite EquipSlotIcon { get; set; }

        public ItemType Content { get; set; }

        public int ContentID { get; set; }

        public int ID { get; set; }

        public int Group { get; set; }

        /// <summary>
        /// While true, the slot counts as empty and ignores clicks and drag starts.
        /// </summary>
        public bool IsHidden { get; private set; }

        #endregion


        #region Methods

        private void Awake()
        {
            m_image = GetComponent<Image>();
            m_clickTime = 0.0f;
            m_clickCount = 0;
            m_hiddenColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            Group = 0;
            IsHidden = false;

            // IsHidden is false at this point, so Hide's body runs. Each slot starts empty with
            // ContentID -1, and any sprite assigned in the editor is kept in m_icon for a later
            // Show.
            Hide();
        }

        private void Update()
        {
            if (!IsHidden)
            {
                // A single press waits for the window to expire, so a second press can still turn
                // it into a double click.
                if (m_clickCount == 1)
                {
                    if (TimeManager.unscaledTime > m_clickTime + DOUBLE_CLICK_TIMEOUT)
                    {
                        RaiseClickedEvent();
                        m_clickCount = 0;
                    }
                }
                else if (m_clickCount >= 2)
                {
                    // The count resets even when the second press came too late, and then neither
                    // event is raised.
                    if (TimeManager.unscaledTime <= m_clickTime + DOUBLE_CLICK_TIMEOUT)
                    {
                        RaiseDoubleClickedEvent();
                    }
                    m_clickCount = 0;
                }
            }
        }

        public void SetIcon(Sprite icon)
        {
            // Works while hidden too: the sprite is stored, but the transparent colour keeps it
            // invisible until Show.
            m_image.sprite = icon;
            m_icon = icon;
        }

        public void SetStackSize(int size)
        {
			// Only show the stack size if it contains an item that is stackable (not equipment) and is above 0
            if (Content == ItemType.Usable && size > 0)
            {
                if (!m_stackSizeText.gameObject.activeSelf)
                {
                    m_stackSizeText.gameObject.SetActive(true);
                }
                m_stackSizeText.text = size.ToString();
            }
            else
            {
                if (m_stackSizeText.gameObject.activeSelf)
                {
                    m_stackSizeText.gameObject.SetActive(false);
                }
            }
        }

        public void OnSelected()
        {
            m_selectedOverlay.gameObject.SetActive(true);
            m_selectedOverlay.rectTransform.SetParent(this.transform, false);
        }

        public void OnDeselected()
        {
            m_selectedOverlay.gameObject.SetActive(false);
        }

        public void Show()
        {
            if (IsHidden)
            {
                // Drops presses left over from before the slot was hidden.
                m_clickCount = 0;
                m_image.color = Color.white;
                m_image.sprite = m_icon;
                // The text is turned on regardless of count, so a later SetStackSize decides
                // whether it stays visible.
                m_stackSizeText.gameObject.SetActive(true);

                IsHidden = false;
            }
        }

        public void Hide()
        {
            if (!IsHidden)
            {
                // Saves the current sprite so that Show can restore it.
                m_icon = m_image.sprite;
                m_image.color = m_hiddenColor;
                m_image.sprite = null;
                m_stackSizeText.gameObject.SetActive(false);
				EquipSlotIcon = null;
                Content = ItemType.Usable;
                // ContentID -1 is what UIInventoryEquipSlot.OnDrop checks to reject drops from
                // empty slots.
                ContentID = -1;
                IsHidden = true;
            }
        }

        public void OnPointerDown(PointerEventData data)
        {
            if (!IsHidden)
            {
                if (m_clickCount == 0)
                {
                    m_clickTime = TimeManager.unscaledTime;
                }
                // The cap makes a third quick press count toward the same double click.
                if (m_clickCount < 2)
                {
                    m_clickCount++;
                }
            }
        }

        public void OnBeginDrag(PointerEventData data)
        {
            if (!IsHidden)
            {
                m_isDragging = true;

                m_dragIcon.SetActive(true);
                // If EquipSlotIcon is null, the override is cleared and the drag icon shows its
                // own sprite.
                m_dragIcon.GetComponent<Image>().overrideSprite = EquipSlotIcon;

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
            // Places the icon at the pointer's world point on this slot's plane, and leaves it in
            // place if the conversion fails.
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
            UIInventoryEquipSlot equip = data.pointerDrag.GetComponent<UIInventoryEquipSlot>();

            // Dropping a slot onto itself is ignored. Item drops are accepted whether or not this
            // slot is hidden.
            if (item != null && item != this)
            {
                RaiseItemDropReceivedEvent(item);
            }
            else if (equip != null && IsHidden)
            {
                // Equip drops are accepted only while this slot is hidden, that is, empty.
                RaiseEquipDropReceivedEvent(equip);
            }
        }

        private void RaiseClickedEvent()
        {
            if (Clicked != null)
            {
                Clicked(this);
            }
        }

        private void RaiseDoubleClickedEvent()
        {
            if (DoubleClicked != null)
            {
                DoubleClicked(this);
            }
        }

        private void RaiseDragStartedEvent()
        {
            if (DragStarted != null)
            {
                DragStarted(this);
            }
        }

        private void RaiseItemDropReceivedEvent(UIInventoryItemSlot source)
        {
            if (ItemDropReceived != null)
            {
                // The dragged source comes first and this receiving slot second.
                ItemDropReceived(source, this);
            }
        }

        private void RaiseEquipDropReceivedEvent(UIInventoryEquipSlot source)
        {
            if (EquipDropReceived != null)
            {
                EquipDropReceived(source, this);
            }
        }

        #endregion
    }
}
