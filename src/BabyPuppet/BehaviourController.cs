/*
 * Runs one child behaviour of type T at a time: Init finds the children, switches them off and
 * starts the one named "Idle", else the first. Callers switch behaviours by type or by name, and
 * each ApplyUpdate runs the active one. A behaviour with a positive Duration that has run its time
 * is reported to each observer through OnComplete, then "Idle" follows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Keeps one of its child behaviours active (by GameObject name or by type); "Idle" after
	/// Init. Setting the active one again restarts it. A timed one ends by itself: the puppet's
	/// observers hear of its completion and "Idle" follows.
	/// </summary>
	public abstract class BehaviourController<T> : MonoBehaviour where T : PuppetBehaviour
	{
		private T[] m_Behaviours;
		private T m_ActiveBehaviour;
		private Transform m_Transform;

		public T ActiveBehaviour {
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
			// Passing true also finds children whose GameObjects are inactive.
			m_Behaviours = GetComponentsInChildren<T>(true);
			foreach (T behaviour in m_Behaviours) behaviour.gameObject.SetActive(false);
			Activate(Array.Find(m_Behaviours, b => b.name == "Idle") ?? (m_Behaviours.Length > 0 ? m_Behaviours[0] : null));
		}

		public void SetBehaviour<U>() where U : T
		{
			Set(Array.Find(m_Behaviours, b => b is U), typeof(U).Name);
		}

		public void SetBehaviour(string name)
		{
			Set(Array.Find(m_Behaviours, b => b.name == name), name);
		}

		public void ApplyUpdate()
		{
			T behaviour = m_ActiveBehaviour;
			if (!behaviour) return;
			behaviour.ApplyUpdate();
			// Returns early if the update switched behaviours, the behaviour is untimed, or time
			// remains; with Duration 2, 1.5 s elapsed returns.
			if (behaviour != m_ActiveBehaviour || behaviour.Duration <= 0 || behaviour.TimeSinceEnabled < behaviour.Duration) return;
			Puppet puppet = GetComponentInParent<Puppet>();
			// Iterates a copy, so observers may change puppet.Observers during OnComplete.
			foreach (IPuppetObserver observer in new List<IPuppetObserver>(puppet.Observers)) {
				OnComplete(observer, behaviour);
			}
			// Skipped if an observer already chose another behaviour.
			if (behaviour == m_ActiveBehaviour) SetBehaviour("Idle");
		}

		protected abstract void OnComplete(IPuppetObserver observer, T behaviour);

		private void Set(T behaviour, string name)
		{
			if (behaviour) {
				Activate(behaviour);
			} else {
				Debug.LogWarning("No " + typeof(T).Name + " " + name, this);
			}
		}

		private void Activate(T behaviour)
		{
			// Re-activating the active behaviour deactivates it first, restarting its timer.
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
