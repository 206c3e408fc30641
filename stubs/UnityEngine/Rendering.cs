// Stand-in for Unity's Material, Texture, Sprite, Renderer/MeshRenderer and ParticleSystem (no drawing).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Sprite : Object { }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { name = ""; }
        public Material(Material source) { name = source.name; colors = new Dictionary<string, Color>(source.colors); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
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

    public class MeshRenderer : Renderer { }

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
        public bool isPlaying => playing;

        ParticleSystem[] All(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in All(withChildren)) p.playing = true; }
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { foreach (var p in All(withChildren)) p.playing = false; }
        public void Clear(bool withChildren = true) { }
    }
}
