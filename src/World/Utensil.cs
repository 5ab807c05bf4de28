namespace JaltaRen.World
{
    using Utils;
    using SagoAudio;
    using SagoTouch;
    using System;
    using UnityEngine;
    using Touch = SagoTouch.Touch;

    /// <summary>
    /// World utensil.
    /// </summary>
    public class Utensil : MonoBehaviour, IDepthGroupElement, ISingleTouchObserver
    {
        /// <summary>
        /// Touch priority for <see cref="SagoTouch.TouchDispatcher"/>.
        /// </summary>
        [Tooltip("Touch priority for TouchDispatcher")]
        [SerializeField]
        protected int    m_Priority;

        /// <summary>
        /// If <c>false</c> whether prevents other observers to handling the
        /// touch.
        /// </summary>
        [SerializeField]
        protected bool   m_TouchesPassThrough;

        /// <summary>
        /// <see cref="JaltaRen.Utils.DepthGroup"/> containing
        /// the utensil among other observers.
        /// </summary>
        [SerializeField]
        protected DepthGroup m_DepthGroup;

        /// <summary>
        /// Offset down y-axis for center of mass, e.g. pendulum length.
        /// </summary>
        [Tooltip("Offset down y-axis for center of mass, e.g. pendulum " +
                 "length")]
        [SerializeField]
        protected float  m_CenterOfMass;

        /// <summary>
        /// Factor reducing angular velocity each frame.
        /// </summary>
        [Tooltip("Factor reducing angular velocity each frame")]
        [SerializeField]
        protected float  m_Damping;

        /// <summary>
        /// The collider.
        /// </summary>
        [NonSerialized]
        protected Collider2D m_Collider;

        /// <summary>
        /// The transform.
        /// </summary>
        [NonSerialized]
        protected Transform  m_Transform;

        [NonSerialized]
        protected AudioSet m_AudioSet;

        #region Properties

        /// <summary>
        /// Gets the offset down y-axis for center of mass, e.g. pendulum
        /// length.
        /// </summary>
        /// <value>
        /// The distance of center of mass from pivot.
        /// </value>
        public virtual float CenterOfMass
        {
            get {   return  m_CenterOfMass; }
        }

        /// <summary>
        /// Gets the collider.
        /// </summary>
        /// <value>
        /// The collider.
        /// </value>
        public virtual Collider2D Collider
        {
            get
            {
                // The lookup repeats on every access until a collider is found. With none present,
                // the property returns null and OverlapPoint fails.
                m_Collider = m_Collider
                           ?? GetComponentInChildren<Collider2D>();

                return  m_Collider;
            }
        }

        /// <summary>
        /// Gets the factor reducing angular velocity each frame.
        /// </summary>
        /// <value>
        /// The damping factor.
        /// </value>
        public virtual float Damping
        {
            get {   return  m_Damping;  }
        }

        /// <summary>
        /// Gets the <see cref="JaltaRen.Utils.DepthGroup"/> containing
        /// the utensil among other observers.
        /// </summary>
        /// <value>
        /// The depth group.
        /// </value>
        public virtual DepthGroup DepthGroup
        {
            get {   return  m_DepthGroup;   }
            set {   m_DepthGroup = value;   }
        }

        /// <summary>
        /// Gets the touch priority for
        /// <see cref="SagoTouch.TouchDispatcher"/>.
        /// </summary>
        /// <value>
        /// The touch priority.
        /// </value>
        public virtual int Priority
        {
            get {   return  m_Priority; }
        }

        public virtual SagoTouch.Touch Touch
        { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether prevents other observers to
        /// handling the touch.
        /// </summary>
        /// <value>
        /// <c>true</c> if touches pass through; otherwise, <c>false</c>.
        /// </value>
        public virtual bool TouchesPassThrough
        {
            get {   return  m_TouchesPassThrough;   }
        }

        /// <summary>
        /// Gets the offset between touch down point and pivot.
        /// </summary>
        /// <value>
        /// The touch relative down point.
        /// </value>
        public virtual Vector2 TouchOffset
        { get; protected set; }

        /// <summary>
        /// Gets the transform.
        /// </summary>
        /// <value>
        /// The transform.
        /// </value>
        public virtual Transform Transform
        {
            get
            {
                m_Transform = m_Transform
                            ?? GetComponent<Transform>();

                return  m_Transform;
            }
        }

        public AudioSet AudioSet
        {
            get
            {
                m_AudioSet = m_AudioSet
                           ?? GetComponentInChildren<AudioSet>();

                return  m_AudioSet;
            }
        }

        #endregion

        #region ITouchObserver

        /// <summary>
        /// <see cref="SagoTouch.ITouchObserver.OnTouchBegan(Touch)"/>.
        /// </summary>
        public virtual bool OnTouchBegan(SagoTouch.Touch touch)
        {
            if (Touch == null)
            {
                Vector2 point = WorldTouchPosition(touch);

                // Only a touch inside the collider is taken, and only when no touch is already
                // held.
                if (Collider.OverlapPoint(point))
                {
                    Touch = touch;
                    // The grab point is stored in local space so later moves can be compared with
                    // it as an angle around the pivot.
                    TouchOffset = Transform.InverseTransformPoint(point);

                    PlayUtensilSound();
                    ResetDepth();

                    return  true;
                }
            }

            return  false;
        }

        /// <summary>
        /// <see cref="SagoTouch.ITouchObserver.OnTouchMoved(Touch)"/>.
        /// </summary>
        public virtual void OnTouchMoved(SagoTouch.Touch touch)
        {
            Vector2 point = WorldTouchPosition(touch);
            Vector2 offset = Transform.InverseTransformPoint(point);

            // Atan2(x, -y) measures the angle from straight down below the pivot. A local offset
            // of (1, -1) gives 45°, and (0, -1) gives 0°.
            float angleNew = Mathf.Rad2Deg*Mathf.Atan2(offset.x,
                                                       -offset.y);

            float angleOff = Mathf.Rad2Deg*Mathf.Atan2(TouchOffset.x,
                                                       -TouchOffset.y);

            // The touch pulls the utensil toward the angle between the current touch and the grab
            // point, both in local space, so the utensil turns until the grabbed spot sits under
            // the finger again. A 10° gap adds 8.75, and 0.9 then trims the result; this happens
            // once per move event, not per frame.
            AngularVelocity += (angleNew - angleOff)*0.875f;
            AngularVelocity *= 0.900f;
        }

        /// <summary>
        /// <see cref="SagoTouch.ITouchObserver.OnTouchEnded(Touch)"/>.
        /// </summary>
        public virtual void OnTouchEnded(SagoTouch.Touch touch)
        {
            Touch = null;
            ResetDepth();
        }

        /// <summary>
        /// <see cref="SagoTouch.ITouchObserver.OnTouchCancelled(Touch)"/>.
        /// </summary>
        public virtual void OnTouchCancelled(SagoTouch.Touch touch)
        {
            // A cancelled touch is released exactly like an ended one.
            OnTouchEnded(touch);
        }

        /// <summary>
        /// Reset this instance.
        /// </summary>
        public virtual void Reset()
        {
            // These are the values the editor sets when the component is reset.
            m_CenterOfMass = 1f;
            m_Priority = 0;
            m_TouchesPassThrough = false;
            m_Damping = 0.01f;
        }

        #endregion

        #region UnityEngineMethods

        /// <summary>
        /// <see cref="UnityEngine.MonoBehaviour.OnEnable()"/>.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (TouchDispatcher.Instance)
            {
                // The dispatcher's third argument is the inverse of TouchesPassThrough, so by
                // default this utensil keeps a touch it accepts from other observers.
                TouchDispatcher.Instance.Add(this, Priority,
                                             !TouchesPassThrough);
            }

            // Enabling also brings the utensil to the front of its depth group.
            ResetDepth();
        }

        /// <summary>
        /// <see cref="UnityEngine.MonoBehaviour.OnDisable()"/>.
        /// </summary>
        protected virtual void OnDisable()
        {
            if (TouchDispatcher.Instance)
            {
                TouchDispatcher.Instance.Remove(this);
            }
        }

        /// <summary>
        /// <see cref="UnityEngine.MonoBehaviour.Update()"/>.
        /// </summary>
        protected virtual void Update()
        {
            // Gravity and damping apply only while the utensil is not held. The rotation below
            // still runs while held, so the touch-driven velocity moves it.
            if (Touch == null)
            {
                float angle = Mathf.Deg2Rad*Transform.eulerAngles.z;
                // The restoring term grows with the sine of the tilt and is kept in degrees. A 90°
                // tilt gives about 57.3 before it is scaled by gravity, center of mass and frame
                // time.
                float torque = Mathf.Rad2Deg*Mathf.Sin(angle);

                torque *= WorldSceneController.Current.Gravity*CenterOfMass;
                torque *= Time.deltaTime;

                AngularVelocity += torque;
                // Damping is applied once per frame rather than scaled by time. At 0.01, each
                // frame keeps 99% of the velocity.
                AngularVelocity *= 1f - Damping;
            }

            float deltaAngle = AngularVelocity*Time.deltaTime;

            // AngularVelocity is in degrees per second, so the step is in degrees.
            Transform.Rotate(0f, 0f, deltaAngle);
        }

        /// <summary>
        /// <see cref="UnityEngine.MonoBehaviour.OnDrawGizmosSelected()"/>.
        /// </summary>
        protected virtual void OnDrawGizmosSelected()
        {
            // Drawing in local space places the sphere at the center of mass below the pivot,
            // rotating with the utensil.
            Gizmos.matrix = Transform.localToWorldMatrix;

            Gizmos.DrawWireSphere(new Vector3(0f, -CenterOfMass, 0f), 0.1f);
        }

        /// <summary>
        /// <see cref="UnityEngine.MonoBehaviour.OnTriggerEnter2D(Collider2D)"/>.
        /// </summary>
        protected virtual void OnTriggerEnter2D(Collider2D collider)
        {
            // Bumps are ignored while the utensil is held and within 2 seconds of the last bump.
            // LastTriggerTime starts at 0, so no bump reacts before 2 seconds of play time.
            if (Touch == null && LastTriggerTime + 2f < Time.time)
            {
                if (AudioSet != null)
                {
                    AudioSet.Play("Utensil Sound");
                }

                LastTriggerTime = Time.time;

                Vector3 position = collider.GetComponent<Transform>().position;

                // Avoid upper collisions
                position.y = Mathf.Min(position.y, Transform.position.y);

                Vector2 local = Transform.InverseTransformPoint(position);

                // Unlike the touch angle, this one is measured from local up (Atan2(x, y)).
                float angleNew = Mathf.Rad2Deg*Mathf.Atan2(local.x, local.y);
                // Clamping to ±45 caps each bump's kick at 45 degrees per second.
                float angleOff = Mathf.Clamp(Mathf.DeltaAngle(angleNew,
                                           Transform.eulerAngles.z), -45f, 45f);

                AngularVelocity += angleOff;
            }
        }

        #endregion

        protected float AngularVelocity
        { get; set; }

        protected float LastTriggerTime
        { get; set; }

        /// <summary>
        /// Converts touch position to world space point.
        /// </summary>
        /// <param name="touch">
        /// The touch.
        /// </param>
        protected Vector3 WorldTouchPosition(SagoTouch.Touch touch)
        {
            return CameraUtils.TouchToWorldPoint(touch, Transform, Camera.main);
        }

        protected void PlayUtensilSound()
        {
            if (AudioSet != null)
            {
                AudioSet.Play("Utensil Sound");
            }
        }

        /// <summary>
        /// Reset depth to front of <see cref="DepthGroup"/>.
        /// </summary>
        protected void ResetDepth()
        {
            if (DepthGroup)
            {
                // The group is held in a local so the same group receives the re-add. Removing and
                // then adding the element moves it to the front of the group, and compacting
                // afterwards closes the gap its old slot left.
                DepthGroup depthGroup = DepthGroup;

                DepthGroup.RemoveElement(this);
                depthGroup.AddElement(this);
                DepthGroup.CompactElements();
            }
        }
    }
}
