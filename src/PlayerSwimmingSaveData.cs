using System;

namespace Beldavik.Saving
{
    /// <summary>
    /// Saved state of a swimming player.
    /// </summary>
    [Serializable]
    public class PlayerSwimmingSaveData
    {
        /// <summary>
        /// Remaining breath, 0..1.
        /// </summary>
        public float airSupply;

        /// <summary>
        /// Height the swimming motor held the player at.
        /// </summary>
        public float desiredDepth;

        /// <summary>
        /// Surface height of the water the player swam in.
        /// </summary>
        public float waterLevel;

        public bool isUnderWater;
    }
}
