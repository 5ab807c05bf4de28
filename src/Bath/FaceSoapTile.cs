/*
 * A face tile whose radius and angles are plain averages over its suds' sockets. They are
 * recomputed on every read and are 0 for an empty tile; FaceSoapOverlay uses them to place the
 * tile.
 */
using UnityEngine;


namespace JaltaRen.Bath {
	public class FaceSoapTile : BodySoapTile {
		#region Read Only
		public float Radius {
			get {
				return CalculateRadius();
			}
		}

		public float PolarAngle {
			get {
				return CalculatePolarAngle();
			}
		}

		public float AzimuthalAngle {
			get {
				return CalculateAzimuthalAngle();
			}
		}
		#endregion

		#region Support
		private float CalculateRadius() {
			var radius = 0f;

			// Get radii
			if (Suds.Count > 0) {
				// The foreach cast needs every sud to be a FaceSoapSud, or it throws
				// InvalidCastException.
				foreach (FaceSoapSud sud in Suds) {
					radius += sud.Socket.Radius;
				}
				radius /= Suds.Count;

				return radius;
			}

			return radius;
		}

		private float CalculatePolarAngle () {
			var polar = 0f;

			// Get polar
			if (Suds.Count > 0) {
				foreach (FaceSoapSud sud in Suds) {
					polar += sud.Socket.PolarAngle;
				}
				// Example: sockets at polar angles 10 and 30 give 20.
				polar /= Suds.Count;

				return polar;
			}

			return polar;
		}

		private float CalculateAzimuthalAngle () {
			var azimuthal = 0f;

			// Get azimuthal
			if (Suds.Count > 0) {
				foreach (FaceSoapSud sud in Suds) {
					azimuthal += sud.Socket.AzimuthalAngle;
				}
				azimuthal /= Suds.Count;

				return azimuthal;
			}

			return azimuthal;
		}
		#endregion
	}
}
