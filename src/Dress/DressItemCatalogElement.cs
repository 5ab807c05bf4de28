/*
 * Holds a set of dress items under one category, with inspector flags marking which seasonal sets
 * include it. DressItemCatalog uses the flags to filter elements and GetItem to find a prefab by
 * key. Init stamps every item with its full catalog path.
 */
namespace JaltaRen.Dress
{
    using System.Collections.Generic;
    using UnityEngine;

    public class DressItemCatalogElement : MonoBehaviour
    {
        /// <summary>
        /// An element can carry several flags; GetElementsInCategory tests only the flag for the
        /// current season.
        /// </summary>
        [SerializeField] public bool IsStandardSet;
        [SerializeField] public bool IsHalloweenSet;
        [SerializeField] public bool IsEaster;
        [SerializeField] public bool IsHolidaySet;

        [System.NonSerialized] private List<DressItem> m_Items;
        [System.NonSerialized] private Dictionary<string, DressItem> m_ItemsByKey;

        public string CatalogKey
        {
            get 
            {
                return gameObject.name;
            }
        }

        public List<DressItem> Items
        {
            get
            {
                // Cached on first access, which Init makes while the parent category is still
                // active, so inactive children are not counted.
                m_Items = m_Items ?? new List<DressItem>(GetComponentsInChildren<DressItem>());
                return m_Items;
            }
        }

        public DressItem GetItem(string key)
        {
            return ItemsByKey.ContainsKey(key) ? ItemsByKey[key] : null;
        }

        public void Init(DressItemCatalogCategory category)
        {
            foreach (DressItem item in Items)
            {
                // Goes through DressItemCatalog.Instance, so the catalog singleton must already
                // exist when this runs.
                item.CatalogPath = DressItemCatalog.Instance.GetCatalogPath(category, this, item);
            }
        }

        private Dictionary<string, DressItem> ItemsByKey
        {
            get
            {
                if (m_ItemsByKey == null)
                {
                    m_ItemsByKey = new Dictionary<string, DressItem>();
                    foreach (DressItem item in Items)
                    {
                        // Keyed by each item's CatalogKey; two items with the same key make Add
                        // throw.
                        m_ItemsByKey.Add(item.CatalogKey, item);
                    }
                }
                return m_ItemsByKey;
            }
        }
    }
}
