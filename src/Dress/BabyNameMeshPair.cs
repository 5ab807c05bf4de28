/*
 * Component that pairs a BabyName with a Mesh.
 */
using UnityEngine;
using JaltaRen.BabyPuppet;

namespace JaltaRen.Dress
{
	public class BabyNameMeshPair : MonoBehaviour
	{
		public BabyName BabyName;
		public Mesh Mesh;
	}
}
