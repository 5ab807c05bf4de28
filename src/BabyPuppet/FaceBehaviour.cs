using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// A face behaviour holds its FaceExpression components (one, or one per mood). It shows the
	/// expression for Puppet.Mood when activated and whenever the mood changes.
	/// </summary>
	public class FaceBehaviour : PuppetBehaviour
	{
		private FaceExpression[] m_Expressions;
		private FaceExpression m_Shown;

		public Face Face {
			get { return Puppet.Face; }
		}

		public Torso Torso {
			get { return Puppet.Torso; }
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

		public override void OnActivate()
		{
			base.OnActivate();
			ShowExpression();
		}

		public override void ApplyUpdate()
		{
			if (Expression != m_Shown) ShowExpression();
		}

		private void ShowExpression()
		{
			m_Shown = Expression;
			if (m_Shown && Face) Face.Expression = m_Shown;
		}
	}
}
