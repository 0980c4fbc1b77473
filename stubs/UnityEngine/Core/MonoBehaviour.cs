// Engine stand-in: Unity's MonoBehaviour (messages by reflection, coroutines, Invoke), without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs MonoBehaviour lifecycle messages, coroutines and Invoke by reflection over a shared
    /// engine list in place of Unity's native player loop, and it differs from Unity where noted.
    /// </summary>
    public class YieldInstruction { }

    public class CustomYieldInstruction : YieldInstruction
    {
        public virtual bool keepWaiting { get { return false; } }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        internal object waitingFor;
        internal float resumeAt;
        internal int yieldedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        // Whether what it waits for is over: in the frame's update phase, or at the end of the frame.
        internal bool Ready(bool endOfFrame)
        {
            if (waitingFor is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (waitingFor is WaitForSeconds) return Time.time >= resumeAt - 1e-5f;
            if (waitingFor is AsyncOperation op) return op.isDone;
            if (waitingFor is Coroutine c) return c.done;
            if (waitingFor is CustomYieldInstruction cy) return !cy.keepWaiting;
            return Time.frameCount > yieldedFrame;
        }

        // Runs until the next yield that waits, or to the end.
        internal void Step()
        {
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = current;
                yieldedFrame = Time.frameCount;
                if (current is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
                if (current is Coroutine c && c.done) continue;
                return;
            }
            Finish();
        }

        internal void Finish()
        {
            done = true;
            Engine.coroutines.Remove(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabledCalled;


        // Awake once, then OnEnable; Start waits for the first frame.
        internal void Activate()
        {
            if (gameObject == null || gameObject.isAsset || destroyed) return;
            if (!awoken)
            {
                awoken = true;
                Messages.Invoke(this, "Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabled && !onEnabledCalled)
            {
                onEnabledCalled = true;
                Messages.Invoke(this, "OnEnable");
                if (!started) Engine.QueueStart(this);
            }
        }

        internal void DisableOnly()
        {
            if (!onEnabledCalled) return;
            onEnabledCalled = false;
            Messages.Invoke(this, "OnDisable");
        }

        internal void Deactivate()
        {
            DisableOnly();
            StopAllCoroutines();
        }

        internal void RunStart()
        {
            if (started || destroyed || !isActiveAndEnabled) return;
            started = true;
            object result = Messages.InvokeReturning(this, "Start", null);
            if (result is IEnumerator routine) StartCoroutine(routine);
            // Unity sends OnBecameVisible only when a renderer comes into a camera's view, but
            // this stub sends it once right after Start to any script that declares it, so such
            // scripts behave as if always on screen.
            if (!destroyed && Messages.Has(GetType(), "OnBecameVisible")) Messages.Invoke(this, "OnBecameVisible");
        }

        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Messages.InvokeReturning(this, methodName, value);
            IEnumerator routine = result as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Begin(routine, methodName);
        }


        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (gameObject == null || !gameObject.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == (object)this && c.methodName == methodName).ToList()) c.Finish();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == (object)this && c.routine == routine).ToList()) c.Finish();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == (object)this) routine.Finish();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == (object)this).ToList()) c.Finish();
        }
        #endregion

        #region Invoke
        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation(this, methodName, Time.time + time, -1)); }


        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.target == (object)this); }

        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName); }

        #endregion

        public static void print(object message) { Debug.Log(message); }
    }

    // Finds a message method by name whatever its access, the most derived (also `new`-hidden) first.
    internal static class Messages
    {
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> cache = new Dictionary<Tuple<Type, string>, MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            MethodInfo m;
            if (cache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            cache[key] = m;
            return m;
        }

        internal static bool Has(Type type, string name) { return Find(type, name) != null; }

        internal static bool Invoke(MonoBehaviour target, string name, object arg = null)
        {
            if (Find(target.GetType(), name) == null) return false;
            InvokeReturning(target, name, arg);
            return true;
        }

        internal static object InvokeReturning(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
