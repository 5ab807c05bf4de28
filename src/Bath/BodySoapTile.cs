/*
 * A group of nearby suds that acts as the ILather target. Lather passes the amount on to every
 * sud. Bubble releases a smaller, shorter-lived bubble from the tile's position when the tile is
 * lathered enough and enough time has passed since its last bubble. Centroid averages the suds'
 * world positions.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using JaltaRen.Util;

namespace JaltaRen.Bath {
	public class BodySoapTile : MonoBehaviour, ILather {
		#region Members
		private List<BodySoapSud> m_Suds;
		protected List<BodySoapSud> Suds {
			get {
				if (m_Suds == null) {	
					m_Suds = new List<BodySoapSud>();
				}
				return m_Suds;
			}
		}
		#endregion

		#region Components
		private Transform m_Transform;
		public Transform Transform {
			get {
				if (!m_Transform) {
					m_Transform = GetComponent<Transform>();
				}
				return m_Transform;
			}
		}
		#endregion

		#region Readonly
		public Vector3 Centroid {
			get {
				return CalculateCentroid();
			}
		}

		/// <summary>
		/// The first sud's progress stands for the whole tile; an empty tile reads 0.
		/// </summary>
		public float ScaleProgress { get { return Suds.Count > 0 ? Suds[0].ScaleProgress : 0f; } }
		#endregion

		#region Support
		public void Add(BodySoapSud sud) {
			// Adding the same sud twice has no effect.
			if (!Suds.Contains(sud)) {
				Suds.Add(sud);
			}
		}

		public void Lather(float amount) {
			foreach (var sud in Suds) {
				sud.Lather(amount);
			}
		}

		public void Bubble(TubBubbleController bubbleController) {
			// Do bubble
			var minScaleProgress = 0.5f;
			// The tile must be at least half lathered, judged by its first sud.
			if (ScaleProgress < minScaleProgress) {
				return;
			}

			// Refractory period for bubbles
			var refractoryPeriod = 1f;
			// BubbleTimestamp starts at 0, so there are no bubbles during the first second; after
			// a bubble at time 3.2, the next can come at 4.2.
			if (Time.time - BubbleTimestamp < refractoryPeriod) {
				return;
			}
			
			BubbleTimestamp = Time.time;
			MakeBubble(bubbleController);
		}
		#endregion

		#region Support
		protected float BubbleTimestamp { get; set; }

		protected Vector3 CalculateCentroid() {
			var centroid = Vector3.zero;

			if (Suds.Count > 0) {
				foreach (var sud in Suds) {
					centroid += sud.Transform.position;
				}
				centroid /= Suds.Count;

				return centroid;
			}

			return centroid;
		}

		private void MakeBubble(TubBubbleController bubbleController) {
			// Make bubble
			var position = (Vector2) Transform.position;
			// The bubble drifts upward at a random speed between 0.02 and 0.05.
			var velocity = Random.Range(0.02f, 0.05f) * Vector2.up;
			var bubble = bubbleController.CreateBubble(position, velocity);

			// Adjust bubble
			if (bubble) {
				bubble.TargetScale *= 0.75f;
				bubble.LifeTime *= 0.3f;
			}
		}
		#endregion
	}
}
