// Stand-in for the RAIN AI asset's rig and AI core: memory, motor, navigator and custom elements run each frame.
using System;
using System.Collections.Generic;
using RAIN.Memory;
using RAIN.Motion;
using RAIN.Navigation;
using UnityEngine;

namespace RAIN.Core
{
    /// <summary>
    /// Holds an AI. On waking it calls AIInit on each custom element; each frame it calls AIInit on
    /// an element added since, then Pre and then Post on every element. The rig sits on a child of
    /// the character, so the AI's body is the rig's parent object (or the rig's own object when it
    /// has no parent).
    /// </summary>
    public class AIRig : MonoBehaviour
    {
        private AI m_ai;

        /// <summary>The rig's AI (Instantiate gives a clone of the rig a copy of it).</summary>
        public AI AI
        {
            get { return m_ai ?? (m_ai = new AI(this)); }
        }

        private void Awake()
        {
            AI.Init();
        }

        private void Update()
        {
            AI.Think();
        }
    }

    /// <summary>
    /// The character's AI: working memory, motor, navigator and custom elements.
    /// </summary>
    public class AI
    {
        private readonly List<CustomAIElement> m_elements = new List<CustomAIElement>();

        internal AI(AIRig rig)
        {
            Rig = rig;
            WorkingMemory = new BasicMemory();
            Motor = new BasicMotor();
            Navigator = new BasicNavigator();
        }

        internal AIRig Rig { get; private set; }

        /// <summary>The character object: the rig's parent, or the rig's object without one.</summary>
        public GameObject Body
        {
            get { return Rig.transform.parent != null ? Rig.transform.parent.gameObject : Rig.gameObject; }
        }

        /// <summary>Named values the elements and behaviour share.</summary>
        public RAINMemory WorkingMemory { get; private set; }

        /// <summary>Movement settings.</summary>
        public RAINMotor Motor { get; private set; }

        /// <summary>Path finding settings.</summary>
        public RAINNavigator Navigator { get; private set; }

        /// <summary>Scene: adds a custom element; it is initialized when the rig wakes or in its next update.</summary>
        public void AddCustomElement(CustomAIElement element)
        {
            element.AI = this;
            m_elements.Add(element);
        }

        /// <summary>The first custom element of type T, or null.</summary>
        public T GetCustomElement<T>() where T : CustomAIElement
        {
            foreach (CustomAIElement element in m_elements)
            {
                T match = element as T;
                if (match != null) return match;
            }
            return null;
        }

        internal void Think()
        {
            CustomAIElement[] elements = Init();
            foreach (CustomAIElement element in elements) element.Pre();
            foreach (CustomAIElement element in elements) element.Post();
        }

        /// <summary>Calls AIInit on each element not yet initialized; returns the elements.</summary>
        internal CustomAIElement[] Init()
        {
            CustomAIElement[] elements = m_elements.ToArray();
            foreach (CustomAIElement element in elements)
            {
                if (element.m_initialized) continue;
                element.m_initialized = true;
                element.AIInit();
            }
            return elements;
        }
    }

    /// <summary>
    /// Base of the scene's custom AI elements.
    /// </summary>
    public class CustomAIElement
    {
        internal bool m_initialized;

        /// <summary>The AI the element belongs to.</summary>
        public AI AI { get; internal set; }

        /// <summary>Called once, before the element's first Pre.</summary>
        public virtual void AIInit() { }

        /// <summary>Called each frame before the AI acts.</summary>
        public virtual void Pre() { }

        /// <summary>Called each frame after the AI acts.</summary>
        public virtual void Post() { }
    }

    /// <summary>Names a custom element class for the AI editor.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RAINElementAttribute : Attribute
    {
        public RAINElementAttribute(string aName)
        {
            Name = aName;
        }

        /// <summary>The element's display name.</summary>
        public string Name { get; private set; }
    }
}
