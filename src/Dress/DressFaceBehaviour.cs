/*
 * Adds a nod or shake wobble to the follow-face target point. The size of the wobble depends on
 * mood and panic level. A positive mood wobbles the head vertically. A zero or negative mood takes
 * the horizontal branch.
 */
using UnityEngine;
using JaltaRen.BabyPuppet;

namespace JaltaRen.Dress
{
    public class DressFaceBehaviour : FollowFaceBehaviour
    {
        protected override Vector2 TargetPointOffset
        {
            get
            {
                // Shifts the mood so 2 is the centre, then halves it: 4 gives 1, 3 gives 0.5, 2
                // gives 0, 0 gives -1.
                float mood = ((int)Puppet.Mood - 2) / 2f;
                float t = Puppet.PanicLevel;
                // The branch is chosen by the sign of mood alone, and the product mood * t keeps
                // that sign when it is passed on.
                return mood > 0 ? CalculateYesOffset(mood * t) : CalculateNoOffset(mood * t);
            }
        }

        private Vector2 CalculateYesOffset(float t)
        {
            float amplitude = 0.75f; // Wiggles in cm
            float hz = 2.5f; // Wiggles per second
            float bump = SagoEasing.Sine.EaseInOut(0, 1, t);
            // Sine of Time.time at 2.5 Hz keeps the offset oscillating every frame, scaled by the
            // eased strength.
            return bump * amplitude * Mathf.Sin(hz * 2 * Mathf.PI * Time.time) * Vector2.up;
        }
        
        private Vector2 CalculateNoOffset(float t)
        {
            float amplitude = 1.5f; // Wiggles in cm
            float hz = 3f; // Wiggles per second
            float bump = SagoEasing.Sine.EaseInOut(0, 1, t);
            return bump * amplitude * Mathf.Sin(hz * 2 * Mathf.PI * Time.time) * Vector2.right;
        }
    }
}
