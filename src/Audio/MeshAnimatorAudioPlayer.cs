namespace JaltaRen.Audio
{
    /// <summary>
    /// Invoke audio each frame of a mesh animation
    /// </summary>
    public class MeshAnimatorAudioPlayer : UnityEngine.MonoBehaviour, SagoMesh.IMeshAnimatorObserver
    {
        [UnityEngine.TooltipAttribute("For longer sounds and large fade distances, continually update the volume")]
        [UnityEngine.SerializeField]
        protected bool          m_UpdateAfterPlaying;       // Continue updating the volume of a playing sound?
        [UnityEngine.RangeAttribute(0.1f, 20)]
        [UnityEngine.SerializeField]
        protected float         m_FadeDistance = 2;         // Distance when the sound starts fading
        [System.NonSerialized]
        protected UnityEngine.Camera       m_Camera;           // Cached camera
        [System.NonSerialized]
        protected UnityEngine.Transform    m_Transform;        // Cached transform
        
        /// <summary>
        /// "Camera" used to fade audio
        /// </summary>
        public virtual UnityEngine.Camera Camera
        {
            get
            {
                if (m_Camera == null)
                {
                    // Prefers a camera under the same root and falls back to Camera.main. The
                    // result is cached, so the search runs again only while no camera has been
                    // found.
                    m_Camera = Transform.root.GetComponentInChildren<UnityEngine.Camera>();
                    if (m_Camera == null)
                    {
                        m_Camera = UnityEngine.Camera.main;
                    }
                }
                
                return m_Camera;
            }
        }
        
        /// <summary>
        /// Distance when the sound starts fading
        /// </summary>
        public virtual float FadeDistance
        {
            get
            {
                return m_FadeDistance;
            }
        }
        
        /// <summary>
        /// Component transform
        /// </summary>
        public UnityEngine.Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<UnityEngine.Transform>();
                return m_Transform;
            }
        }
        
        /// <summary>
        /// For longer sounds and large fade distances, continually update the volume
        /// </summary>
        public virtual bool UpdateAfterPlaying
        {
            get
            {
                return m_UpdateAfterPlaying;
            }
        }
        
        /// <summary>
        /// Jump to some frame
        /// </summary>
        /// <param name="animator">Sync MeshAnimator</param>
        public void OnMeshAnimatorJump(SagoMesh.MeshAnimator animator)
        {
            // Play sound if necessary
            if (animator.Animation && animator.IsPlaying && Camera)
            {
                // At zero or below no clip plays and no update coroutine starts.
                float volume = CalcVolume(animator);
                if (volume > 0)
                {
                    // Every clip on the current frame gets its own player and, when
                    // UpdateAfterPlaying is set, its own coroutine.
                    foreach (var clip in animator.Animation.Frames[animator.CurrentIndex].AudioClips)
                    {
                        SagoAudio.AudioPlayer   player;
                        
                        // Play manaually to adjust volume
                        player = SagoAudio.AudioManager.Instance.Play(clip, Transform);
                        player.Volume = volume;
                        
                        // Update if necessary
                        if (UpdateAfterPlaying)
                        {
                            // The coroutine runs on this component, so it also ends when this
                            // object is deactivated or destroyed, not only by its loop condition.
                            StartCoroutine(UpdatePlayerAsync(animator, player));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Notification called when the animation starts
        /// </summary>
        /// <param name="animator">Playing MeshAnimator</param>
        public void OnMeshAnimatorPlay(SagoMesh.MeshAnimator animator)
        {
            // Treating play as a jump makes the clips on the starting frame sound when playback
            // begins.
            OnMeshAnimatorJump(animator);
        }

        /// <summary>
        /// Notification that the animation has stopped
        /// </summary>
        /// <param name="animator">Animator calling the method</param>
        public void OnMeshAnimatorStop(SagoMesh.MeshAnimator animator)
        {
        }
        
        /// <summary>
        /// Coroutine that will continuously update an audio volume based on the animator
        /// </summary>
        /// <returns>IEnumerator for coroutines</returns>
        /// <param name="animator">Synchronized animator</param>
        /// <param name="player">Audio player</param>
        private System.Collections.IEnumerator UpdatePlayerAsync(SagoMesh.MeshAnimator animator, SagoAudio.AudioPlayer player)
        {
            // Keep running until the animator has stopped
            while (animator && animator.Animation && animator.IsPlaying && player && player.IsPlaying && Camera)
            {
                // Updates once per rendered frame.
                player.Volume = CalcVolume(animator);
                yield return null;
            }
        }
                
        /// <summary>
        /// Calculate the volume of the source
        /// </summary>
        /// <param name="animator"></param>
        protected virtual float CalcVolume(SagoMesh.MeshAnimator animator)
        {
            // Returns 0.75 while visible. Off screen, the volume drops linearly with the gap
            // beyond the screen edge and reaches 0 at FadeDistance.
            float                       volume, zdist, dist;
            UnityEngine.Vector3         bl, tr;
            UnityEngine.Bounds          animBounds;

            // Maximum volume if visible
            if (animator.IsVisible)
            {
                // A visible animator always plays at this fixed level, wherever it is on screen.
                volume = 0.75f;
            } else {
                // Get distance of camera and animator
                zdist = animator.transform.position.z - Camera.transform.position.z;
            
                // Get screen corners at same distance
                bl = Camera.ViewportToWorldPoint(new UnityEngine.Vector3(0, 0, zdist));
                // Corners are taken at the animator's depth so a perspective camera gives the
                // visible extent at that depth.
                tr = Camera.ViewportToWorldPoint(new UnityEngine.Vector3(1, 1, zdist));
            
                // Zero distance by default
                dist = 0;
            
                // Get animator bounds
                animBounds = animator.Bounds;
            
                // Find x-axis difference
                if (animBounds.min.x > tr.x || animBounds.max.x < bl.x)
                {
                    // Of the two terms, the one for the opposite edge is always the larger, so Min
                    // picks the real gap. Once x is off screen, y is not checked, so a diagonal
                    // offset counts only its horizontal gap.
                    dist = UnityEngine.Mathf.Min(UnityEngine.Mathf.Abs(animBounds.min.x - tr.x), UnityEngine.Mathf.Abs(bl.x - animBounds.max.x));
                } else {
                    // Find y-axis difference
                    if (animBounds.min.y > tr.y || animBounds.max.y < bl.y)
                    {
                        // Only reached when the bounds overlap the screen horizontally.
                        dist = UnityEngine.Mathf.Min(UnityEngine.Mathf.Abs(animBounds.min.y - tr.y), UnityEngine.Mathf.Abs(bl.y - animBounds.max.y));
                    }
                }
            
                // With FadeDistance 2: a gap of 1 gives 0.375, and a gap of 2 or more gives 0.
                volume = 0.75f * (1f - UnityEngine.Mathf.Clamp01(dist / FadeDistance));
            }
            
            return volume;
        }
    }
}
