namespace JaltaRen.Utils
{
    /// <summary>
    /// Applies each frame of a marker animation to a separate transform
    /// </summary>
    public class MarkerAnimator : UnityEngine.MonoBehaviour, SagoMesh.IMeshAnimatorObserver
    {
        /// <summary>
        /// Only OnMeshAnimatorJump moves the transform. Play and stop notifications do nothing
        /// here, so the transform changes only when the animator reports a frame jump.
        /// </summary>
        [UnityEngine.SerializeField]
        protected SagoMesh.MarkerAnimation  m_MarkerAnimation;      // The animation to follow
        [UnityEngine.SerializeField]
        protected UnityEngine.Transform     m_AnimatedTransform;    // The transform to animate
        [System.NonSerialized]
        protected SagoMesh.MeshAnimator     m_MeshAnimator;         // Optional animator to synchronize with (for observer)
        [System.NonSerialized]
        protected UnityEngine.Transform     m_Transform;
        
        /// <summary>
        /// Destination transform
        /// </summary>
        public virtual UnityEngine.Transform AnimatedTransform
        {
            set
            {
                m_AnimatedTransform = value;
            }
            get
            {
                return m_AnimatedTransform;
            }
        }
        
        /// <summary>
        /// Animation to watch
        /// </summary>
        public virtual SagoMesh.MarkerAnimation MarkerAnimation
        {
            set
            {
                m_MarkerAnimation = value;
            }
            get
            {
                return m_MarkerAnimation;
            }
        }
    
        /// <summary>
        /// Component transform
        /// </summary>
        public virtual UnityEngine.Transform Transform
        {
            get
            {
                // Looked up once on first access and reused after that.
                m_Transform = m_Transform ?? GetComponent<UnityEngine.Transform>();
                return m_Transform;
            }
        }
        
        /// <summary>
        /// Jump to some frame
        /// </summary>
        /// <param name="animator">Sync MeshAnimator</param>
        public virtual void OnMeshAnimatorJump(SagoMesh.MeshAnimator animator)
        {
            // When the animator's LastIndex equals the marker's last index, frames map one to one.
            // Otherwise Progress is scaled onto the marker frames and rounded: Progress 0.5 with
            // 11 marker frames gives index 5. Progress outside 0..1 would give an index outside
            // Frames.
            int         index;
            
            // Find the index for the marker frame offset
            index = (animator.LastIndex == MarkerAnimation.Frames.Length - 1) ? animator.CurrentIndex : UnityEngine.Mathf.RoundToInt(animator.Progress * (MarkerAnimation.Frames.Length - 1));
                        
            // Set the transform parameters
            var markerFrame = MarkerAnimation.Frames[index];
            // Local position is relative to the AnimatedTransform's parent. Marker frames hold 2D
            // data, so rotation is about z only and z scale is fixed at 1.
            AnimatedTransform.localPosition = markerFrame.Position;
            AnimatedTransform.localEulerAngles = new UnityEngine.Vector3(0, 0, markerFrame.Rotation);
            AnimatedTransform.localScale = new UnityEngine.Vector3(markerFrame.Scale.x, markerFrame.Scale.y, 1);
        }
        
        /// <summary>
        /// Notification called when the animation starts
        /// </summary>
        /// <param name="animator">Playing MeshAnimator</param>
        public virtual void OnMeshAnimatorPlay(SagoMesh.MeshAnimator animator)
        {
        }

        /// <summary>
        /// Notification that the animation has stopped
        /// </summary>
        /// <param name="animator">Animator calling the method</param>
        public virtual void OnMeshAnimatorStop(SagoMesh.MeshAnimator animator)
        {
        }
    }
}
