/*
 * Builds a rope of point masses spaced evenly from StartTransform to TargetTransform, joining each
 * mass to the previous one with a link of LinkStiffness. The first mass is pinned to the start,
 * and the last is pinned to the target only if AttachEndpoint is set. Masses and links are
 * parented under this object.
 */
using JaltaRen.BabyPuppet;
using UnityEngine;

namespace JaltaRen
{
	public class RopeCreator : MonoBehaviour 
	{
		[SerializeField]
		public SagoPhysics PhysicsController;
		
		[SerializeField]
		public Transform StartTransform;

		[SerializeField]
		public Transform TargetTransform;
		
		[SerializeField]
		public bool AttachEndpoint;
		
		[SerializeField]
		public int RopeSegments = 5;
		
		[SerializeField]
		public float RopeSlack = 0.1f;
		
		[SerializeField]
		public float LinkStiffness = 0.9f;

		public void CreateAnchoredRope()
		{
			transform.position = StartTransform.position;
		 
			SagoPointMass currentMass = null;
			for(int i = 0; i < RopeSegments; i ++)
			{
				// i / (RopeSegments - 1) runs from 0 to 1; with 5 segments the masses sit at 0,
				// 0.25, 0.5, 0.75 and 1 of the way to the target.
				Vector3 nextPos = Vector3.Lerp(StartTransform.position, TargetTransform.position, i / ((float)RopeSegments - 1));
				SagoPointMass nextMass = PhysicsController.CreatePointMass(null);	
				nextMass.Transform.parent = transform;
		 
				if(i == 0)
				{
					currentMass = nextMass;
					currentMass.Transform.position = nextPos;
					// Pinning the first mass anchors the rope, so SagoLink.Solve moves only the
					// other end of the first link.
					currentMass.PinTo(StartTransform);
					currentMass.Initialize(PhysicsController);
				}
				else
				{	
					nextMass.Transform.position = nextPos;
					nextMass.Initialize(PhysicsController);
					// The link is made after nextMass is positioned and initialized, because
					// SagoLink.Initialize records the current distance between the two masses as
					// the resting length.
					SagoLink link = PhysicsController.LinkPoints(currentMass, nextMass, LinkStiffness);
					link.Transform.parent = transform;
					currentMass = nextMass;
					if(i == RopeSegments - 1 && AttachEndpoint)
					{	
						// Without AttachEndpoint the last mass hangs free.
						nextMass.PinTo(TargetTransform);
					}
				}
			} 
		}
	}
}
