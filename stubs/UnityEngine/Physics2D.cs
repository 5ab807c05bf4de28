// Stand-in for Unity's Physics2D queries and step, and the LayerMask struct (built-in layer names only).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Physics2D {
        public const int DefaultRaycastLayers = ~(1 << 2);
        /// <summary>
        /// Unlike Unity, gravity cannot be assigned here and stays (0, -9.81).
        /// </summary>
        public static Vector2 gravity { get; } = new Vector2(0, -9.81f);

        static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders(int layerMask) {
            var list = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c && c.isActiveAndEnabled && ((1 << c.gameObject.layer) & layerMask) != 0) list.Add(c);
            return list;
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) {
            Vector2 min = Vector2.Min(pointA, pointB), max = Vector2.Max(pointA, pointB);
            var hits = new List<Collider2D>();
            foreach (var c in Colliders(layerMask)) {
                Vector2 cmin, cmax;
                // Only world rectangles are compared; Unity tests each collider's actual shape.
                if (c.GetWorldRect(out cmin, out cmax) && cmin.x <= max.x && cmax.x >= min.x && cmin.y <= max.y && cmax.y >= min.y) hits.Add(c);
            }
            return hits.ToArray();
        }

        internal static void Simulate(float dt) {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) if (body) body.Step(dt);

            var cs = Colliders(~0);
            var rects = new (bool ok, Vector2 min, Vector2 max)[cs.Count];
            for (int i = 0; i < cs.Count; i++) { Vector2 min, max; bool ok = cs[i].GetWorldRect(out min, out max); rects[i] = (ok, min, max); }
            var now = new HashSet<(Collider2D, Collider2D)>();
            var enters = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < cs.Count; i++) {
                for (int j = i + 1; j < cs.Count; j++) {
                    Collider2D a = cs[i], b = cs[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (!rects[i].ok || !rects[j].ok) continue;
                    if (rects[i].min.x > rects[j].max.x || rects[i].max.x < rects[j].min.x
                        || rects[i].min.y > rects[j].max.y || rects[i].max.y < rects[j].min.y) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (!ra && !rb || ra && ra == rb) continue;
                    now.Add((a, b));
                    if (!s_Touching.Contains((a, b)) && !s_Touching.Contains((b, a))) enters.Add((a, b));
                }
            }
            s_Touching = now;
            // Only OnTriggerEnter2D is raised here; Unity also sends OnTriggerStay2D,
            // OnTriggerExit2D and collision messages for pairs without triggers.
            foreach (var (a, b) in enters) {
                SendTrigger(a, b);
                SendTrigger(b, a);
            }
        }

        static void SendTrigger(Collider2D self, Collider2D other) {
            if (!self || !other) return;
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb && mb.m_Awoken) Lifecycle.Send(mb, "OnTriggerEnter2D", other, 1);
        }
    }

    public struct LayerMask {
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        int m_Mask;

        public int value { get { return m_Mask; } }
        /// <summary>
        /// Unity also converts LayerMask implicitly to int; here only int to LayerMask exists, so
        /// use value.
        /// </summary>
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName) {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(s_Names, layerName);
        }
        public static int GetMask(params string[] layerNames) {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l != -1) mask |= 1 << l; }
            return mask;
        }
    }
}
