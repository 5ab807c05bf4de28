using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// An expression a face behaviour shows; enabled only while it is the shown one.
	/// </summary>
	public class FaceExpression : MonoBehaviour
	{
		[SerializeField, Range(0, 1)] public float ClampRotation;

		private float m_ShownTime;

		public float TimeSinceEnabled {
			get { return Time.time - m_ShownTime; }
		}

		internal void Show(bool shown)
		{
			enabled = shown;
			if (shown) m_ShownTime = Time.time;
		}
	}
}
