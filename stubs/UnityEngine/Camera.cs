// Stand-in for Unity's Camera: orthographic conversions from Screen size, orthographicSize and the camera's pose.
namespace UnityEngine {
    public class Camera : Behaviour {
        [SerializeField] float m_OrthographicSize = 5;

        /// <summary>
        /// Setting this is ignored here, so the conversions stay orthographic; in Unity, setting it
        /// to false switches the camera to perspective projection.
        /// </summary>
        public bool orthographic { set { } }
        public float orthographicSize { set { m_OrthographicSize = value; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main {
            get {
                foreach (var c in Lifecycle.s_Cameras) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) {
            float h = 2 * m_OrthographicSize;
            var local = new Vector3((position.x - 0.5f) * h * aspect, (position.y - 0.5f) * h, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 position) {
            float h = 2 * m_OrthographicSize;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x / (h * aspect) + 0.5f, local.y / h + 0.5f, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }
}
