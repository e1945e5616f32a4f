using System;
using UMA;

namespace Beldavik.Customization
{
    /// <summary>
    /// DNA values of an avatar template.
    /// </summary>
    [Serializable]
    public class AvatarTemplateDNA
    {
        public UMADnaHumanoid humanoidDNA = new UMADnaHumanoid();
    }
}
