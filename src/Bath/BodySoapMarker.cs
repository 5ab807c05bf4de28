/*
 * Marks a spot where a soap sud should be created and holds that sud's full scale. While editing,
 * and not playing, selecting the marker applies this scale to it so its size previews the sud.
 */
using UnityEngine;

namespace JaltaRen.Bath {
	public class BodySoapMarker : MonoBehaviour {
		#region Inspector
		[Header("Soap")]
		[SerializeField]
		[Range(0.66f, 3f)]
		public float FullScale;
		#endregion
		
		#region Members
		/// <summary>
		/// Reading returns only the x scale; setting writes the same value to all three axes.
		/// </summary>
		public float Scale {
			get {
				return Transform.localScale.x;
			}
			set {
				Transform.localScale = value * Vector3.one;
			}
		}
		#endregion

		#region Components
		private Renderer m_Renderer;
		public Renderer Renderer {
			get {
				if (!m_Renderer) {
					m_Renderer = GetComponent<Renderer>();
				}
				return m_Renderer;
			}
		}

		private Transform m_Transform;
		public Transform Transform {
			get {
				if (!m_Transform) {
					m_Transform = GetComponent<Transform>();
				}
				return m_Transform;
			}
		}
		#endregion

		#region Support
		public void ApplyFullScale() {
			Scale = FullScale;
		}
		#endregion
		
		#region Editor
		private void OnDrawGizmosSelected() {
			if (Application.isEditor && !Application.isPlaying) {
				ApplyInspectorProperties();
			}
		}

		/// <summary>
		/// Virtual so that subclasses can add their own editor preview, as FaceSoapSocket does with
		/// its spherical placement.
		/// </summary>
		protected virtual void ApplyInspectorProperties() {
			ApplyFullScale();
		}
		#endregion
	}
}
