/*
 * Callbacks for a puppet's listener: body or face behaviour completion, plus grab, release and
 * poke of a puppet, with Touch resolved to SagoTouch's type.
 */
using Touch = SagoTouch.Touch;

namespace JaltaRen.BabyPuppet
{
	public interface IPuppetObserver
	{
		void OnBodyBehaviourComplete(BodyBehaviour behaviour);
		void OnFaceBehaviourComplete(FaceBehaviour behaviour);
		void OnGrabPuppet(Puppet puppet, Touch touch);
		void OnReleasePuppet(Puppet puppet, Touch touch);
		void OnPokePuppet(Puppet puppet);
	}
}
