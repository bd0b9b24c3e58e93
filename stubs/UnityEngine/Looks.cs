// Stand-in for Unity's audio, cameras, canvas, renderers, materials, textures and particles: blank placeholders that keep their settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        /// <summary>
        /// The shader argument is dropped, while Unity keeps it as the material's shader.
        /// </summary>
        public Material(Shader shader) { }
        public Material(Material source) { name = source.name; color = source.color; foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value; }

        public Color color { get; set; } = Color.white;
        public void SetColor(string propertyName, Color value) { m_Colors[propertyName] = value; }
        public Color GetColor(string propertyName) { return m_Colors.TryGetValue(propertyName, out Color c) ? c : Color.clear; }
    }

    /// <summary>material and materials hand out this renderer's own copies, made on first use.</summary>
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        [NonSerialized] bool m_Instanced;

        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); m_Instanced = false; } }
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { sharedMaterials = new[] { value }; } }

        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                        if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                    m_Instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class AudioClip : Object { }

    /// <summary>Plays nothing; it keeps its state and every clip it was asked to play.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] internal readonly List<AudioClip> m_Played = new List<AudioClip>();
        bool m_Paused;

        public float volume { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        /// <summary>
        /// After Play this stays true until Stop or Pause, because no clip ever ends here, while in
        /// Unity it turns false once a non-looping clip finishes.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; m_Paused = false; m_Played.Add(clip); }
        public void Stop() { isPlaying = false; m_Paused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; m_Paused = true; } }
        public void UnPause() { if (m_Paused) { isPlaying = true; m_Paused = false; } }
        public void PlayOneShot(AudioClip clip) { m_Played.Add(clip); }
        /// <summary>
        /// volumeScale is dropped, while Unity scales the shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { m_Played.Add(clip); }
    }

    public class AudioListener : Behaviour { }
    public class Camera : Behaviour { }
    public class Canvas : Behaviour { }

    public class ParticleSystem : Component
    {
        public float emissionRate { get; set; } = 10f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
