/*
 * Base for body behaviours; PullPart pulls a part by key and does nothing if the part or the pull
 * controller is missing.
 */
using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	public class BodyBehaviour : PuppetBehaviour
	{
		protected void PullPart(BodyPartKey key, Vector2 point, float strength)
		{
			BodyPart part;
			if (Puppet.BodyPartsByKey.TryGetValue(key, out part) && Puppet.PullBodyPartController) {
				Puppet.PullBodyPartController.PullPartTowardPoint(part, point, strength);
			}
		}
	}
}
