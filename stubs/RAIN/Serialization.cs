// Stand-in for the RAIN AI asset's serialization attribute (marks classes its serializer stores).
using System;

namespace RAIN.Serialization
{
    /// <summary>Marks a class the AI serializer stores.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RAINSerializableClassAttribute : Attribute { }
}
