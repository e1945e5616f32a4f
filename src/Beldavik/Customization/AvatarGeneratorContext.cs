using UMA;
using UnityEngine;

namespace Beldavik.Customization
{
    /// <summary>
    /// One per scene: gives avatar generation the scene's UMA generator.
    /// </summary>
    public class AvatarGeneratorContext : MonoBehaviour
    {
        [SerializeField]
        private UMAGeneratorBase m_umaGenerator;

        public UMAGeneratorBase UMAGenerator
        {
            get { return m_umaGenerator; }
        }

        /// <summary>
        /// The scene's context, or null.
        /// </summary>
        public static AvatarGeneratorContext GetInstance()
        {
            return FindObjectOfType<AvatarGeneratorContext>();
        }
    }
}
