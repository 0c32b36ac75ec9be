// Stand-in for the Unity engine: GameObject with its component list, active state and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        // False for the host's prefabs: they are assets, not part of the scene, so nothing in them runs.
        internal bool inScene = true;
        private bool m_Active = true;
        private Transform m_Transform;

        /// <summary>
        /// Any string is accepted here; Unity raises an error when a tag that is not defined in the
        /// project's tag list is assigned.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is stored here; Unity only accepts layers 0 to 31 and logs an error for other
        /// values.
        /// </summary>
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Contains(typeof(RectTransform));
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.go = this;
            this.components.Add(m_Transform);
            Engine.roots.Add(this);
            foreach (Type t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.go = this;
            components.Add(m_Transform);
            if (inScene) Engine.roots.Add(this);
        }

        public Transform transform { get { return m_Transform; } }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !m_Active) return false;
                Transform p = m_Transform.parentInternal;
                return p == null ? inScene : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            Engine.ActivationChanged(this, was);
        }

        internal void ReplaceTransform(Transform t)
        {
            Transform old = m_Transform;
            t.go = this;
            t.CopyHierarchyFrom(old);
            components[components.IndexOf(old)] = t;
            m_Transform = t;
            old.destroyed = true;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform)) ReplaceTransform(new RectTransform());
                return m_Transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            Serializer.InitDefaults(c);
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T c in Engine.Descendants(this, includeInactive).SelectMany(g => g.GetComponents<T>()))
                return c;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Engine.Descendants(this, includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parentInternal)
            {
                if (!Engine.ActiveChain(t.gameObject)) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject root in Engine.roots.ToArray())
                foreach (GameObject g in Engine.Descendants(root, false))
                {
                    if (g.name != path[path.Length - 1]) continue;
                    Transform t = g.transform;
                    bool match = true;
                    for (int i = path.Length - 2; i >= 0 && match; i--)
                    {
                        t = t.parentInternal;
                        match = t != null && t.name == path[i];
                    }
                    if (match) return g;
                }
            return null;
        }
    }
}
