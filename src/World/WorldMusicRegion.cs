/*
 * Marks a horizontal stretch of the world between two edge transforms and carries the music track
 * settings that WorldMusic mixes while the camera is near it. It registers with the music object
 * while enabled.
 */
using SagoCore.Scenes;
using SagoDebug;
using UnityEngine;
using System.Collections.Generic;


namespace JaltaRen.World {


    public class WorldMusicRegion : MonoBehaviour {


        [SerializeField]
        protected Transform m_LeftEdge;

        [SerializeField]
        protected Transform m_RightEdge;

        [SerializeField]
        protected float m_FadeDistance;

        [SerializeField]
        protected List<WorldMusic.MusicTrackSetting> m_MusicSettings;



        /// <summary>
        /// The editor calls Reset when the component is added or reset, giving a default fade
        /// distance of 6.
        /// </summary>
        public virtual void Reset() {
            m_FadeDistance = 6f;
        }


        public virtual float FadeDistance { get { return m_FadeDistance; } }

        public virtual bool IsValid { get { return LeftEdge && RightEdge; } }

        public virtual Transform LeftEdge { get { return m_LeftEdge; } }

        public virtual Transform RightEdge { get { return m_RightEdge; } }

        public virtual List<WorldMusic.MusicTrackSetting> MusicSettings { get { return m_MusicSettings; } }


        protected virtual void OnEnable() {
            // Only regions with both edges assigned register, because WorldMusic reads both edge
            // positions of every registered region.
            if (WorldMusic.Current && IsValid) {
                WorldMusic.Current.Add(this);
            }
        }


        protected virtual void OnDisable() {
            if (WorldMusic.Current) {
                WorldMusic.Current.Remove(this);
            }
        }


        
    }
}
