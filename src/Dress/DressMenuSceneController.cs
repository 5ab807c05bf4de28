/*
 * Runs the character menu. It broadcasts single-touch input, photo events and background attention
 * events to every DressMenuBaby child. Selecting a baby calms the other babies, locks selection,
 * the photo button and touch input, and plays the baby's voice-over. When the chosen baby's
 * selected behaviour completes, the controller logs an analytics event, stores the choice as
 * ActiveBaby and fades to the Dress scene. The baby list is built lazily on first use, which is
 * also when its handlers are subscribed. OnEnable registers for touches and OnSelectBaby
 * unregisters.
 */
using SagoNavigation;
using SagoPhoto;
using SagoTouch;

using UnityEngine;
using UnityEngine.Analytics;
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;

using System.Collections.Generic;

using Touch = SagoTouch.Touch;

namespace JaltaRen.Dress
{

    public class DressMenuSceneController : SceneController, ISingleTouchObserver
    {
        [HeaderAttribute("Catalog")]
        [SerializeField] public DressItemCatalog CatalogAsset;
        /// <summary>
        /// Static, so it outlives a single scene load; it only goes from 0 to 1, so only the first
        /// Start hides the photo controller.
        /// </summary>
        private static int SceneCounter = 0;
        private Camera m_Camera;
        private List<DressMenuBaby> m_MenuJaltaRen;
        private PhotoController m_PhotoController;
        private PhotoPreview m_PhotoPreview;
        private SelectionAnimator m_SelectionAnimator;
        
        private Camera Camera
        {
            get
            {
                m_Camera = m_Camera ?? Camera.main;
                return m_Camera;
            }
        }

        private List<DressMenuBaby> MenuJaltaRen
        {
            get
            {
                // Built once, so each baby's events are subscribed only once, whichever method
                // first reads the list.
                if (m_MenuJaltaRen == null)
                {
                    m_MenuJaltaRen = new List<DressMenuBaby>();
                    
                    foreach (DressMenuBaby menuBaby in GetComponentsInChildren<DressMenuBaby>())
                    {
                        m_MenuJaltaRen.Add(menuBaby);
                        menuBaby.OnSelect += new System.Action<DressMenuBaby>(OnSelectBaby);
                        // Both handlers run in subscription order: this controller's OnSelectBaby
                        // first, then the animator's.
                        menuBaby.OnSelect += SelectionAnimator.OnSelectBaby;
                        menuBaby.OnSelectedBehaviourComplete += new System.Action<DressMenuBaby>(OnBabySelectedBehaviourComplete);
                    }
                }

                return m_MenuJaltaRen;
            }
        }
        
        private PhotoController PhotoController
        {
            get
            {
                m_PhotoController = m_PhotoController ?? GetComponentInChildren<PhotoController>();
                return m_PhotoController;
            }
        }
        
        private PhotoPreview PhotoPreview
        {
            get
            {
                m_PhotoPreview = m_PhotoPreview ?? GetComponentInChildren<PhotoPreview>(true);
                return m_PhotoPreview;
            }
        }

        private SelectionAnimator SelectionAnimator
        {
            get
            {
                m_SelectionAnimator = m_SelectionAnimator ?? GetComponentInChildren<SelectionAnimator>();
                return m_SelectionAnimator;
            }
        }

        private void OnEnable()
        {
            // Every enable clears stencil values, re-registers the touch observer and makes babies
            // selectable again, which undoes what OnSelectBaby turns off.
            if (isActiveAndEnabled)
            {
            	Bodysuit.ClearStencilRefValues();
            	
                TouchDispatcher.Instance.Add(this, 0, true);
                SetJaltaRenSelectable(true);
            }
        }
        
        private void OnDisable()
        {
            TouchDispatcher.Instance.Remove(this);
        }

        private void Start()
        {
            // Only the first Start in the process hides the photo controller; later loads of this
            // scene leave its active state alone.
            if (SceneCounter == 0)
            {
                PhotoController.gameObject.SetActive(false);
                ++SceneCounter;
            }

            // These are assignments, not +=, so they replace any callbacks set before.
            PhotoController.OnPhotoPress = new System.Action<PhotoController>(GetBabyReaction);
            PhotoController.OnPhotoFinish = new System.Action<PhotoController>(RemoveBabyReaction);
            PhotoPreview.PreviewPhotoFinished = new System.Action<PhotoPreview>(PreviewPhotoFinished);
            GetComponentInChildren<BackgroundController>().AddHandler(OnElementDemandAttention);
        }

