/*
 * Base behaviour for objects that can be thrown into a Trashcan. When CheckTrashVelocity runs, a
 * slow enough object either gets a small upward hop if it already overlaps the can, or keeps its
 * velocity, and CalculateTrajectory then tests the arc. If the arc rises past the can's throw
 * height and comes down over the lid between the bounds, the horizontal velocity is rewritten to
 * aim at the can and the object registers as incoming. Update then marks it Eligible once it
 * starts falling and keeps it within 0.15 of the lid horizontally; subclasses hook
 * LandedInsideTrashcan and BecameEligible and call CheckAboveTrash themselves.
 */
using UnityEngine;

namespace JaltaRen.Diaper
{
    public class Trashable : MonoBehaviour
    {
        #region Serialized
        [SerializeField]
        public Transform TrashcanOverlap ;

        [SerializeField]
        public float MoveResponse = 0.2f ;

        /// <summary>
        /// The trajectory formulas treat this as a constant downward acceleration per step; time
        /// calculations use only its magnitude.
        /// </summary>
        [SerializeField]
        public float Gravity = -0.0025f ;
        #endregion Serialized

        #region Fields
        Transform m_Transform ;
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

        public bool Trashed{ get ; set ; }
        /// <summary>
        /// Only subclasses set it; once true, CheckAboveTrash stops registering the object.
        /// </summary>
        public bool Tossed { get ; protected set ; }
        /// <summary>
        /// Set by Update at the top of the arc; Trashcan only counts eligible items as landed.
        /// </summary>
        public bool Eligible { get ; set ; }

        /// <summary>
        /// Must be assigned by a subclass before any of the checks below run, since they all read
        /// the can.
        /// </summary>
        protected Trashcan Trashcan { get ; set ; }
        protected Vector2 Velocity { get ; set ; }
        protected bool IsGoingInTrash{ get ; set ; }

        float MaxVelocity => 0.145f ;

        /// <summary>
        /// A speed above 0.145 per step skips the whole trash check in CheckTrashVelocity.
        /// </summary>
        bool IsGoingTooFast => Velocity.magnitude > MaxVelocity ;
        bool IsOverlappingTrashcan => Trashcan.OverlapCollider.OverlapPoint( TrashcanOverlap.position ) ;
        #endregion Properties

        #region Lifecycle methods
        protected virtual void Start()
        {
            Tossed = false ;
            Trashed = false ;
            IsGoingInTrash = false ;
        }

        protected virtual void Update()
        {
            if( IsGoingInTrash )
            {
                // Eligibility turns on once, on the first frame the vertical velocity is zero or
                // downward, i.e. from the apex on.
                if( !Eligible )
                {
                    if( Velocity.y <= 0.0f )
                    {
                        Eligible = true ;

                        BecameEligible() ;
                    }
                }

                float trashcanOffset = Transform.position.x - Trashcan.LidHeight.position.x ;
                // More than 0.15 right of the lid while moving right, or as far left while moving
                // left, flips the horizontal velocity, so the object turns back toward the can.
                if( ( trashcanOffset > 0.15f && Velocity.x > 0.0f ) ||
                    ( trashcanOffset < -0.15f && Velocity.x < 0.0f ) )
                {
                    Velocity = new Vector2( Velocity.x * -1.0f, Velocity.y ) ;
                }
            }
        }
        #endregion Lifecycle methods

        #region Methods
        void CalculateTrajectory( Vector2 vel )
        {
            // World y at the peak of the arc.
            float maxHeightOfTrajectoryFromCurrentVelocity = Transform.position.y + MaxHeight( vel ) ;

            if( maxHeightOfTrajectoryFromCurrentVelocity >= Trashcan.ThrowHeight.position.y )
            {
                // Time until vertical velocity reaches zero, i.e. the apex, in the same steps that
                // Velocity and Gravity use.
                float yTimeAtHeight = vel.y / Mathf.Abs( Gravity ) ;
                float yHeightAtTime = Transform.position.y + VerticalDistanceAtTime( vel, yTimeAtHeight ) ;
                Debug.DrawRay( Transform.position, Vector3.up * yHeightAtTime - Transform.position, Color.blue ) ; //approach lid height!

                // How far the apex lies above the lid.
                float yNudge = yHeightAtTime - Trashcan.LidHeight.position.y ;

                float yNudgeTime = 2.0f * yNudge / Mathf.Abs( Gravity ) ;
                // sqrt(2h/|g|) is the time to fall h from rest, so the total becomes the moment
                // the object comes back down to lid height.
                yTimeAtHeight += Mathf.Sqrt( yNudgeTime ) ;

                float xLocation = Transform.position.x + HorizontalDistanceAtTime( vel, yTimeAtHeight ) ;

                // Only a throw that would already cross lid height between the bounds gets
                // steered; others keep their velocity.
                if( 
                    xLocation > Trashcan.LeftBound.position.x &&
                    xLocation < Trashcan.RightBound.position.x
                    )
                {
                    float xDiffRequired = Trashcan.ThrowHeight.position.x - Transform.position.x ;
                    // Horizontal speed that covers the gap to the throw point's x in exactly that
                    // time, e.g. a gap of 0.6 over 20 steps gives 0.03; vertical velocity is left
                    // alone.
                    float xVelRequired = xDiffRequired / yTimeAtHeight ;
                    Velocity = new Vector2( xVelRequired, Velocity.y ) ;
                    IsGoingInTrash = true ;

                    Trashcan.AddToIncoming( this ) ;
                }
            }
        }

