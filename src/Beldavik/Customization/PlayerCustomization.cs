/*
 * Holds one class's look: nine body values, overlay lists for body, face, hair, beard and
 * markings, and four hair and beard slots. The constructor taking saved data copies the nine
 * values and loads only the hair and hair stubble slots by Resources path. The overlay lists and
 * beard slots stay null.
 */
using System;
using Beldavik.Saving;
using UnityEngine;

namespace Beldavik.Customization
{
    /// <summary>
    /// The player's look of one class. A null overlay list or slot keeps the template's default.
    /// </summary>
    [Serializable]
    public class PlayerCustomization
    {
        public float breastSize;
        public float upperWeight;
        public float lowerWeight;
        public float waist;
        public float noseSize;
        public float noseInclination;
        public float jawSize;
        public float mouthSize;
        public float height;

        public AvatarOverlay[] bodyType;
        public AvatarOverlay[] faceType;
        public AvatarOverlay[] beardStubbleOverlay;
        public AvatarOverlay[] beardOverlay;
        public AvatarOverlay[] eyebrows;
        public AvatarOverlay[] hairStubbleOverlay;
        public AvatarOverlay[] hairOverlay;
        public AvatarOverlay[] faceMarkings;

        public AvatarSlot beardStubbleSlot;
        public AvatarSlot beardSlot;
        public AvatarSlot hairStubbleSlot;
        public AvatarSlot hairSlot;

        public PlayerCustomization()
        {
        }

        /// <summary>
        /// Takes the body values and hair slots of a saved customization.
        /// </summary>
        public PlayerCustomization(CustomizationSaveData saveData)
        {
            breastSize = saveData.breastSize;
            upperWeight = saveData.upperWeight;
            lowerWeight = saveData.lowerWeight;
            waist = saveData.waist;
            noseSize = saveData.noseSize;
            noseInclination = saveData.noseInclination;
            jawSize = saveData.jawSize;
            mouthSize = saveData.mouthSize;
            height = saveData.height;
            // Only hair slots are restored here. The gender in the saved data is not copied.
            hairSlot = LoadSlot(saveData.hairSlotPath);
            hairStubbleSlot = LoadSlot(saveData.hairStubbleSlotPath);
        }

        /// <summary>
        /// Returns null for a null or empty path, which saved data uses for no slot. Otherwise it
        /// returns what Resources.Load finds at that path, or null if nothing is there.
        /// </summary>
        private static AvatarSlot LoadSlot(string path)
        {
            return string.IsNullOrEmpty(path) ? null : Resources.Load<AvatarSlot>(path);
        }
    }
}
