// Stand-in for the UMA asset's dynamic avatar and generator: holds the recipe and records the last build.
using UnityEngine;

namespace UMA
{
    /// <summary>
    /// An avatar built from the recipe in its UMAData. Building the mesh is the renderer's; this
    /// records which update built it last.
    /// </summary>
    public class UMADynamicAvatar : MonoBehaviour
    {
        public UMAData umaData;
        public UMAGeneratorBase umaGenerator;
        public RuntimeAnimatorController animationController;

        /// <summary>"NewRace" or "SameRace" after a build, null before.</summary>
        public string LastUpdate { get; private set; }

        /// <summary>Creates the UMAData (on this object) with an empty recipe.</summary>
        public void Initialize()
        {
            if (umaData == null)
            {
                umaData = GetComponent<UMAData>();
                if (umaData == null) umaData = gameObject.AddComponent<UMAData>();
            }
            if (umaData.umaRecipe == null) umaData.umaRecipe = new UMAData.UMARecipe();
            umaData.umaGenerator = umaGenerator;
        }

        /// <summary>Builds the avatar from the recipe, for a new race.</summary>
        public void UpdateNewRace()
        {
            Build("NewRace");
        }

        /// <summary>Rebuilds the avatar from the recipe, keeping the race.</summary>
        public void UpdateSameRace()
        {
            Build("SameRace");
        }

        private void Build(string update)
        {
            Initialize();
            LastUpdate = update;
        }
    }

    /// <summary>The object that generates avatars.</summary>
    public class UMAGeneratorBase : MonoBehaviour { }
}
