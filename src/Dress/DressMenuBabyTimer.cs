/*
 * Calls Action repeatedly after a randomised countdown. The countdown restarts on enable, after
 * each call and whenever ResetInterval is called.
 */
using UnityEngine;

namespace JaltaRen.Dress
{
	public class DressMenuBabyTimer : MonoBehaviour
	{
		[SerializeField][Range(1, 10)] public float Interval;
		[SerializeField][Range(0, 1f)] public float Variation;

		public System.Action Action { get; set; }

		public void ResetInterval()
		{
			ResetSeconds(Interval, Variation);
		}

		private float Seconds { get; set; }

		void OnEnable()
		{
			ResetSeconds(Interval, Variation);
		}

		void Update()
		{
			Tick();
		}

		private void Tick()
		{
			Seconds -= Time.deltaTime;
			if (Seconds > 0) return;
			if (Action != null) Action();
			ResetSeconds(Interval, Variation);
		}

		private void ResetSeconds(float interval, float variation)
		{
			// Seconds fall between interval*(1-variation) and interval. Example: interval 4,
			// variation 0.5 and Random.value 0.6 give 4*(1-0.3) = 2.8.
			Seconds = interval * (1 - variation * Random.value);
		}
	}
}
