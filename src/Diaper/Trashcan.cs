/*
 * Runs a trash can whose lid opens while any item is registered as incoming or a touch is held on
 * it, and closes otherwise. Trashable objects register and unregister themselves through
 * AddToIncoming and RemoveFromIncoming. Each frame Update first eases the lid toward its target
 * angle, playing the open and close sounds at the ends, then retargets the lid and checks the
 * incoming items. An item counts as landed once it is Eligible and below TrashedPosition: it
 * receives LandedInsideTrashcan, is flagged Trashed, and is then dropped from the list with the
 * flag cleared.
 */
using System.Collections.Generic;
using SagoTouch;
using UnityEngine;
using Touch = SagoTouch.Touch;
namespace JaltaRen.Diaper
{
    public class Trashcan : MonoBehaviour
    {
        /// <summary>
        /// Lid phase, set in UpdateLid from the direction and end point of the rotation.
        /// </summary>
        public enum States
        {
            Opening,
            Open,
            Closing,
            Closed
        }

        #region Serialized
        [SerializeField]
        public DiaperSceneController SceneController ;

        [SerializeField]
        public AnimationCurve LidCurve ;

        [SerializeField]
        public Transform Lid ;

        [SerializeField]
        public Transform LidHeight ;

        /// <summary>
        /// Items must be able to rise above this y to be steered in by Trashable, and its x is the
        /// point they are aimed at.
        /// </summary>
        [SerializeField]
        public Transform ThrowHeight ;

        /// <summary>
        /// Eligible items count as landed once they fall below this y.
        /// </summary>
        [SerializeField]
        public Transform TrashedPosition ;

        /// <summary>
        /// Together with RightBound, gives the x range over the can's mouth used by Trashable's
        /// bounds tests.
        /// </summary>
        [SerializeField]
        public Transform LeftBound ;

        [SerializeField]
        public Transform RightBound ;
        #endregion Serialized

        #region Fields
        Transform m_Transform ;
        TouchAreaObserver m_TouchAreaObserver ;

        /// <summary>
        /// Items currently headed for the can; AddToIncoming keeps it free of duplicates.
        /// </summary>
        List<Trashable> m_IncomingItems ;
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
        public States LidState { get ; set ; }

