/*
 * Makes a hanging pumpkin react to touch: it implements ITouchAreaObserver, and a touch going down
 * on it or a finger sliding onto it calls Rock, which drives the BodysuitHanger on the same
 * GameObject. Lifting, leaving and cancelled touches do nothing.
 */
using UnityEngine;
using SagoTouch;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Dress
{
    public class HangingPumpkin : MonoBehaviour, ITouchAreaObserver
    {
        #region Fields
        Transform m_Transform ;
        BodysuitHanger m_Hanger ;
        #endregion Fields

        #region Properties
        public BodysuitHanger Hanger
        {
            get
            {
                // Looked up on this GameObject on first use and cached.
                m_Hanger = m_Hanger ?? GetComponent< BodysuitHanger >() ;
                return m_Hanger ;
            }
        }
        #endregion Properties

        #region SagoTouch.ITouchAreaObserver
        public void OnTouchCancelled( TouchArea touchArea, Touch touch )
        {
        }

        public void OnTouchDown( TouchArea touchArea, Touch touch )
        {
            Rock() ;
        }

        public void OnTouchEnter( TouchArea touchArea, Touch touch )
        {
            Rock() ;
        }

        public void OnTouchExit( TouchArea touchArea, Touch touch )
        {
        }

        public void OnTouchUp( TouchArea touchArea, Touch touch )
        {
        }
        #endregion SagoTouch.ITouchAreaObserver

        #region Methods
        /// <summary>
        /// Calls the hanger's Rock four times within the same frame.
        /// </summary>
        public void Rock()
        {
            Hanger.Rock() ;
            Hanger.Rock() ;
            Hanger.Rock() ;
            Hanger.Rock() ;
        }
        #endregion Methods
    }
}
