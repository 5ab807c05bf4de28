/*
 * Moves a touchable bath object every frame with a per-frame velocity: a spring toward the
 * touching finger while grabbed, constant gravity while free, and drag plus depth-proportional
 * buoyancy while its bottom is below the tub surface. Velocity is added to position once per frame
 * with no time scaling, so motion speed depends on frame rate. Surface crossings found in
 * ApplyVelocity notify both the Tub and an IBathItemObserver looked up in the parents; that
 * observer also hears grab, release, drag and discard. While grabbed with bubbles enabled, a
 * bubble is spawned each time accumulated movement passes BubbleSpacing.
 */
namespace JaltaRen.Bath {
	using SagoTouch;
	using UnityEngine;
	using Touch = SagoTouch.Touch;

	public class BathItem : MonoBehaviour, ITouchAreaObserver {

		[SerializeField, Range(0f, 1f), Header("Motion")] public float DragResponse;
		[SerializeField, Range(0f, 0.01f)] public float Gravity;
		[SerializeField, Range(0f, 0.05f)] public float Buoyancy;
		[SerializeField, Range(0f, 0.2f)] public float Resistance;
		[SerializeField, Header("Bubbles")] public bool IsBubbleEnabled;
		[SerializeField, Range(0.1f, 1f)] public float BubbleSpacing;
		[SerializeField, Range(0.5f, 2f)] public float BubbleScale;
		[SerializeField, Range(0f, 1f)] public float BubbleVelocityTransfer;

		private BathItemBottomMarker m_BottomMarker;
		private Bounds m_CameraBounds;
		private IBathItemObserver m_Observer;
		private TouchArea m_TouchArea;
		private Transform m_Transform;
		private Tub m_Tub;

		public Vector2 Bottom {
			get { return BottomMarker.Position; }
		}
		public Bounds Bounds {
			get { return TouchArea.Bounds; }
		}
		public Camera Camera {
			get { return TouchArea.Camera; }
		}
		public Bounds CameraBounds {
			get {
				// Built on first use from the camera's viewport corners and cached; a zero size
				// marks it as not yet computed, so later camera moves are not reflected.
				if (m_CameraBounds.size == Vector3.zero) {
					Vector2 min = Camera.ViewportToWorldPoint(Vector2.zero);
					Vector2 max = Camera.ViewportToWorldPoint(Vector2.one);
					m_CameraBounds.SetMinMax(min, max);
				}
				return m_CameraBounds;
			}
		}
		public bool IsGrabbed {
			get { return Touch != null; }
		}
		public bool IsWithinCameraWidth {
			get { return (Position.x > CameraBounds.min.x) && (Position.x < CameraBounds.max.x); }
		}
		public Vector2 Position {
			get { return Transform.position; }
			// Keeps the current z so 2D moves leave depth ordering unchanged.
			set { Transform.position = (Vector3)value + Transform.position.z * Vector3.forward; }
		}
		public TouchArea TouchArea {
			get {
				if (!m_TouchArea) { m_TouchArea = GetComponent<TouchArea>(); }
				return m_TouchArea;
			}
		}
		public Transform Transform {
			get {
				if (!m_Transform) { m_Transform = GetComponent<Transform>(); }
				return m_Transform;
			}
		}
		public Vector2 Velocity { get; set; }


		protected BathItemBottomMarker BottomMarker {
			get {
				if (!m_BottomMarker) { m_BottomMarker = GetComponentInChildren<BathItemBottomMarker>(); }
				return m_BottomMarker;
			}
		}
		protected float DistanceMovedSinceBubble { get; set; }
		protected bool IsBelowSurface {
			get {
				return Tub.IsBelowSurface(Bottom);
			}
		}
		protected bool IsBelowCameraBottom {
			get {
				return Bounds.max.y < CameraBounds.min.y;
			}
		}
		protected Vector2 GrabPoint {
			get {
				return Transform.TransformPoint(LocalGrabPoint);
			}
		}
		protected Vector2 LocalGrabPoint { get; set; }
		protected IBathItemObserver Observer {
			get {
				if (m_Observer == null) { m_Observer = GetComponentInParent(typeof(IBathItemObserver)) as IBathItemObserver; }
				return m_Observer;
			}
		}
		protected Touch Touch { get; set; }
		protected Tub Tub {
			get {
				if (!m_Tub) { m_Tub = FindObjectOfType<Tub>(); }
				return m_Tub;
			}
		}

