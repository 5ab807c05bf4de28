/*
 * Loops every child cloud across the sky: at Start each cloud gets the left edge's x and a
 * WrapCloud subscription, and whenever one passes that edge, WrapCloud moves it to the right
 * edge's x.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen.Dress
{
    public class CloudController : MonoBehaviour
    {
        #region Serialized
        [SerializeField]
        public Transform LeftBound ;

        [SerializeField]
        public Transform RightBound ;
        #endregion Serialized

        #region Fields
        List< Cloud > m_Clouds ;
        #endregion Fields

        #region Properties
        List< Cloud > Clouds
        {
            get
            {
                // Collected once; clouds added as children later are never wrapped.
                m_Clouds = m_Clouds ?? new List<Cloud>( GetComponentsInChildren< Cloud >() ) ;
                return m_Clouds ;
            }
        }
        #endregion Properties

        #region Methods
        public void Start()
        {
            foreach( var cloud in Clouds )
            {
                cloud.LeftBound = LeftBound.position.x ;
                cloud.OnPassBound += WrapCloud ;
            }
        }

        void WrapCloud( Cloud cloud )
        {
            //wrap to right
            Vector3 pos = cloud.Transform.position ;
            // Only x changes, so height and depth are kept; as long as RightBound lies right of
            // LeftBound, the cloud leaves the bound zone and the event stops firing.
            pos.x = RightBound.position.x ;
            
            cloud.Transform.position = pos ;
        }
        #endregion Methods
    }
}
