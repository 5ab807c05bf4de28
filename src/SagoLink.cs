using UnityEngine;

namespace JaltaRen
{
	/// <summary>
	/// Distance constraint between two point masses, relaxed once per solver pass.
	/// </summary>
	[ExecuteInEditMode]
	public class SagoLink : MonoBehaviour
	{
		public bool ShowLink = true;
		public LineRenderer EditorLineRenderer;
		
		public SagoPointMass P1;
		public SagoPointMass P2;
		
		public float Stiffness;
		private float TearDistance = 0.5f;
		public bool Tearable;

		private Transform m_Transform;
		
		private LineRenderer m_LineRenderer;

		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;	
			}		
		}

		public bool WasSolved { get; set; }

		public float RestingDistance { get;set;}

		private float InitialRotation { get; set; }
		private float Rotation { get; set; }
		
		private LineRenderer LineRenderer
		{
			get
			{
				return EditorLineRenderer;
			}
		}
		
		private EdgeCollider2D EdgeCollider { get; set; }
		
		// create a link with two point masses p1 and p2, 
		// stiffnesss should be between 0 and 1, smaller  numbers 
		// will yield a more stretchy link, bigger numbers a stiffer link
		public void LinkPoints(SagoPointMass p1, SagoPointMass p2, float stiffness)
		{
			this.P1 = p1;
			this.P2 = p2;
			this.Stiffness = stiffness;
			Initialize();
		}
		
		// initialize the link
		public void Initialize()
		{
			if(P1 == null || P2 == null)
			{	
				print("WARNING: A Link has a null Point Mass.");
				LineRenderer.enabled = false;
				enabled = false;
				return;
			}
			
			WasSolved = false;
			
			Vector3 p1Pos = P1.CurrentPosition;
			Vector3 p2Pos = P2.CurrentPosition;
			Vector3 v = p1Pos - p2Pos;
			InitialRotation =  Mathf.Atan2(v.y,v.x) * Mathf.Rad2Deg;
			Rotation = InitialRotation;
			// Resting length is taken from the current positions, so points must be placed before
			// initializing.
			RestingDistance = Vector3.Distance(p1Pos, p2Pos);
			
			P1.AddLink(this);
			P2.AddLink(this);
		}
		
		// returns the other point mass, ie pass in p2 it returns p1,
		//  pass in p1 it returns p2
		public SagoPointMass GetOtherPointMass(SagoPointMass pm)
		{
			if(P1 == pm)
			{
				return P2;
			}
			return P1;
		}

		// relax the a link
		public void Solve()
		{
			// WasSolved stops a link shared by two masses from being relaxed twice in one pass;
			// ResetLinks clears it.
			if(WasSolved)
			{
				return;
			}
			
			float distance = Vector2.Distance(P1.CurrentPosition, P2.CurrentPosition);
			
			// A tearable link stretched TearDistance past its resting length detaches from both
			// masses and is not solved again.
			if(Tearable && distance > RestingDistance + TearDistance)
			{
				P1.RemoveLink(this);
				P2.RemoveLink(this);
				return;
			}
			
			float difference = RestingDistance - distance;
			// Relative error; coincident points have no direction to push along, so they stay put.
			float percent = distance > 0 ? difference / distance : 0;
			
			// we want to apply more energy to the one that has more mass (less freedom), 
			//and less to the one that has less mass (more freedom)
			float m1 = 1 / P1.Mass;
			float m2 = 1 / P2.Mass;
			float s1, s2;
			
			// if this is a pinned point, make sure the stiffness is known, we want to 
			// move the other half the distance (balanced) and either pull the pinned half back to its original position
			// slowly (flexible) or leave it as it is (stiff), otherwise, compute the stiffness based on the dynamic masses
			if(P1.PinHere || P1.PinToTransform != null)
			{
				s1 = 0;
				s2 = 1;
			}
			else if(P2.PinHere || P2.PinToTransform != null)
			{
				s1 = 1;
				s2 = 0;
			}
			else
			{
				// Stiffness is split by inverse mass; equal masses with stiffness 0.9 give 0.45
				// each.
				s1 = m1 / (m1 + m2) * Stiffness;
				s2 = Stiffness - s1;
			}
			
			// apply the force to each point
			Vector3 force = P1.CurrentPosition - P2.CurrentPosition;
			Vector3 v1= new Vector3(force.x * s1 * percent, force.y * s1 * percent, 0);
			P1.CurrentPosition += v1;
			
			Vector3 v2= new Vector3(force.x * s2 * percent, force.y * s2 * percent, 0);
			P2.CurrentPosition -= v2;
			
			WasSolved = true;
		}
		
		public void UpdateLineRenderer()
		{
			LineRenderer.SetPosition(0, new Vector3(P1.transform.position.x,
				P1.transform.position.y,
				P1.transform.position.z));
			
			LineRenderer.SetPosition(1, new Vector3(P2.transform.position.x,
				P2.transform.position.y,
				P2.transform.position.z));
		}
	}
}
