// Stand-in for TouchScript (a third-party touch library): press, release and pan gestures raising their events
// from the host's input, only on active objects whose gesture and BoxCollider2D are enabled, as on a phone.
using System;
using System.Linq;
using UnityEngine;

namespace TouchScript.Hit
{
    public interface ITouchHit
    {
        Transform Transform { get; }
    }

    public interface ITouchHit2D : ITouchHit
    {
        Vector2 Point { get; }
    }

    internal sealed class TouchHit2D : ITouchHit2D
    {
        public Transform Transform { get; internal set; }
        public Vector2 Point { get; internal set; }
    }
}

namespace TouchScript.Gestures
{
    using TouchScript.Hit;

    public class Gesture : MonoBehaviour
    {
        internal TouchHit2D hit;

        public bool GetTargetHitResult(out ITouchHit result)
        {
            result = hit;
            return hit != null;
        }

        // Whether a touch on this object reaches the gesture.
        internal bool Touchable
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                BoxCollider2D box = gameObject.GetComponents<BoxCollider2D>().FirstOrDefault();
                // An object with no BoxCollider2D still counts as touchable in this stub; in
                // TouchScript a touch reaches an object only through a hit on one of its
                // colliders.
                return box == null || box.enabled;
            }
        }

        internal void Hit(Vector2 point) { hit = new TouchHit2D { Transform = transform, Point = point }; }
    }

    public class PressGesture : Gesture
    {
        public event EventHandler<EventArgs> Pressed;
        internal void Raise() { if (Pressed != null) Pressed(this, EventArgs.Empty); }
    }

    public class ReleaseGesture : Gesture
    {
        public event EventHandler<EventArgs> Released;
        internal void Raise() { if (Released != null) Released(this, EventArgs.Empty); }
    }

    public class PanGesture : Gesture
    {
        public event EventHandler<EventArgs> PanStarted;
        public event EventHandler<EventArgs> Panned;
        public event EventHandler<EventArgs> PanCompleted;

        public Vector3 LocalDeltaPosition { get; private set; }
        public Vector3 WorldDeltaPosition { get; private set; }
        public Vector2 ScreenPosition { get; private set; }

        internal void Begin(Vector3 world)
        {
            ScreenPosition = Camera.main.WorldToScreenPoint(world);
            LocalDeltaPosition = WorldDeltaPosition = Vector3.zero;
            if (PanStarted != null) PanStarted(this, EventArgs.Empty);
        }

        internal void Move(Vector3 world, Vector3 delta)
        {
            WorldDeltaPosition = delta;
            Vector3 s = transform.lossyScale;
            LocalDeltaPosition = new Vector3(s.x == 0 ? 0 : delta.x / s.x, s.y == 0 ? 0 : delta.y / s.y, 0);
            ScreenPosition = Camera.main.WorldToScreenPoint(world);
            if (Panned != null) Panned(this, EventArgs.Empty);
        }

        internal void Complete() { if (PanCompleted != null) PanCompleted(this, EventArgs.Empty); }
    }
}

namespace TouchScript
{
    using TouchScript.Gestures;

    /// <summary>The host's finger: touches the gestures on one object.</summary>
    public static class TouchInput
    {
        static T Find<T>(GameObject go) where T : Gesture
        {
            foreach (T g in go.GetComponents<T>()) if (g.Touchable) return g;
            return null;
        }

        public static bool Press(GameObject go)
        {
            PressGesture g = Find<PressGesture>(go);
            if (g == null) return false;
            g.Hit(go.transform.position);
            g.Raise();
            return true;
        }

        public static bool Release(GameObject go)
        {
            ReleaseGesture g = Find<ReleaseGesture>(go);
            if (g == null) return false;
            g.Hit(go.transform.position);
            g.Raise();
            return true;
        }

        public static bool PanStart(GameObject go, Vector3 at)
        {
            PanGesture g = Find<PanGesture>(go);
            if (g == null) return false;
            g.Begin(at);
            return true;
        }

        public static void PanMove(GameObject go, Vector3 at, Vector3 delta) { Find<PanGesture>(go)?.Move(at, delta); }

        public static void PanEnd(GameObject go) { Find<PanGesture>(go)?.Complete(); }
    }
}
