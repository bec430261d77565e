// Stand-in for Unity's UnityEngine.GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform tf;
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool isPrefab;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Engine.RegisterObject(this);
            Engine.AttachComponent(this, rect ? new RectTransform() : new Transform(), true);
            if (components == null) return;
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        // Used by Instantiate: an object with its transform and no messages.
        internal GameObject(string name, bool rectTransform, bool unused)
        {
            this.name = name;
            Engine.RegisterObject(this);
            Engine.AttachComponent(this, rectTransform ? new RectTransform() : new Transform(), false);
        }

        public Transform transform { get { return tf; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get { return selfActive && !isPrefab && !destroyed && (tf.parentTf == null || tf.parentTf.go.activeInHierarchy); }
        }
        public void SetActive(bool value) { Engine.SetActive(this, value); }
        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform)) return Engine.MakeRectTransform(this);
            if (typeof(Transform).IsAssignableFrom(componentType)) return tf;
            return Engine.AttachComponent(this, (Component)Activator.CreateInstance(componentType, true), true);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        // Searches this object and its children; children that are inactive themselves are skipped
        // unless includeInactive (the object's own parents are not looked at).
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            foreach (var c in g.components) if (c is T t) list.Add(t);
            foreach (var child in g.tf.children)
                if (includeInactive || child.go.selfActive) Collect(child.go, includeInactive, list);
        }
        /// <summary>
        /// This walks every parent whatever its active state, unlike Unity, whose default
        /// GetComponentInParent returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = tf; t != null; t = t.parentTf)
            {
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject FindWithTag(string tag)
        {
            foreach (var g in Engine.objects)
                if (g.tag == tag && g.activeInHierarchy) return g;
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var g in Engine.objects)
                if (g.tag == tag && g.activeInHierarchy) list.Add(g);
            return list.ToArray();
        }
        /// <summary>
        /// This stub only compares whole names, while Unity treats a name containing '/' as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var g in Engine.objects)
                if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }
}
