// Stand-in for SagoLayout's Artboard and SizeInPoints: a layout root with its own camera.
using UnityEngine;

namespace SagoLayout {
	public class Artboard : MonoBehaviour {
		public Transform Transform {
			get { return transform; }
		}

		public UnityEngine.Camera Camera {
			get { return GetComponentInChildren<UnityEngine.Camera>(); }
		}
	}

	public class SizeInPoints : MonoBehaviour {
	}
}
