/*
 * A draggable dress-up item that follows a touch, falls under gravity once released, snaps into a
 * DressItemSocket and eases its scale in and out. Each Update first eases scale and rotation. An
 * attached item is then pinned to its socket. A loose one turns its touch offset into velocity,
 * adds gravity, moves, and is reported for discard once it leaves the camera view. Touch callbacks
 * drive Grab and Release, and grabs, drags, releases and discards are reported to an
 * IDressItemObserver found on the object or its parents. A stash calls OnInitFromCatalog, OnStash
 * and OnReveal to park and show the item.
 */
using UnityEngine;

using SagoMesh;
using SagoTouch;
using SagoUtils;
using MathUtil = SagoUtils.MathUtil;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Dress
{
	using BabyPuppet;
	using Utils;

	public class DressItem : MonoBehaviour, IDepthGroupElement, ITouchAreaObserver
	{
		/// <summary>
		/// DragResponse sets two things each frame: the fraction of the remaining touch gap that
		/// becomes velocity, and how far the rotation moves back toward upright.
		/// </summary>
		[Header("Motion")]
		[SerializeField][Range(0, 1)] public float DragResponse = 0.2f;
		/// <summary>
		/// Gravity is subtracted from vertical velocity once per frame after release; it is not
		/// scaled by frame time.
		/// </summary>
		[SerializeField][Range(0, 0.01f)] public float Gravity = 0.003f;

		[Header("Scale")]
		[SerializeField][Range(0, 0.5f)] public float ScaleStrength = 0.15f;
		[SerializeField][Range(0, 0.5f)] public float ScaleDamping = 0.25f;

		[Header("Sockets")]
		[SerializeField][EnumMask(typeof(DressItemSocketKey))] public int SocketKeys;
		[SerializeField] public bool BounceOnAttach;

		[Header("Swap Objects? (Optional)")]
		[SerializeField] public GameObject ShelfObject;
		[SerializeField] public GameObject SocketObject;

        [SerializeField] [Tooltip("Wether this item has priority over other items that don't. This is to determine whether this item could be picked as first when ordering.")]
		public bool hasPriority = false;

		private Rect m_CameraRect;
		private MeshAnimator m_MeshAnimator;
		private IDressItemObserver m_Observer;
		private TouchArea m_TouchArea;
		private Transform m_Transform;

		public Vector2 Velocity { get; set; }
		public MoodKey Appeal { get; set; }

		public virtual bool IsTouchEnabled
		{
			get { return TouchArea.enabled; }
			set { TouchArea.enabled = value; }
		}

		// UI in layer 5 blocks 2D and 3D raycast hits so drag items have to be in a separate layer
		public int Layer
		{
			get { return gameObject.layer; }
			set
			{
				gameObject.layer = value;
				// Only direct children are updated; deeper descendants keep their layer.
				foreach (Transform child in Transform) child.gameObject.layer = value;
			}
		}

		public bool IsAttached
		{
			get { return Socket != null; }
		}

		public bool IsGrabbed
		{
			get { return Touch != null; }
		}

		public DressItemSocket Socket { get; protected set; }

		public Vector2 Position
		{
			get { return Transform.position; }
			// Keeps the current z so that moving in 2D does not change depth.
			set { Transform.position = (Vector3) value + Transform.position.z * Vector3.forward; }
		}

		public float Scale
		{
			get { return Transform.localScale.x ; }
			set { Transform.localScale = value * Vector3.one; }
		}
		/// <summary>
		/// The item's world rectangle, taken from the touch area bounds; UpdateDiscard tests it
		/// against CameraRect.
		/// </summary>
		public Rect Rect {
			get { 
				return Rect.MinMaxRect (
					x:		Bounds.min.x,
					y:		Bounds.min.y,
					xMax:	Bounds.max.x,
					yMax:	Bounds.max.y
				);
			}
		}
		public Bounds Bounds {
			get { return TouchArea.Bounds; }
		}
		public Rect CameraRect
		{
			get
			{
				// A zero size means the rect has not been computed yet. After the first read it
				// stays fixed, so later camera moves are not reflected.
				if (m_CameraRect.size == Vector2.zero)
				{
					var min = (Vector2) Camera.ViewportToWorldPoint(Vector2.zero);
					var max = (Vector2) Camera.ViewportToWorldPoint(Vector2.one);
					m_CameraRect = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
				}
				return m_CameraRect;
			}
		}

		public virtual UnityEngine.Camera Camera
		{
			get { return TouchArea.Camera; }
			set
			{
				TouchArea.Camera = value;
				TouchArea.UseUnboundTouches = true;
			}
		}
		
		public MeshAnimator MeshAnimator
		{
			get
			{
				if (!m_MeshAnimator) m_MeshAnimator = GetComponent<MeshAnimator>();
				return m_MeshAnimator;
			}
		}

		public TouchArea TouchArea
		{
			get
			{
				// Passing true also finds a TouchArea on an inactive child.
				if (!m_TouchArea) m_TouchArea = GetComponentInChildren<TouchArea>(true);
				return m_TouchArea;
			}
		}

		public Transform Transform
		{
			get
			{
				if (!m_Transform) m_Transform = GetComponent<Transform>();
				return m_Transform;
			}
		}

		public string CatalogKey
		{
			get { return name; }
		}

		public string CatalogPath { get; set; }

		public DepthGroup DepthGroup { get; set; }

		protected Vector2 GrabOffset { get; set; }
		protected bool IsGravityEnabled { get; set; }

		protected IDressItemObserver Observer
		{
			get
			{
				// A missing observer is not cached, so the parent search runs again on each access
				// until one is found.
				if (m_Observer == null) m_Observer = GetComponentInParent(typeof(IDressItemObserver)) as IDressItemObserver;
				return m_Observer;
			}
		}

		protected float ScaleTarget { get; set; }
		protected float ScaleVelocity { get; set; }

		protected Vector3 StashedPosition { get; set; }
		protected float StashedScale { get; set; }

		protected Touch Touch { get; set; }

		protected virtual void Update()
		{
			UpdateScale();
			UpdateRotation();

			// An attached item only follows its socket; drag, gravity, velocity and discard are
			// all skipped.
			if (IsAttached)
			{
				ApplySocket();
				return;
			}

			UpdateDrag();
			ApplyGravity();
			ApplyVelocity();

			// Discard runs last, so it sees the position after this frame's move.
			UpdateDiscard();
		}

		// ITouchAreaObserver

		public void OnTouchDown(TouchArea touchArea, Touch touch)
		{
			Grab(touch);
		}

		public void OnTouchEnter(TouchArea touchArea, Touch touch)
		{
			// A finger that slides onto the item also picks it up; Grab ignores it if another
			// touch already holds the item.
			Grab(touch);
		}

		public void OnTouchExit(TouchArea touchArea, Touch touch)
		{
		}

		public void OnTouchCancelled(TouchArea touchArea, Touch touch)
		{
			Release(touch);
		}

		public void OnTouchUp(TouchArea touchArea, Touch touch)
		{
			Release(touch);
		}

		// Interactivity

		protected virtual void Grab(Touch touch)
		{
			// Only one touch can hold the item at a time.
			if (IsGrabbed) return;

			// The observer is told before the item leaves its socket.
			Observer.OnGrabItem(this);

			// Detach from socket if already attached
			if (IsAttached) RemoveFromSocket();

			ScaleTarget = 1f;
			TriggerBounce();

			// Keeps the touched point under the finger. Example: touch at (2,1) and position
			// (1.5,1) give an offset of (0.5,0), and UpdateDrag then aims the position at the
			// touch minus that offset.
			GrabOffset = WorldPointForTouch(touch) - Position;
			Touch = touch;
		}

		protected virtual void Release(Touch touch)
		{
			// A release from a touch other than the holding one is ignored.
			if (!IsGrabbed || Touch != touch) return;

			Touch = null;
			// A released item keeps its last drag velocity and now starts falling.
			IsGravityEnabled = true;

			Observer.OnReleaseItem(this);
		}

		public virtual void AttachToSocket(DressItemSocket socket)
		{
			// Remove from depth group
			if (DepthGroup) DepthGroup.RemoveElement(this);

			IsGravityEnabled = false;
			// While attached, the item uses the Default layer; RemoveFromSocket moves it to the UI
			// layer.
			Layer = LayerMask.NameToLayer("Default");

			Socket = socket;
			// The link goes both ways; RemoveFromSocket clears the socket side.
			Socket.Item = this;

			// Parenting to the container with a zeroed local transform places the item at the
			// container's origin, upright.
			Transform.parent = Socket.ItemContainer;
			Transform.localPosition = Vector3.zero;
			Transform.localRotation = Quaternion.identity;
			
			ScaleTarget = 1;
			// Without a bounce, the spring is stopped and the scale is set straight to 1.
			if (BounceOnAttach) TriggerBounce();
			else
            {
                ScaleVelocity = 0f;
                Scale = 1f;
            }

			// This then aligns x and y with the socket's own transform, which can differ from the
			// container's.
			ApplySocket();

			// Start animation
			if (MeshAnimator) MeshAnimator.Play();

			if (SocketObject != null && ShelfObject != null) {
				ShelfObject.SetActive (false);
				SocketObject.SetActive (true);
			}
		}

		public virtual void RemoveFromSocket()
		{
			// Stop animation
			if (MeshAnimator) MeshAnimator.Stop();

			// The link is cleared only if it still points here, so a socket that already holds
			// another item stays linked to it.
			if (Socket.Item == this) Socket.Item = null;

			Layer = LayerMask.NameToLayer("UI");
			// Only the link is dropped; the item stays parented to the socket container.
			Socket = null;
			if (SocketObject != null && ShelfObject != null) {
				ShelfObject.SetActive (true);
				SocketObject.SetActive (false);
			}
		}

		// Animation

		public virtual void OnReveal()
		{
			Appeal = RandomAppeal;

			// Starting from zero with no velocity, UpdateScale grows the item back to the scale
			// captured in OnInitFromCatalog.
			Scale = 0;
			ScaleVelocity = 0;
			ScaleTarget = StashedScale;
			if (SocketObject != null && ShelfObject != null) {
				ShelfObject.SetActive (true);
				SocketObject.SetActive (false);
			}
		}

		// Stashing

		public virtual void OnInitFromCatalog()
		{
			Appeal = RandomAppeal;

			// OnStash and OnReveal restore these captured values, so this must run before either
			// of them.
			StashedPosition = Transform.position;
			StashedScale = Scale;
		}

		public virtual void OnStash()
		{
			// Remove from depth group
			if (DepthGroup) DepthGroup.RemoveElement(this);

			IsGravityEnabled = false;
			IsTouchEnabled = true;

			Transform.position = StashedPosition;
			Transform.localRotation = Quaternion.identity;
			Velocity = Vector2.zero;
		}

		// Scale

		protected void UpdateScale()
		{
			// With the defaults, starting at scale 0 and velocity 0 with target 1: velocity
			// becomes 0.15, damping cuts it to 0.1125, and scale becomes 0.1125. Later frames keep
			// closing the gap.
			ScaleVelocity += ScaleStrength * (ScaleTarget - Scale);
			ScaleVelocity *= Mathf.Clamp01(1 - ScaleDamping);
			Scale += ScaleVelocity;
		}

		protected void TriggerBounce()
		{
			// The negative kick makes the item shrink briefly before UpdateScale pulls it back
			// toward ScaleTarget.
			ScaleVelocity -= ScaleStrength;
		}

		// Rotation

		protected void UpdateRotation()
		{
			// The rotation must not be on the object with the Mesh Filter and Mesh Renderer since that is hidden by the Mesh Animator
			Transform.localRotation = Quaternion.Lerp(Transform.localRotation, Quaternion.identity, DragResponse);
		}

		// Gravity

		protected void ApplyGravity()
		{
			if (!IsGravityEnabled) return;

			Velocity -= Gravity * Vector2.up;
		}

		// Velocity

		protected void ApplyVelocity()
		{
			Position += Velocity;
		}

		// Discarding

		protected void UpdateDiscard()
		{
			// A grabbed item is never discarded. A loose one is reported every frame its bounds
			// miss the camera rect.
			if (IsGrabbed || CameraRectCheck) return;
			Observer.OnDiscardItem(this);
		}

		protected bool CameraRectCheck
		{
			get { return CameraRect.Overlaps(Rect); }
		}
		
		// Dragging

		protected void UpdateDrag()
		{
			if (!IsGrabbed) return;

			// Example: if the touch is 1 unit right of where the grab offset says the item should
			// be, the velocity is 0.2 to the right with the default response, so the item closes
			// 20% of the gap this frame.
			Vector2 offset = WorldPointForTouch(Touch) - Position - GrabOffset;
			Velocity = DragResponse * offset;

			Observer.OnDragItem(this);
		}

		/// <summary>
		/// Needs Socket to be set. It is called from Update while attached and from AttachToSocket.
		/// </summary>
		protected void ApplySocket()
		{
			// Adjust item position relative to socket position
			Position = Socket.Position;
		}

		protected MoodKey RandomAppeal
		{
			// The integer overload excludes the maximum, so the result runs from 0 to MoodCount -
			// 1.
			get { return (MoodKey) UnityEngine.Random.Range(0, Puppet.MoodCount); }
		}

		protected Vector2 WorldPointForTouch(Touch touch)
		{
			// The world point comes from the touch area's camera; converting to Vector2 drops z.
			return TouchArea.Camera.ScreenToWorldPoint(touch.Position);
		}
	}
}
