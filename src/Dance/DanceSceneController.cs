/*
 * Runs the dance activity: once this scene has transitioned in, a coroutine reveals one random
 * item per stash with a pause between each. A triggered item that plays at least one note emits
 * that many bubbles and starts a dance move, and a discarded item makes its stash reveal the next
 * one.
 */
using SagoTouch;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using JaltaRen.Activity;
using JaltaRen.BabyPuppet;

namespace JaltaRen.Dance {
	public class DanceSceneController : ActivitySceneController, IDanceItemObserver {

		private DanceMoveController m_DanceMoveController;

		DanceMoveController DanceMoveController {
			get {
				m_DanceMoveController = m_DanceMoveController ?? GetComponentInChildren<DanceMoveController>();
				return m_DanceMoveController;
			}
		}

		public override void OnSceneDidTransitionIn (SagoNavigation.SceneController sceneController, SagoNavigation.SceneTransition transition) {
			base.OnSceneDidTransitionIn(sceneController, transition);

			// The transition callback also reports other scenes, so the intro runs only when the
			// arriving scene is this one.
			if (sceneController == this) {
				StartCoroutine(RunIntro(0.6f));
			}
		}

		IEnumerator RunIntro (float delay) {
			yield return null;
			var stashes = GetComponentsInChildren<DanceItemStash>(true);
			foreach (var stash in stashes) {
				stash.RevealRandomItem();

				yield return new WaitForSeconds(delay);
			}
		}

		public void OnTriggerItem (DanceItem item) {
			int notes = item.PlayNotes();

			// Items that play no notes produce neither bubbles nor a move.
			if (notes > 0) {
				item.EmitBubbles(notes);
				DanceMoveController.OnTriggerItem(item);
			}
		}

		public void OnDiscardItem (DanceItem item) {
			item.Stash.RevealNextItem();
		}

		public override void OnPokePuppet (Puppet puppet) {
			var item = GetComponentInChildren<DanceItem>();
			if (item) {
				DanceMoveController.OnTriggerItem(item);
			}
		}
	}
}
