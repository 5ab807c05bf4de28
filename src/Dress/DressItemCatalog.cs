/*
 * Gives a single, lazily loaded catalog of dress items, built from a prefab of nested category,
 * element and item objects. Each item is addressed by a dot-joined path of the three keys.
 * GetItemAtPath walks that path and returns a fresh copy of the matching prefab item. The category
 * table is built on first use; each category then stamps catalog paths on its items and
 * deactivates itself, so the stored prefabs stay inactive. GetElementsInCategory filters elements
 * by the current season.
 */
namespace JaltaRen.Dress
{
    using JaltaRen.Activity;
    using JaltaRen.BabyPuppet;
    using SagoCore.Resources;
    using System.Collections.Generic;
    using UnityEngine;
    public class DressItemCatalog : MonoBehaviour
    {
        /// <summary>
        /// Set on application quit so that no catalog is created again while the app shuts down.
        /// </summary>
        private static bool s_DidQuit = false;
        private static DressItemCatalog s_Instance = null;
        [System.NonSerialized] private Dictionary<string, DressItemCatalogCategory> m_Categories;

        // **************************************************
        // SINGLETON
        // **************************************************
        public static DressItemCatalog Instance
        {
            get
            {
                // After quit, CreateInstance returns null. The property then yields null, and it
                // retries on every access.
                s_Instance = s_Instance ?? CreateInstance();
                return s_Instance;
            }
        }

        private static DressItemCatalog CreateInstance()
        {
            DressItemCatalog instance = null;
            if (!s_DidQuit)
            {
                string resourcePath = "Dress/DressItemCatalog";
                GameObject prefab = ResourceReferenceLoader.Load(JaltaRenResources.GetResourceReference(resourcePath + ".prefab"), typeof(GameObject)).asset as GameObject;
                instance = GameObject.Instantiate(prefab).GetComponent<DressItemCatalog>();
                instance.gameObject.name = prefab.name;
                // Kept across scene loads; only the static Destroy removes it.
                DontDestroyOnLoad(instance);
            }
            return instance;
        }

        // **************************************************
        // API
        // **************************************************
        public string GetCatalogPath(DressItemCatalogCategory category, DressItemCatalogElement element, DressItem item)
        {
            // For example, keys "a", "b" and "c" give "a.b.c".
            return category.CatalogKey + CatalogPathSeparator + element.CatalogKey + CatalogPathSeparator + item.CatalogKey;
        }

        public DressItem GetItemAtPath(string path)
        {
            string[] tokens = path.Split(new string[] { CatalogPathSeparator }, System.StringSplitOptions.None);
            // A key that itself contains a dot adds a token, so such a path is rejected here too.
            if (tokens.Length != 3)
            {
                throw new System.InvalidOperationException(string.Format("Invalid DressItemCatalog path {0}", path));
            }

            string categoryKey = tokens[0];
            string elementKey = tokens[1];
            string itemKey = tokens[2];
            DressItemCatalogCategory category = GetCategory(categoryKey);
            DressItemCatalogElement element = category ? category.GetElement(elementKey) : null;
            // A missing category or element drops through as null, so an unknown path at any level
            // returns null rather than throwing.
            DressItem prefab = element ? element.GetItem(itemKey) : null;
            DressItem item = null;
            if (prefab)
            {
                item = GameObject.Instantiate(prefab.gameObject).GetComponent<DressItem>();
                item.CatalogPath = path;
                item.gameObject.name = prefab.gameObject.name;
                // The copy is placed under the same category as the prefab, which Init has
                // deactivated. It therefore stays inactive in the hierarchy until a caller moves
                // it elsewhere.
                item.Transform.parent = prefab.Transform.parent;
                item.Transform.localPosition = prefab.Transform.localPosition;
                item.Transform.localRotation = prefab.Transform.localRotation;
                item.Transform.localScale = prefab.Transform.localScale;
                // Called only after path, name, parent and local transform are set, so the item
                // sees its final catalog state.
                item.OnInitFromCatalog();
            }

            return item;
        }

        public List<DressItemCatalogElement> GetElementsInCategory(string categoryKey)
        {
            DressItemCatalogCategory category = GetCategory(categoryKey);
            if (!category)
            {
                return null;
            }
            System.Collections.Generic.List<DressItemCatalogElement> listToReturn = new System.Collections.Generic.List<DressItemCatalogElement>();
    
            // Only one seasonal set is used, checked in order: holiday, then Halloween, then
            // Easter, otherwise standard. During the holidays, for example, an element flagged
            // only as standard is left out.
            if (ChooseSeasonalBackground.IsHoliday)
            {
                // use holiday elements during the holidays
                foreach (DressItemCatalogElement element in category.Elements)
                {
                    if (element.IsHolidaySet)
                    {
                        listToReturn.Add(element);
                    }
                }
            }
            else if (ChooseSeasonalBackground.IsHalloween)
            {
                // use halloween elements during halloween
                foreach (DressItemCatalogElement element in category.Elements)
                {
                    if (element.IsHalloweenSet)
                    {
                        listToReturn.Add(element);
                    }
                }
            }
            else if (ChooseSeasonalBackground.IsEaster)
            {
                // use easter elements during easter
                foreach (DressItemCatalogElement element in category.Elements)
                {
                    if (element.IsEaster)
                    {
                        listToReturn.Add(element);
                    }
                }
            }
            else
            {
                // use the standard set
                foreach (DressItemCatalogElement element in category.Elements)
                {
                    if (element.IsStandardSet)
                    {
                        listToReturn.Add(element);
                    }
                }
            }

            return category ? listToReturn : null;
        }

        public DressItemCatalogCategory GetCategory(string key)
        {
            // An unknown key logs a warning and returns null instead of throwing.
            if (!Categories.ContainsKey(key))
            {
                Debug.LogWarningFormat("DressItemCatalog does not contain DressItemCatalogCategory named {0}", key);
                return null;
            }
            return Categories[key];
        }

        public static void Destroy()
        {
            // Clears the static reference, so the next Instance access loads a new catalog from
            // the prefab.
            if (s_Instance)
            {
                GameObject.Destroy(s_Instance.gameObject);
                s_Instance = null;
            }
        }

        // **************************************************
        // PRIVATE
        // **************************************************
        private Dictionary<string, DressItemCatalogCategory> Categories
        {
            get
            {
                // Built once from the active child categories, keyed by their GameObject names.
                // Two categories with the same name make Dictionary.Add throw.
                if (m_Categories == null)
                {
                    m_Categories = new Dictionary<string, DressItemCatalogCategory>();
                    DressItemCatalogCategory[] categories = GetComponentsInChildren<DressItemCatalogCategory>();
                    foreach (DressItemCatalogCategory category in categories)
                    {
                        m_Categories.Add(category.CatalogKey, category);
                        // Init deactivates the category, so it must run after the category has
                        // been found here.
                        category.Init();
                    }
                }
                return m_Categories;
            }
        }

        private string CatalogPathSeparator 
        { 
            get 
            { 
                return "."; 
            } 
        }

        private void OnApplicationQuit()
        {
            s_DidQuit = true;
        }
    }
}
