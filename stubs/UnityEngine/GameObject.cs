// Stand-in for Unity's GameObject: a node of the scene tree holding components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool standIn;   // built by the scene stand-in: GetComponent<T> adds a missing T
        internal bool inScene;   // false for asset placeholders (prefabs in bundles) and destroyed objects
        bool m_active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            components.Add(new Transform { go = this });
            this.inScene = inScene;
            if (inScene) SceneStandIn.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy { get { return m_active && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            SceneStandIn.ActiveChanged(this, was);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (activeInHierarchy) SceneStandIn.Wake(c);
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            Component c = components.FirstOrDefault(x => type.IsInstanceOfType(x) && !x.destroyed);
            if (c == null && standIn && !destroyed && SceneStandIn.CanAdd(type)) c = SceneStandIn.AddWired(this, type);
            return c;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            // On a stand-in object a missing T is added to the object itself.
            return GetComponentsInChildren<T>().FirstOrDefault() ?? (standIn ? GetComponent<T>() : null);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(components.OfType<T>());
            foreach (Transform t in transform) t.gameObject.Collect(list, includeInactive);
        }

        // Calls the named method (public or not, none or one argument) on every component of an active object.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (!c.destroyed) SceneStandIn.Call(c, methodName, value);
        }

        // A name finds the first active object so named; a path ("a/b/c") finds an active object whose path ends so.
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in SceneStandIn.AllActive())
            {
                Transform t = g.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
                if (i < 0 && (!name.StartsWith("/") || t == null)) return g;
            }
            return null;
        }
    }
}
