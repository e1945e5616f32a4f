using UnityEngine;

namespace Beldavik.Items
{
    /// <summary>
    /// The gem shop. Its tier decides which items it offers and rises as the story goes on, up to
    /// its highest tier.
    /// </summary>
    public class GemItemShop : MonoBehaviour
    {
        [SerializeField]
        private int m_itemTier = 1;

        /// <summary>
        /// The last tier the shop can reach.
        /// </summary>
        [SerializeField]
        private int m_highestTier = 1;

        public int ItemTier
        {
            get { return m_itemTier; }
        }

        /// <summary>
        /// Offers the next tier of items, unless the shop is at its highest tier.
        /// </summary>
        public void IncreaseItemTier()
        {
            if (m_itemTier < m_highestTier)
            {
                m_itemTier++;
            }
        }
    }
}
