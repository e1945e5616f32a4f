// Stand-in for the FinalIK asset's aim and look-at components: solver settings only, no solving.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    /// <summary>Aims a bone at a target (settings only).</summary>
    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();
    }

    /// <summary>Turns the head toward a target (settings only).</summary>
    public class LookAtIK : MonoBehaviour
    {
        public IKSolverLookAt solver = new IKSolverLookAt();
    }

    /// <summary>Settings of an aim solver.</summary>
    [Serializable]
    public class IKSolverAim
    {
        /// <summary>How strongly the solver pulls toward the target (0..1).</summary>
        public float IKPositionWeight = 1f;
        public Transform target;
        /// <summary>The bone that is aimed.</summary>
        public Transform transform;
        /// <summary>The bone's local axis that points at the target.</summary>
        public Vector3 axis = Vector3.forward;
    }

    /// <summary>Settings of a look-at solver.</summary>
    [Serializable]
    public class IKSolverLookAt
    {
        /// <summary>How strongly the solver pulls toward the target (0..1).</summary>
        public float IKPositionWeight = 1f;
        public Transform target;
    }
}