        public bool OnTouchBegan(Touch touch)
        {
            // Every began touch is forwarded; the controller does no hit testing itself and leaves
            // that to each baby.
            Grab(touch);
            return true;
        }
        
        public void OnTouchMoved(Touch touch)
        {
            Drag(touch);
        }
        
        /// <summary>
        /// Ended and cancelled touches are handled the same way, through Release.
        /// </summary>
        public void OnTouchEnded(Touch touch)
        {
            Release(touch);
        }
        
        public void OnTouchCancelled(Touch touch)
        {
            Release(touch);
        }

        private void GoToTitle()
        {
            SagoApp.Project.ProjectNavigator.Instance.NavigateToProject();
        }
        
        /// <summary>
        /// Passes the touch and the main camera to each baby in turn.
        /// </summary>
        private void Grab(Touch touch)
        {
            foreach (DressMenuBaby baby in MenuJaltaRen)
            {
                baby.NoticeTouch(touch, Camera);
            }
        }
        
        private void Drag(Touch touch)
        {
            foreach (DressMenuBaby baby in MenuJaltaRen)
            {
                baby.FollowTouch(touch, Camera);
            }
        }
        
        private void Release(Touch touch)
        {
            foreach (DressMenuBaby baby in MenuJaltaRen)
            {
                baby.ReleaseTouch(touch);
            }
        }
        
        /// <summary>
        /// Photo press, photo finish and preview slide-out are each fanned out to all babies.
        /// </summary>
        private void GetBabyReaction(PhotoController photoController)
        {
            foreach (DressMenuBaby baby in MenuJaltaRen)
            {
                baby.PhotoTaken();
            }
        }

        private void RemoveBabyReaction(PhotoController photoController)
        {
            foreach (DressMenuBaby baby in MenuJaltaRen)
            {
                baby.PhotoFinished();
            }
        }
        
        private void PreviewPhotoFinished(PhotoPreview photoPreview)
        {
            foreach (DressMenuBaby baby in MenuJaltaRen)
            {
                baby.PhotoSlidOut();
            }
        }

        /// <summary>
        /// Every other baby is neutralized, but the selected one is left as it is.
        /// </summary>
        private void OnSelectBaby(DressMenuBaby baby)
        {
            foreach (DressMenuBaby menuBaby in MenuJaltaRen)
            {
                if (menuBaby != baby)
                {
                    menuBaby.Neutralize();
                }
            }
            
            SetJaltaRenSelectable(false);
            PhotoController.SetButtonEnabled(false);
            // With the observer removed, touches stop reaching babies until OnEnable runs again.
            TouchDispatcher.Instance.Remove(this);

            SagoAudio.AudioManager.Instance.Play(baby.VoiceOver);
        }

        /// <summary>
        /// Runs after the selected baby reports its selected behaviour is complete. The steps go in
        /// order: analytics, then ActiveBaby, then the scene change.
        /// </summary>
        private void OnBabySelectedBehaviourComplete(DressMenuBaby baby)
        {
            Analytics.CustomEvent("Character Selected", new Dictionary<string, object>
            {
                {"Name", baby.BabyName.ToString()},
                {"Region", SagoBiz.Controller.Instance.Native.Region}
            });
			
			ActivityBabyChooser.ActiveBaby = baby.BabyName;
			
			// Both fades last 0.75 seconds; fadeIn is passed before fadeOut to NavigateToScene.
			FadeTransition fadeOut = FadeTransition.Create();
            fadeOut.Duration = 0.75f;
            fadeOut.Direction = SceneTransition.Directions.In;
            
            FadeTransition fadeIn = FadeTransition.Create();
            fadeIn.Duration = 0.75f;
            fadeIn.Direction = SceneTransition.Directions.Out;

            SceneNavigator.Instance.NavigateToScene(JaltaRenResources.GetSceneReference("Dress"), fadeIn, fadeOut, null, true, false);
        }

        private void SetJaltaRenSelectable(bool value)
        {
            foreach (DressMenuBaby menuBaby in MenuJaltaRen)
            {
                menuBaby.IsSelectable = value;
            }
        }
        
        /// <summary>
        /// Each baby is told the world position of the background element that raised the event.
        /// </summary>
        private void OnElementDemandAttention(BackgroundElement bgElement)
        {
            foreach (DressMenuBaby menuBaby in MenuJaltaRen)
            {
                menuBaby.NoticePosition(bgElement.Transform.position);
            }
        }
    }

}
