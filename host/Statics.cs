// A fresh start of the game in this process: the scripts' static fields (singletons, events, saved choices)
// go back to the values they had at the first start, as when the phone starts the game anew.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Host
{
    static class Statics
    {
        static List<Tuple<FieldInfo, object>> snapshot;

        static IEnumerable<FieldInfo> Fields()
        {
            foreach (Assembly assembly in new[] { typeof(LoadingSceneController).Assembly, typeof(TouchScript.TouchInput).Assembly })
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsGenericTypeDefinition) continue;
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly && !f.IsLiteral) yield return f;
                    }
                }
            }
        }

        public static void Reset()
        {
            if (snapshot == null)
            {
                snapshot = new List<Tuple<FieldInfo, object>>();
                foreach (FieldInfo f in Fields()) snapshot.Add(Tuple.Create(f, f.GetValue(null)));
                return;
            }
            foreach (var s in snapshot) s.Item1.SetValue(null, s.Item2);
        }
    }
}
