using System;
using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Switches the face's expression and tells the puppet's IFaceAnimatorObserver components:
	/// out of the old one, into the new one, and when the new one has finished playing in.
	/// </summary>
	public class FaceAnimator : MonoBehaviour
	{
		[SerializeField] public float PlaybackSpeed = 1;
		[SerializeField] public float InDuration = 0.25f;

		private Puppet m_Puppet;
		private AudioAnimator m_AudioAnimator;
		private FaceExpression m_PlayingIn;
		private float m_InTime;

		private Puppet Puppet {
			get {
				if (!m_Puppet) m_Puppet = GetComponentInParent<Puppet>();
				return m_Puppet;
			}
		}

		public AudioAnimator AudioAnimator {
			get {
				if (!m_AudioAnimator) m_AudioAnimator = GetComponentInChildren<AudioAnimator>(true);
				return m_AudioAnimator;
			}
		}

		public void Play(FaceExpression expression)
		{
			if (!expression) return;
			Face face = Puppet.Face;
			FaceExpression old = face.Expression;
			if (old) {
				Notify(o => o.OnFaceExpressionWillPlayOut(old));
				old.Show(false);
			}
			Notify(o => o.OnFaceExpressionWillPlayIn(expression));
			face.Expression = expression;
			expression.Show(true);
			m_PlayingIn = expression;
			m_InTime = 0;
		}

		private void Update()
		{
			if (!m_PlayingIn) return;
			m_InTime += Time.deltaTime * PlaybackSpeed;
			if (m_InTime < InDuration) return;
			FaceExpression expression = m_PlayingIn;
			m_PlayingIn = null;
			Notify(o => o.OnFaceExpressionDidFinishIn(expression));
		}

		private void Notify(Action<IFaceAnimatorObserver> call)
		{
			foreach (IFaceAnimatorObserver observer in Puppet.GetComponentsInChildren<IFaceAnimatorObserver>()) {
				call(observer);
			}
		}
	}
}
