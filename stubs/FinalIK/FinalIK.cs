// Stand-in for Final IK (RootMotion.FinalIK): effector weights and targets only, nothing is solved.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    /// <summary>
    /// Has no update of its own, so these weights and targets move no bones, unlike Final IK.
    /// </summary>
    public class FullBodyBipedIK : MonoBehaviour
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
    }

    [Serializable]
    public class IKSolverFullBodyBiped
    {
        public IKEffector leftHandEffector = new IKEffector(), rightHandEffector = new IKEffector(),
            leftShoulderEffector = new IKEffector(), rightShoulderEffector = new IKEffector();
        public IKMappingLimb leftArmMapping = new IKMappingLimb(), rightArmMapping = new IKMappingLimb();
        public float IKPositionWeight = 1;
    }

    [Serializable]
    public class IKEffector
    {
        public float positionWeight, rotationWeight;
        public Transform target;
    }

    [Serializable]
    public class IKMappingLimb
    {
        public float weight = 1;
    }

    public class FBBIKHeadEffector : MonoBehaviour
    {
        public float positionWeight;
    }
}
