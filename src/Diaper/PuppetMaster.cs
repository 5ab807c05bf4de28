/*
 * Every scene event ends in React, which sets Puppet.Target, switches the face behaviour by name
 * and puts the body back on IdleBodyBehaviour. OnSceneEnter, OnPostDiaperFill, OnClean and
 * OnNewDiaper set or step the mood before they react. Pokes, tissues and new targets react only
 * while CanBeDistracted is true. Removing the dirty diaper replaces the idle body with
 * AvoidBodyBehaviour straight after React.
 */
using JaltaRen.BabyPuppet;
using UnityEngine;

namespace JaltaRen.Diaper
{
    // Drives the puppet's face, body, target and mood in the diaper scene; each event shows the
    // face behaviour of its own name (a poke shows "OnPoke", a target "Interested").
    public class PuppetMaster : MonoBehaviour
    {
        private Puppet m_Puppet;

        private Puppet Puppet
        {
            get
            {
                // Looks among this object's children on first use and keeps the result.
                m_Puppet = m_Puppet ?? GetComponentInChildren<Puppet>();
                return m_Puppet;
            }
        }

        // False while the diaper fills: pokes, targets and tissues then leave the face alone.
        public bool CanBeDistracted { get; set; }

        public string CurrentFace()
        {
            return Puppet.FaceBehaviour.name;
        }

        public void OnSceneEnter()
        {
            Puppet.Mood = MoodKey.Neutral;
            React(null, "Idle");
        }

        public void OnDiaperFill()
        {
            React(null, "OnDiaperFill");
        }

        public void OnPostDiaperFill()
        {
            Puppet.Mood = MoodKey.Low;
            React(null, "OnPostDiaperFill");
        }

        public void OnDirtyDiaperRemove(Transform diaper)
        {
            React(diaper, "OnDirtyDiaperRemove");
            // This must follow React, since React sets the body back to idle.
            Puppet.SetBodyBehaviour<AvoidBodyBehaviour>();
        }

        public void OnDisposeDiaper()
        {
            React(null, "OnDisposeDiaper");
        }

        public void OnClean()
        {
            Puppet.Mood = MoodKey.High;
            React(null, "OnClean");
        }

        public void OnNewDiaper()
        {
            Puppet.ApplyMoodChange(MoodChange.StepUp);
            React(null, "OnNewDiaper");
        }

        public void PokePuppet()
        {
            if (CanBeDistracted)
            {
                // Passes the current target back in, so a poke keeps what the puppet is looking
                // at.
                React(Puppet.Target, "OnPoke");
            }
        }

        public void OnGetTissue(Tissue tissue)
        {
            if (CanBeDistracted)
            {
                React(tissue.Transform, "OnGetTissue");
            }
        }

        public void SetTarget(Transform target)
        {
            if (CanBeDistracted)
            {
                React(target, "Interested");
            }
        }

        private void React(Transform target, string face)
        {
            // With a null target, LookController uses a recent LookAt point or looks straight
            // ahead.
            Puppet.Target = target;
            Puppet.SetFaceBehaviour(face);
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
        }
    }
}
