using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen
{
	// Verlet point mass stepped by its SagoPhysics; its links pull it in SolveConstraints.
	public class SagoPointMass : MonoBehaviour
	{
		public float Mass = 1;
		public bool PinHere;

		private Transform m_Transform;
		private SagoPhysics m_Physics;
		private Vector3 m_CurrentPosition;
		private Vector3 m_PreviousPosition;
		private List<SagoLink> m_Links;

		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		public Transform PinToTransform { get; private set; }

		// Setting it moves the transform too, so links draw where the mass is.
		public Vector3 CurrentPosition
		{
			get { return m_CurrentPosition; }
			set
			{
				m_CurrentPosition = value;
				Transform.position = value;
			}
		}

		private List<SagoLink> Links
		{
			get
			{
				m_Links = m_Links ?? new List<SagoLink>();
				return m_Links;
			}
		}

		public void Initialize(SagoPhysics owner)
		{
			m_Physics = owner;
			m_CurrentPosition = m_PreviousPosition = Transform.position;
		}

		public void PinTo(Transform t)
		{
			PinToTransform = t;
		}

		public void AddLink(SagoLink link)
		{
			if (!Links.Contains(link)) Links.Add(link);
		}

		public void RemoveLink(SagoLink link)
		{
			Links.Remove(link);
		}

		public void ResetLinks()
		{
			foreach (SagoLink link in Links) link.WasSolved = false;
		}

		// Over a copy: a link that tears removes itself from the list.
		public void SolveConstraints()
		{
			foreach (SagoLink link in Links.ToArray()) link.Solve();
		}

		// Pinned masses follow their transform or stay put; free ones keep Damping of their velocity.
		public void UpdatePhysics(float dt, float gravity)
		{
			if (PinToTransform != null)
			{
				m_PreviousPosition = CurrentPosition = PinToTransform.position;
			}
			else if (PinHere)
			{
				m_PreviousPosition = m_CurrentPosition;
			}
			else
			{
				Vector3 velocity = (m_CurrentPosition - m_PreviousPosition) * m_Physics.Damping;
				m_PreviousPosition = m_CurrentPosition;
				CurrentPosition = m_CurrentPosition + velocity + new Vector3(0, gravity * dt * dt, 0);
			}
		}
	}
}
