using System.Collections;
using UnityEngine;

using JaltaRen.Activity;

namespace JaltaRen.Dance {
	/// <summary>
	/// Steps the active baby through the child DanceMoves, one pose per trigger, going on to the
	/// next move when one is complete; RestDelay seconds after the last step the baby rests.
	/// </summary>
	public class DanceMoveController : MonoBehaviour {
		[SerializeField] public float RestDelay;

		private DanceMove[] m_Moves;
		private int m_MoveIndex;
		private PoseAdapter m_PoseAdapter;
		private Coroutine m_Rest;

		DanceMove[] Moves {
			get {
				m_Moves = m_Moves ?? GetComponentsInChildren<DanceMove>();
				return m_Moves;
			}
		}

		PoseAdapter PoseAdapter {
			get {
				if (!m_PoseAdapter) m_PoseAdapter = GetComponentInParent<ActivitySceneController>().Puppet.GetComponentInParent<PoseAdapter>();
				return m_PoseAdapter;
			}
		}

		public void OnTriggerItem(DanceItem item) {
			if (Moves.Length == 0) return;
			if (Moves[m_MoveIndex].IsComplete) {
				m_MoveIndex = (m_MoveIndex + 1) % Moves.Length;
				Moves[m_MoveIndex].ResetIndex();
			}
			Moves[m_MoveIndex].Step();
			PoseAdapter.TargetPose = Moves[m_MoveIndex].CurrentPose;
			PoseAdapter.Intensity = Mathf.Clamp01(PoseAdapter.Intensity + 0.08f);
			if (m_Rest != null) StopCoroutine(m_Rest);
			m_Rest = StartCoroutine(Rest());
		}

		IEnumerator Rest() {
			yield return new WaitForSeconds(RestDelay);
			m_Rest = null;
			Moves[m_MoveIndex].ResetIndex();
			PoseAdapter.Clear();
		}
	}
}
