// Engine stand-in: Unity's object model (Object, Instantiate, Destroy, Find), without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model on plain .NET objects: a destroyed Object compares equal to
    /// null, Instantiate copies serialized fields and remaps references into the cloned hierarchy,
    /// and Destroy and Find work through the shared Engine state.
    /// </summary>
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName ?? ""; }
            set { objectName = value; }
        }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public override bool Equals(object other) { return (other == null && destroyed) || ReferenceEquals(this, other); }

        public override int GetHashCode() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        #region Instantiate
        public static Object Instantiate(Object original) { return Clone(original, null, false, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, false, Tuple.Create(position, rotation)); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, false, Tuple.Create(position, rotation)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, false, Tuple.Create(position, rotation)); }

        static Object Clone(Object original, Transform parent, bool worldStays, Tuple<Vector3, Quaternion> placement)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Assets other than GameObjects and components are copied shallowly here, so
                // arrays, lists and other reference fields stay shared with the original, whereas
                // Unity copies their serialized data.
                Object copy = (Object)original.MemberwiseClone();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = GameObject.CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Value is Component c && !(c is Transform)) Serialization.CopySerialized((Component)pair.Key, c, map);
            }
            if (parent != null) clone.transform.SetParent(parent, worldStays);
            if (placement != null)
            {
                clone.transform.position = placement.Item1;
                clone.transform.rotation = placement.Item2;
            }
            if (!clone.isAsset) clone.ActivateTree();
            return original is GameObject ? clone : map[original];
        }
        #endregion

        #region Destroy
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity ignores DontDestroyOnLoad with a warning for a non-root object, but this stub
            // marks that object's root instead, which keeps the whole hierarchy.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }
        #endregion

        #region Find
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
        #endregion
    }

    // What Unity's serializer keeps: the fields an inspector shows, copied on Instantiate and filled with placeholders in a scene.
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (cache.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            }
            cache[type] = fields = list.ToArray();
            return fields;
        }

        internal static void CopySerialized(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null)) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            if (value is Array array && !(value is string))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference, including an instance of a [Serializable] class, stays shared
            // between original and clone, whereas Unity copies such values.
            return value;
        }

        // Scene supply: inspector fields of an engine object type (not hidden from it) get named placeholder assets.
        internal static void FillPlaceholders(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
                {
                    if (f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    continue;
                }
                if (!typeof(Object).IsAssignableFrom(t) || f.IsDefined(typeof(HideInInspector), false)) continue;
                if (!ReferenceEquals(f.GetValue(c), null)) continue;
                // Unity leaves an unassigned reference null, but this stub fills it, so null
                // checks on such fields see an object.
                Object placeholder = Placeholder(t, c.gameObject.name + "." + f.Name, c.gameObject.isAsset);
                if (placeholder != null) f.SetValue(c, placeholder);
            }
        }

        internal static Object Placeholder(Type t, string name, bool asset)
        {
            if (t == typeof(Sprite)) return Sprite.Blank(name);
            if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(100, 100) { name = name };
            if (t == typeof(AudioClip)) return new AudioClip { name = name };
            if (t == typeof(Material)) return new Material { name = name };
            if (t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract))
            {
                GameObject go = new GameObject(name, asset, true);
                if (t == typeof(GameObject)) return go;
                if (t == typeof(Transform)) return go.transform;
                return go.GetComponent(t);
            }
            return null;
        }
    }
}
