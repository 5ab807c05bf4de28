using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// The baby's face: holds the shown expression, maps its parts by key and shifts them toward
	/// LookOffset each LateUpdate.
	/// </summary>
	public class Face : MonoBehaviour
	{
		private FaceExpression m_Expression;
		private Dictionary<FacePartKey, FacePart> m_Parts;
		private Transform m_Transform;

		public Vector2 LookOffset { get; set; }

		public Transform Transform {
			get {
				if (!m_Transform) m_Transform = GetComponent<Transform>();
				return m_Transform;
			}
		}

		public Vector2 Position {
			get { return Transform.position; }
		}

		public FaceExpression Expression {
			get {
				if (!m_Expression) {
					// Until one is played, the first expression under the puppet is the shown one.
					Puppet puppet = GetComponentInParent<Puppet>();
					m_Expression = (puppet ? puppet.Transform : Transform).GetComponentInChildren<FaceExpression>(true);
					if (m_Expression) m_Expression.Show(true);
				}
				return m_Expression;
			}
			internal set {
				if (m_Expression) m_Expression.Show(false);
				m_Expression = value;
				value.Show(true);
			}
		}

		private Dictionary<FacePartKey, FacePart> Parts {
			get {
				if (m_Parts == null) {
					m_Parts = new Dictionary<FacePartKey, FacePart>();
					foreach (FacePart part in GetComponentsInChildren<FacePart>(true)) {
						if (!m_Parts.ContainsKey(part.Key)) m_Parts.Add(part.Key, part);
					}
				}
				return m_Parts;
			}
		}

		public FacePart GetPart(FacePartKey key)
		{
			FacePart part;
			return Parts.TryGetValue(key, out part) ? part : null;
		}

		private void LateUpdate()
		{
			foreach (FacePart part in Parts.Values) {
				if (part) part.Shift(LookOffset);
			}
		}
	}
}
