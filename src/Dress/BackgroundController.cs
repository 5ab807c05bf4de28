/*
 * Attaches one callback to every BackgroundElement under this object, so a single handler hears
 * from all of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen.Dress
{
    public class BackgroundController : MonoBehaviour
    {
        #region Fields
        List<BackgroundElement> m_Elements ;
        #endregion Fields

        #region Properties
        List<BackgroundElement> Elements
        {
            get
            {
                // Collected once on first use; elements added as children later are not included.
                m_Elements = m_Elements ?? new List<BackgroundElement>( GetComponentsInChildren< BackgroundElement >() ) ;
                return m_Elements ;
            }
        }
        #endregion Properties

        #region Methods
        public void AddHandler( System.Action<BackgroundElement> handler )
        {
            foreach( var element in Elements )
            {
                // Delegates combine, so adding the same handler twice makes it run twice per
                // event.
                element.BackgroundAction += handler ;
            }
        }
        #endregion Methods
    }
}
