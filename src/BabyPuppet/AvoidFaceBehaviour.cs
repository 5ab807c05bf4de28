namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Looks away from the target point: at its mirror image through the face.
	/// </summary>
	public class AvoidFaceBehaviour : FaceBehaviour
	{
		public override void ApplyUpdate()
		{
			base.ApplyUpdate();
			Puppet.LookController.LookAt(2 * Face.Position - TargetPoint);
		}
	}
}
