/*
 * Routes bath interactions to the scene's behaviour controller and to the sound controller. Each
 * grab, drag, release, tub enter or exit, and discard from a bath item is handled here, and so is
 * each hose stream collision. Dragging a sponge adds lather to any ILather colliders under it,
 * faster for faster strokes. Each hose particle hit removes lather under the particle, may release
 * a bubble, and pulls the puppet's head along the stream. Component references are looked up on
 * first access and then cached.
 */
using UnityEngine;

using JaltaRen.Activity;
using JaltaRen.BabyPuppet;
using JaltaRen.Util;

namespace JaltaRen.Bath {
	public class BathSceneController : ActivitySceneController, IHoseStreamObserver, IBathItemObserver {
		#region Component Properties
		private BathBehaviourController m_BehaviourController;
		private BathBehaviourController BehaviourController {
			get {
				// Looked up on first access; later reads reuse the cached reference.
				m_BehaviourController = m_BehaviourController ?? GetComponent<BathBehaviourController>();
				return m_BehaviourController;
			}
		}

		private TubBubbleController m_BubbleController;
		private TubBubbleController BubbleController {
			get {
				m_BubbleController = m_BubbleController ?? GetComponentInChildren<TubBubbleController>();
				return m_BubbleController;
			}
		}
		
		private Camera m_Camera;
		private Camera Camera {
			get {
				m_Camera = m_Camera ?? Camera.main;
				return m_Camera;
			}
		}
		
		private BodyPartHandle m_HeadHandle;
		private BodyPartHandle HeadHandle {
			get {
				// Reads the head from Puppet.BodyPartsByKey, so the puppet must already have its
				// body parts registered when this is first read.
				m_HeadHandle = m_HeadHandle ?? Puppet.BodyPartsByKey[BodyPartKey.Head].GetComponent<BodyPartHandle>();
				return m_HeadHandle;
			}
		}
		
		private HoseNozzle m_HoseNozzle;
		private HoseNozzle HoseNozzle {
			get {
				m_HoseNozzle = m_HoseNozzle ?? GetComponentInChildren<HoseNozzle>();
				return m_HoseNozzle;
			}
		}
		
		private BathSponge m_Sponge;
		private BathSponge Sponge {
			get {
				m_Sponge = m_Sponge ?? GetComponentInChildren<BathSponge>();
				return m_Sponge;
			}
		}
		
		private BodyPartHandle m_TorsoHandle;
		private BodyPartHandle TorsoHandle {
			get {
				m_TorsoHandle = m_TorsoHandle ?? Puppet.BodyPartsByKey[BodyPartKey.Torso].GetComponent<BodyPartHandle>();
				return m_TorsoHandle;
			}
		}
		
		private BathToyStash m_ToyStash;
		private BathToyStash ToyStash {
			get {
				m_ToyStash = m_ToyStash ?? GetComponentInChildren<BathToyStash>();
				return m_ToyStash;
			}
		}
		#endregion

		#region Activity
		/// <summary>
		/// Behaviour completions need no response in this scene, so both overrides are empty.
		/// </summary>
		public override void OnBodyBehaviourComplete(BodyBehaviour behaviour) {}
		public override void OnFaceBehaviourComplete(FaceBehaviour behaviour) {}
		#endregion

		#region Puppet Events
		public override void OnPokePuppet(Puppet puppet) {
			BehaviourController.OnPoke();
		}
		#endregion

		#region IBathItemObserver
		public void OnGrabItem(BathItem item) {
			BehaviourController.OnGrabItem(item);

			// The pickup sound is chosen by item type; an item of any other type plays nothing
			// here.
			if (item is BathSponge) {
				BathSoundController.Instance.PickupSponge();

			} else if (item is BathToy) {
				BathSoundController.Instance.PickupToy();

			} else if (item is HoseNozzle) {
				BathSoundController.Instance.StartHoseSpray();
			}
		}

		public void OnDragItem(BathItem item) {
			BehaviourController.OnDragItem(item);

			// Only sponges lather, and they do so on every drag event, so lather builds up while
			// the sponge keeps moving.
			var sponge = item as BathSponge;
			if (sponge != null) {
				LatherUp(sponge);
			}
		}

		/// <summary>
		/// Setting the scrub target to 0 lets the scrub loop ease down to silence rather than cut
		/// off; the behaviour controller is not told about releases.
		/// </summary>
		public void OnReleaseItem(BathItem item) {
			if (item is BathSponge) {
				BathSoundController.Instance.Scrub(0f);

			} else if (item is HoseNozzle) {
				BathSoundController.Instance.StopHoseSpray();
			}
		}

