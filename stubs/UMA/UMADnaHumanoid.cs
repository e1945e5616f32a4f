// Stand-in for the UMA asset's humanoid DNA: named body values, 0.5 by default, also reachable by index.
using System;
using System.Reflection;

namespace UMA
{
    /// <summary>
    /// Body shape values (0..1, 0.5 by default). GetValue/SetValue reach them by index in Names order.
    /// </summary>
    [Serializable]
    public class UMADnaHumanoid
    {
        /// <summary>The value names, in index order.</summary>
        public static readonly string[] Names =
        {
            "height", "upperWeight", "lowerWeight", "waist", "legsSize",
            "breastSize", "noseSize", "noseInclination", "jawsSize", "mouthSize"
        };

        private static readonly FieldInfo[] s_fields = Array.ConvertAll(Names, n => typeof(UMADnaHumanoid).GetField(n));

        public float height = 0.5f;
        public float upperWeight = 0.5f;
        public float lowerWeight = 0.5f;
        public float waist = 0.5f;
        public float legsSize = 0.5f;
        public float breastSize = 0.5f;
        public float noseSize = 0.5f;
        public float noseInclination = 0.5f;
        public float jawsSize = 0.5f;
        public float mouthSize = 0.5f;

        /// <summary>Number of values.</summary>
        public int Count { get { return Names.Length; } }

        /// <summary>The value at the index.</summary>
        public float GetValue(int idx)
        {
            return (float)s_fields[idx].GetValue(this);
        }

        /// <summary>Sets the value at the index.</summary>
        public void SetValue(int idx, float value)
        {
            s_fields[idx].SetValue(this, value);
        }
    }
}
