using System.Collections;

using UnityEngine;

namespace JaltaRen.Diaper {

	// The robot that brings the clean diaper: it rolls from where it waits (OutPoint) to InPoint
	// carrying CleanDiaper, hands it over, and rolls back out.
	public class HugbotController : MonoBehaviour {
		[SerializeField] public Transform InPoint;
		[SerializeField] public Transform OutPoint;
		[SerializeField] public GameObject CleanDiaper;

		float MoveTime {
			get { return 1f; }
		}

		public IEnumerator BringInCleanDiaper() {
			CleanDiaper.SetActive(true);
			DiaperSoundController.Instance.HugbotIn();
			yield return MoveAsync(InPoint.position);
		}

		public void SlideOut() {
			// The clean diaper is on the baby now.
			CleanDiaper.SetActive(false);
			DiaperSoundController.Instance.HugbotOut();
			StartCoroutine(MoveAsync(OutPoint.position));
		}

		IEnumerator MoveAsync(Vector3 to) {
			Vector3 from = transform.position;
			for (float timer = 0f; timer < MoveTime; ) {
				timer += Time.deltaTime;
				transform.position = Vector3.Lerp(from, to, SagoEasing.Sine.EaseInOut(0f, 1f, Mathf.Clamp01(timer / MoveTime)));
				yield return null;
			}
		}
	}
}
