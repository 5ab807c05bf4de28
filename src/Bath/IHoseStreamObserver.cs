/*
 * Told when a hose stream particle hits a 2D collider.
 */
using UnityEngine;

namespace JaltaRen.Bath {
	public interface IHoseStreamObserver {
		void OnStreamCollision(HoseStreamParticle particle, Collider2D collider);
	}
}
