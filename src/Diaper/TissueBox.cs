/*
 * Lets the player pull tissues out of a box. The first touch on the box is captured, and each
 * frame Update tilts the box toward the finger and stretches a pull tab by the finger's distance
 * from the slot. Once the stretch reaches two units, GetTissue hands out an inactive clone from a
 * pool of thirty built in Start, passes the touch over to it and drops the box's own hold on that
 * touch. RemoveTissue hides a tissue again, which frees it for reuse, and ActiveTissueCount
 * reports how many are out.
 */
using System.Collections.Generic;
using SagoTouch;
using UnityEngine;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Diaper
{
    public class TissueBox : MonoBehaviour
    {
        #region Serialized
        [SerializeField]
        public DiaperSceneController SceneController ;

        [SerializeField]
        public Trashcan Trashcan ;

        [SerializeField]
        public Transform RotationParent ;

        [SerializeField]
        public GameObject TissuePrefab ;

        [SerializeField]
        public Transform PullBottom ;

        [SerializeField]
        public Transform PullTop ;

        [SerializeField]
        public Transform PullTissue ;
        #endregion Serialized

        #region Fields
        TouchAreaObserver m_TouchAreaObserver ;
        Transform m_Transform ;

        /// <summary>
        /// Tissues currently out of the box; always a subset of the pooled list.
        /// </summary>
        List<Tissue> m_ActiveTissues ;
        /// <summary>
        /// Holds every clone for the life of the box; a clone's active state decides whether it is
        /// free, not its membership here.
        /// </summary>
        List<Tissue> m_PooledTissues ;
        #endregion Fields

        #region Properties
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>() ;
                return m_Transform ;
            }
        }

        TouchAreaObserver TouchAreaObserver
        {
            get
            {
                m_TouchAreaObserver = m_TouchAreaObserver ?? GetComponent< TouchAreaObserver >() ;
                return m_TouchAreaObserver ;
            }
        }

        List<Tissue> ActiveTissues
        {
            get
            {
                m_ActiveTissues = m_ActiveTissues ?? new List<Tissue>() ;
                return m_ActiveTissues ;
            }
        }

        List<Tissue> PooledTissues
        {
            get
            {
                m_PooledTissues = m_PooledTissues ?? new List<Tissue>() ;
                return m_PooledTissues ;
            }
        }

        /// <summary>
        /// The single touch pulling on the box, or null; other touches are ignored until this one
        /// ends or is handed to a tissue.
        /// </summary>
        Touch Touch{ get ; set ; }

        /// <summary>
        /// Z angle in degrees applied to RotationParent; 0 is upright.
        /// </summary>
        float Rotation { get ; set ; }
        #endregion Properties

        #region Methods
        private void Start()
        {
            TouchAreaObserver.TouchDownDelegate = OnTouchDown ;
            Rotation = 0.0f ;
            PoolTissues() ;
        }

        private void Update()
        {
            // Stays 1 when no touch is held, so the tab eases back to its rest length.
            float newPullScale = 1.0f ; //height of tissue pull

            if( Touch != null )
            {
                if( Touch.IsCancelledOrEnded )
                {
                    // Releasing the touch here lets the box swing back upright and the tab shrink
                    // to 1 from the next frame.
                    Touch = null ;
                }
                else
                {
                    Vector2 dest = Camera.main.ScreenToWorldPoint( Touch.Position ) ;
                    dest.y = dest.y < PullBottom.position.y - 0.15f ? PullBottom.position.y - 0.15f : dest.y ; //don't go below the 'bottom row' of the tissue box hole

                    Vector2 direction = dest - (Vector2)Transform.position ;
                    // Atan2 measures the finger's angle from the box center with 0 pointing right;
                    // subtracting 90 makes straight up 0, so a finger directly above gives no
                    // tilt.
                    float target = Mathf.Atan2( direction.y, direction.x ) * Mathf.Rad2Deg - 90.0f ;
                    float rotationLimit = PullTissue.localScale.y * 20.0f ;
                    // The allowed tilt grows with the tab's current stretch: at y scale 1.5 the
                    // limit is 30, so the target is clamped to between -25 and 25 degrees.
                    target = Mathf.Clamp( target, 5.0f - rotationLimit, -5.0f + rotationLimit ) ;

                    // The step is 40% of the gap to the target, whichever side the finger is on.
                    float angleDiff = Mathf.Abs( target - Rotation ) ;
                    Rotation = Mathf.MoveTowards( Rotation, target, angleDiff * 0.4f ) ;

                    // Tab length is the finger's distance from the slot bottom plus one, e.g. a
                    // finger 0.8 straight above gives 1.8 and one 1.2 above gives 2.2, which takes
                    // a tissue.
                    newPullScale = ( dest - (Vector2)PullBottom.position ).magnitude + 1.0f ;
                    float yDiff = dest.y - PullBottom.position.y ;

                    if( yDiff < 0 )
                    {
                        // A finger below the slot (at most 0.15 below, after the clamp) shortens
                        // the tab by that depth instead of lengthening it.
                        newPullScale += yDiff ;
                    }

                    //take out a tissue when you pull 2 or more units away from the box
                    float dropLength = 2.0f ;
                    if( newPullScale >= dropLength )
                    {
                        // Null when every clone is out or the pool could not be built; the tab
                        // still collapses below.
                        Tissue tissue = GetTissue() ;

                        if( tissue != null )
                        {
                            tissue.Transform.position = new Vector3( PullTop.position.x, PullTop.position.y, -2.0f ) ;
                            SceneController.PuppetMaster.OnGetTissue( tissue ) ;
                        }

                        // Collapses the tab so it regrows from zero, standing in visually for the
                        // tissue just taken.
                        PullTissue.localScale = new Vector3( 1.0f, 0.0f, 1.0f ) ;
                    }
                }
            }
            else
            {
                // With no touch the tilt loses 10% of itself per frame, e.g. 20 becomes 18,
                // approaching 0.
                Rotation = Mathf.MoveTowards( Rotation, 0.0f,
                    Mathf.Abs( Rotation ) * 0.1f ) ;
            }

            RotationParent.eulerAngles = new Vector3( 0, 0, Rotation ) ;

            float pullDiff = Mathf.Abs( newPullScale - PullTissue.localScale.y ) ;
            // Eases the tab 15% of the way to its target length per frame, e.g. from 1 toward 2.2
            // it becomes 1.18.
            float yScale = Mathf.MoveTowards( PullTissue.localScale.y, newPullScale, pullDiff * 0.15f ) ;

            // Thins the tab as it lengthens: y scale 2 gives x 0.5, while anything up to 1 keeps x
            // at 1; a zero y scale gives infinity, which Min caps at 1.
            float xScale = Mathf.Min( 1.0f, 1.0f / yScale ) ; //scale new height, sqrt or anything looked worse

            PullTissue.localScale = new Vector3( xScale, yScale, 1.0f ) ;
        }

        public int ActiveTissueCount()
        {
            return ActiveTissues.Count ;
        }

        public void RemoveTissue( Tissue tissue )
        {
            // Deactivating is what returns the tissue to the pool, since GetTissue takes the first
            // inactive clone.
            tissue.gameObject.SetActive( false ) ;

            ActiveTissues.Remove( tissue ) ;
            tissue.Reset() ;
        }

        void PoolTissues()
        {
            //look for tissue topper source
            Tissue source = GetComponentInChildren< Tissue >() ;

            // Without a child Tissue the pool stays empty and GetTissue always returns null.
            if( source == null )
            {
                Debug.Log( "Couldn't find Tissue source object, can't create tissues" ) ;
                return ;
            }

            //pool tissue
            int poolCount = 30 ;
            for( int i = 0 ; i < poolCount ; i++ )
            {
                GameObject clone = Instantiate( source.gameObject ) ;
                Tissue tissue = clone.GetComponent< Tissue >() ;

                // Clones live under the box, and each is deactivated right after setup so it
                // starts out free.
                tissue.Transform.parent = Transform ;
                PooledTissues.Add( tissue ) ;

                clone.SetActive( false ) ;
            }

            // The source is hidden after cloning and is never in the pool itself.
            source.gameObject.SetActive( false ) ; //hide source
        }

        void OnTouchDown( TouchArea touchArea, Touch touch )
        {
            // Only the first touch is taken; touch-downs while one is held are ignored.
            if( Touch == null )
            {
                Touch = touch ;

                SceneController.PuppetMaster.SetTarget( PullTop ) ;
            }
        }

        Tissue GetTissue()
        {
            Tissue tissue = null ;

            for( int i = 0 ; i < PooledTissues.Count ; i++ )
            {
                Tissue test = PooledTissues[ i ] ;

                // Takes the first free clone in list order.
                if( !test.gameObject.activeInHierarchy )
                {
                    tissue = test ;
                    break ;
                }
            }

            if( tissue == null )
            {
                return null ;
            }

            ActiveTissues.Add( tissue ) ;
            tissue.gameObject.SetActive( true ) ;
            tissue.Reactivate() ;

            tissue.Box = this ;
            tissue.SupplyTouch( Touch ) ;
            // Clearing the touch after handing it to the tissue stops the box from tracking that
            // finger, so one pull yields one tissue.
            Touch = null ;

            DiaperSoundController.Instance.GrabTissue() ;

            return tissue ;
        }
        #endregion Methods
    }
}
