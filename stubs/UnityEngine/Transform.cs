// Stands in for the Unity engine: Transform, RectTransform and Space (scale is always 1).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Derives the world pose by walking the parent chain from local position and rotation. Unlike
    /// Unity's Transform, this stub has no scale, so world points come from rotation and offset
    /// alone.
    /// </summary>
    public enum Space { World = 0, Self = 1 }

    /// <summary>Position and rotation, local to the parent and world through the parent chain.</summary>
    public class Transform : Component
    {
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        /// <summary>Re-parents; with worldPositionStays the world pose is kept, else the local one.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; t != null; t = t.m_parent)
                if (t == this) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
            if (parent == m_parent) return;
            bool wasActive = m_gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = parent;
            if (parent != null) parent.m_children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            EngineLoop.OnActiveChanged(m_gameObject, wasActive);
        }

        /// <summary>A child by name, or by a "Child/Grandchild" path; inactive children too.</summary>
        public Transform Find(string n)
        {
            return FindPath(this, n.Split('/'), 0);
        }

        internal static Transform FindPath(Transform from, string[] parts, int index)
        {
            if (index == parts.Length) return from;
            foreach (Transform child in from.m_children)
            {
                if (child.name != parts[index]) continue;
                Transform found = FindPath(child, parts, index + 1);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Unity also applies the lossy scale here. This stub uses only rotation and position, so
        /// results differ from Unity for scaled hierarchies.
        /// </summary>
        public Vector3 TransformPoint(Vector3 position) { return this.position + rotation * position; }
        public Vector3 InverseTransformPoint(Vector3 position) { return Quaternion.Inverse(rotation) * (position - this.position); }

        /// <summary>Moves along the transform's own axes.</summary>
        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.World ? translation : rotation * translation);
        }
    }

    /// <summary>A UI transform; anchoredPosition is the local x and y.</summary>
    public class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_localPosition.x, m_localPosition.y); }
            set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        }
    }
}
