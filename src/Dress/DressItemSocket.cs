/*
 * Marks a point where a DressItem can attach. It holds a key, the container the item is parented
 * to, and snap settings. DressItem.AttachToSocket assigns Item, and RemoveFromSocket clears it.
 */
using UnityEngine;

namespace JaltaRen.Dress
{
	using BabyPuppet;

	public class DressItemSocket : MonoBehaviour
	{
		[SerializeField] public DressItemSocketKey Key;
		[SerializeField] public Transform ItemContainer;
		[SerializeField][Range(0, 1)] public float SnapDistance = 0.5f;
		[SerializeField][Range(0, 0.1f)] public float SnapSpeed = 0.05f;

		private Transform m_Transform;

		public DressItem Item { get; set; }

		public Vector2 Position
		{
			get { return Transform.position; }
			set { Transform.position = (Vector3) value + Transform.position.z * Vector3.forward; }
		}

		/// <summary>
		/// Squared values let callers compare against squared distances without taking a square
		/// root; the default 0.5 gives 0.25.
		/// </summary>
		public float SqrSnapDistance
		{
			get { return SnapDistance * SnapDistance; }
		}

		public float SqrSnapSpeed
		{
			get { return SnapSpeed * SnapSpeed; }
		}

		public Transform Transform
		{
			get
			{
				if (!m_Transform) m_Transform = GetComponent<Transform>();
				return m_Transform;
			}
		}
	}
}
