/*
 * Drifts a cloud left by a fixed 0.0006 units each frame and raises OnPassBound on every frame it
 * sits at or past LeftBound, leaving it to a listener to move the cloud back.
 */
using System;
using UnityEngine;

namespace JaltaRen.Dress
{
    public class Cloud : MonoBehaviour
    {
        #region Events
        public event Action< Cloud > OnPassBound ;
        #endregion Events

        #region Fields
        Transform m_Transform ;
        #endregion Fields

        #region Properties
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent< Transform >() ;
                return m_Transform ;
            }
        }

        /// <summary>
        /// World x limit; stays 0 until CloudController sets it.
        /// </summary>
        public float LeftBound{ get ; set ; }

        float Speed
        {
            get
            {
                return 0.0006f ;
            }
        }
        #endregion Properties

        #region Lifecycle methods
        private void Update()
        {
            UpdatePosition() ;
        }
        #endregion Lifecycle methods

        #region Methods
        void UpdatePosition()
        {
            // Fixed per-frame step, not scaled by Time.deltaTime, so drift speed follows frame
            // rate.
            Transform.position -= Vector3.right * Speed ;

            // Fires every frame past the bound until a handler moves the cloud, and never when
            // nothing is subscribed.
            if( Transform.position.x <= LeftBound && OnPassBound != null )
            {
                OnPassBound( this ) ;
            }
        }
        #endregion Methods
    }
}
