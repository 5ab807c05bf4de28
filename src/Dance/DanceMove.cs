using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen.Dance {
	/// <summary>
	/// An ordered list of poses, named by its GameObject. Step advances one pose; CurrentPose is
	/// null until the first Step after a reset.
	/// </summary>
	public class DanceMove : MonoBehaviour {
		[SerializeField] public List<Pose> Poses = new List<Pose>();

		private int m_Index = -1;

		public Pose CurrentPose {
			get { return m_Index >= 0 && m_Index < Poses.Count ? Poses[m_Index] : null; }
		}

		public bool IsComplete {
			get { return m_Index >= Poses.Count - 1; }
		}

		public void ResetIndex() {
			m_Index = -1;
		}

		public void Step() {
			m_Index = Mathf.Min(m_Index + 1, Poses.Count - 1);
		}
	}
}
