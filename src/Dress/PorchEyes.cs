/*
 * Animates eyes that peek out now and then. Start launches two endless coroutines. One alternates
 * a hidden wait of 6 to 10 seconds with an open wait of 2 to 5 seconds, invokes BackgroundAction
 * as the eyes open, and slides the lids apart or together over 0.3 seconds. The other keeps
 * nudging the pupil toward random points near the eye center.
 */
using System.Collections;
using UnityEngine;

namespace JaltaRen.Dress
{
    public class PorchEyes : BackgroundElement
    {
        #region Serialized
        [SerializeField]
        public Transform TopLid ;

        [SerializeField]
        public Transform BottomLid ;

        [SerializeField]
        public Transform Pupil ;

        [SerializeField]
        public Transform EyeCenter ;
        #endregion Serialized

        #region Properties
        /// <summary>
        /// Each read draws a fresh random value, so every hidden spell lasts a different time.
        /// </summary>
        float HideTime
        {
            get
            {
                return Random.Range( 6.0f, 10.0f ) ;
            }
        }

        float ActiveTime
        {
            get
            {
                return Random.Range( 2.0f, 5.0f ) ;
            }
        }
        #endregion Properties

        #region Lifecycle methods
        public void Start()
        {
            StartCoroutine( BeMysteriousAsync() ) ;
            StartCoroutine( LookAroundAsync() ) ;
        }
        #endregion Lifecycle methods

        #region Coroutines
        IEnumerator BeMysteriousAsync()
        {
            bool isOpen = false ;
            float moveAmount = 0.1f ;

            while( true )
            {
                if( !isOpen )
                {
                    //yawn
                    yield return new WaitForSeconds( HideTime ) ;

                    // Raised just before the lids open, so listeners hear of it as the eyes
                    // appear.
                    if( BackgroundAction != null )
                    {
                        BackgroundAction( this ) ;
                    }

                    //lid opens
                    StartCoroutine( MoveEyelidsAsync( moveAmount ) ) ;
                }
                else
                {
                    //hi lol
                    yield return new WaitForSeconds( ActiveTime ) ;

                    // A negative amount moves the lids back toward each other by the same
                    // distance.
                    StartCoroutine( MoveEyelidsAsync( -moveAmount ) ) ;
                }

                isOpen = !isOpen ;

                yield return null ;
            }
        }

        IEnumerator MoveEyelidsAsync( float amount )
        {
            float timer = 0.0f ;
            float moveTime = 0.3f ;

            // Positions are captured at the start, so each move is relative to where the lids
            // already are, and an open followed by a close returns them.
            Vector3 topStart = TopLid.position ;
            Vector3 bottomStart = BottomLid.position ;

            while( timer < moveTime )
            {
                timer += Time.deltaTime ;

                // SmoothStep clamps its fraction to 1, so the overshoot on the last frame leaves
                // the lids exactly at the end point.
                float lerpVal = Mathf.SmoothStep( 0.0f, 1.0f, timer / moveTime ) ;

                TopLid.position = Vector3.Lerp( topStart, topStart + Vector3.up * amount, lerpVal ) ;
                BottomLid.position = Vector3.Lerp( bottomStart, bottomStart - Vector3.up * amount, lerpVal ) ;

                yield return null ;
            }
        }

        IEnumerator LookAroundAsync()
        {
            float radius = 0.05f ;

            // Random offset within 0.05 of the eye center.
            Vector3 target = ( Vector3 )Random.insideUnitCircle * radius ;
            float response = 0.2f ;

            float targetTimer = 0.0f ;
            float newTargetTime = Random.Range( 0.6f, 2.0f ) ;

            while( true )
            {
                targetTimer += Time.deltaTime ;

                if( targetTimer >= newTargetTime )
                {
                    target = ( Vector3 )Random.insideUnitCircle * radius ;
                    newTargetTime = Random.Range( 0.6f, 2.0f ) ;
                    targetTimer = 0.0f ;
                }

                // Vector2 drops z, so the pupil's depth never changes.
                Vector2 delta = EyeCenter.position + target - Pupil.position ;
                // Covers 20% of the gap per frame, e.g. 0.01 of a 0.05 gap, slowing as it nears
                // the target.
                Pupil.position += ( Vector3 )delta * response ;

                yield return null ;
            }
        }
        #endregion Coroutines
    }
}
