// Engine stand-in: Unity's rendering and physics parts, plain: they hold their values and draw nothing (art is blank).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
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

        /// <summary>
        /// This stub always returns an empty array, unlike Unity, which returns the texture encoded
        /// as PNG bytes.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is kept as passed to Create, in normalized units, while Unity's Sprite.pivot
        /// reports pixels within the rect. For example, a pivot of (0.5, 0.5) on a 100 x 100 rect
        /// reads (0.5, 0.5) here but (50, 50) in Unity.
        /// </summary>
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
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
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
                // On a lenient object with no sprite assigned, the first read makes a blank sprite
                // named after the object, while Unity returns null.
                if (!supplied && current == null && gameObject != null && gameObject.lenient) current = Sprite.Blank(gameObject.name);
                supplied = true;
                return current;
            }
            set { supplied = true; current = value; }
        }

        public Color color { get; set; } = Color.white;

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

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3>();
        public int positionCount { get { return points.Count; } set { while (points.Count < value) points.Add(Vector3.zero); while (points.Count > value) points.RemoveAt(points.Count - 1); } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 p) { if (index >= points.Count) positionCount = index + 1; points[index] = p; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool loop { get; set; }
        public float startSize { get; set; } = 1;
        public Color startColor { get; set; } = Color.white;
        public float startLifetime { get; set; } = 1;
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { Stop(); }
        public void Pause() { isPlaying = false; }
        public void Clear() { }
    }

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
        /// <summary>
        /// The setter ignores its value, while Unity lets a script override the aspect.
        /// </summary>
        public float aspect { get { return (float)pixelWidth / pixelHeight; } set { } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        /// <summary>
        /// The mapping is always orthographic and ignores both the orthographic flag and the
        /// camera's rotation, while Unity uses a perspective projection when orthographic is false.
        /// </summary>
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


    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        public override Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.position + (Vector3)offset, new Vector3(size.x * s.x, size.y * s.y, 0)); } }
    }

    #region Animation
    public class AnimationClip : Object
    {
        /// <summary>
        /// Every clip lasts a fixed 0.5 s here, whatever it holds, while Unity gives the clip's
        /// real length.
        /// </summary>
        public float length { get { return 0.5f; } }
    }

    public class AnimationState
    {
        internal AnimationClip clip;
        public string name { get; internal set; }
        public float time { get; set; }
        public float length { get { return clip.length; } }
        public bool enabled { get; set; }
    }


    // Play records the clip; a clip lasts a fixed short time.
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;
        float playStart;

        public AnimationClip clip { get; set; }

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

        public bool Play() { return Play(clip != null ? clip.name : name); }

        /// <summary>
        /// Any name plays and returns true because a state is made on demand, while Unity returns
        /// false when there is no clip of that name.
        /// </summary>
        public bool Play(string name)
        {
            AnimationState s = State(name);
            playing = name;
            playStart = Time.time;
            Played.Add(name);
            s.enabled = true;
            return true;
        }

        public void Stop() { playing = null; }
        public void Stop(string name) { if (playing == name) playing = null; }
        public void Rewind() { }
        public void Rewind(string name) { }

        public bool isPlaying
        {
            get { return playing != null && Time.time - playStart < State(playing).length; }
        }

        public bool IsPlaying(string name) { return playing == name && isPlaying; }

        public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>The states played and triggers set, in order.</summary>
        public readonly List<string> Played = new List<string>();

        public float speed { get; set; } = 1;
        public void Play(string state) { Played.Add(state); }
        public void Play(string state, int layer) { Play(state); }
        public void Play(string state, int layer, float normalizedTime) { Play(state); }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
    }
    #endregion
}
