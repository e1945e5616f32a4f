using System.Collections.Generic;

namespace Beldavik.Saving
{
    /// <summary>
    /// Data of the running game session: the player's customization of each class.
    /// </summary>
    public class SaveSession
    {
        private readonly Dictionary<PlayerClassType, CustomizationSaveData> m_customizations = new Dictionary<PlayerClassType, CustomizationSaveData>();

        /// <summary>
        /// The saved customization of the class, or null when it has none.
        /// </summary>
        public CustomizationSaveData GetCustomization(PlayerClassType type)
        {
            CustomizationSaveData data;
            return m_customizations.TryGetValue(type, out data) ? data : null;
        }

        public void SetCustomization(PlayerClassType type, CustomizationSaveData data)
        {
            m_customizations[type] = data;
        }
    }
}
