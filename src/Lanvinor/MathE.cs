/*
 * Small numeric extensions: clamping a vector's axes and nudging Final IK weights by a delta while
 * keeping them between 0 and 1.
 */
using System;
using RootMotion.FinalIK;
using UnityEngine;

namespace Lanvinor
{
    public static class MathE
    {
        public static Vector2 ClampAxes(this Vector2 v, float min, float max) => new Vector2(Mathf.Clamp(v.x, min, max), Mathf.Clamp(v.y, min, max));

        /// <summary>
        /// 1, -1, or 0 for zero.
        /// </summary>
        public static int GetSign(this float f) => Math.Sign(f);

        public static void AddPosRotWeights(this IKEffector e, float delta)
        {
            // Both weights get the same delta and are clamped separately, e.g. 0.9 and 0.3 plus
            // 0.2 give 1 and 0.5.
            e.positionWeight = Mathf.Clamp01(e.positionWeight + delta);
            e.rotationWeight = Mathf.Clamp01(e.rotationWeight + delta);
        }

        public static void AddPosWeight(this IKSolverFullBodyBiped solver, float delta) => solver.IKPositionWeight = Mathf.Clamp01(solver.IKPositionWeight + delta);

        public static void AddWeight(this IKMappingLimb mapping, float delta) => mapping.weight = Mathf.Clamp01(mapping.weight + delta);
    }
}
