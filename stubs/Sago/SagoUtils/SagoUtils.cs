// Stand-in for SagoUtils' MathUtil and its editor-only attributes (DisableAttribute, EnumMaskAttribute).
using System;
using UnityEngine;

namespace SagoUtils {
	public static class MathUtil {
		public static float RandomSign() {
			return UnityEngine.Random.value < 0.5f ? -1f : 1f;
		}

		public static Vector2 Bezier(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t) {
			float u = 1f - t;
			return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
		}

		// y up, azimuth 0 faces the camera (-z); polar is measured from +y.
		public static Vector3 SphericalToCartesian(float radius, float polar, float azimuth) {
			float s = Mathf.Sin(polar);
			return new Vector3(radius * s * Mathf.Sin(azimuth), radius * Mathf.Cos(polar), -radius * s * Mathf.Cos(azimuth));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class DisableAttribute : PropertyAttribute {
		public DisableAttribute(Type type, string methodName) {
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class EnumMaskAttribute : PropertyAttribute {
		public EnumMaskAttribute(Type enumType) {
		}
	}
}
