using System;

namespace Beldavik.Saving
{
    /// <summary>
    /// Saved look of one player class: gender, the customizable body values and the Resources
    /// paths of the chosen hair slots (empty for none).
    /// </summary>
    [Serializable]
    public class CustomizationSaveData
    {
        public PlayerGender gender;
        public float breastSize;
        public float upperWeight;
        public float lowerWeight;
        public float waist;
        public float noseSize;
        public float noseInclination;
        public float jawSize;
        public float mouthSize;
        public float height;
        public string hairSlotPath;
        public string hairStubbleSlotPath;
    }
}
