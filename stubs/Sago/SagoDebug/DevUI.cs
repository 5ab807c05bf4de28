// Stand-in for SagoDebug's DevUI: the debug overlay is absent, so nothing is registered and no client is returned.
using System;
using UnityEngine;

namespace SagoDebug {
	public class DevUIOnGUIClient {
		public bool IsEnabled { get; set; }
	}

	public static class DevUI {
		public static DevUIOnGUIClient AddDebugOnGUI(string name, MonoBehaviour owner, Action onGUI, bool arg4, bool arg5) {
			return null;
		}
	}
}
