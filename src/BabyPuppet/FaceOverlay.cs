using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Art laid over the face: follows the face, keeping its own depth, and turns its Sockets
	/// round the head as the face looks about.
	/// </summary>
	public class FaceOverlay : MonoBehaviour
	{
		[SerializeField] public Face Face;
		[SerializeField] public Transform Sockets;
		[SerializeField] public float Radius = 0.4f;

		public virtual void Align()
		{
			if (!Face) return;
			Vector3 position = Face.Transform.position;
			position.z = transform.position.z;
			transform.position = position;
			transform.rotation = Face.Transform.rotation;
			if (Sockets) {
				// The sockets turn so that the front of a head of this radius moves with the face parts.
				Vector2 offset = Face.LookOffset / Radius;
				Sockets.localRotation = Quaternion.Euler(Mathf.Asin(Mathf.Clamp(offset.y, -1, 1)) * Mathf.Rad2Deg, -Mathf.Asin(Mathf.Clamp(offset.x, -1, 1)) * Mathf.Rad2Deg, 0);
			}
		}

		protected virtual void Update()
		{
			Align();
		}
	}
}
