namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Looks at the target point (Puppet.Target, or the face, plus TargetPointOffset) every frame.
	/// </summary>
	public class FollowFaceBehaviour : FaceBehaviour
	{
		public override void ApplyUpdate()
		{
			base.ApplyUpdate();
			Puppet.LookController.LookAt(TargetPoint);
		}
	}
}
