// Stands in for part of the Unity engine: pointer event handlers and data (UnityEngine.EventSystems).
using System;

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }

    /// <summary>A pointer event; the host fills it in and calls the handlers.</summary>
    public class PointerEventData
    {
        /// <summary>Screen position of the pointer.</summary>
        public Vector2 position { get; set; }

        /// <summary>The camera of the press (null for an overlay canvas).</summary>
        public Camera pressEventCamera { get; set; }

        /// <summary>The object being dragged.</summary>
        public GameObject pointerDrag { get; set; }
    }
}
