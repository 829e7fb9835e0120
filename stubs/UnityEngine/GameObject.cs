// Stand-in for UnityEngine.GameObject (Unity engine): components, hierarchy, activation and Find.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true;
        internal SceneData sceneData;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] types) : this(name, true)
        {
            foreach (Type t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            sceneData = Engine.SceneForNewObjects();
            Engine.Register(this);
            // Every new object gets a RectTransform here, not only UI objects. In Unity a new
            // GameObject gets a plain Transform, and gets a RectTransform only when that type is
            // passed in.
            if (withTransform) { tr = new RectTransform(); Attach(tr); }
        }

        internal void Attach(Component c)
        {
            c.go = this;
            c.name = name;
            components.Add(c);
        }

        public override string name { get { return base.name; } set { base.name = value; } }
        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tr; } }
        public Scene scene { get { return new Scene(sceneData); } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentTr) if (!t.go.active) return false;
                return true;
            }
        }
        internal bool IsAsset { get { return sceneData == null; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.ActiveChanged(this, now);
        }

        /// <summary>
        /// A tag name that no object uses simply gives false here. Unity reports an error when the
        /// tag is not defined in the tag manager.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return tr;
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null && !r.m_Type0.IsAbstract) AddComponent(r.m_Type0);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (c.Alive && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (c.Alive && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject g in Walk(includeInactive)) { Component c = g.GetComponent(typeof(T)); if (c != null) return (T)(object)c; }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (GameObject g in Walk(includeInactive)) list.AddRange(g.GetComponents<T>());
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentTr)
            {
                if (!t.go.activeInHierarchy) continue;
                Component c = t.go.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in tr.children.ToArray())
                if (child.Alive) foreach (GameObject g in child.go.Walk(includeInactive)) yield return g;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.Alive) found |= Engine.Call(mb, methodName, value == null ? null : new object[] { value });
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (Object o in Engine.FindAll(typeof(Transform), false))
            {
                Transform t = (Transform)o;
                // A leading slash is stripped and the rest is matched as the end of the path, so
                // "/A" can also find a nested object. In Unity a leading slash limits the search
                // to root objects.
                if (name.Contains("/") ? t.Path().EndsWith(name.TrimStart('/')) : t.go.name == name) return t.go;
            }
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
