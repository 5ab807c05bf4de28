// Stand-in for Unity's player loop: object registry, messages by name, activation, Start, frame phases, destroys, builders.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    internal static class Lifecycle {
        internal static readonly List<GameObject> s_Live = new List<GameObject>();
        internal static readonly List<GameObject> s_Assets = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> s_Cameras = new List<Camera>();
        internal static readonly List<Object> s_ToDestroy = new List<Object>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int s_Frame, s_Defer, s_AssetBuild;

        internal static void Register(GameObject go) {
            go.m_IsAsset = s_AssetBuild > 0;
            (go.m_IsAsset ? s_Assets : s_Live).Add(go);
        }
        internal static void Register(Component c) {
            if (c.m_GameObject.m_IsAsset) return;
            if (c is MonoBehaviour b) s_Behaviours.Add(b);
            else if (c is Camera cam) s_Cameras.Add(cam);
        }

        static MethodInfo Method(Type type, string name, int maxParams) {
            if (s_Methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= maxParams) { found = m; break; }
            return s_Methods[(type, name)] = found;
        }

        internal static object Send(MonoBehaviour b, string name) { return Send(b, name, null, 0); }
        internal static object Send(MonoBehaviour b, string name, object arg, int maxParams) {
            var m = Method(b.GetType(), name, maxParams);
            if (m == null) return null;
            try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Error(e.InnerException); return null; }
        }
        internal static void Error(Exception e) {
            Host.Print("error: " + e.GetType().Name + ": " + e.Message + " (at " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name + ")");
        }

        // Brings one behaviour to the state its object asks for: Awake once, then OnEnable/OnDisable; inactive stops coroutines.
        internal static void Refresh(MonoBehaviour b) {
            if (b.m_Destroyed || b.m_GameObject.m_IsAsset) return;
            bool active = !b.m_Dying && b.m_GameObject.activeInHierarchy;
            if (active && !b.m_Awoken) {
                if (s_Defer > 0) return;
                b.m_Awoken = true;
                Send(b, "Awake");
                active = !b.m_Dying && b.m_GameObject.activeInHierarchy;
            }
            bool on = active && b.enabled && b.m_Awoken;
            if (on && !b.m_On) { b.m_On = true; Send(b, "OnEnable"); }
            else if (!on && b.m_On) { b.m_On = false; Send(b, "OnDisable"); }
            if (!active) Coroutine.Stop(b, c => true);
        }
        internal static void RefreshTree(GameObject go) {
            foreach (var b in Behaviours(go)) Refresh(b);
        }
        static List<MonoBehaviour> Behaviours(GameObject root) {
            var list = new List<MonoBehaviour>();
            foreach (var go in Tree(root)) foreach (var c in go.m_Components) if (c is MonoBehaviour b) list.Add(b);
            return list;
        }
        static List<GameObject> Tree(GameObject root) {
            var list = new List<GameObject>();
            AddTree(root, list);
            return list;
        }
        static void AddTree(GameObject go, List<GameObject> list) {
            list.Add(go);
            foreach (var t in go.m_Transform.m_Children) AddTree(t.m_GameObject, list);
        }

        internal static void Build(Action build) {
            s_Defer++;
            try { build(); } finally { s_Defer--; }
            if (s_Defer == 0) foreach (var b in s_Behaviours.ToArray()) if (!b.m_Awoken) Refresh(b);
        }

        static void StartOnce(MonoBehaviour b) {
            if (b.m_Started) return;
            b.m_Started = true;
            if (Send(b, "Start") is System.Collections.IEnumerator e) b.StartCoroutine(e);
        }
        static void Phase(string name) {
            foreach (var b in s_Behaviours.ToArray()) {
                if (!b.m_On) continue;
                StartOnce(b);
                if (b.m_On) Send(b, name);
            }
        }

        internal static void Step() {
            s_Frame++;
            Input.Latch();
            foreach (var b in s_Behaviours.ToArray()) if (b.m_On) StartOnce(b);
            // FixedUpdate and the physics step run exactly once per Step here, while Unity runs
            // them zero or more times per frame depending on elapsed time against the fixed
            // timestep.
            Phase("FixedUpdate");
            Physics2D.Simulate(Time.fixedDeltaTime);
            Phase("Update");
            Coroutine.StepAll();
            Phase("LateUpdate");
            AudioSource.Tick(Time.deltaTime);
            for (int i = 0; i < s_ToDestroy.Count; i++) DestroyNow(s_ToDestroy[i]);
            s_ToDestroy.Clear();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static void DestroyNow(Object o) {
            if (o is null || o.m_Destroyed) return;
            if (o is GameObject root) {
                var gos = Tree(root);
                foreach (var go in gos) go.m_Dying = true;
                var bs = Behaviours(root);
                foreach (var b in bs) Refresh(b);
                foreach (var b in bs) if (b.m_Awoken && !b.m_Destroyed) Send(b, "OnDestroy");
                foreach (var go in gos) {
                    go.m_Destroyed = true;
                    foreach (var c in go.m_Components) c.m_Destroyed = true;
                    (go.m_IsAsset ? s_Assets : s_Live).Remove(go);
                    s_Cameras.RemoveAll(c => c.m_GameObject == (object)go);
                }
                root.m_Transform.m_Parent?.m_Children.Remove(root.m_Transform);
                root.m_Transform.m_Parent = null;
            } else if (o is Component c) {
                // Destroying a Transform is silently ignored here, while Unity logs an error for
                // it.
                if (c is Transform) return;
                c.m_Dying = true;
                if (c is MonoBehaviour b) {
                    Refresh(b);
                    if (b.m_Awoken) Send(b, "OnDestroy");
                }
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                if (c is Camera cam) s_Cameras.Remove(cam);
            } else o.m_Destroyed = true;
        }

        internal static void Reset() {
            foreach (var list in new[] { s_Live, s_Assets })
                foreach (var go in list) {
                    go.m_Destroyed = go.m_Dying = true;
                    foreach (var c in go.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour b) b.m_On = false; }
                }
            foreach (var c in s_Coroutines) c.m_Done = true;
            s_Live.Clear(); s_Assets.Clear(); s_Behaviours.Clear(); s_Cameras.Clear(); s_ToDestroy.Clear(); s_Coroutines.Clear();
            s_Frame = s_Defer = s_AssetBuild = 0;
            Object.s_NextID = 0;
        }
    }
}
