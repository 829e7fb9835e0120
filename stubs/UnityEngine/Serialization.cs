// Stand-in for the Unity engine's serializer (Unity engine): the serialized fields of a component get the values the
// editor would give them (empty arrays and lists, new instances of [Serializable] classes, empty strings), and
// Instantiate copies them, with references inside the copied hierarchy pointing to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Unlike Unity, which nests [Serializable] classes up to 10 levels deep, FillDefaults stops
    /// filling nested instances past depth 7. CopyValue stops copying past depth 8, so a deeper
    /// object is shared with the original instead of being duplicated.
    /// </summary>
    internal static class Serialization
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        static bool IsEngineType(Type t) { return t.Assembly == engine; }

        /// <summary>The fields that the engine serializes: public or [SerializeField], of a serializable type.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] f;
            if (cache.TryGetValue(type, out f)) return f;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo fi in t.GetFields(All))
                {
                    if (fi.IsInitOnly || fi.IsLiteral || fi.IsNotSerialized || typeof(Delegate).IsAssignableFrom(fi.FieldType)) continue;
                    if (IsEngineType(t) ? fi.Name.Contains("<") && !fi.FieldType.IsValueType : !(fi.IsPublic || fi.IsDefined(typeof(SerializeField), false))) continue;
                    if (!IsEngineType(t) && !Serializable(fi.FieldType)) continue;
                    list.Add(fi);
                }
            }
            f = list.ToArray();
            cache[type] = f;
            return f;
        }

        static bool Serializable(Type t)
        {
            // Unity does not serialize an array or List whose element is itself an array or List.
            // Here int[][] or List<List<int>> count as serializable, since only the innermost
            // element type is checked.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (IsEngineType(t) && t.IsValueType) return true;
            return !t.IsAbstract && !t.IsInterface && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && !t.IsAbstract
                && (t.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEventBase).IsAssignableFrom(t)) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>Gives null serialized fields the values that the engine's serializer would.</summary>
        internal static void FillDefaults(object target) { FillDefaults(target, 0); }

        static void FillDefaults(object target, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo fi in Fields(target.GetType()))
            {
                if (IsEngineType(fi.DeclaringType)) continue;
                object v = fi.GetValue(target);
                Type t = fi.FieldType;
                if (v == null)
                {
                    if (t == typeof(string)) fi.SetValue(target, "");
                    else if (t.IsArray) fi.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) fi.SetValue(target, Activator.CreateInstance(t));
                    else if (IsSerializableClass(t)) { v = Activator.CreateInstance(t); fi.SetValue(target, v); FillDefaults(v, depth + 1); }
                }
                else if (IsSerializableClass(t) && !typeof(UnityEventBase).IsAssignableFrom(t)) FillDefaults(v, depth + 1);
            }
        }

        /// <summary>A still unset reference of an engine type gets a blank placeholder, so that scene builders stay short.</summary>
        internal static void FillPlaceholders(Component c)
        {
            if (!c.Alive || IsEngineType(c.GetType())) return;
            foreach (FieldInfo fi in Fields(c.GetType()))
            {
                if (IsEngineType(fi.DeclaringType) || !typeof(Object).IsAssignableFrom(fi.FieldType)) continue;
                Object v = fi.GetValue(c) as Object;
                if ((object)v != null) continue;
                // Unity leaves an unassigned object reference null. Here a field of an engine type
                // other than Object or TextAsset gets a new placeholder wherever Placeholder can
                // build one, so a null check on it sees a live object.
                Object p = Placeholder(fi.FieldType, fi.Name, c.transform);
                if ((object)p != null) fi.SetValue(c, p);
            }
        }

        internal static Object Placeholder(Type t, string name, Transform parent)
        {
            if (!IsEngineType(t) || t == typeof(Object) || t == typeof(TextAsset)) return null;
            if (t == typeof(GameObject) || t == typeof(Transform) || t == typeof(RectTransform))
            {
                GameObject g = new GameObject(name);
                g.tr.SetParent(parent, false);
                return t == typeof(GameObject) ? (Object)g : g.tr;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                Type concrete = t.IsAbstract ? Concrete(t) : t;
                if (concrete == null || typeof(MonoBehaviour).IsAssignableFrom(concrete) && !IsEngineType(concrete)) return null;
                GameObject g = new GameObject(name);
                g.tr.SetParent(parent, false);
                if (typeof(UI.Selectable).IsAssignableFrom(concrete)) g.AddComponent<UI.Image>();
                return g.AddComponent(concrete);
            }
            if (t.IsAbstract || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            Object o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        static Type Concrete(Type t)
        {
            return engine.GetTypes().Where(x => t.IsAssignableFrom(x) && !x.IsAbstract && x.IsPublic).OrderBy(x => x.Name.Length).FirstOrDefault();
        }

        // ---- copying for Instantiate
        internal static void Copy(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo fi in Fields(from.GetType()))
                fi.SetValue(to, CopyValue(fi.GetValue(from), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return v;
            if (depth > 8) return v;
            UnityEventBase ev = v as UnityEventBase;
            if (ev != null) return ev.CopyPersistent(x => CopyValue(x, map, depth) as Object);
            if (t.IsArray)
            {
                Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return b;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList a = (IList)v, b = (IList)Activator.CreateInstance(t);
                foreach (object x in a) b.Add(CopyValue(x, map, depth + 1));
                return b;
            }
            if (v is IDictionary)
            {
                IDictionary a = (IDictionary)v, b = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in a) b[e.Key] = CopyValue(e.Value, map, depth + 1);
                return b;
            }
            if (t.IsValueType && IsEngineType(t)) return v;
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object c = Activator.CreateInstance(t, true);
                Copy(v, c, map, depth + 1);
                return c;
            }
            return v;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if (srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.Copy(original, copy, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcGo, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (var p in pairs) { Serialization.Copy(p.Key, p.Value, map, 0); Serialization.FillDefaults(p.Value); }
            Transform rt = root.tr;
            rt.SetParent(parent, worldSpace && !position.HasValue);
            if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation.Value; }
            Engine.Cloned(pairs.Select(p => p.Value).ToList());
            Object result;
            return map.TryGetValue(original, out result) ? result : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(src.name, false);
            if (g.IsAsset) g.sceneData = Engine.ActiveScene;
            g.active = src.active; g.layer = src.layer; g.tag = src.tag;
            map[src] = g;
            foreach (Component c in src.components)
            {
                if (!c.Alive) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                if (n is Transform) g.tr = (Transform)n;
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)n).isEnabled = b.isEnabled;
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in src.tr.children)
            {
                if (!child.Alive) continue;
                GameObject cg = CloneTree(child.go, map, pairs);
                cg.tr.parentTr = g.tr;
                g.tr.children.Add(cg.tr);
            }
            return g;
        }
    }
}
