using UnityEngine;

namespace JaltaRen.Dance {
	/// <summary>
	/// Holds its child items at its own position and shows one at a time; the others stay inactive.
	/// </summary>
	public class DanceItemStash : MonoBehaviour {
		private DanceItem[] m_Items;
		private int m_Index;

		DanceItem[] Items {
			get {
				m_Items = m_Items ?? GetComponentsInChildren<DanceItem>(true);
				return m_Items;
			}
		}

		// Also called on an inactive stash, which it then shows.
		public void RevealRandomItem() {
			RevealItemAt(Random.Range(0, Items.Length));
			gameObject.SetActive(true);
		}

		public void RevealNextItem() {
			RevealItemAt((m_Index + 1) % Items.Length);
		}

		void RevealItemAt(int index) {
			foreach (var item in Items) {
				item.gameObject.SetActive(false);
				item.transform.localPosition = Vector3.zero;
			}
			m_Index = index;
			Items[index].gameObject.SetActive(true);
		}
	}
}
