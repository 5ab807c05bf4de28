using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Pulls the torso's end toward a point, as PullBodyPartController does for a part.
	/// </summary>
	public class PullTorsoController : MonoBehaviour
	{
		private Puppet m_Puppet;

		private Puppet Puppet {
			get {
				if (!m_Puppet) m_Puppet = GetComponentInParent<Puppet>();
				return m_Puppet;
			}
		}

		public void PullTowardPoint(Vector2 point, float strength)
		{
			if (Puppet.Torso) PullBodyPartController.Pull(Puppet.Torso, point, strength, Puppet.PullController.DistanceLimit);
		}
	}
}
