/*
 * Animates the selected baby one pose at a time. Each selection stores that baby's PoseAdapter and
 * advances the current DanceMove by one step. It then sets the adapter's target pose and raises
 * its intensity by 0.08, capped at 1. The moves are the DanceMove children, collected once.
 * SetMove picks a move by GameObject name and restarts it.
 */
using UnityEngine;
using System.Collections.Generic;
using JaltaRen.Dance;

namespace JaltaRen.Dress
{

    public class SelectionAnimator : MonoBehaviour
    {
        private List<DanceMove> m_Moves;
        private PoseAdapter m_PoseAdapter;
        private BabyPuppet.Puppet m_Puppet;
        private Transform m_Transform;
        
        public DanceMove CurrentMove
        {
            get
            {
                // Returns null when there are no DanceMove children.
                if (!HasMoves) return null;
                return Moves[CurrentIndex];
            }
        }

        public Dance.Pose CurrentPose
        {
            get
            {
                return CurrentMove ? CurrentMove.CurrentPose : null;
            }
        }

        public Transform Transform
        {
            get
            {
                m_Transform  = m_Transform  ?? GetComponent<Transform>();       
                return m_Transform ;
            }
        }

        /// <summary>
        /// Starts at 0, so the first move is used until SetMove changes it.
        /// </summary>
        private int CurrentIndex { get; set; }

        private bool HasMoves
        {
            get { return Moves.Count > 0; }
        }

        private List<DanceMove> Moves
        {
            get
            {
                m_Moves = m_Moves ?? new List<DanceMove>(GetComponentsInChildren<DanceMove>());
                return m_Moves;
            }
        }
        
        private PoseAdapter PoseAdapter { get; set; }
        

        private void Start()
        {
            Reset();
        }
        
        public void OnSelectBaby(DressMenuBaby baby)
        {
            // Replaced on every selection; Step then writes pose and intensity to this baby's
            // adapter.
            PoseAdapter = baby.GetComponent<PoseAdapter>();
            Step();
        }

        public void SetMove(string moveName)
        {
            bool hasFoundMove = false;

            for (int i = 0; i < Moves.Count; ++i)
            {
                if (Moves[i].gameObject.name == moveName)
                {
                    CurrentIndex = i;
                    hasFoundMove = true;
                    break;
                }
            }

            if (!hasFoundMove)
            {
                // An unknown name falls back to the first move and logs it.
                CurrentIndex = 0;
                Debug.Log("Couldn't find DanceMove of name " + moveName);
            }
            
            CurrentMove.ResetIndex();
        }

        public void Reset()
        {
        }

        public void Step()
        {
            if (!HasMoves) return;
            // A finished move restarts from its first pose, so repeated selections loop through
            // it.
            if (CurrentMove.IsComplete)
            {
                CurrentMove.ResetIndex();
            }
            CurrentMove.Step();
            PoseAdapter.TargetPose = CurrentMove.CurrentPose;
            PoseAdapter.Intensity = NextIntensity;
        }

        private float NextIntensity
        {
            // For example, 0.5 becomes 0.58, and 0.95 clamps to 1.
            get { return Mathf.Clamp01(PoseAdapter.Intensity + IntensityStep); }
        }

        private float IntensityStep
        {
            get { return 0.08f; }
        }
        
        private int RandomIndex
        {
            get { return Random.Range(0, Moves.Count); }
        }

        private int NextIndex
        {
            // Wraps around: with 3 moves, index 2 gives 0.
            get { return (CurrentIndex + 1) % Moves.Count; }
        }
    }
}
