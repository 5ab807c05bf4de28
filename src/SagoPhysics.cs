using System;
using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen
{
		/// <summary>
		/// Verlet-style rope solver; it steps itself in LateUpdate only when SelfControlled is set,
		/// otherwise its owner must call UpdatePhysics.
		/// </summary>
		public class SagoPhysics : MonoBehaviour 
	{
		[SerializeField]
		public bool SelfControlled;
		private Transform m_Transform;
		private List<SagoPointMass> m_PointMasses;
		private List<SagoLink> m_Links;
		
		[Range(1, 15)]		        public int ConstraintAccuracy = 5;	
		[Range(0, -50)]			    public float Gravity = -10;
		[Range(0, 1)]			    public float Damping = 1.00f;	
	
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;	
			}		
		}

		public List<SagoPointMass> PointMasses
		{
			get
			{
				m_PointMasses = m_PointMasses ?? new List<SagoPointMass>();
				return m_PointMasses;
			}
		}

		public List<SagoLink> Links
		{
			get
			{
				m_Links = m_Links ?? new List<SagoLink>();
				return m_Links;
			}
		}
		
		// Use this for initialization
		void Start () 
		{
			//automatically fetch the point masses from our transform children
			PointMasses.AddRange(GetComponentsInChildren<SagoPointMass>());
			Links.AddRange(GetComponentsInChildren<SagoLink>());
			
			//initialize the masses
			foreach(SagoPointMass pm in PointMasses)
			{
				pm.Initialize(this);
			}
			
			foreach(SagoLink l in Links)
			{
				l.Initialize();
			}	
			
			// subclasses can override to handle any init stuff they need
			Init();
		}

		public virtual void Init()
		{
		}
		
		// Update is called once per frame
		void LateUpdate () 
		{
			// if you want a part to be independently controlled, for example the hair,
			// we can update it here - make sure to set the SelfControlled property
			// in the editor
			if(SelfControlled)
			{
				UpdatePhysics();
				UpdateLinkRendering();
			}
		}

		public void UpdatePhysics()
		{
			for(int i = 0; i < PointMasses.Count; i ++)
			{
				SagoPointMass pointMass = PointMasses[i];
				// The fixed timestep is used even though this runs from LateUpdate, so the step
				// length does not follow the frame rate.
				pointMass.UpdatePhysics(Time.fixedDeltaTime, Gravity);
			}
			
			
			//run the constraint solver for a number of iterations  
			for(int j = 0; j < ConstraintAccuracy; j ++)
			{
				// All links are reset before any mass solves them, so each link is relaxed once per pass.
				for(int i = 0; i < PointMasses.Count; i ++)
				{
					PointMasses[i].ResetLinks();
				}
				for(int i = 0; i < PointMasses.Count; i ++)
				{
					PointMasses[i].SolveConstraints();
				}
			}
		}
				
		public void UpdateLinkRendering()
		{
			for(int i = 0; i < Links.Count; i ++)
			{
				Links[i].UpdateLineRenderer();
			}
		}

		// make a gameobject with a SagoPointMass on it
		public SagoPointMass CreatePointMass(GameObject existingMass = null)
		{
			GameObject pmgo = null;
			
			if(existingMass != null)
			{
				pmgo = existingMass;
			}
			else
			{
				// Expects a "PointMass" prefab under Resources carrying a SagoPointMass.
				pmgo = Instantiate(Resources.Load<GameObject>("PointMass"));
			}
			
			SagoPointMass pm = pmgo.GetComponent<SagoPointMass>();
			PointMasses.Add(pm);
			return pm;
		}

		// make a link
		public SagoLink CreateLink()
		{
			GameObject linkGo = Instantiate(Resources.Load<GameObject>("Link"));
			SagoLink l = linkGo.GetComponent<SagoLink>();
			return l;
		}
		
		// link two sago points by stiffness
		public SagoLink LinkPoints(SagoPointMass point1, SagoPointMass point2, float stiffness)
		{
			SagoLink link = CreateLink();
			// The link is registered here so UpdateLinkRendering draws it.
			Links.Add(link);
			link.LinkPoints(point1, point2, stiffness);
			return link;
		}
	}
}