		public void OnItemEnterTub(BathItem item, Tub tub) {
			BehaviourController.OnItemEnterTub(item);
			// The drop sound plays for every item that enters the tub, not only toys.
			BathSoundController.Instance.DropToy();
		}

		public void OnItemExitTub (BathItem item, Tub tub) {
			BehaviourController.OnItemExitTub(item);
		}

		public void OnDiscardItem(BathItem item) {
			BehaviourController.OnDiscardItem(item);

			// A discarded sponge comes back through Reappear, while a discarded toy brings out the
			// next toy from the stash; both play the emerge sound.
			if (item is BathSponge) {
				BathSoundController.Instance.ToyEmerge();
				(item as BathSponge).Reappear();

			} else if (item is BathToy) {
				BathSoundController.Instance.ToyEmerge();
				ToyStash.RevealNextToy();
			}
		}
		#endregion

		#region IHoseStreamObserver
		public void OnStreamCollision(HoseStreamParticle particle, Collider2D collider) {
			// Each particle hit counts as a rinse, so a steady stream reports many rinses.
			BehaviourController.OnRinse(HoseNozzle);

			LatherDown(particle, collider);
			ApplyStreamCollisionForce(particle);
		}
		#endregion

		#region Support
		private void LatherUp(BathSponge sponge) {
			// Example: a squared speed of 0.0025 gives latherRate 0.25 and latherAmount 0.025 per
			// drag event; any speed of 0.1 or more clamps to the full 0.1.
			var speedSqrd = sponge.Velocity.sqrMagnitude;
			var speedSqrdLimit = 0.01f;
			var maxLatherRate = 0.1f;
			var latherRate = Mathf.Clamp01(speedSqrd / speedSqrdLimit);
			var latherAmount = maxLatherRate * latherRate;

			// Find washable part under sponge
			var bounds = sponge.Bounds;
			// Only colliders on the sponge's own layer are tested, so washable tiles must share
			// that layer.
			var layerMask = 1 << sponge.gameObject.layer;
			var colliders = Physics2D.OverlapAreaAll(bounds.min, bounds.max, layerMask);
			var didWash = false;
			
			foreach (var collider in colliders) {
				var washable = collider.GetComponent(typeof(ILather)) as ILather;
				if (washable != null) {
					washable.Lather(latherAmount);
					didWash = true;
				}
			}
			
			// The sponge shows bubbles only while it is over something washable.
			sponge.IsBubbleEnabled = didWash;

			if (didWash) {
				BehaviourController.OnScrub(Sponge);
				// The scrub volume target follows latherRate, so faster strokes sound louder.
				BathSoundController.Instance.Scrub(latherRate);
			} else {
				BathSoundController.Instance.Scrub(0f);
			}
		}
		
		private void LatherDown(HoseStreamParticle particle, Collider2D headCollider) {
			// Test for collision in the area under the particle, down to the bottom of the head collider
			var particleRadius = particle.Radius;
			// The test box is one particle diameter wide and reaches from the particle down to the
			// bottom of the hit collider's bounds, so lather below the impact point is also
			// rinsed.
			var start = particle.Position + -particleRadius*Vector2.right;
			var end = particle.Position + particleRadius*Vector2.right;
			end.y = headCollider.bounds.min.y;
			var layerMask = 1 << particle.gameObject.layer;
			var colliders = Physics2D.OverlapAreaAll(start, end, layerMask);

			// A negative amount removes lather; BodySoapSud clamps its target so it cannot drop
			// below 0.
			var latherAmount = -0.2f;
			foreach (var collider in colliders) {
				var washObject = collider.GetComponent(typeof(ILather)) as ILather;
				
				if (washObject != null) {
					washObject.Lather(latherAmount);
					// A BodySoapTile bubbles only when at least half lathered and at least 1
					// second after its last bubble.
					washObject.Bubble(BubbleController);
				}
			}
		}
		
		private void ApplyStreamCollisionForce(HoseStreamParticle particle) {
			var particlePosition = particle.Position;
			// The target point lies 0.8 of the pull distance limit ahead of the particle, along
			// its velocity, so the head is pulled in the direction the water travels.
			var attractDistance = 0.8f * Puppet.PullController.DistanceLimit;
			var attractStrength = Puppet.PullController.Strength;
			var attractTarget = particlePosition + attractDistance * particle.Velocity.normalized;
			
			Puppet.PullBodyPartController.PullPartTowardPoint(Puppet.BodyPartsByKey[BodyPartKey.Head], particlePosition, attractTarget, attractStrength);
		}
		#endregion
	}
}
