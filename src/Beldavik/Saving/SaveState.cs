using System;

namespace Beldavik.Saving
{
    /// <summary>
    /// Contents of a save file.
    /// </summary>
    [Serializable]
    public class SaveState
    {
        /// <summary>
        /// The horse to restore, or null.
        /// </summary>
        public HorseSaveData horseSaveData;
    }
}
