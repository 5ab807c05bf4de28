using System;
using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Keeps one of its child FaceBehaviours active (by GameObject name or by type); "Idle" after
	/// Init. Setting the active one again restarts it. A timed one ends by itself: the puppet's
	/// observers hear OnFaceBehaviourComplete and its NextBehaviour follows.
	/// </summary>
	public class FaceBehaviourController : MonoBehaviour
	{
		private FaceBehaviour[] m_Behaviours;
		private FaceBehaviour m_ActiveBehaviour;
		private Transform m_Transform;

		public FaceBehaviour ActiveBehaviour {
			get { return m_ActiveBehaviour; }
		}

		public Transform Transform {
			get {
				if (!m_Transform) m_Transform = GetComponent<Transform>();
				return m_Transform;
			}
		}

		public void Init()
		{
			m_Behaviours = GetComponentsInChildren<FaceBehaviour>(true);
			foreach (FaceBehaviour behaviour in m_Behaviours) behaviour.gameObject.SetActive(false);
			Activate(Array.Find(m_Behaviours, b => b.name == "Idle") ?? (m_Behaviours.Length > 0 ? m_Behaviours[0] : null));
		}

		public void SetBehaviour<T>() where T : FaceBehaviour
		{
			Set(Array.Find(m_Behaviours, b => b is T), typeof(T).Name);
		}

		public void SetBehaviour(string name)
		{
			Set(Array.Find(m_Behaviours, b => b.name == name), name);
		}

		public void ApplyUpdate()
		{
			FaceBehaviour behaviour = m_ActiveBehaviour;
			if (!behaviour) return;
			behaviour.ApplyUpdate();
			if (behaviour != m_ActiveBehaviour || behaviour.Duration <= 0 || behaviour.TimeSinceEnabled < behaviour.Duration) return;
			Puppet puppet = GetComponentInParent<Puppet>();
			foreach (IPuppetObserver observer in new List<IPuppetObserver>(puppet.Observers)) {
				observer.OnFaceBehaviourComplete(behaviour);
			}
			if (behaviour == m_ActiveBehaviour) {
				SetBehaviour(string.IsNullOrEmpty(behaviour.NextBehaviour) ? "Idle" : behaviour.NextBehaviour);
			}
		}

		private void Set(FaceBehaviour behaviour, string name)
		{
			if (behaviour) {
				Activate(behaviour);
			} else {
				Debug.LogWarning("No face behaviour " + name, this);
			}
		}

		private void Activate(FaceBehaviour behaviour)
		{
			if (m_ActiveBehaviour) {
				m_ActiveBehaviour.OnDeactivate();
				m_ActiveBehaviour.gameObject.SetActive(false);
			}
			m_ActiveBehaviour = behaviour;
			if (!behaviour) return;
			behaviour.gameObject.SetActive(true);
			behaviour.OnActivate();
		}
	}
}
