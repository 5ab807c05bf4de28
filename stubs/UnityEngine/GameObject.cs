// Stand-in for Unity's GameObject: name, tag, layer, active flags, components and their lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class GameObject : Object {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true, m_IsAsset, m_DontDestroy;
        [NonSerialized] int m_Layer;
        [NonSerialized] string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) {
            m_Name = name;
            m_Transform = new Transform { m_GameObject = this };
            m_Components.Add(m_Transform);
            Lifecycle.Register(this);
        }

        /// <summary>
        /// Matches the whole name only, while Unity's Find also accepts a '/'-separated hierarchy
        /// path.
        /// </summary>
        public static GameObject Find(string name) {
            foreach (var go in Lifecycle.s_Live) if (go.m_Name == name && go.activeInHierarchy) return go;
            return null;
        }

        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// Any int is stored here, while Unity rejects layers outside 0 to 31 with an error.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy {
            get { return m_ActiveSelf && !m_Dying && (m_Transform.m_Parent is null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
        }
        public void SetActive(bool value) {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            if (!m_IsAsset && (m_Transform.m_Parent is null || m_Transform.m_Parent.m_GameObject.activeInHierarchy)) Lifecycle.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Object.New(componentType);
            c.m_GameObject = this;
            m_Components.Add(c);
            Lifecycle.Register(c);
            if (c is MonoBehaviour b) Lifecycle.Refresh(b);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() {
            var list = new List<T>();
            foreach (var c in m_Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) {
            var list = new List<Component>();
            if (includeInactive || activeInHierarchy) InChildren(type, includeInactive, list, true);
            return list.Count > 0 ? list[0] : null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var list = new List<Component>();
            if (includeInactive || activeInHierarchy) InChildren(typeof(T), includeInactive, list, false);
            var result = new T[list.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)(object)list[i];
            return result;
        }
        void InChildren(Type type, bool all, List<Component> list, bool one) {
            if (!all && !m_ActiveSelf) return;
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) { list.Add(c); if (one) return; }
            foreach (var child in m_Transform.m_Children) {
                child.m_GameObject.InChildren(type, all, list, one);
                if (one && list.Count > 0) return;
            }
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type) {
            for (var t = m_Transform; t is not null; t = t.m_Parent) {
                if (!t.m_GameObject.activeInHierarchy) continue;
                var c = t.m_GameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
    }
}
