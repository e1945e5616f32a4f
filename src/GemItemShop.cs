using UnityEngine;

namespace Beldavik.Items
{
    /// <summary>
    /// The gem shop. Its tier decides which items it offers and rises as the story goes on.
    /// </summary>
    public class GemItemShop : MonoBehaviour
    {
        [SerializeField]
        private int m_itemTier;

        public int ItemTier
        {
            get { return m_itemTier; }
        }

        /// <summary>
        /// Offers the next tier of items.
        /// </summary>
        public void IncreaseItemTier()
        {
            m_itemTier++;
        }
    }
}
