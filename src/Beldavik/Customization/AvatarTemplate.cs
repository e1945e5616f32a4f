using UMA;
using UnityEngine;

namespace Beldavik.Customization
{
    /// <summary>
    /// Default look of one gender: the UMA race, its DNA and the body-part slots shown when no
    /// item or customization replaces them.
    /// </summary>
    public class AvatarTemplate : ScriptableObject
    {
        public RaceData race;
        public AvatarTemplateDNA dna = new AvatarTemplateDNA();
        /// <summary>
        /// Skin slot; its overlays are the default body overlays other slots can inherit.
        /// </summary>
        public AvatarSlot skin;
        public AvatarSlot torso;
        public AvatarSlot hands;
        public AvatarSlot legs;
        public AvatarSlot feet;
        public AvatarSlot head;
        public AvatarSlot eyes;
        public AvatarSlot innerMouth;
        public AvatarSlot eyebrows;
        public AvatarSlot faceMarking;
        public AvatarSlot underwear;
    }
}