        BoxCollider2D m_OverlapCollider ;
        public BoxCollider2D OverlapCollider
        {
            get
            {
                m_OverlapCollider = m_OverlapCollider ?? GetComponent< BoxCollider2D >() ;
                return m_OverlapCollider ;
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

        List<Trashable> IncomingItems
        {
            get
            {
                m_IncomingItems = m_IncomingItems ?? new List<Trashable>() ;
                return m_IncomingItems ;
            }
        }

        /// <summary>
        /// Lid angle in degrees, from 0 (closed) to OpenRotation.
        /// </summary>
        float CurrentRotation { get ; set ; }
        /// <summary>
        /// Only ever 0 or OpenRotation, set each frame in UpdateIncomingItems.
        /// </summary>
        float TargetRotation { get ; set ; }
        float OpenRotation => 70.0f ;
        float RotationResponse => 0.4f ;

        /// <summary>
        /// Last touch to go down on the can; a new touch-down replaces it, and it is cleared only
        /// when that same touch lifts.
        /// </summary>
        Touch Touch{ get ; set; }
        #endregion Properties

        #region Lifecycle methods
        private void Start()
        {
            TouchAreaObserver.TouchDownDelegate = TouchDown ;
            TouchAreaObserver.TouchUpDelegate = TouchUp ;

            LidState = States.Closed ;
            CurrentRotation = 0.0f ;
            TargetRotation = 0.0f ;
        }

        private void Update()
        {
            UpdateLid() ;
            UpdateIncomingItems() ;
        }
        #endregion Lifecycle methods

        #region Methods
        public void AddToIncoming( Trashable item )
        {
            // Items already flagged Trashed are refused.
            if( !item.Trashed && !IncomingItems.Contains( item ) )
            {
                IncomingItems.Add( item ) ;
            }
        }

        public void RemoveFromIncoming( Trashable item )
        {
            if( IncomingItems.Contains( item ) )
            {
                IncomingItems.Remove( item ) ;
            }
        }

        void TouchDown( TouchArea touchArea, Touch touch )
        {
            Touch = touch ;
        }

        void TouchUp( TouchArea touchArea, Touch touch )
        {
            if( touch == Touch )
            {
                Touch = null ;
            }
        }

        void UpdateLid()
        {
            // Fires while the lid is almost shut and the target is open; easing from 0 jumps
            // straight to 28 degrees, so from fully closed this plays on one frame.
            if( CurrentRotation < 1.5f && 
                Mathf.Approximately( TargetRotation, OpenRotation ) )
            {
                DiaperSoundController.Instance.TrashcanOpen() ;
            }

            // Fires on the frame closing begins from fully open, before the first step moves the
            // lid.
            if( Mathf.Approximately( CurrentRotation, OpenRotation ) &&
                Mathf.Approximately( TargetRotation, 0.0f ) )
            {
                DiaperSoundController.Instance.TrashcanClose() ;
            }

            // Eases 40% of the remaining angle per frame, at least 0.1 degrees, so MoveTowards
            // lands exactly on the target.
            if( CurrentRotation != TargetRotation )
            {
                // From 0 toward 70 the steps are 28, then 16.8, then 10.08, shrinking until the
                // 0.1 floor finishes the move.
                float diff = Mathf.Max( Mathf.Abs( CurrentRotation - TargetRotation ) * RotationResponse, 0.1f ) ;
                float newRotation = Mathf.MoveTowards( CurrentRotation, TargetRotation, diff ) ;

                float previousRotation = CurrentRotation ;
                CurrentRotation = newRotation ;

                if( previousRotation < CurrentRotation )
                {
                    LidState = States.Opening ;
                }

                if( previousRotation > CurrentRotation )
                {
                    LidState = States.Closing ;
                }

                // Sets world z to minus the angle, so opening tips the lid clockwise.
                Lid.eulerAngles = -Vector3.forward * Mathf.Abs( CurrentRotation ) ;
            }

            // Exact equality holds because MoveTowards returns the target itself once the step
            // covers the gap.
            if( CurrentRotation == TargetRotation )
            {
                if( CurrentRotation == 0.0f )
                {
                    LidState = States.Closed ;
                }
                else if( CurrentRotation == OpenRotation )
                {
                    LidState = States.Open ;
                }
            }
        }

        void UpdateIncomingItems()
        {
            // The target set here, after UpdateLid has run, takes effect on the next frame.
            if( IncomingItems.Count > 0 || Touch != null )
            {
                TargetRotation = OpenRotation ;
            }
            else
            {
                TargetRotation = 0.0f ;
            }

            int trashCount = 0 ;
            //find items above trash
            foreach( var item in IncomingItems )
            {
                // Items not yet past their apex never count as landed, even when already below
                // TrashedPosition.
                if( !item.Eligible )
                {
                    continue ;
                }

                if( item.Transform.position.y < TrashedPosition.position.y )
                {
                    // Overrides must not add to or remove from IncomingItems during this call,
                    // because the list is being enumerated with foreach and changing it would
                    // throw.
                    item.LandedInsideTrashcan() ;
                    item.Trashed = true ;
                    trashCount ++ ;
                }
            }

            if( trashCount > 0 )
            {
                //remove item
                for( var i=0; i<IncomingItems.Count; )
                {
                    if( IncomingItems[ i ].Trashed )
                    {
                        // Cleared on removal because AddToIncoming refuses Trashed items, so the
                        // same object can be registered again later.
                        IncomingItems[ i ].Trashed = false ;

                        IncomingItems.Remove( IncomingItems[ i ] ) ;
                        continue ;
                    }

                    i ++ ;
                }
            }
        }
        #endregion Methods
    }
}
