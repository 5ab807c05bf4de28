// Stand-in for SagoApp's BounceScaleBehaviour: Trigger plays a springy scale bounce that settles at the rest scale, then disables itself.
using System;
using UnityEngine;

namespace SagoApp {
	public class BounceScaleBehaviour : MonoBehaviour {
		private const float Duration = 0.5f;
		private const float FullBounce = 0.25f;

		[SerializeField] private float m_AmplitudeInPercent = 100f;

		[NonSerialized] private bool m_IsInitialized;
		[NonSerialized] private bool m_IsBouncing;
		[NonSerialized] private Vector3 m_RestScale;
		[NonSerialized] private Vector3 m_FromScale;
		[NonSerialized] private float m_Amplitude;
		[NonSerialized] private float m_Time;

		public float AmplitudeInPercent {
			get { return m_AmplitudeInPercent; }
			set { m_AmplitudeInPercent = value; }
		}

		public void Init() {
			m_RestScale = transform.localScale;
			m_IsInitialized = true;
		}

		public void Trigger() {
			if (!m_IsInitialized) Init();
			m_FromScale = transform.localScale;
			m_Amplitude = FullBounce * m_AmplitudeInPercent / 100f;
			m_Time = 0f;
			m_IsBouncing = true;
			enabled = true;
		}

		private void Awake() {
			if (!m_IsInitialized) Init();
		}

		private void Update() {
			if (!m_IsBouncing) {
				enabled = false;
				return;
			}
			m_Time += Time.deltaTime;
			float p = Mathf.Clamp01(m_Time / Duration);
			float wobble = m_Amplitude * Mathf.Sin(p * Mathf.PI * 3f) * (1f - p);
			transform.localScale = Vector3.Lerp(m_FromScale, m_RestScale, p * 3f) * (1f + wobble);
			if (p >= 1f) {
				transform.localScale = m_RestScale;
				m_IsBouncing = false;
				enabled = false;
			}
		}
	}
}
