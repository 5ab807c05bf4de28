using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen.Dance {
	/// <summary>
	/// A pose asset: body part motions and a look offset, applied by PoseAdapter.
	/// </summary>
	public class Pose : ScriptableObject {
		[SerializeField] public List<PoseBodyParameter> BodyParameters = new List<PoseBodyParameter>();
		[SerializeField] public PoseLookOffset LookOffset = new PoseLookOffset();
	}
}
