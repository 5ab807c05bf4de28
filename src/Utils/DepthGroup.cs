using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen.Utils
{
	/// <summary>
	/// Keeps its elements as children in a depth order: each added element takes the next slot in
	/// front (lower z); CompactElements closes the gaps left by removed ones.
	/// </summary>
	public class DepthGroup : MonoBehaviour
	{
		private const float SlotDepth = 0.01f;

		private List<IDepthGroupElement> m_Elements = new List<IDepthGroupElement>();
		private int m_NextSlot;

		public void AddElement(IDepthGroupElement element)
		{
			if (element.DepthGroup && element.DepthGroup != this) element.DepthGroup.RemoveElement(element);
			m_Elements.Remove(element);
			m_Elements.Add(element);
			element.DepthGroup = this;
			element.Transform.parent = transform;
			SetSlot(element, m_NextSlot++);
		}

		public void RemoveElement(IDepthGroupElement element)
		{
			m_Elements.Remove(element);
			if (element.DepthGroup == this) element.DepthGroup = null;
		}

		public void CompactElements()
		{
			for (int i = 0; i < m_Elements.Count; i++) SetSlot(m_Elements[i], i);
			m_NextSlot = m_Elements.Count;
		}

		private void SetSlot(IDepthGroupElement element, int slot)
		{
			Vector3 position = element.Transform.localPosition;
			position.z = -slot * SlotDepth;
			element.Transform.localPosition = position;
		}
	}
}
