/*
 * Extension helpers that stop and clear particles, switch looping, clone a material, and change
 * only a material colour's alpha.
 */
using UnityEngine;

namespace Lanvinor
{
    public static class VisualsE
    {
        public static void StopAndClear(this ParticleSystem ps) => ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

        public static void SetLooping(this ParticleSystem ps, bool loop)
        {
            // main is a handle struct whose setters write through to the particle system, so
            // setting loop on this copy takes effect.
            var main = ps.main;
            main.loop = loop;
        }

        /// <summary>
        /// A copy that can change without touching the shared asset.
        /// </summary>
        public static Material Clone(this Material m) => Object.Instantiate(m);

        public static void SetAlpha(this Material m, float alpha)
        {
            // color comes back by value, so the alpha is changed on a copy and assigned back.
            var c = m.color;
            c.a = alpha;
            m.color = c;
        }
    }
}
