/*
 * Records one catalog path per socket key, meaning the item worn at that socket. Add inserts or
 * overwrites, Remove deletes, and lookups return null when a key is absent. The dictionary is
 * created lazily and is marked NonSerialized.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen.Dress
{

    public class DressOutfit
    {
        [NonSerialized]
        private Dictionary<DressItemSocketKey, string> m_CatalogPaths;
        
        public Dictionary<DressItemSocketKey, string>.KeyCollection Keys
        {
            get { return CatalogPaths.Keys; }
        }
        
        public void Add(DressItemSocket socket, DressItem item)
        {
            // A null or destroyed socket or item is ignored, because of Unity's object-to-bool
            // check.
            if (socket && item)
            {
                // A second item on the same socket replaces the first item's path.
                if (!CatalogPaths.ContainsKey(socket.Key))
                {
                    CatalogPaths.Add(socket.Key, item.CatalogPath);
                }
                else
                {
                    CatalogPaths[socket.Key] = item.CatalogPath;
                }
            }
        }

        public void Remove(DressItemSocket socket)
        {
            if (socket)
            {
                CatalogPaths.Remove(socket.Key);
            }
        }

        public string GetCatalogPath(DressItemSocketKey key)
        {
            // Gives null for a socket key with no item.
            return CatalogPaths.ContainsKey(key) ? CatalogPaths[key] : null;
        }

        /// <summary>
        /// Linear scan over all values; it returns true if any socket holds the path.
        /// </summary>
        public bool ContainsCatalogPath(string value)
        {
            foreach (string catalogPath in CatalogPaths.Values)
            {
                if (catalogPath == value)
                {
                    return true;
                }
            }
            
            return false;
        }

        private Dictionary<DressItemSocketKey, string> CatalogPaths
        {
            get
			{
                m_CatalogPaths = m_CatalogPaths ?? new Dictionary<DressItemSocketKey, string>();
                return m_CatalogPaths;
            }
        }
    }
}
