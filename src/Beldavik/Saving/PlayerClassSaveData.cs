using System;

namespace Beldavik.Saving
{
    /// <summary>
    /// Saved health and energy of one player class.
    /// </summary>
    [Serializable]
    public class PlayerClassSaveData
    {
        public PlayerClassType type;
        public int health;
        public int energy;
    }
}
