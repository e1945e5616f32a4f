using System;

namespace Beldavik.Saving
{
    /// <summary>
    /// Saved state of a swimming horse.
    /// </summary>
    [Serializable]
    public class HorseSwimmingSaveData
    {
        /// <summary>
        /// Height the swimming motor held the horse at.
        /// </summary>
        public float desiredDepth;
    }
}
