// Stands in for part of the Unity engine: Ray, RaycastHit, Bounds and LayerMask.
using System;

namespace UnityEngine
{
    /// <summary>A half line from origin along a normalised direction.</summary>
    public struct Ray
    {
        private Vector3 m_origin;
        private Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_origin = origin;
            m_direction = direction.normalized;
        }

        public Vector3 origin { get { return m_origin; } }
        public Vector3 direction { get { return m_direction; } }
        public override string ToString() { return "Origin: " + m_origin + ", Dir: " + m_direction; }
    }

    /// <summary>What a Physics.Raycast hit.</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    /// <summary>An axis-aligned box given by its center and size.</summary>
    public struct Bounds
    {
        private Vector3 m_center;
        private Vector3 m_extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_center = center;
            m_extents = size * 0.5f;
        }

        public Vector3 center { get { return m_center; } }
        public Vector3 extents { get { return m_extents; } }
        public Vector3 min { get { return m_center - m_extents; } }
        public Vector3 max { get { return m_center + m_extents; } }

        public override string ToString() { return "Center: " + m_center + ", Extents: " + m_extents; }
    }

    /// <summary>A bit mask of layers; converts to and from int.</summary>
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.m_Mask = intVal; return mask; }
    }
}
