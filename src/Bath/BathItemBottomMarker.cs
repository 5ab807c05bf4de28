/*
 * Child marker whose world position is the bottom point BathItem uses for surface crossing and
 * buoyancy depth.
 */
namespace JaltaRen.Bath {
	using UnityEngine;

	public class BathItemBottomMarker : MonoBehaviour {

		private Transform m_Transform;

		public Vector2 Position {
			get { return Transform.position; }
		}
		public Transform Transform {
			get {
				if (!m_Transform) { m_Transform = GetComponent<Transform>(); }
				return m_Transform;
			}
		}
	}
}
