using System.Collections.Generic;
using UnityEngine;

namespace Beldavik.UI
{
    /// <summary>
    /// Stack of open menu states. Pushing enters a state of the scene on top of the open ones;
    /// popping exits the top one.
    /// </summary>
    public class MenuStateMachine : MonoBehaviour
    {
        private readonly Stack<MenuState> m_stack = new Stack<MenuState>();

        /// <summary>
        /// Enters the active menu state having the given ID; logs an error when there is none.
        /// </summary>
        public void PushState(int id)
        {
            foreach (var state in FindObjectsOfType<MenuState>())
            {
                if (state.ID == id)
                {
                    m_stack.Push(state);
                    state.OnEnter();
                    return;
                }
            }
            Debug.LogErrorFormat("No menu state with ID {0}", id);
        }

        /// <summary>
        /// Exits the top state, if any.
        /// </summary>
        public void PopState()
        {
            if (m_stack.Count > 0)
            {
                m_stack.Pop().OnExit();
            }
        }
    }
}
