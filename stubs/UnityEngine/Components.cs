// Stand-in for Unity's built-in components and assets (rendering, animation, audio, camera, 2D
// colliders): plain state holders with the members the game's scripts call, nothing drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        internal Material()
        {
        }

        public Material(Material source) => floats = new Dictionary<string, float>(source.floats);

        public void SetFloat(string property, float value) => floats[property] = value;

        public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0f;
    }

    public class Renderer : Component
    {
        private Material _material;
        public bool enabled = true;

        /// <summary>The renderer's own material instance.</summary>
        public Material material
        {
            // This creates a blank material on first read. Unity instead returns an instance
            // copied from the shared material.
            get => _material ??= new Material();
            set => _material = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f);
    }

    public class Animator : Component
    {
        private readonly Dictionary<int, float> parameters = new Dictionary<int, float>();
        public float speed = 1f;

        /// <summary>
        /// This uses string.GetHashCode, which .NET may vary between processes. Unity's
        /// StringToHash is stable, so ids here only agree within one run.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => parameters[id] = value;
        public void SetBool(int id, bool value) => parameters[id] = value ? 1f : 0f;
        public void SetTrigger(int id) => parameters[id] = 1f;

        public float GetFloat(string name) => parameters.TryGetValue(StringToHash(name), out var v) ? v : 0f;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    /// <summary>A box of size centred on the object's world position.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }
}
