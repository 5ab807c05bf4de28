/*
 * Falling, growing droplet handed out and taken back by a component pool. OnDepool records the
 * pool and resets radius and velocity; each frame it adds gravity, moves, checks the floor, grows
 * by GrowthRate and tests the assigned collider. Dropping below Floor calls FloorAction and then
 * returns itself to the pool; hitting the collider calls CollideAction, which is left to return
 * it.
 */
namespace JaltaRen.Bath {
	using SagoUtils;
	using System;
	using UnityEngine;

	public class HoseStreamParticle : MonoBehaviour, IComponentPoolElement {

		[SerializeField, Range(0.5f, 1.5f), Header("Scale")] public float Scale;
		[SerializeField, Range(0f, 1f)] public float ScaleDeviation;
		[SerializeField, Range(1f, 1.1f)] public float GrowthRate;
		[SerializeField, Range(0f, 0.1f), Header("Motion")] public float StartSpeed;
		[SerializeField, Range(0f, 0.01f)] public float Gravity;
		[SerializeField, Range(-1.5f, 0f), Header("Floor")] public float Floor;

		private MeshFilter m_MeshFilter;
		private float m_Radius;
		private Transform m_Transform;

		public Collider2D Collider { get; set; }
		public Action<HoseStreamParticle, Collider2D> CollideAction { get; set; }
		public Action<HoseStreamParticle> FloorAction { get; set; }
		public bool IsDepooled { get; private set; }
		public MeshFilter MeshFilter {
			get {
				if (!m_MeshFilter) { m_MeshFilter = GetComponent<MeshFilter>(); }
				return m_MeshFilter;
			}
		}
		public Vector2 Position {
			get { return Transform.position; }
			set { Transform.position = (Vector3)value + Transform.position.z * Vector3.forward; }
		}
		public float Radius {
			get { return m_Radius; }
			private set {
				m_Radius = value;
				// Scales the mesh so its half-width equals the radius: with extents.x 0.5, a
				// radius of 0.25 gives a scale of 0.5.
				Transform.localScale = (value / MeshFilter.sharedMesh.bounds.extents.x) * Vector2.one;
			}
		}
		public Transform Transform {
			get {
				if (!m_Transform) { m_Transform = GetComponent<Transform>(); }
				return m_Transform;
			}
		}
		public Vector2 StartVelocity {
			get {
				return StartSpeed * Vector3.down;
			}
		}
		public Vector2 Velocity { get; set; }

		public void Repool() {
			// The guard keeps a particle from being returned twice, for instance when the floor
			// check and a collision handler both return it in the same frame.
			if (IsDepooled) {
				Pool.Repool(this);
			}
		}

		private IComponentPool Pool {
			get; set;
		}

		private void Update() {
			UpdatePosition();
			UpdateRadius();
			DetectCollision();
		}
		public void OnDepool(IComponentPool pool) {
			Pool = pool;
			IsDepooled = true;
			Init();
		}
		public void OnRepool(IComponentPool pool) {
			IsDepooled = false;
		}
		private void Init() {
			Radius = RandomRadius();
			Velocity = StartVelocity;
		}
		private float RandomRadius() {
			// With Scale 1, ScaleDeviation 0.2, a negative sign and a random value of 0.5, the
			// ratio is 0.9, which becomes the local scale through Radius.
			var deviatedRatio = Scale * (1f + MathUtil.RandomSign() * ScaleDeviation * UnityEngine.Random.value);
			return deviatedRatio * MeshFilter.sharedMesh.bounds.extents.x;
		}
		private void UpdatePosition() {
			ApplyGravity();
			ApplyVelocity();
			CheckFloor();
		}
		private void ApplyGravity() {
			Velocity -= Gravity * Vector2.up;
		}
		private void ApplyVelocity() {
			Position += Velocity;
		}
		private void CheckFloor() {
			if (Position.y < Floor) {
				FloorAction.Invoke(this);
				Repool();
			}
		}
		private void UpdateRadius() {
			// Growth compounds each frame: at 1.02, the radius is about 1.22 times larger after 10
			// frames.
			Radius *= GrowthRate;
		}
		private void DetectCollision() {
			if (!Collider) { return; }
			// The cheap bounds test runs before the exact OverlapPoint test.
			if (!Collider.bounds.Contains(Position)) { return; }
			if (!Collider.OverlapPoint(Position)) { return; }
			CollideAction.Invoke(this, Collider);
		}

	}

}
