// Stand-in for Unity's Material, Texture, MeshRenderer and ParticleSystem (no drawing).
using System;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { name = ""; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        Material m_Material;
        [NonSerialized] bool own;
        public Material sharedMaterial { get => m_Material; set { m_Material = value; own = false; } }
        public Material material
        {
            get
            {
                if (!own && m_Material != null) { m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" }; own = true; }
                return m_Material;
            }
            set { m_Material = value; own = true; }
        }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem ps;
            public bool loop { get => ps.looping; set => ps.looping = value; }
        }

        bool looping = true;
        [NonSerialized] bool playing;
        public MainModule main => new MainModule { ps = this };

        ParticleSystem[] All(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in All(withChildren)) p.playing = true; }
        /// <summary>
        /// stopBehavior is ignored; in Unity StopEmittingAndClear also removes live particles,
        /// which this stub never has.
        /// </summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { foreach (var p in All(withChildren)) p.playing = false; }
    }
}
