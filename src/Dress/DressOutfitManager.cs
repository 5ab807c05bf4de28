/*
 * A single persistent manager that holds one DressOutfit per BabyName across scene loads. Items
 * report applying and removing through OnApplyItem and OnRemoveItem, keyed by the item's current
 * socket. Appliers read the result back through GetOutfit. The outfit table is rebuilt empty on
 * first access after creation or after ResetOutfits.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace JaltaRen.Dress
{

    public class DressOutfitManager : MonoBehaviour
    {
        private static bool s_DidQuit;
        private static DressOutfitManager s_Instance;
        
        [NonSerialized]
        private Dictionary<BabyPuppet.BabyName, DressOutfit> m_Outfits;

        public static DressOutfitManager Instance
        {
            get
            {
                // Created on first access; during quit, CreateInstance returns null, so Instance
                // can be null then.
                s_Instance = s_Instance ?? CreateInstance();
                return s_Instance;
            }
        }

        private static DressOutfitManager CreateInstance()
        {
            DressOutfitManager instance = null;
            
            // s_DidQuit is set in OnApplicationQuit and stops a new GameObject being made during
            // shutdown.
            if (!s_DidQuit)
            {
                instance = new GameObject().AddComponent<DressOutfitManager>();
                instance.name = "DressOutfitManager";
                // Keeps the manager, and with it the outfits, alive when scenes change.
                DontDestroyOnLoad(instance);
            }
                            
            return instance;
        }

        public void OnApplyItem(BabyPuppet.BabyName babyName, DressItem item)
        {
            // Keyed by the socket the item is attached to at the time of the call.
            Outfits[babyName].Add(item.Socket, item);
        }

        public void OnRemoveItem(BabyPuppet.BabyName babyName, DressItem item)
        {
            Outfits[babyName].Remove(item.Socket);
        }

        public DressOutfit GetOutfit(BabyPuppet.BabyName babyName)
        {
            return Outfits[babyName];
        }
        
        public static void Destroy()
        {
            if (s_Instance)
            {
                Destroy(s_Instance.gameObject);
                s_Instance = null;
            }
        }

        private Dictionary<BabyPuppet.BabyName, DressOutfit> Outfits
        {
            get
            {
                if (m_Outfits == null)
                {
                    m_Outfits = new Dictionary<BabyPuppet.BabyName, DressOutfit>();
                    
                    // Every enum value gets an empty outfit, so indexing by any defined BabyName
                    // does not throw.
                    foreach (BabyPuppet.BabyName babyName in Enum.GetValues(typeof(BabyPuppet.BabyName)))
                    {
                        m_Outfits.Add(babyName, new DressOutfit());
                    }
                }
                
                return m_Outfits;
            }
        }

        private void OnApplicationQuit()
        {
            s_DidQuit = true;
        }

        public void ResetOutfits()
        {
            // The next access rebuilds empty outfits for every baby.
            m_Outfits = null;
        }
    }
}
