/*
 * Holds the hidden queue of dress items for one category and shows them one at a time. On Start it
 * adds catalog items from the category named after its game object that the active baby's outfit
 * lacks, gives them the main camera, and rotates the queue to a random start. RevealItem takes the
 * front item out to the stash's parent. StashItem appends an item to the back and parents it under
 * the stash, whose object is deactivated when the list is first built.
 */
using UnityEngine;

using System.Collections.Generic;

namespace JaltaRen.Dress
{
	using Activity;

	public class DressItemStash : MonoBehaviour
	{
        private HashSet<string> m_CatalogPaths;
		private List<DressItem> m_Items;
		private Transform m_Transform;

		public DressItem LatestItem { get; private set; }
        public int Layer { get { return gameObject.layer; } }
		public Transform Transform
		{
			get 
			{ 
				if (!m_Transform) m_Transform = GetComponent<Transform>();
				return m_Transform;
			}
		}
		public bool HasItems { get { return Items.Count > 0; } }

		public bool ContainsCatalogPath(string path)
		{
			return CatalogPaths.Contains(path);
		}

		public void RevealItem()
		{
			if (Items.Count <= 0) return;

			DressItem nextItem = Items[0];
			// Moving it to the stash's parent takes it out of the deactivated stash so it can be
			// seen.
			nextItem.Transform.parent = Transform.parent;
			nextItem.OnReveal();

			LatestItem = nextItem;

			Items.Remove(nextItem);
		}

		public void StashItem(DressItem item)
		{
			if (Items.Contains(item)) return;

			Items.Add(item);
			// Under the inactive stash, the item stays hidden until it is revealed again.
			item.Transform.parent = Transform;
			item.OnStash();
		}

        private HashSet<string> CatalogPaths
        {
            get
            {
                m_CatalogPaths = m_CatalogPaths ?? new HashSet<string>();
                return m_CatalogPaths;
            }
        }

        private List<DressItem> Items
		{
			get
			{
				if (m_Items == null)
				{
					// The list is built from the children present at the first read, so Start
					// populates before that read; items added later join only through StashItem.
					m_Items = new List<DressItem>(GetComponentsInChildren<DressItem>());
					gameObject.SetActive(false);
				}
				return m_Items;
			}
		}

		void Start()
		{
			PopulateFromCatalog(name);
			InitTouchAreas();
			SetRandomFirstItem();
		}

		private void PopulateFromCatalog(string categoryName)
		{
			foreach (DressItemCatalogElement element in DressItemCatalog.Instance.GetElementsInCategory(categoryName))
			{
				PopulateFromCatalogElement(element);
			}
		}

		private void PopulateFromCatalogElement(DressItemCatalogElement element)
		{
			foreach (DressItem item in element.Items)
			{
				PopulateFromCatalogItem(item);
			}
		}

		private void PopulateFromCatalogItem(DressItem source)
		{
            // Make sure that any item that will eventually appear in the player's outfit won't appear in the stash
            CatalogPaths.Add(source.CatalogPath);

			// Paths are recorded above even when skipped here; items already in this baby's outfit
			// get no copy in the stash.
			DressOutfit outfit = DressOutfitManager.Instance.GetOutfit(ActivityBabyChooser.ActiveBaby);

            if (!outfit.ContainsCatalogPath(source.CatalogPath))
			{
				DressItem copy = DressItemCatalog.Instance.GetItemAtPath(source.CatalogPath);
				copy.Layer = Layer;
				copy.Transform.parent = Transform;
			}
		}

		private void InitTouchAreas()
		{
			UnityEngine.Camera camera = UnityEngine.Camera.main;
			foreach (DressItem item in Items) item.Camera = camera;
		}

		private void SetRandomFirstItem()
		{
			int targetIndex = Random.Range (0, Items.Count);

			// Save all the items that was ahead of the target
			List<DressItem> removedItems = new List<DressItem> ();
			// Rotates the queue. Example: with 5 items and targetIndex 2, items 0 and 1 move to
			// the end, giving [2,3,4,0,1]. With no items the index is 0 and nothing moves.
			while (removedItems.Count < targetIndex) {
				removedItems.Add (Items [0]);
				Items.RemoveAt (0);
            }

			// Place all those items in the end of the items list
			Items.AddRange(removedItems);
		}
	}
}
