/*
 * A sud that follows its face socket: each Update runs the base scale easing, then moves the sud
 * to the socket's position.
 */
using UnityEngine;

namespace JaltaRen.Bath {
	public class FaceSoapSud : BodySoapSud {
		#region Inspector
		public FaceSoapSocket Socket { get; set; }
		#endregion

		#region Members
		private Material Material { get; set; }
		#endregion

		#region Setup
		public void ApplySocket() {
			var point = (Vector3) Socket.Position;
			// The socket's world position is converted into the parent's local space, and its z is
			// dropped.
			var localPoint = (Vector2) Transform.parent.InverseTransformPoint(point);
			Transform.localPosition = localPoint;
		}
		#endregion
		
		#region Updates
		protected override void Update() {
			base.Update();
			ApplySocket();
		}
		#endregion
	}
}
