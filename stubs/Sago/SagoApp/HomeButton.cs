// Stand-in for SagoApp's HomeButton: a tap on the TouchArea of its GameObject runs Action.
using System;
using SagoTouch;
using UnityEngine;

namespace SagoApp {
	public class HomeButton : MonoBehaviour, ITouchAreaObserver {
		public Action Action { get; set; }

		void ITouchAreaObserver.OnTouchUp(TouchArea touchArea, SagoTouch.Touch touch) {
			if (touch.IsTap && Action != null) Action();
		}

		void ITouchAreaObserver.OnTouchDown(TouchArea touchArea, SagoTouch.Touch touch) {
		}

		void ITouchAreaObserver.OnTouchEnter(TouchArea touchArea, SagoTouch.Touch touch) {
		}

		void ITouchAreaObserver.OnTouchExit(TouchArea touchArea, SagoTouch.Touch touch) {
		}

		void ITouchAreaObserver.OnTouchCancelled(TouchArea touchArea, SagoTouch.Touch touch) {
		}
	}
}
