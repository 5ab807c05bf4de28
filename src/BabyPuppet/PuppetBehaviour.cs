using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// A body or face behaviour: a child GameObject of its controller, active only while it is the
	/// active behaviour. With a Duration above 0 it ends by itself and "Idle" follows.
	/// </summary>
	public class PuppetBehaviour : MonoBehaviour
	{
		[SerializeField] public float Duration;

		private Puppet m_Puppet;
		private float m_EnabledTime;

		public Puppet Puppet {
			get {
				if (!m_Puppet) m_Puppet = GetComponentInParent<Puppet>();
				return m_Puppet;
			}
		}

		public float TimeSinceEnabled {
			get { return Time.time - m_EnabledTime; }
		}

		public virtual void OnActivate()
		{
			m_EnabledTime = Time.time;
		}

		public virtual void OnDeactivate()
		{
		}

		public virtual void ApplyUpdate()
		{
		}
	}
}
