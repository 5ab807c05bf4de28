namespace JaltaRen.Utils
{
    /// <summary>
    /// Single touch rigidbody2D drag
    /// </summary>
    public class RigidbodyDrag2D : UnityEngine.MonoBehaviour, SagoTouch.ISingleTouchObserver, SagoTouch.IUnboundSingleTouchObserver
    {
        /// <summary>
        /// Lets a touch that began elsewhere start a drag when it moves over this body, through
        /// OnUnboundTouchMoved.
        /// </summary>
        [UnityEngine.SerializeField]
        public bool                             AllowDragOver;      // Switch to another drag target if one is over?
        [UnityEngine.SerializeField]
        protected UnityEngine.Camera            m_Camera;           // Render camera
        [UnityEngine.SerializeField]
        protected UnityEngine.LayerMask         m_LayerMask;        // LayerMask used to select objects with Touch
        [UnityEngine.SerializeField]
        protected RigidbodyDragOffsetMode2D     m_OffsetMode;       // Offset method?
        /// <summary>
        /// Read only when registering in OnEnable. A change takes effect the next time the
        /// component is enabled.
        /// </summary>
        [UnityEngine.SerializeField]
        protected int                           m_Priority;         // Using the touch with a priority?
        /// <summary>
        /// Fraction of the gap the body aims to close in one physics step: 0.5 targets half the
        /// distance per step.
        /// </summary>
        [UnityEngine.RangeAttribute(0, 1)]
        [UnityEngine.SerializeField]
        protected float                         m_Response;         // How responsive is the body to almost catching up?
        [System.NonSerialized]
        protected UnityEngine.Transform         m_Transform;        // Cached transform
        [System.NonSerialized]
        protected UnityEngine.Rigidbody2D       m_Rigidbody;        // Cached rigidbody
        
        /// <summary>
        /// Camera used for dragging
        /// </summary>
        public virtual UnityEngine.Camera Camera
        {
            set
            {
                m_Camera = value;
            }
            get
            {
                // Unlike the audio player, this tries Camera.main before the root's children. With
                // no camera, the error is logged on every access, including every FixedUpdate.
                if (!m_Camera)
                {
                    m_Camera = UnityEngine.Camera.main;
                    if (!m_Camera)
                    {
                        m_Camera = Transform.root.GetComponentInChildren<UnityEngine.Camera>();
                        if (!m_Camera)
                        {
                            UnityEngine.Debug.LogError(string.Format("{0} ({1}) could not find a camera!", gameObject.name, GetType()), this);
                        }
                    }
                }

                return m_Camera;
            }
        }
        
        /// <summary>
        /// Is a touch dragging?
        /// </summary>
        public virtual bool IsDragging
        {
            get
            {
                return Touch != null;
            }
        }
        
        /// <summary>
        /// Layer mask used for selecting touches
        /// Only objects on the selected mask can be selected
        /// </summary>
        public virtual UnityEngine.LayerMask LayerMask
        {
            set
            {
                m_LayerMask = value;
            }
            get
            {
                return m_LayerMask;
            }
        }
        
        /// <summary>
        /// Internal offset for dragging mode
        /// </summary>
        public virtual UnityEngine.Vector3 Offset
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// How do we translate the touch location into forces?
        /// </summary>
        public virtual RigidbodyDragOffsetMode2D OffsetMode
        {
            set
            {
                m_OffsetMode = value;
            }
            get
            {
                return m_OffsetMode;
            }
        }
        
        /// <summary>
        /// Priority index for using touch system priority
        /// </summary>
        public virtual int Priority
        {
            set
            {
                m_Priority = value;
            }
            get
            {
                return m_Priority;
            }
        }
        
        /// <summary>
        /// How responsive the body is to catching up
        /// </summary>
        public virtual float Response
        {
            set
            {
                m_Response = value;
            }
            get
            {
                return m_Response;
            }
        }
        
        /// <summary>
        /// The rigidbody moving
        /// </summary>
        public virtual UnityEngine.Rigidbody2D Rigidbody
        {
            get
            {
                // Looked up once and cached.
                m_Rigidbody = m_Rigidbody ?? GetComponent<UnityEngine.Rigidbody2D>();
                return m_Rigidbody;
            }
        }
        
        /// <summary>
        /// Selected touch
        /// </summary>
        public virtual SagoTouch.Touch Touch
        {
            get;
            protected set;
        }

        /// <summary>
        /// Cached transform
        /// </summary>
        public virtual UnityEngine.Transform Transform
        {
            get
            {
                if (m_Transform == null)
                {
                    m_Transform = GetComponent<UnityEngine.Transform>();
                }
                                
                return m_Transform;
            }
        }
        
        /// <summary>
        /// Cancel any dragging that may have been in progress
        /// </summary>
        public void Cancel()
        {
            // Goes through OnTouchCancelled so observers receive OnDragCancelled2D.
            if (IsDragging)
                OnTouchCancelled(Touch);
        }
        
        protected virtual void FixedUpdate()
        {
            // No force is applied unless a camera, a rigidbody and a held touch all exist.
            if (Camera != null && Rigidbody != null && Touch != null)
            {
                UnityEngine.Vector3     center, touch, delta;
                UnityEngine.Vector2     relTouch, velocityDesired, fractionalVelocity, force;
                float                   mass;
                                
                // Find World Center of Rigidbody
                center = Transform.TransformPoint(Offset);
                
                // Find appropriate position of touch
                touch = ScreenToWorld(Touch.Position);

                // Limit world position
                touch = LimitTouchPosition(touch);
            
                // Find desired velocity vector (don't scale with time, scaling with time causes strange acceleration)
                delta = touch - center;
                
                // Get vector relative to z space
                relTouch = delta;
                
                // Find desired velocity based on responsiveness and fixed time period
                velocityDesired = relTouch * Response / UnityEngine.Time.fixedDeltaTime;
                
                // Find ratio of the desired over the actual
                fractionalVelocity = velocityDesired - Rigidbody.velocity;
                        
                // The force below sets one step's impulse so the velocity would reach the desired
                // value with no other forces. Example: Response 0.5, fixedDeltaTime 0.02, gap 1
                // gives 25 units/s desired. From rest with mass 2 that is a force of 2500.
                mass = GetMass();
                        
                // Calculate force vector
                force = mass * fractionalVelocity / UnityEngine.Time.fixedDeltaTime;

                // Apply at offset
                UnityEngine.Vector2 offsetFromCenter = (UnityEngine.Vector2)center - Rigidbody.worldCenterOfMass;
                
                // Limit offsetFromCenter
                offsetFromCenter = LimitOffsetFromCenterOfMass(offsetFromCenter);
                
                // Position where the force is applied
                UnityEngine.Vector2 offsetCenterOfMassFromCenter = Rigidbody.worldCenterOfMass + offsetFromCenter;
                
                // Applying the force off the center of mass adds torque, so the body swings around
                // the grab point. Limiting the offset reduces that swing.
                Rigidbody.AddForceAtPosition(force, offsetCenterOfMassFromCenter);
            }
        }

        /// <summary>
        /// A held touch ends as ended, not cancelled, so observers get OnDragEnded2D. It is
        /// released before leaving the dispatcher.
        /// </summary>
        protected virtual void OnDisable()
        {
            // Remove touch immediately
            if (Touch != null)
                OnTouchEnded(Touch);
            
            // Remove touch observer
            if (SagoTouch.TouchDispatcher.Instance)
                SagoTouch.TouchDispatcher.Instance.Remove(this);
        }
        
        protected virtual void OnEnable()
        {
            // Add touch observer
            if (SagoTouch.TouchDispatcher.Instance)
                SagoTouch.TouchDispatcher.Instance.Add(this, Priority, true);
        }
        
        /// <summary>
        /// Default for 2D rigidbodies
        /// </summary>
        protected virtual void Reset()
        {
            // -1 sets every bit, so every layer passes CheckLayerMask. Unity calls Reset when the
            // component is added or reset in the editor.
            LayerMask = -1;
            OffsetMode = RigidbodyDragOffsetMode2D.Touch;
            Response = 0.5f;
        }

        /// <summary>
        /// Process touch begin events
        /// </summary>
        /// <returns>Is the event handled?</returns>
        /// <param name="touch">Current touch on the device</param>
        public virtual bool OnTouchBegan(SagoTouch.Touch touch)
        {
            // While a touch is held, new touches return false, reporting them unhandled. The first
            // active collider on this object or its children that contains the point, on an
            // accepted layer, takes the touch.
            if (Camera != null && Rigidbody != null)
            {
                // Ignore if already created
                if (Touch == null)
                {
                    UnityEngine.Vector3 point;
                    point = ScreenToWorld(touch.Position);
                    
                    // Check colliders (allow for weird configurations)
                    foreach (var collider in GetComponentsInChildren<UnityEngine.Collider2D>())
                    {
                        // Event on colliders?
                        if (collider && collider.OverlapPoint(point) && CheckLayerMask(collider))
                        {
                            Touch = touch;
                            // Kept in local space so the grab point follows the body as it moves
                            // and rotates.
                            Offset = GetOffset(point);
                            OnDragBegan();
                            return true;
                        }
                    }
                }
            }
    
            return false;
        }

        /// <summary>
        /// Process touch move events
        /// </summary>
        /// <param name="touch">Current touch on the device</param>
        public void OnTouchMoved(SagoTouch.Touch touch)
        {
            OnDragMoved();
        }

        /// <summary>
        /// Process touch end events
        /// </summary>
        /// <param name="touch">Current touch on the device</param>
        public virtual void OnTouchEnded(SagoTouch.Touch touch)
        {
            // Only the held touch ends the drag. Observers are notified before Touch and Offset
            // are cleared, so they can still read both.
            if (touch == Touch)
            {
                OnDragEnded();
                Touch = null;
                Offset = UnityEngine.Vector3.zero;
            }
        }

        /// <summary>
        /// Process touch cancelled events
        /// </summary>
        /// <param name="touch">Current touch on the device</param>
        public virtual void OnTouchCancelled(SagoTouch.Touch touch)
        {
            if (touch == Touch)
            {
                // Same order as ending: notify first, then clear.
                OnDragCancelled();
                Touch = null;
                Offset = UnityEngine.Vector3.zero;
            }
        }

        /// <summary>
        /// Process unbound touch begin events
        /// </summary>
        /// <returns>Is the event handled?</returns>
        /// <param name="touch">Current touch on the device</param>
        public virtual bool OnUnboundTouchBegan(SagoTouch.Touch touch)
        {
            return false;
        }

        /// <summary>
        /// Process unbound touch move events
        /// </summary>
        /// <returns>Is the event handled?</returns>
        /// <param name="touch">Current touch on the device</param>
        public virtual bool OnUnboundTouchMoved(SagoTouch.Touch touch)
        {
            // Starting the drag on an unbound move is what lets a finger slide onto this body and
            // pick it up.
            return AllowDragOver ? OnTouchBegan(touch) : false;
        }

        /// <summary>
        /// Process unbound touch end events
        /// </summary>
        /// <returns>Is the event handled?</returns>
        /// <param name="touch">Current touch on the device</param>
        public virtual bool OnUnboundTouchEnded(SagoTouch.Touch touch)
        {
            return false;
        }

        /// <summary>
        /// Process unbound touch cancelled events
        /// </summary>
        /// <returns>Is the event handled?</returns>
        /// <param name="touch">Current touch on the device</param>
        public virtual bool OnUnboundTouchCancelled(SagoTouch.Touch touch)
        {
            return false;
        }

        /// <summary>
        /// Allow any listener to intercept the beginning of the touch
        /// </summary>
        protected virtual void OnDragBegan()
        {
            // GetComponent returns one observer from this GameObject only. Other observers are not
            // notified.
            var observer = GetComponent(typeof(IRigidbodyDragObserver2D)) as IRigidbodyDragObserver2D;
            if (observer != null)
            {
                observer.OnDragBegan2D(this);
            }
        }

        /// <summary>
        /// Allow any listener to intercept the movement of the touch
        /// </summary>
        protected virtual void OnDragMoved()
        {
            var observer = GetComponent(typeof(IRigidbodyDragObserver2D)) as IRigidbodyDragObserver2D;
            if (observer != null)
            {
                observer.OnDragMoved2D(this);
            }
        }

        /// <summary>
        /// Allow any listener to intercept the ending of the touch
        /// </summary>
        protected virtual void OnDragEnded()
        {
            var observer = GetComponent(typeof(IRigidbodyDragObserver2D)) as IRigidbodyDragObserver2D;
            if (observer != null)
            {
                observer.OnDragEnded2D(this);
            }
        }

        /// <summary>
        /// Allow any listener to intercept the cancellation of the touch
        /// </summary>
        protected virtual void OnDragCancelled()
        {
            var observer = GetComponent(typeof(IRigidbodyDragObserver2D)) as IRigidbodyDragObserver2D;
            if (observer != null)
            {
                observer.OnDragCancelled2D(this);
            }
        }

        /// <summary>
        /// Allow any listener to limit *force offset placement* from the center of mass
        /// *NOT* physics bounds
        /// </summary>
        /// <returns>Limited and rotated offset</returns>
        /// <param name="offset">Offset *vector* to limit</param>
        protected virtual UnityEngine.Vector2 LimitOffsetFromCenterOfMass(UnityEngine.Vector2 offset)
        {
            var observer = GetComponent(typeof(IRigidbodyDragLimitOffsetFromCenterOfMass2D)) as IRigidbodyDragLimitOffsetFromCenterOfMass2D;
            // Without an observer, the offset is used unchanged.
            return observer != null ? observer.LimitOffsetFromCenterOfMass(this, offset) : offset;
        }

        /// <summary>
        /// Allow any listener to limit *physical* position of touch
        ///
        /// If you consistently run into boundaries and stop acting like you are touching some kind of magnet,
        /// this is the function you want to limit!
        /// </summary>
        /// <returns>Limited touch position</returns>
        /// <param name="position">Position to limit</param>
        protected virtual UnityEngine.Vector3 LimitTouchPosition(UnityEngine.Vector3 position)
        {
            var observer = GetComponent(typeof(IRigidbodyDragLimitTouchPosition2D)) as IRigidbodyDragLimitTouchPosition2D;
            return observer != null ? observer.LimitTouchPosition(this, position) : position;
        }

        /// <summary>
        /// Get the mass for the rigidbody (so it can also be overridden)
        /// </summary>
        /// <returns>Mass</returns>
        protected float GetMass()
        {
            var observer = GetComponent(typeof(IRigidbodyDragMass2D)) as IRigidbodyDragMass2D;
            // Without an observer, the rigidbody's own mass is used.
            return observer != null ? observer.GetDragMass2D() : GetComponent<UnityEngine.Rigidbody2D>().mass;
        }

        /// <summary>
        /// Calculate an (untransformed) offset that may be necessary for dragging
        /// </summary>
        /// <returns>Transform offset</returns>
        /// <param name="position">Position of the touch</param>
        private UnityEngine.Vector3 GetOffset(UnityEngine.Vector3 position)
        {
            // Touch mode keeps the grab point in local coordinates. Every other mode pulls the
            // transform's origin.
            if (OffsetMode == RigidbodyDragOffsetMode2D.Touch)
            {
                // Inverse transform to relative
                return Transform.InverseTransformPoint(position);
            }
            else
            {
                return new UnityEngine.Vector3(0, 0, 0);
            }
        }
        
        /// <summary>
        /// See if a component is selected by the layer mask
        /// </summary>
        /// <returns>Has an acceptable layer mask?</returns>
        /// <param name="component">Candidate component</param>
        private bool CheckLayerMask(UnityEngine.Component component)
        {
            // Layer 8 tests bit 256. A mask of 0 rejects every collider.
            return (LayerMask.value & (1 << component.gameObject.layer)) != 0;
        }
        
        /// <summary>
        /// Convert a screen point to world space
        /// </summary>
        /// <returns>World space</returns>
        /// <param name="point">Screen point to convert</param>
        public UnityEngine.Vector3 ScreenToWorld(UnityEngine.Vector2 point)
        {
            // The depth is the object's z minus the camera's z, so the screen point lands on the
            // object's plane. This matters for perspective cameras.
            return Camera.ScreenToWorldPoint(new UnityEngine.Vector3(point.x, point.y, Transform.position.z - Camera.GetComponent<UnityEngine.Transform>().position.z));
        }
    }
}
