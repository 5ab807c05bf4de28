/*
 * On Start, reads the stored outfit for BabyName from DressOutfitManager. For each stored socket
 * key, it loads the catalog item at that path and attaches it to the child socket with the same
 * key. Each attached item also gets the main camera and this component's touch flag.
 */
using JaltaRen.BabyPuppet;
using System.Collections.Generic;

using UnityEngine;

namespace JaltaRen.Dress
{

    public class DressOutfitApplier : MonoBehaviour
    {
        [SerializeField] public BabyName BabyName;
        [SerializeField] public bool IsTouchEnabled;
        
        private Dictionary<DressItemSocketKey, DressItemSocket> m_Sockets;

        private Dictionary<DressItemSocketKey, DressItemSocket> Sockets
        {
            get
            {
                if (m_Sockets == null)
                {
                    m_Sockets = new Dictionary<DressItemSocketKey, DressItemSocket>();
                    
                    foreach (DressItemSocket socket in GetComponentsInChildren<DressItemSocket>())
                    {
                        // Dictionary.Add throws if two child sockets share a key.
                        m_Sockets.Add(socket.Key, socket);
                    }
                }
                
                return m_Sockets;
            }
        }

        private void Start()
        {
            ApplyOutfit();
        }

        private void ApplyOutfit()
        {
            // The manager pre-fills an outfit for every BabyName, so this lookup finds one for any
            // defined enum value.
            DressOutfit outfit = DressOutfitManager.Instance.GetOutfit(BabyName);

            foreach (DressItemSocketKey key in outfit.Keys)
			{
				ApplyItem(key, outfit.GetCatalogPath(key));
			}
        }
        
        private void ApplyItem(DressItemSocketKey key, string path)
        {
            // A key with no matching child socket, or a path the catalog cannot resolve, is
            // skipped.
            DressItemSocket socket = Sockets.ContainsKey(key) ? Sockets[key] : null;
            DressItem item = DressItemCatalog.Instance.GetItemAtPath(path);
            
            if (item && socket)
            {
                item.AttachToSocket(socket);
            	item.Camera = Camera.main;
            	item.IsTouchEnabled = IsTouchEnabled;
            }
        }
    }
}
