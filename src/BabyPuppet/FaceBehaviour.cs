using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// A face behaviour: a child GameObject of the FaceBehaviourController holding its FaceExpression
	/// components (one, or one per mood). It shows the expression for Puppet.Mood when activated and
	/// whenever the mood changes. With a Duration above 0 it ends by itself and NextBehaviour follows.
	/// </summary>
	public class FaceBehaviour : MonoBehaviour
	{
		[SerializeField] public float Duration;
		[SerializeField] public string NextBehaviour = "Idle";

		private Puppet m_Puppet;
		private FaceExpression[] m_Expressions;
		private FaceExpression m_Shown;
		private float m_EnabledTime;

		public Puppet Puppet {
			get {
				if (!m_Puppet) m_Puppet = GetComponentInParent<Puppet>();
				return m_Puppet;
			}
		}

		public Face Face {
			get { return Puppet.Face; }
		}

		public Torso Torso {
			get { return Puppet.Torso; }
		}

		public float TimeSinceEnabled {
			get { return Time.time - m_EnabledTime; }
		}

		public FaceExpression[] Expressions {
			get {
				if (m_Expressions == null) m_Expressions = GetComponents<FaceExpression>();
				return m_Expressions;
			}
		}

		public FaceExpression Expression {
			get {
				if (Expressions.Length == 0) return null;
				return Expressions[Mathf.Clamp((int)Puppet.Mood, 0, Expressions.Length - 1)];
			}
		}

		protected virtual Vector2 TargetPointOffset {
			get { return Vector2.zero; }
		}

		protected Vector2 TargetPoint {
			get { return (Puppet.Target ? (Vector2)Puppet.Target.position : Face.Position) + TargetPointOffset; }
		}

		public virtual void OnActivate()
		{
			m_EnabledTime = Time.time;
			ShowExpression();
		}

		public virtual void OnDeactivate()
		{
		}

		public virtual void ApplyUpdate()
		{
			if (Expression != m_Shown) ShowExpression();
		}

		private void ShowExpression()
		{
			m_Shown = Expression;
			if (!m_Shown) return;
			if (Puppet.FaceAnimator) {
				Puppet.FaceAnimator.Play(m_Shown);
			} else if (Face) {
				if (Face.Expression) Face.Expression.Show(false);
				Face.Expression = m_Shown;
				m_Shown.Show(true);
			}
		}

		private void OnEnable()
		{
			m_EnabledTime = Time.time;
		}
	}
}
