// Stand-in for Unity's rendering data (Mesh, Material, Shader, Texture, renderers): holds data, draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering {
    public enum ShadowCastingMode { Off = 0 }
}

namespace UnityEngine {
    public sealed class Mesh : Object {
        Vector3[] m_Vertices = new Vector3[0];
        Bounds m_Bounds;

        public Mesh() { }

        public Vector3[] vertices { set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        public int[] triangles { set { } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public void RecalculateBounds() {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }
        public void OptimizeIndexBuffers() { }
    }

    public sealed class MeshFilter : Component {
        [SerializeField] Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Mesh mesh { set { m_Mesh = value; } }
    }

    public class Renderer : Component {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [NonSerialized] bool m_Instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Rendering.ShadowCastingMode shadowCastingMode { set { } }
        public bool receiveShadows { set { } }

        public Material sharedMaterial {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = false; }
        }
        public Material material {
            get {
                if (m_Materials.Length == 0) return null;
                if (!m_Instanced) Instance();
                return m_Materials[0];
            }
            set { sharedMaterial = value; m_Instanced = true; }
        }
        void Instance() {
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i]) { var m = new Material(m_Materials[i]); m.name = m_Materials[i].name + " (Instance)"; m_Materials[i] = m; }
            m_Instanced = true;
        }

        public Bounds bounds {
            get {
                var filter = GetComponent<MeshFilter>();
                Mesh mesh = filter ? filter.sharedMesh : null;
                if (!mesh) return new Bounds(transform.position, Vector3.zero);
                Bounds lb = mesh.bounds;
                Vector3 c = lb.center, e = lb.extents;
                var b = new Bounds(transform.TransformPoint(c - e), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class Shader : Object {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name) {
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s) || !s) { s = new Shader(); s.name = name; s_Shaders[name] = s; }
            return s;
        }
    }

    public class Material : Object {
        Shader m_Shader;
        Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source) {
            m_Shader = source.m_Shader;
            m_Props = new Dictionary<string, object>(source.m_Props);
            name = source.name;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public bool HasProperty(string name) { return m_Props.ContainsKey(name); }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { object v; return m_Props.TryGetValue(name, out v) && v is Color c ? c : (name == "_Color" ? Color.white : default(Color)); }
        public float GetFloat(string name) { object v; return m_Props.TryGetValue(name, out v) && v is float f ? f : 0f; }
        public void SetInt(string name, int value) { m_Props[name] = (float)value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public Texture GetTexture(string name) { object v; return m_Props.TryGetValue(name, out v) ? v as Texture : null; }
    }

    public class Texture : Object {
        protected int m_Width, m_Height;
        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
    }

    public sealed class Texture2D : Texture {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
    }
}
