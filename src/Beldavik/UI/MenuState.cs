using UnityEngine;

namespace Beldavik.UI
{
    /// <summary>
    /// A screen the MenuStateMachine opens and closes by ID. Only its panel (a child object) is
    /// shown and hidden, so the state's own Update keeps running while it is closed.
    /// </summary>
    public abstract class MenuState : MonoBehaviour
    {
        /// <summary>
        /// ID the state machine pushes this state by.
        /// </summary>
        [SerializeField]
        private int m_id;

        /// <summary>
        /// Child object holding the screen's content.
        /// </summary>
        [SerializeField]
        private GameObject m_panel;

        private bool m_isOpen;

        public int ID
        {
            get { return m_id; }
        }

        public bool IsOpen
        {
            get { return m_isOpen; }
        }

        /// <summary>
        /// Invoked when the state is pushed: shows the panel.
        /// </summary>
        public virtual void OnEnter()
        {
            m_isOpen = true;
            m_panel.SetActive(true);
        }

        /// <summary>
        /// Invoked when the state is popped: hides the panel.
        /// </summary>
        public virtual void OnExit()
        {
            m_isOpen = false;
            m_panel.SetActive(false);
        }
    }
}
