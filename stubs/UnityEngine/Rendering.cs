// A plain stand-in for the Unity engine, written from the scripts' calls: lights, cameras,
// animators, audio, particles and materials as holders that keep what is set, to be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
        public float spotAngle = 30f;
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        /// <summary>The camera rendering right now; outside rendering there is none.</summary>
        public static Camera current => null;
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>
        /// Any name is stored here, where Unity warns about a parameter its controller does not
        /// define.
        /// </summary>
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        /// <summary>A set trigger reads back as true through GetBool.</summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        bool playing, paused;
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public bool isPlaying => playing && !paused;
        /// <summary>
        /// Play sets isPlaying even with no clip, and it stays true until Stop. Unity's isPlaying
        /// turns false when a clip that does not loop ends.
        /// </summary>
        public void Play() { playing = true; paused = false; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        /// <summary>Plays the clip over whatever plays; each one is kept in oneShots.</summary>
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
    }

    public sealed class ParticleSystem : Component
    {
        public float startSizeMultiplier = 1f;
        public Color startColor = Color.white;
        public float rateOverTime = 10f;
        public bool isPlaying { get; private set; }
        public int clears { get; private set; }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public void Clear() => clears++;
        public void Play() => isPlaying = true;

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem s) { system = s; }
            public float startSizeMultiplier { get => system.startSizeMultiplier; set => system.startSizeMultiplier = value; }
            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem s) { system = s; }
            public float rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value; }
        }
    }

    public sealed class Shader : Object
    {
        static readonly string[] builtIn = { "Standard", "Standard (Specular setup)", "Unlit/Color", "Unlit/Texture", "Unlit/Transparent", "Sprites/Default", "UI/Default", "Skybox/Procedural" };
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>Finds only Unity's built-in shaders; any other name gives null.</summary>
        public static Shader Find(string name) => Array.IndexOf(builtIn, name) >= 0 ? new Shader { name = name } : null;

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public sealed class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Material(Shader shader) { this.shader = shader; name = shader.name; }
        public Material(Material source) : this(source.shader) { color = source.color; foreach (var kv in source.floats) floats[kv.Key] = kv.Value; name = source.name; }
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float v) ? v : 0f;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material instance;
        /// <summary>This renderer's own copy of its shared material, made on first use, as Unity does.</summary>
        public Material material
        {
            get => instance ??= sharedMaterial == null ? null : new Material(sharedMaterial);
            set => instance = value;
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class Sprite : Object { }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>The namespace the scripts import; this is its one type here.</summary>
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