		/// <summary>
		/// Order matters: UpdateDrag replaces Velocity, then gravity and foam adjust it before it
		/// is applied, and bubble spacing uses the resulting value.
		/// </summary>
		protected virtual void Update() {
			UpdateDrag();
			ApplyGravity();
			ApplyFoamForces();
			ApplyVelocity();
			UpdateCreateBubbles();
		}
		public void OnTouchDown(TouchArea touchArea, Touch touch) {
			Grab(touch);
		}
		public void OnTouchEnter(TouchArea touchArea, Touch touch) {
			Grab(touch);
		}
		public void OnTouchExit(TouchArea touchArea, Touch touch) {
			// Grabbing is implemented in OnTouchEnter and Down instead of OnTouchStay to
			// avoid grabbing objects that are out of view.
		}
		public void OnTouchUp(TouchArea touchArea, Touch touch) {
			Release(touch);
		}
		public void OnTouchCancelled(TouchArea touchArea, Touch touch) {
			Release(touch);
		}
		protected virtual void Grab(Touch touch) {
			// Only the first touch grabs; others are ignored until it is released. The grab point
			// is stored in local space so it follows the item's rotation and scale.
			if (!IsGrabbed) {
				LocalGrabPoint = Transform.InverseTransformPoint(WorldPointForTouch(touch));
				Touch = touch;
				Observer.OnGrabItem(this);
			}
		}
		protected virtual void Release(Touch touch) {
			// Only the touch that grabbed can release, so lifting a second finger leaves the grab
			// intact.
			if (IsGrabbed && ReferenceEquals(Touch, touch)) {
				Touch = null;
				Observer.OnReleaseItem(this);
			}
		}
		protected void UpdateDrag() {
			if (IsGrabbed) {
				// Spring force
				var linearDisplacement = WorldPointForTouch(Touch) - GrabPoint;
				// Velocity is replaced, not accumulated: with DragResponse 0.2 and the finger 1
				// unit right of the grab point, the item moves 0.2 this frame, closing 20% of the
				// gap.
				Velocity = DragResponse * linearDisplacement;
				Observer.OnDragItem(this);
			}
		}
		protected void ApplyFoamForces() {
			//	If item is foamed...
			if (IsBelowSurface) {
				//	...apply drag...
				Velocity *= Mathf.Clamp01(1f - Resistance); // as a uniform factor is applied regardless of frame-rate, drag is not defined as a real force vector here
				//	...apply buoyancy at bottom marker / item bottom
				if (IsWithinCameraWidth) {
					// Buoyancy force
					var position = Bottom;
					// With the surface at y=0 and the bottom at y=-0.5, depth is 0.5; Buoyancy
					// 0.02 then adds 0.01 upward per frame.
					var submergedDepth = Tub.SurfaceAt(position.x) - position.y;
					Velocity += Buoyancy * submergedDepth * Vector2.up;
				}
			}
		}
		protected void ApplyGravity() {
			// No gravity while grabbed, since UpdateDrag overwrites the velocity anyway.
			if (!IsGrabbed) { Velocity -= Gravity * Vector2.up; }
		}
		protected void ApplyVelocity() {
			//	Use position state to trigger entered / exit events in BathItem instead of Tub
			var wasBelowSurface = IsBelowSurface;
			Position += Velocity;
			var isBelowSurface = IsBelowSurface;
			// Comparing before and after the move raises enter and exit exactly once per crossing.
			if (!wasBelowSurface && isBelowSurface) {
				Tub.OnItemEnter(this);
				Observer.OnItemEnterTub(this, Tub);
			} else if (wasBelowSurface && !isBelowSurface) {
				Tub.OnItemExit(this);
				Observer.OnItemExitTub(this, Tub);
			}
			// Raised on every frame the item stays below the screen and outside its width.
			if (IsBelowCameraBottom && !IsWithinCameraWidth) {
				Observer.OnDiscardItem(this);
			}
		}
		protected virtual void UpdateCreateBubbles() {
			if (IsBubbleEnabled && IsGrabbed) {
				DistanceMovedSinceBubble += Velocity.magnitude;
				// The counter is only reset when a bubble is actually created, so a failed
				// creation is retried next frame.
				if (DistanceMovedSinceBubble > BubbleSpacing) {
					CreateBubble();
				}
			}
		}
		protected void CreateBubble() {
			var bubble = Tub.BubbleController.CreateBubble(BubbleSpawnPoint(), BubbleVelocityTransfer * Velocity);
			if (bubble) {
				bubble.TargetScale *= BubbleScale;
				DistanceMovedSinceBubble = 0f;
			}
		}
		protected virtual Vector2 BubbleSpawnPoint() {
			return Position;
		}
		protected Vector2 WorldPointForTouch(Touch touch) {
			// touch.Position is taken as screen coordinates for the touch area's camera.
			return TouchArea.Camera.ScreenToWorldPoint(touch.Position);
		}

	}

}
