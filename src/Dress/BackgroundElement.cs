/*
 * Base for background props that report to a listener: subclasses invoke BackgroundAction with
 * themselves, and BackgroundController subscribes to it.
 */
using UnityEngine;

namespace JaltaRen.Dress
{
    public class BackgroundElement : MonoBehaviour
    {
        #region Fields
        Transform m_Transform ;

        /// <summary>
        /// Null until a handler is added, so callers check before invoking it.
        /// </summary>
        public System.Action< BackgroundElement > BackgroundAction ;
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
        #endregion Properties
    }
}
