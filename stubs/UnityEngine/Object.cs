// Stand-in for UnityEngine.Object: Unity's null rules, names, Destroy, Instantiate (deep clone with remapping), Find, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public class Object {
        [NonSerialized] internal string m_Name = "";
        [NonSerialized] internal int m_InstanceID;
        [NonSerialized] internal bool m_Destroyed, m_Dying;
        internal static int s_NextID;

        public Object() { m_InstanceID = ++s_NextID; }

        public string name {
            get { return this is Component c ? c.m_GameObject?.m_Name : m_Name; }
            set { if (this is Component c) c.m_GameObject.m_Name = value; else m_Name = value; }
        }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is null ? m_Destroyed : ReferenceEquals(this, other); }
        public override int GetHashCode() { return m_InstanceID; }

        public static bool operator ==(Object x, Object y) {
            if (x is null) return y is null || y.m_Destroyed;
            if (y is null) return x.m_Destroyed;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return o is not null && !o.m_Destroyed; }

        public static void Destroy(Object obj) { if (obj) Lifecycle.s_ToDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { Lifecycle.DestroyNow(obj); }
        /// <summary>
        /// Unity honours DontDestroyOnLoad only for root GameObjects and warns otherwise, but this
        /// stub sets the flag on whatever GameObject the target resolves to, child or root.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
            var go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go is not null) go.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object {
            foreach (var go in Lifecycle.s_Live)
                if (go.activeInHierarchy) foreach (var c in go.m_Components) if (c is T t) return t;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object {
            var list = new List<T>();
            foreach (var go in Lifecycle.s_Live)
                if (go.activeInHierarchy) foreach (var c in go.m_Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, false, default, default); }

        static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation) {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src is null) {
                var o = (Object)original.MemberwiseClone();
                o.m_InstanceID = ++s_NextID;
                o.m_Name = original.m_Name + "(Clone)";
                CopyFields(original, o, original.GetType(), null);
                return o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(src, null, map);
            foreach (var pair in map) if (pair.Key is Component c) CopyFields(c, pair.Value, c.GetType(), map);
            var t = clone.m_Transform;
            t.localPosition = place ? position : src.m_Transform.position;
            t.localRotation = place ? rotation : src.m_Transform.rotation;
            clone.m_Name = src.m_Name + "(Clone)";
            if (!clone.m_IsAsset) Lifecycle.RefreshTree(clone);
            return original is Component oc ? map[oc] : clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
            var go = new GameObject(src.m_Name) { m_ActiveSelf = src.m_ActiveSelf, layer = src.layer, tag = src.tag };
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            if (parent is not null) { go.m_Transform.m_Parent = parent; parent.m_Children.Add(go.m_Transform); }
            foreach (var c in src.m_Components) {
                if (c is Transform) continue;
                var n = (Component)New(c.GetType());
                n.m_GameObject = go;
                go.m_Components.Add(n);
                Lifecycle.Register(n);
                map[c] = n;
            }
            foreach (var child in src.m_Transform.m_Children) CloneTree(child.m_GameObject, go.m_Transform, map);
            return go;
        }

        // Serialized fields: public or [SerializeField] in game code, every non-[NonSerialized] one in engine code.
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map) {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) {
                bool engine = t.Assembly == s_Engine;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map, engine));
                }
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map, bool engine) {
            if (v == null) return null;
            if (v is Object o) return map != null && map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Assembly == s_Engine) return v;
            if (v is Array a) {
                var e = t.GetElementType();
                if (e.IsPrimitive || e.IsEnum || e == typeof(string) || e.IsValueType && e.Assembly == s_Engine) return a.Clone();
                var r = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, engine), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) r.Add(Copy(x, map, engine));
                return r;
            }
            if (!Serializable(t)) return engine ? v : null;
            var c = t.IsValueType ? v : New(t);
            CopyFields(v, c, t, map);
            return c;
        }

        static bool Serializable(Type t) {
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
            return Element(t);
        }
        static bool Element(Type t) {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == s_Engine
                || !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                   && t.Assembly != typeof(object).Assembly;
        }

        internal static object New(Type t) {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
