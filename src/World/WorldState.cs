/*
 * Holds an in-memory key-value store that survives scene loads, reached through the lazily created
 * Current instance. Components write with Save and read back with Restore, which removes the entry
 * by default, and MakePathKey builds keys from a component's place in the hierarchy. ClearAll
 * empties the store and can suspend further saves until IsSavingSuspended is reset.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace JaltaRen.World {
    public class WorldState : MonoBehaviour {

        #region Static Variables and Properties

        protected static WorldState s_Current = null;

        
        public static WorldState Current {
            get {
                if (!Application.isPlaying) {
                    return null;
                }

                // After quitting has begun, nothing new is created. Otherwise an existing
                // WorldState is reused, or a new one is made that persists across loads.
                if (!IsQuitting && s_Current == null) {
                    s_Current = GameObject.FindObjectOfType<WorldState>();
                    if (s_Current == null) {
                        var go = new GameObject("World State");
                        DontDestroyOnLoad(go);
                        s_Current = go.AddComponent<WorldState>();
                    }
                }
                return s_Current;
            }
        }

        #endregion

        
        #region Private Variables and Properties

        protected static bool IsQuitting { get; set; }
        protected virtual Dictionary<string, System.Object> SaveData { get; set; }
        
        #endregion


        #region Public Properties

        public bool IsSavingSuspended { get; set; }
        
        #endregion


        #region Lifecycle

        protected virtual void Awake() {
            SaveData = new Dictionary<string, object>();
        }


        protected virtual void OnDestroy() {
            // Clears the static reference only if it points here, so the next Current access can
            // find or create a replacement.
            if (s_Current == this) {
                s_Current = null;
            }
        }


        protected virtual void OnApplicationQuit() {
            IsQuitting = true;
        }
        
        #endregion


        #region Public Routines

        public static string MakePathKey(Component comp) {
            StringBuilder key = new StringBuilder();
            var tr = comp.transform;
            // The comparison is false only when comp is itself the Transform; any other component
            // appends its type name. A Wrap on "Ball" under "World" gives
            // "World/Ball/JaltaRen.World.Wrap", while Ball's Transform gives "World/Ball/".
            if (tr != comp) {
                key.Append(comp.GetType());
            }
            for (; tr; tr = tr.parent) {
                key.Insert(0, string.Format("{0}/", tr.name));
            }
            return key.ToString();
        }

        
        public void Save(string key, System.Object value) {
            // While suspended, saves are dropped without error, but Restore still reads what
            // remains.
            if (IsSavingSuspended) {return;}
            if (SaveData.ContainsKey(key))
            {
                SaveData[key] = value;
            }
            else
            {
                SaveData.Add(key, value);
            }
        }
        
        
        public System.Object Restore(string key, bool remove = true) {
            System.Object value;
            if (SaveData.TryGetValue(key, out value)) {
                if (remove) {
                    SaveData.Remove(key);
                }
                return value;
            } else {
                return null;
            }
        }


        public void ClearAll(bool suspendSaving = true) {
            SaveData.Clear();
            IsSavingSuspended = suspendSaving;
        }

        #endregion
    }
}
