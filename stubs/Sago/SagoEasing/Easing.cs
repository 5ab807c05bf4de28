// Stand-in for SagoEasing: (start, end, t) easing functions, unclamped in t, exact end at t = 1.
using UnityEngine;

namespace SagoEasing {
	public static class Sine {
		public static float EaseInOut(float start, float end, float t) {
			return start + (end - start) * 0.5f * (1f - Mathf.Cos(Mathf.PI * t));
		}

		public static float EaseOut(float start, float end, float t) {
			return start + (end - start) * Mathf.Sin(0.5f * Mathf.PI * t);
		}
	}

	public static class Quadratic {
		public static float EaseOut(float start, float end, float t) {
			return start + (end - start) * t * (2f - t);
		}
	}

	public static class Back {
		private const float Overshoot = 1.70158f;

		public static float EaseOut(float start, float end, float t) {
			float u = t - 1f;
			return start + (end - start) * (u * u * ((Overshoot + 1f) * u + Overshoot) + 1f);
		}

		public static float EaseInOut(float start, float end, float t, float overshoot = Overshoot) {
			float s = overshoot * 1.525f;
			float u = 2f * t;
			if (u < 1f) return start + (end - start) * 0.5f * (u * u * ((s + 1f) * u - s));
			u -= 2f;
			return start + (end - start) * 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
		}

		public static Vector2 EaseInOut(Vector2 start, Vector2 end, float t) {
			return new Vector2(EaseInOut(start.x, end.x, t), EaseInOut(start.y, end.y, t));
		}
	}
}
