// Engine stand-in: Unity's GameObject and Component (activation, lookups, scene placeholders), without Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform ownTransform;
        bool active = true;
        internal bool isAsset;      // a prefab or placeholder asset: no messages, not found by Find
        internal bool lenient;      // a scene object the scene would have held: lookups supply what is missing
        internal bool keptOnLoad;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, Engine.Deferring) { }

        public GameObject(string name, params Type[] types) : this(name)
        {
            foreach (Type t in types) AddComponent(t);
        }

        internal GameObject(string name, bool asset, bool lenient)
        {
            this.name = name;
            isAsset = asset;
            this.lenient = lenient;
            ownTransform = new RectTransform();
            ownTransform.Attach(this);
            components.Add(ownTransform);
            Engine.Register(this);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws for a tag that is not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool CompareTag(string t) { return tag == t; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (isAsset || was == now) return;
            if (now) ActivateTree();
            else DeactivateTree();
        }

        // Awake/OnEnable for every component of the active subtree, in hierarchy order.
        // At a scene load the children wake first, as the scenes' scripts expect (ButtonsBehaviour wakes after its MenuButtons).
        internal void ActivateTree(bool childrenFirst = false)
        {
            if (isAsset || destroyed || !activeInHierarchy || Engine.Deferring) return;
            if (childrenFirst) ActivateChildren(true);
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && c.gameObject == this && activeInHierarchy) b.Activate();
            }
            if (!childrenFirst) ActivateChildren(false);
        }

        void ActivateChildren(bool childrenFirst)
        {
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.active) child.gameObject.ActivateTree(childrenFirst);
            }
        }

        internal void DeactivateTree()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.active) child.gameObject.DeactivateTree();
            }
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null) b.Deactivate();
            }
        }

        #region Components
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1 })
                {
                    if (needed != null && GetComponent(needed) == null && !needed.IsAbstract) AddComponent(needed);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            c.name = name;
            components.Add(c);
            if (lenient) Serialization.FillPlaceholders(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && !isAsset && !Engine.Deferring && activeInHierarchy) b.Activate();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            // On a lenient object a missing concrete component is added and returned; Unity
            // returns null.
            if (lenient && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface) return AddComponent(type);
            return null;
        }

        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T found = FindInTree<T>(includeInactive);
            if (found == null && lenient && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract) return GetComponent<T>();
            return found;
        }

        T FindInTree<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            foreach (Component c in components) if (c is T) return (T)(object)c;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.FindInTree<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInTree(list, includeInactive);
            return list.ToArray();
        }

        void CollectInTree<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children) child.gameObject.CollectInTree(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.components.OfType<T>().FirstOrDefault();
                if (found != null) return found;
            }
            // A lenient object gets the component added instead of null. This loop also searches
            // inactive objects, which Unity's GetComponentInParent skips.
            return lenient ? GetComponent<T>() : default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
            {
                received |= Messages.Invoke(b, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
        #endregion

        #region Find
        // A path that is not there is created on that first lookup, as an object of the scene (scene placeholder).
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string trimmed = path.TrimStart('/');
            string[] parts = trimmed.Split('/');
            GameObject existing = Engine.FindPath(trimmed, parts.Length == 1 && !path.StartsWith("/"));
            // as in Unity, a path needs an active root; the objects under it are found even when inactive
            if (existing != null) return (parts.Length == 1 ? existing : existing.transform.root.gameObject).activeInHierarchy ? existing : null;
            if (parts.Length > 1 && !path.StartsWith("/"))
            {
                // As in Unity, "A/B" without a leading "/" is also found where A is not a root.
                GameObject nested = Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && EndsWith(g.transform, parts));
                if (nested != null) return nested;
            }
            GameObject root = Engine.Roots().FirstOrDefault(g => g.name == parts[0] && g.lenient)
                ?? Engine.Roots().FirstOrDefault(g => g.name == parts[0]);
            if (root == null) root = Engine.CreatePlaceholder(parts[0], null);
            if (parts.Length == 1) return root.activeInHierarchy ? root : null;
            Transform found = root.transform.Find(string.Join("/", parts.Skip(1)));
            return found != null && root.activeInHierarchy ? found.gameObject : null;
        }

        static bool EndsWith(Transform t, string[] parts)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.gameObject.name != parts[i]) return false;
            }
            return true;
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null here; Unity throws.
            return Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }

        #endregion

        // A copy of the tree under source: same names, flags, local placement and component types.
        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false, source.lenient);
            copy.active = source.active;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyLocal(source.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(copy);
                cc.name = copy.name;
                if (c is Behaviour sb) ((Behaviour)cc).SetEnabledSilently(sb.enabled);
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cchild = CloneTree(child.gameObject, map);
                cchild.transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        GameObject owner;

        internal virtual void Attach(GameObject go) { owner = go; }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner?.transform; } }
        public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public bool CompareTag(string t) { return owner.CompareTag(t); }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        internal void SetEnabledSilently(bool value) { isEnabled = value; }

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                MonoBehaviour b = this as MonoBehaviour;
                if (b == null || gameObject == null || gameObject.isAsset || !gameObject.activeInHierarchy) return;
                if (value) b.Activate();
                else b.DisableOnly();
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; } }
    }
}
