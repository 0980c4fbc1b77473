// Engine stand-in: Unity's rendering and physics parts, plain: they hold their values and draw nothing (art is blank).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        static Texture2D black;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color[width * height];
        }

        public TextureFormat format { get; private set; }

        public static Texture2D blackTexture { get { return black ?? (black = new Texture2D(4, 4) { name = "blackTexture" }); } }

        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * (width - 1)), (int)(v * (height - 1))); }
        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public void Apply() { }

        public bool Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
            return true;
        }

        public bool Resize(int w, int h, TextureFormat f, bool mipmap) { format = f; return Resize(w, h); }

        // A blank placeholder of 100 x 100 pixels for any image data (no decoder).
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            return Resize(100, 100);
        }

        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
                Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }

        // Blank art: 1 x 1 world unit (100 x 100 pixels).
        internal static Sprite Blank(string name)
        {
            Sprite s = Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f);
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        Sprite current;
        bool supplied;

        // A scene's sprite renderer shows its (blank) sprite.
        public Sprite sprite
        {
            get
            {
                if (!supplied && current == null && gameObject != null && gameObject.lenient) current = Sprite.Blank(gameObject.name);
                supplied = true;
                return current;
            }
            set { supplied = true; current = value; }
        }

        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        public override Bounds bounds
        {
            get
            {
                Sprite s = sprite;
                if (s == null) return base.bounds;
                Bounds b = s.bounds;
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.TransformPoint(b.center), new Vector3(b.size.x * Mathf.Abs(scale.x), b.size.y * Mathf.Abs(scale.y), 0));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3>();
        public int positionCount { get { return points.Count; } set { while (points.Count < value) points.Add(Vector3.zero); while (points.Count > value) points.RemoveAt(points.Count - 1); } }
        public int numPositions { get { return positionCount; } set { positionCount = value; } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 p) { if (index >= points.Count) positionCount = index + 1; points[index] = p; }
        public Vector3 GetPosition(int index) { return points[index]; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public Color startColor { get; set; }
        public Color endColor { get; set; }
        public bool useWorldSpace { get; set; } = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public bool loop { get; set; }
        public float startSize { get; set; } = 1;
        public Color startColor { get; set; } = Color.white;
        public float startLifetime { get; set; } = 1;
        public float startSpeed { get; set; } = 1;
        public float duration { get { return 1f; } }
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { Stop(); }
        public void Pause() { isPlaying = false; }
        public void Clear() { }
        public void Emit(int count) { }
        public void Simulate(float t) { }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject cam = GameObject.FindWithTag("MainCamera");
                return cam != null ? cam.GetComponent<Camera>() : null;
            }
        }

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5;
        public float aspect { get { return (float)pixelWidth / pixelHeight; } set { } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public float depth { get; set; }
        public float fieldOfView { get; set; } = 60;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * w, c.y + (p.y / Screen.height * 2 - 1) * h, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / w + 1) / 2 * Screen.width, ((p.y - c.y) / h + 1) / 2 * Screen.height, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        public override Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.position + (Vector3)offset, new Vector3(size.x * s.x, size.y * s.y, 0)); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1;
    }

    #region Animation
    public class AnimationClip : Object
    {
        public float length { get { return 0.5f; } }
    }

    public class AnimationState
    {
        internal AnimationClip clip;
        public string name { get; internal set; }
        public float speed { get; set; } = 1;
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float length { get { return clip.length; } }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    // Play records the clip; a clip lasts a fixed short time.
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;
        float playStart;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        /// <summary>The clips played, in order.</summary>
        public readonly List<string> Played = new List<string>();

        public AnimationState this[string name] { get { return State(name); } }

        AnimationState State(string name)
        {
            AnimationState s;
            if (!states.TryGetValue(name, out s))
            {
                s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                states[name] = s;
            }
            return s;
        }

        public AnimationClip GetClip(string name) { return State(name).clip; }
        public void AddClip(AnimationClip c, string name) { State(name).clip = c; }
        public int GetClipCount() { return states.Count; }

        public bool Play() { return Play(clip != null ? clip.name : name); }

        public bool Play(string name)
        {
            AnimationState s = State(name);
            playing = name;
            playStart = Time.time;
            Played.Add(name);
            s.enabled = true;
            return true;
        }

        public bool Play(string name, PlayMode mode) { return Play(name); }
        public bool Play(PlayMode mode) { return Play(); }
        public void CrossFade(string name) { Play(name); }
        public void Stop() { playing = null; }
        public void Stop(string name) { if (playing == name) playing = null; }
        public void Rewind() { }
        public void Rewind(string name) { }
        public void Sample() { }

        public bool isPlaying
        {
            get { return playing != null && Time.time - playStart < State(playing).length * Mathf.Max(0.01f, Mathf.Abs(State(playing).speed) > 0 ? 1 / Mathf.Abs(State(playing).speed) : 1); }
        }

        public bool IsPlaying(string name) { return playing == name && isPlaying; }

        public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>The states played and triggers set, in order.</summary>
        public readonly List<string> Played = new List<string>();

        public float speed { get; set; } = 1;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void Play(string state) { Played.Add(state); }
        public void Play(string state, int layer) { Play(state); }
        public void Play(string state, int layer, float normalizedTime) { Play(state); }
        public void SetTrigger(string name) { Played.Add(name); parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
    }
    #endregion
}
