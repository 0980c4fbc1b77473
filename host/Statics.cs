// A fresh start of the game in this process: the scripts' static fields (singletons, events, saved choices)
// go back to the values they had at the first start, as when the phone starts the game anew.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Host
{
    /// <summary>
    /// Captures the scripts' static fields on the first Reset and writes those values back on every
    /// later one, so each new Game starts from the same statics.
    /// </summary>
    static class Statics
    {
        static List<Tuple<FieldInfo, object>> snapshot;

        static IEnumerable<FieldInfo> Fields()
        {
            // Both the game scripts' assembly and TouchScript's assembly are covered, each found
            // through one of its types.
            foreach (Assembly assembly in new[] { typeof(LoadingSceneController).Assembly, typeof(TouchScript.TouchInput).Assembly })
            {
                foreach (Type type in assembly.GetTypes())
                {
                    // Open generic types are skipped. Running each class constructor first means
                    // the captured values are the initialized ones, and a type whose initializer
                    // throws is left out.
                    if (type.IsGenericTypeDefinition) continue;
                    try { RuntimeHelpers.RunClassConstructor(type.TypeHandle); }
                    catch (TypeInitializationException) { continue; }
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Constants are skipped because they cannot be set.
                        if (!f.IsLiteral) yield return f;
                    }
                }
            }
        }

        public static void Reset()
        {
            if (snapshot == null)
            {
                snapshot = new List<Tuple<FieldInfo, object>>();
                foreach (FieldInfo f in Fields())
                {
                    object value = f.GetValue(null);
                    // Dictionaries and non-array lists are stored as the live object plus a copy,
                    // so a restore refills that same instance even behind a readonly field. Any
                    // other readonly value is skipped because it cannot be reassigned.
                    if (value is IDictionary d) value = Tuple.Create(d, new Hashtable(d));
                    else if (value is IList l && !(value is Array)) value = Tuple.Create(l, new ArrayList(l));
                    else if (f.IsInitOnly) continue;
                    snapshot.Add(Tuple.Create(f, value));
                }
                // The first call only captures, since the current values are the starting ones.
                return;
            }
            foreach (var s in snapshot)
            {
                if (s.Item2 is Tuple<IDictionary, Hashtable> d)
                {
                    // The collection is cleared and refilled from the copy, then the field is
                    // pointed back at it if the field is not readonly.
                    d.Item1.Clear();
                    foreach (DictionaryEntry e in d.Item2) d.Item1.Add(e.Key, e.Value);
                    if (!s.Item1.IsInitOnly) s.Item1.SetValue(null, d.Item1);
                }
                else if (s.Item2 is Tuple<IList, ArrayList> l)
                {
                    l.Item1.Clear();
                    foreach (object item in l.Item2) l.Item1.Add(item);
                    if (!s.Item1.IsInitOnly) s.Item1.SetValue(null, l.Item1);
                }
                else s.Item1.SetValue(null, s.Item2);
            }
        }
    }
}
