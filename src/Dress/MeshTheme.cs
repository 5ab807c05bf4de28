/*
 * A serializable pairing of a Seasons value with a Mesh.
 */
using UnityEngine;

namespace JaltaRen.Dress
{
	[System.Serializable]
	public class MeshTheme
	{
		public Seasons Season;
		public Mesh Mesh;
	}
}
