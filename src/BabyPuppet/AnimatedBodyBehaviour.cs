/*
 * Drives the puppet's shared body animator while this behaviour is active. Activation starts the
 * assigned animation if one is set, each update is forwarded to the animator, and deactivation
 * stops it and restores its resting state.
 */
using UnityEngine;


namespace JaltaRen.BabyPuppet {
    public class AnimatedBodyBehaviour : BodyBehaviour {


        [Header("Animation")]
        [SerializeField]
        public BodyAnimation Animation;


        public override void OnDeactivate() {
            base.OnDeactivate();
            Puppet.BodyAnimator.Stop();
            Puppet.BodyAnimator.ResetRestingState();
        }


        public override  void OnActivate() {
            base.OnActivate();

            if (Animation) {
                Puppet.BodyAnimator.SetAnimation(Animation);
                Puppet.BodyAnimator.Play();
            }
        }

        public override void ApplyUpdate() {
            base.ApplyUpdate();
            Puppet.BodyAnimator.ApplyUpdate();
        }
    }
}
