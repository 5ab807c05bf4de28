/*
 * Groups catalog elements under a key taken from the GameObject name and finds an element by its
 * key. DressItemCatalog calls Init once; Init hands each element this category so it can build
 * item paths, then hides the whole category.
 */
namespace JaltaRen.Dress
{
    using System.Collections.Generic;
    using UnityEngine;
    public class DressItemCatalogCategory : MonoBehaviour
    {
        [System.NonSerialized] private List<DressItemCatalogElement> m_Elements;
        [System.NonSerialized] private Dictionary<string, DressItemCatalogElement> m_ElementsByKey;

        public string CatalogKey 
        {
            get
            {
                return gameObject.name;
            }
        }

        public List<DressItemCatalogElement> Elements
        {
            get
            {
                // Cached on first access; GetComponentsInChildren skips inactive objects, so this
                // must be filled before Init deactivates the category.
                m_Elements = m_Elements ?? new List<DressItemCatalogElement>(GetComponentsInChildren<DressItemCatalogElement>());
                return m_Elements;
            }
        }

        public DressItemCatalogElement GetElement(string key)
        {
            // Returns null for an unknown key; the lookup table is built on first call.
            return ElementsByKey.ContainsKey(key) ? ElementsByKey[key] : null;
        }

        public void Init()
        {
            foreach (DressItemCatalogElement element in Elements)
            {
                element.Init(this);
            }
            // Deactivated last, after Elements has been cached, so later lookups still see every
            // element.
            gameObject.SetActive(false);
        }

        private Dictionary<string, DressItemCatalogElement> ElementsByKey
        {
            get
            {
                if (m_ElementsByKey == null)
                {
                    m_ElementsByKey = new Dictionary<string, DressItemCatalogElement>();
                    foreach (DressItemCatalogElement element in Elements)
                    {
                        // Two elements with the same GameObject name make Add throw.
                        m_ElementsByKey.Add(element.CatalogKey, element);
                    }
                }
                return m_ElementsByKey;
            }
        }
    }
}
