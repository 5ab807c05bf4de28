/*
 * Ties the generic behaviour controller to body behaviours, forwarding each completion to
 * OnBodyBehaviourComplete.
 */
namespace JaltaRen.BabyPuppet
{
	public class BodyBehaviourController : BehaviourController<BodyBehaviour>
	{
		protected override void OnComplete(IPuppetObserver observer, BodyBehaviour behaviour)
		{
			observer.OnBodyBehaviourComplete(behaviour);
		}
	}
}
