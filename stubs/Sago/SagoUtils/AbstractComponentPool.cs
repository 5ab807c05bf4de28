// Stand-in for SagoUtils' component pools: clones the pool's first child element, hands it out beside the pool, takes it back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SagoUtils {
	public interface IComponentPool {
		void Repool(IComponentPoolElement element);
	}

	public interface IComponentPoolElement {
		void OnDepool(IComponentPool pool);
		void OnRepool(IComponentPool pool);
	}

	public abstract class AbstractComponentPool<T> : MonoBehaviour, IComponentPool where T : Component, IComponentPoolElement {
		[NonSerialized] private T m_Template;
		[NonSerialized] private List<T> m_Idle = new List<T>();

		public Transform Transform {
			get { return transform; }
		}

		public T Depool() {
			T element;
			if (m_Idle.Count > 0) {
				element = m_Idle[m_Idle.Count - 1];
				m_Idle.RemoveAt(m_Idle.Count - 1);
			} else {
				if (!m_Template) m_Template = GetComponentInChildren<T>(true);
				if (!m_Template) return null;
				element = Instantiate(m_Template);
			}
			element.transform.parent = transform.parent;
			element.gameObject.SetActive(true);
			element.OnDepool(this);
			return element;
		}

		public void Repool(IComponentPoolElement element) {
			var component = element as T;
			if (!component || m_Idle.Contains(component)) return;
			element.OnRepool(this);
			component.transform.parent = transform;
			m_Idle.Add(component);
		}
	}
}
