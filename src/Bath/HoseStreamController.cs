/*
 * Runs the hose: each frame it updates the nozzle and, while the nozzle is grabbed, takes a stream
 * particle from a child pool every FramesBetweenParticles frames. Each particle gets the head
 * collider overlay's collider and two callbacks. A hit reports to the IHoseStreamObserver in the
 * parents, splashes both controllers at the hit point and returns the particle. Reaching the floor
 * may spawn a short-lived bubble, at most once per SecondsBetweenBubbles across all particles.
 */
namespace JaltaRen.Bath {
	using SagoUtils;
	using UnityEngine;

	public class HoseStreamController : MonoBehaviour {

		[SerializeField] public HoseNozzle Nozzle;
		[SerializeField] public HoseSplashController SplashController;
		[SerializeField] public HoseSprayController SprayController;
		[SerializeField] public TubBubbleController BubbleController;
		[SerializeField, Range(1f, 3f)] public int FramesBetweenParticles;
		[SerializeField, Range(0.1f, 1f)] public float SecondsBetweenBubbles;
		[SerializeField, Range(0f, 1f)] public float BubbleProbability;

		private HeadColliderOverlay m_HeadColliderOverlay;
		private IHoseStreamObserver m_Observer;
		private HoseStreamParticlePool m_ParticlePool;

		private float BubbleTimestamp { get; set; }
		private HeadColliderOverlay HeadColliderOverlay {
			get {
				if (!m_HeadColliderOverlay) { m_HeadColliderOverlay = FindObjectOfType<HeadColliderOverlay>(); }
				return m_HeadColliderOverlay;
			}
		}
		private IHoseStreamObserver Observer {
			get {
				if (m_Observer == null) { m_Observer = GetComponentInParent(typeof(IHoseStreamObserver)) as IHoseStreamObserver; }
				return m_Observer;
			}
		}
		private HoseStreamParticlePool ParticlePool {
			get {
				if (!m_ParticlePool) { m_ParticlePool = GetComponentInChildren<HoseStreamParticlePool>(); }
				return m_ParticlePool;
			}
		}

		private void Start() {
			ParticlePool.gameObject.SetActive(false);
		}
		private void Update() {
			Nozzle.ApplyUpdate();
			UpdateStream();
		}
		private void UpdateStream() {
			// With FramesBetweenParticles 2, particles are emitted on even frame counts, so every
			// other frame.
			if (Nozzle.IsGrabbed && Time.frameCount % FramesBetweenParticles == 0) { CreateStreamParticle(); }
		}
		private void CreateStreamParticle() {
			var particle = ParticlePool.Depool();
			// When the pool yields no particle, none is emitted this frame.
			if (!particle) { return; }
			// Without an overlay the collider is null, so particles only fall to the floor.
			particle.Collider = HeadColliderOverlay ? HeadColliderOverlay.Collider : null;
			particle.CollideAction = OnParticleCollide;
			particle.FloorAction = OnParticleFloor;
			particle.Position = Nozzle.Bottom;
		}
		private void OnParticleCollide(HoseStreamParticle particle, Collider2D collider) {
			Observer.OnStreamCollision(particle, collider);
			SplashController.SplashAt(particle.Position);
			SprayController.SplashAt(particle.Position);
			particle.Repool();
		}
		private void OnParticleFloor(HoseStreamParticle particle) {
			var elapsed = Time.time - BubbleTimestamp;
			// The timestamp is taken before the probability roll, so a failed roll still uses up
			// the interval.
			if (elapsed > SecondsBetweenBubbles) {
				BubbleTimestamp = Time.time;
				MakeBubbleForParticle(particle);
			}
		}
		private void MakeBubbleForParticle(HoseStreamParticle particle) {
			if (Random.value < BubbleProbability) {
				var deviation = 0.2f;
				// Shifts the bubble up to 0.2 units left or right of the particle.
				var offset = MathUtil.RandomSign() * Random.value * deviation * Vector2.right;
				var position = particle.Position + offset;
				var velocity = particle.Velocity;
				// The bubble keeps the particle's horizontal motion but always rises.
				velocity.y = Mathf.Abs(velocity.y);
				var bubble = BubbleController.CreateBubble(position, velocity);
				if (bubble) {
					bubble.LifeTime *= 0.3f;
					// Places the bubble at 0.01 less than the pool's z, keeping its x and y.
					bubble.Transform.position = (Vector3)bubble.Position + (ParticlePool.Transform.position.z - 0.01f) * Vector3.forward;
				}
			}
		}

	}

}
