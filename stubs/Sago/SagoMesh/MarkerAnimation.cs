// Stand-in for SagoMesh's MarkerAnimation asset: per-frame position, rotation (degrees about z) and scale.
using System;
using UnityEngine;

namespace SagoMesh {
	[Serializable]
	public class MarkerAnimationFrame {
		public Vector3 Position;
		public float Rotation;
		public Vector2 Scale = Vector2.one;
	}

	public class MarkerAnimation : ScriptableObject {
		public MarkerAnimationFrame[] Frames = new MarkerAnimationFrame[0];
	}
}
