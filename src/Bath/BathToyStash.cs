/*
 * Keeps the BathToy children hidden at the stash's position with zero velocity and shows one at a
 * time, starting from a random index at Start. RevealNextToy hides and resets the current toy,
 * then shows the next one, wrapping around the list.
 */
namespace JaltaRen.Bath {
	using System.Collections.Generic;
	using UnityEngine;

	public class BathToyStash : MonoBehaviour {

		private List<BathToy> m_Toys;
		private Transform m_Transform;

		public BathToy CurrentToy { get { return Toys[CurrentIndex]; } }
		public Transform Transform {
			get {
				if (!m_Transform) { m_Transform = GetComponent<Transform>(); }
				return m_Transform;
			}
		}

		public void RevealNextToy() {
			StashToy(CurrentToy);
			IncrementIndex();
			RevealToyAt(CurrentIndex);
		}
		private int CurrentIndex { get; set; }
		private List<BathToy> Toys {
			get {
				if (m_Toys == null) { m_Toys = new List<BathToy>(GetComponentsInChildren<BathToy>()); }
				return m_Toys;
			}
		}

		private void Start() {
			foreach (var toy in Toys) { StashToy(toy); }
			RevealToyAt(Random.Range(0, Toys.Count));
		}
		private void RevealToyAt(int index) {
			CurrentIndex = index;
			CurrentToy.gameObject.SetActive(true);
		}
		private void StashToy(BathToy toy) {
			toy.gameObject.SetActive(false);
			toy.Position = Transform.position;
			toy.Velocity = Vector2.zero;
		}
		private void IncrementIndex() {
			// Wraps after the last toy: with three toys, index 2 goes back to 0.
			CurrentIndex = (CurrentIndex + 1) % Toys.Count;
		}

	}

}
