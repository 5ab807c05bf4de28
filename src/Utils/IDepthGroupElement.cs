/*
 * What a DepthGroup needs from an element: its Transform and a back-reference.
 */
using UnityEngine;

namespace JaltaRen.Utils
{
	public interface IDepthGroupElement
	{
		Transform Transform { get; }
		DepthGroup DepthGroup { get; set; }
	}
}
