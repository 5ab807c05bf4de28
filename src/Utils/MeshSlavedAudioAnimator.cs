namespace JaltaRen.Utils
{
    /// <summary>
    /// Play audio "animations" off of MeshAnimators
    /// </summary>
    public class MeshSlavedAudioAnimator : UnityEngine.MonoBehaviour, SagoMesh.IMeshAnimatorObserver
    {
        [UnityEngine.SerializeField]
        public SagoAudio.AudioAnimation CurrentAudio;   // Current audio
        private System.Collections.Generic.List<SagoAudio.AudioPlayer>
                                        m_AudioPlayers; // Playing audio players
        private UnityEngine.Transform   m_Transform;    // Component transform
        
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
        /// Jump to some frame
        /// </summary>
        /// <param name="animator">Sync MeshAnimator</param>
        public virtual void OnMeshAnimatorJump(SagoMesh.MeshAnimator animator)
        {
            // Nothing plays without CurrentAudio, and jumps reported while the animator is stopped
            // stay silent.
            if (CurrentAudio && animator.IsPlaying)
            {
                PlayElementsAtIndex(animator.CurrentIndex);
            }
        }
        
        /// <summary>
        /// Notification called when the animation starts
        /// </summary>
        /// <param name="animator">Playing MeshAnimator</param>
        public virtual void OnMeshAnimatorPlay(SagoMesh.MeshAnimator animator)
        {
            // Stored before the jump. It is only ever set here and is not cleared on stop.
            MeshAnimator = animator;
            OnMeshAnimatorJump(animator);
        }
        
        /// <summary>
        /// Notification that the animation has stopped
        /// </summary>
        /// <param name="animator">Animator calling the method</param>
        public virtual void OnMeshAnimatorStop(SagoMesh.MeshAnimator animator)
        {
        }
        
        /// <summary>
        /// Animator that triggers the audio
        /// </summary>
        protected SagoMesh.MeshAnimator MeshAnimator
        {
            get;
            set;
        }
        
        /// <summary>
        /// Track playing audio
        /// </summary>
        protected System.Collections.Generic.List<SagoAudio.AudioPlayer> AudioPlayers
        {
            get
            {
                // Created on first access.
                m_AudioPlayers = m_AudioPlayers ?? new System.Collections.Generic.List<SagoAudio.AudioPlayer>();
                return m_AudioPlayers;
            }
        }

        /// <summary>
        /// Play all of the elements at the index
        /// </summary>
        /// <param name="index">Index of elements to play</param>
        protected virtual void PlayElementsAtIndex(int index)
        {
            // CurrentAudio's element indices are taken to be the animator's frame indices. Every
            // element at that index plays.
            foreach (var element in CurrentAudio.ElementsAt(index))
                PlayElement(element);
        }

        /// <summary>
        /// Play the audio element
        /// </summary>
        /// <param name="element">Element to play</param>
        protected virtual void PlayElement(SagoAudio.AudioAnimationElement element)
        {
            SagoAudio.AudioPlayer       player;
            
            // Prepare player
            player = SagoAudio.AudioManager.Instance.Play(element.AudioClip, Transform);
            // When Play gives no player, nothing is configured or tracked.
            if (player)
            {
                // The completion delegate is set before the player is tracked, so every tracked
                // player has a way to be removed from AudioPlayers.
                player.PlaybackCompleteDelegate = OnPlaybackComplete;
                player.Source.loop = element.IsLoop;
                player.Source.pitch = element.Pitch;
                player.Volume = element.Volume;
                OnPlaybackStart(player);
            }
        }
        
        /// <summary>
        /// Handle playback started
        /// </summary>
        /// <param name="audioPlayer">Audio player playing back</param>
        protected virtual void OnPlaybackStart(SagoAudio.AudioPlayer audioPlayer)
        {
            AudioPlayers.Add(audioPlayer);
        }

        /// <summary>
        /// Handle completion (or termination)
        /// </summary>
        /// <param name="audioPlayer">Audio player completing</param>
        protected virtual void OnPlaybackComplete(SagoAudio.AudioPlayer audioPlayer)
        {
            // Removes the first matching entry. A player that isn't listed leaves the list
            // unchanged.
            AudioPlayers.Remove(audioPlayer);
        }
    }
}
