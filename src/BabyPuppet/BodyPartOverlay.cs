using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Art laid over a body part (shadow, soap, clothes): follows the part's pose, keeping its own depth.
	/// </summary>
	public class BodyPartOverlay : MonoBehaviour
	{
		[SerializeField] public BodyPart BodyPart;

		public virtual void Align()
		{
			if (!BodyPart) return;
			Transform part = BodyPart.transform;
			Vector3 position = part.position;
			position.z = transform.position.z;
			transform.position = position;
			transform.rotation = part.rotation;
			Vector3 parentScale = transform.parent ? transform.parent.lossyScale : Vector3.one;
			Vector3 scale = part.lossyScale;
			transform.localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
		}

		protected virtual void Update()
		{
			Align();
		}
	}
}
