/*
 * Runs the menu scene. Buttons bounce in one at a time, and the first button pressed records its
 * baby as the active one, then moves to the next scene after a short delay.
 */
using System.Collections;
using SagoApp;
using UnityEngine;
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;

namespace JaltaRen.Menu 
{
    public class MenuSceneController : BaseSceneController 
    {
        public void OnButtonPress(MenuButton button) 
        {
            // Only the first press counts; later presses, including those during the 0.6 s delay,
            // are ignored.
            if (!DidTriggerButton) 
            {
                DidTriggerButton = true;
                ActivityBabyChooser.ActiveBaby = button.BabyName;
                button.Trigger();
                MenuSoundController.Instance.Selected();
                StartCoroutine(NavigateDelayed(0.6f));
            }
        }

        private bool DidTriggerButton { get; set; }

        protected override void Start() 
        {
            base.Start();
            StartCoroutine(RunIntro(0.2f));
        }

        private IEnumerator RunIntro(float delay) 
        {
            // Each button waits 0.2 s before it appears, so the first shows at 0.2 s and the third
            // at 0.6 s.
            foreach (MenuButton button in GetComponentsInChildren<MenuButton>()) 
            {
                yield return new WaitForSeconds(delay);
                button.Bounce.Trigger();
                MenuSoundController.Instance.ButtonIn();
            }
        }

        private IEnumerator NavigateDelayed(float delay) 
        {
            yield return new WaitForSeconds(delay);
            NavigateToNextScene();
        }
    }
}
