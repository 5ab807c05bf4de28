/*
 * A Unity property attribute holding one AnimationCurve for property drawers to read.
 */
using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	public class CurveAttribute : PropertyAttribute
	{
		public AnimationCurve Curve;
	}
}
