/*
 * Bath item that records its Start position so Reappear can put it back at rest, and spawns
 * bubbles at random points inside its bounds.
 */
namespace JaltaRen.Bath {
	using UnityEngine;

	public class BathSponge : BathItem {

		public void Reappear() {
			Position = StartPosition;
			Velocity = Vector2.zero;
		}
		private Vector2 StartPosition { get; set; }

		private void Start() {
			StartPosition = Position;
		}
		protected override Vector2 BubbleSpawnPoint() {
			var bounds = Bounds;
			var spawnPoint = (Vector2)bounds.min;
			spawnPoint.x += Random.value * bounds.size.x;
			spawnPoint.y += Random.value * bounds.size.y;
			return spawnPoint;
		}
	}
}
