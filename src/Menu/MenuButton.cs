/*
 * A menu button picks a baby when touched. Only touch-down does anything: it forwards the button
 * to the parent MenuSceneController, and the other touch callbacks are empty. The button starts at
 * zero scale with its bounce disabled until the scene's intro triggers the bounce. Trigger plays
 * the bounce again along with the Selected animation.
 */
using SagoApp;
using SagoMesh;
using SagoTouch;
using UnityEngine;
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Menu
{
    public class MenuButton : MonoBehaviour, ITouchAreaObserver 
    {
        [SerializeField]
        public BabyName BabyName;

        private MeshAnimatorMultiplexer m_AnimationSwitcher;
        private BounceScaleBehaviour m_Bounce;
        private MenuSceneController m_Scene;
        
        private Transform m_Transform;

        public MeshAnimatorMultiplexer AnimationSwitcher 
        {
            get 
            {
                m_AnimationSwitcher = m_AnimationSwitcher ?? GetComponent<MeshAnimatorMultiplexer>();

                return m_AnimationSwitcher;
            }
        }

        public BounceScaleBehaviour Bounce 
        {
            get 
            {
                m_Bounce = m_Bounce ?? GetComponent<BounceScaleBehaviour>();

                return m_Bounce;
            }
        }

        /// <summary>
        /// Writes a uniform scale from one value, and reads back only x.
        /// </summary>
        public float Scale 
        {
            get 
            {
                return Transform.localScale.x;
            }
            set 
            {
                Transform.localScale = value * Vector3.one;
            }
        }

        public MenuSceneController Scene 
        {
            get 
            {
                // Looked up along the parent chain, so the button must sit under a
                // MenuSceneController.
                m_Scene = m_Scene ?? GetComponentInParent<MenuSceneController>();

                return m_Scene;
            }
        }

        public Transform Transform 
        {
            get 
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();

                return m_Transform;
            }
        }

        public void Trigger() 
        {
            Bounce.Trigger();
            AnimationSwitcher.Jump(AnimationSwitcher.GetAnimator("Selected"));
        }

        private void Start() 
        {
            // Bounce is initialised before it is disabled. Zero scale keeps the button invisible
            // until the scene's intro calls Bounce.Trigger.
            Bounce.Init();
            Bounce.enabled = false;
            Scale = 0f;
        }

        public void OnTouchCancelled(TouchArea touchArea, Touch touch) 
        {
        }

        public void OnTouchDown(TouchArea touchArea, Touch touch) 
        {
            Scene.OnButtonPress(this);
        }

        public void OnTouchEnter(TouchArea touchArea, Touch touch) 
        {
        }

        public void OnTouchExit(TouchArea touchArea, Touch touch) 
        {
        }

        public void OnTouchUp(TouchArea touchArea, Touch touch) 
        {
        }
    }
}
