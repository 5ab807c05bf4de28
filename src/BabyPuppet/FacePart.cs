using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// One feature of the face (eye, mouth, ...); the face shifts it from its resting place.
	/// </summary>
	public class FacePart : MonoBehaviour
	{
		[SerializeField] public FacePartKey Key;

		private Renderer m_Renderer;
		private bool m_HasRest;
		private Vector3 m_RestingPosition;

		public Renderer Renderer {
			get {
				if (!m_Renderer) m_Renderer = GetComponentInChildren<Renderer>(true);
				return m_Renderer;
			}
		}

		internal void Shift(Vector2 offset)
		{
			if (!m_HasRest) {
				m_HasRest = true;
				m_RestingPosition = transform.localPosition;
			}
			transform.localPosition = m_RestingPosition + (Vector3)offset;
		}
	}
}
