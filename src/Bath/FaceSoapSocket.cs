/*
 * A face soap marker placed by spherical coordinates. It holds a radius and polar and azimuthal
 * angles in degrees, which are converted to a local position. The editor preview applies both the
 * scale and the placement.
 */
using UnityEngine;

using SagoUtils;

namespace JaltaRen.Bath {
	public class FaceSoapSocket : BodySoapMarker {
		#region Inspector
		[SerializeField]
		[Range(-90f, 90f)]
		[Header("Spherical")]
		public float PolarAngle;
		
		[SerializeField]
		[Range(-130f, 130f)]
		public float AzimuthalAngle;

		[SerializeField]
		[Range(0.01f, 2f)]
		public float Radius;
		#endregion

		#region Readonly
		/// <summary>
		/// True when the socket lies at a greater world z than its parent.
		/// </summary>
		public bool IsBehindHead { get { return Transform.position.z > Transform.parent.position.z; } }

		public Vector2 LocalPosition { get { return Transform.localPosition; } }
		public Vector2 Position { get { return Transform.position; } }
		#endregion

		#region Setup
		public void ApplySphericalCoords() {
			Transform.localPosition = SagoUtils.MathUtil.SphericalToCartesian(
				Radius,
				(PolarAngle + 90) * Mathf.Deg2Rad,
				AzimuthalAngle * Mathf.Deg2Rad
			);
			// The rotation is reset so that only the position comes from the coordinates.
			Transform.localRotation = Quaternion.identity;
		}
		#endregion
		
		#region Editor
		protected override void ApplyInspectorProperties() {
			base.ApplyInspectorProperties();
			ApplySphericalCoords();
		}
		#endregion
	}
}
