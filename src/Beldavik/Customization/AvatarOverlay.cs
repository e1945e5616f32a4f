using System;
using UMA;
using UnityEngine;

namespace Beldavik.Customization
{
    /// <summary>
    /// A texture layer (an UMA overlay) drawn on a slot.
    /// </summary>
    [Serializable]
    public class AvatarOverlay
    {
        /// <summary>
        /// How the overlay is tinted.
        /// </summary>
        public enum OverlayType
        {
            /// <summary>Drawn as is (white tint).</summary>
            Texture,
            /// <summary>Tinted with color.</summary>
            Color
        }

        public OverlayDataAsset umaOverlay;
        public OverlayType overlayType;
        public Color color = Color.white;
    }
}
