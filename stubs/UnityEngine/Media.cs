// Stand-in for the engine's rendering, audio, particle and animation components. Nothing is drawn
// or played: each keeps its state so that it can be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public bool isSupported = true;

        /// <summary>
        /// Always gives a new shader, whatever the name. Unity's Shader.Find returns null when no
        /// shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public byte[] data = new byte[0];

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Keeps the bytes; width and height come from a PNG header when there is one.
        public bool LoadImage(byte[] bytes)
        {
            data = bytes ?? new byte[0];
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            // Data that is not a PNG, including a JPEG that Unity would decode at its real size,
            // gives false and an 8 by 8 texture here.
            width = 8;
            height = 8;
            return false;
        }
    }

    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is ignored. Unity stores it on the sprite.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;
        public Vector2[] uv2;
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetColor(string name, Color value) { colors[name] = value; }

        public Color GetColor(string name)
        {
            Color c;
            return colors.TryGetValue(name, out c) ? c : Color.white;
        }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name)
        {
            float f;
            return floats.TryGetValue(name, out f) ? f : 0f;
        }

    }

    public class Renderer : Component
    {
        internal bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }

        public Material[] sharedMaterials = new Material[1];
        bool instanced;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
                sharedMaterials[0] = value;
            }
        }

        // Reading `material` gives this renderer its own copy of the shared material, as the
        // engine does.
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    instanced = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                instanced = false;
            }
        }

        public Material[] materials
        {
            get { return sharedMaterials; }
            set { sharedMaterials = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public enum DepthTextureMode { None = 0, Depth = 1 }

    public class Camera : Behaviour
    {
        public Color backgroundColor = Color.black;
        public DepthTextureMode depthTextureMode;
        public float nearClipPlane = 0.3f;

        // The enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Object o in Runtime.AllObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.tag == "MainCamera" && c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }

        // Maps a screen point onto the x-z plane around the camera, one unit a pixel: the centre
        // of the screen is the camera's own x and z.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            // The camera's rotation, its projection and the point's z are ignored. Unity projects
            // the point through the camera at depth z.
            return new Vector3(p.x + position.x - Screen.width / 2f, 0f, p.z + position.y - Screen.height / 2f);
        }
    }

    public static class RenderSettings
    {
        public static Color fogColor = Color.gray;
        public static bool fog;
    }

    public static class Graphics
    {
        // Does nothing: there is no screen to draw to.
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public enum AudioType { MPEG = 13 }

    public class AudioClip : Object
    {
        public byte[] data = new byte[0];
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Only raises the flag, which stays up until Stop, even with no clip, and time never
            // advances. In Unity, isPlaying turns false when the clip ends.
            isPlaying = true;
        }

        public void Stop() { isPlaying = false; }

    }

    public class ParticleSystem : Component
    {
        public int emitted;
        internal MinMaxGradient startColorValue = new MinMaxGradient(Color.white);

        public void Emit(int count) { emitted += count; }

        public MainModule main { get { return new MainModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor
            {
                get { return system.startColorValue; }
                set { system.startColorValue = value; }
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string stateName;
        public int layer;
        public float normalizedTime;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName;
            this.layer = layer;
            this.normalizedTime = normalizedTime;
        }

        /// <summary>
        /// Plays on layer 0 from time 0. Unity's defaults are layer -1 and negative infinity, which
        /// keep the current layer and time.
        /// </summary>
        public void Play(string stateName) { Play(stateName, 0, 0f); }
    }
}
