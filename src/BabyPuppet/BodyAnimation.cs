using System;
using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// A body animation asset: one curve (values -1..1 over seconds) per part and motion.
	/// </summary>
	public class BodyAnimation : ScriptableObject
	{
		[Serializable]
		public class Track
		{
			public BodyPartKey PartKey;
			public BodyPartMotionKey MotionKey;
			public AnimationCurve Curve;
		}

		[SerializeField] public float Duration = 1;
		[SerializeField] public bool Loop = true;
		[SerializeField] public List<Track> Tracks = new List<Track>();
	}
}