        float HorizontalDistanceAtTime( Vector2 vel, float t )
        {
            return vel.x * t ;
        }

        float VerticalDistanceAtTime( Vector2 vel, float t )
        {
            return vel.y * t + Gravity * t * t / 2.0f ;
        }

        float MaxHeight( Vector2 vel )
        {
            //http://hyperphysics.phy-astr.gsu.edu/hbase/traj.html
            //(v0 sin θ)2
            //H = ----------
            // 2|g|

            float velocity = vel.magnitude ;
            // Speed times the sine of the velocity angle is just vel.y, so the result equals vel.y
            // squared over 2|g|: vel.y 0.05 with Gravity -0.0025 gives 0.5.
            float angle = Mathf.Atan2( vel.y, vel.x ) ;
            float x = Mathf.Sin( angle ) ;
            float y = velocity * velocity * ( x * x ) ;
            float denominator = 2.0f * Mathf.Abs( Gravity ) ;
            float result = y / denominator ;

            return result ;
        }

        float HorizontalRange( Vector2 vel ) //assumes you're calculating from under the ground
        {
            //http://hyperphysics.phy-astr.gsu.edu/hbase/traj.html
            //     (v0)2sin2θ
            //R = ---------
            //       |g|

            float velocity = vel.magnitude ;
            float angle = Mathf.Atan2( vel.y, vel.x ) ;
            float x = Mathf.Sin( 2.0f  * angle ) ;
            float y = velocity * velocity * x ;
            float denominator = Mathf.Abs( Gravity ) ;
            float result = y / denominator ;

            return result ;
        }

        public void CheckTrashVelocity()
        {
            Trashcan.RemoveFromIncoming( this ) ; //do this first, incoming will be added on land... if you're going too fast. sorry about being obtuse

            // Objects moving too fast are left alone and stay unregistered.
            if( !IsGoingTooFast )
            {
                if( IsOverlappingTrashcan )
                {
                    float distanceFromTrashcan = Trashcan.ThrowHeight.position.y - Transform.position.y ;
                    // Hop speed grows with depth below the throw height: 0 or less gives 0.03, 0.4
                    // gives 0.06, 0.8 or more gives 0.09.
                    float dropVelocity = Mathf.Lerp( 0.03f, 0.09f, Mathf.InverseLerp( 0.0f, 0.8f, distanceFromTrashcan ) ) ;

                    Velocity = new Vector2( 0.0f, dropVelocity ) ;
                }

                // Runs on the hop velocity when overlapping, otherwise on whatever velocity the
                // object already has.
                CalculateTrajectory( Velocity ) ;
            }
        }

        public virtual void LandedInsideTrashcan()
        {
        }

        /// <summary>
        /// Clears flags only; Velocity and the can's incoming list are untouched.
        /// </summary>
        public virtual void Reset()
        {
            Tossed = false ;
            IsGoingInTrash = false ;
            Trashed = false ;
            Eligible = false ;
        }

        protected void CheckAboveTrash()
        {
            if( Tossed )
            {
                return ; //don't add back if user grabbed this after tossing it
            }

            // The object is registered while above the throw height and strictly between the
            // bounds and removed otherwise; repeated calls are fine because AddToIncoming ignores
            // duplicates.
            if( 
                Transform.position.y > Trashcan.ThrowHeight.position.y &&
                Transform.position.x > Trashcan.LeftBound.position.x &&
                Transform.position.x < Trashcan.RightBound.position.x
                )
            {
                Trashcan.AddToIncoming( this ) ;
            }
            else
            {
                Trashcan.RemoveFromIncoming( this ) ;
            }
        }

        protected virtual void BecameEligible()
        {
        }
        #endregion Methods
    }
}
