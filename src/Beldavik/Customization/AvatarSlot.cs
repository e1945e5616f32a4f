using UMA;
using UnityEngine;

namespace Beldavik.Customization
{
    /// <summary>
    /// A body part or worn item mesh (an UMA slot) with its overlays, loaded from Resources.
    /// </summary>
    public class AvatarSlot : ScriptableObject
    {
        /// <summary>
        /// The mesh; when null the slot only adds overlays to the slot it inherits from.
        /// </summary>
        public SlotDataAsset umaSlotData;

        /// <summary>
        /// Slot whose overlay list this slot shares (e.g. the skin), or null.
        /// </summary>
        public AvatarSlot inheritOverlaysFrom;
        public AvatarOverlay[] overlays = new AvatarOverlay[0];

        /// <summary>
        /// Slots registered along with this one.
        /// </summary>
        public AvatarSlot[] dependencies = new AvatarSlot[0];
    }
}
