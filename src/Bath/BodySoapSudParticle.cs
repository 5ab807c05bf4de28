/*
 * One drawn piece of a sud: it creates its own mesh components on first access and holds the size
 * ratio and rest offset that BodySoapSud uses to scale and place it.
 */
using UnityEngine;


namespace JaltaRen.Bath {
	public class BodySoapSudParticle : MonoBehaviour {
		#region Components
		private MeshFilter m_MeshFilter;
		public MeshFilter MeshFilter {
			get {
				if (m_MeshFilter == null) {
					// Adds a new component instead of looking one up, so it expects to sit on a
					// bare GameObject.
					m_MeshFilter = gameObject.AddComponent<MeshFilter>();
				}
				return m_MeshFilter;
			}
		}

		private MeshRenderer m_MeshRenderer;
		public MeshRenderer MeshRenderer {
			get {
				if (m_MeshRenderer == null) {
					m_MeshRenderer = gameObject.AddComponent<MeshRenderer>();
				}
				return m_MeshRenderer;
			}
		}

		private Transform m_Transform;
		public Transform Transform {
			get {
				if (m_Transform == null) {
					m_Transform = GetComponent<Transform>();
				}
				return m_Transform;
			}
		}
		#endregion

		#region Payload
		public float Scale {
			get {
				return Transform.localScale.x;
			}
			set {
				Transform.localScale = value * Vector2.one;
				// Converting from Vector2 sets the z scale to 0, and at or below 0.01 the object
				// is deactivated, so a fully shrunk sud draws nothing.
				gameObject.SetActive(value > 0.01f);
			}
		}

		public float SizeRatio { get; set; }
		public Vector2 Offset { get; set; }
		#endregion
	}
}
