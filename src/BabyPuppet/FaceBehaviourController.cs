/*
 * Ties the generic behaviour controller to face behaviours, forwarding each completion to
 * OnFaceBehaviourComplete.
 */
namespace JaltaRen.BabyPuppet
{
	public class FaceBehaviourController : BehaviourController<FaceBehaviour>
	{
		protected override void OnComplete(IPuppetObserver observer, FaceBehaviour behaviour)
		{
			observer.OnFaceBehaviourComplete(behaviour);
		}
	}
}
