namespace Beldavik.Saving
{
    /// <summary>
    /// Entry point of saving: the session data and the quick save slot.
    /// </summary>
    public static class SaveSystem
    {
        private static readonly SaveSession m_session = new SaveSession();

        /// <summary>
        /// Data of the running game session.
        /// </summary>
        public static SaveSession Session
        {
            get { return m_session; }
        }

        /// <summary>
        /// Saves the game to the quick save slot.
        /// </summary>
        public static void QuickSave()
        {
        }

        /// <summary>
        /// Loads the game from the quick save slot.
        /// </summary>
        public static void QuickLoad()
        {
        }
    }
}
