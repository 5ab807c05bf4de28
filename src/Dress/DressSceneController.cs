/*
 * Coordinates the dress-up scene: receives item grab, drag, release and discard callbacks, decides
 * whether a released item snaps to a socket or is dropped, and forwards events to
 * DressBehaviourController, DressOutfitManager and DressSoundController. Sockets and stashes are
 * collected from children on first use and cached, so ones added later are not seen. Items pass
 * between the grabbed and dropped depth groups, sockets and stashes, and a stash reveals a
 * replacement when its latest item is used. After this scene transitions in, an intro coroutine
 * reveals one item from each non-empty stash in turn.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using SagoNavigation;

using JaltaRen.Activity;
using JaltaRen.BabyPuppet;
using JaltaRen.Utils;

namespace JaltaRen.Dress {
    public class DressSceneController : ActivitySceneController, IDressItemObserver {
        [Header("Item Depth Groups")]
        [SerializeField]
        public DepthGroup DroppedItems;

        [SerializeField]
        public DepthGroup GrabbedItems;


        private DressBehaviourController m_BehaviourController;
        private DressBehaviourController BehaviourController {
            get {
                if(! m_BehaviourController) {
                    m_BehaviourController = GetComponent<DressBehaviourController>();
                }
                return m_BehaviourController;
            }
        }

        private List<DressItemSocket> m_Sockets;
        private List<DressItemSocket> Sockets {
            get {
                if(m_Sockets == null) {
                    m_Sockets = new List<DressItemSocket>(GetComponentsInChildren<DressItemSocket>());
                }
                return m_Sockets;
            }
        }

        private List<DressItemStash> m_Stashes;
        private List<DressItemStash> Stashes {
            get {
                if(m_Stashes == null) {
                    // Passing true includes inactive stashes.
                    m_Stashes = new List<DressItemStash>(GetComponentsInChildren<DressItemStash>(true));
                }
                return m_Stashes;
            }
        }


        protected override void OnEnable() {
            base.OnEnable();
            // Stencil values are reset on every enable.
            Bodysuit.ClearStencilRefValues();
        }

        public override void OnSceneDidTransitionIn(SceneController sceneController, SceneTransition transition) {
            base.OnSceneDidTransitionIn(sceneController, transition);
            // The intro runs only when this scene itself is the one that transitioned in.
            if(sceneController == this) {
                StartCoroutine(RunIntro(0.4f));
            }
        }

        private IEnumerator RunIntro(float delay) {
            // Waits one frame before the first reveal.
            yield return null;

            // Tracks what the intro last made the puppet look at.
            Transform target = null;

            DressItemStash[] stashes = GetComponentsInChildren<DressItemStash>(true);
            foreach(DressItemStash stash in stashes) {
                if(! stash.HasItems) {
                    continue;
                }

                stash.RevealItem();
                DressSoundController.Instance.ItemReveal();

                // The gaze is redirected only if nothing else changed the target since the
                // previous reveal; otherwise reveals continue without steering the puppet.
                if(Puppet.Target == target) {
                    BehaviourController.OnNoticeRevealItem(stash.LatestItem);
                    target = (stash.LatestItem) ? stash.LatestItem.Transform : null;
                }

                yield return new WaitForSeconds(delay);
            }

            // The same check applies at the end: the closing mood step and target clear happen
            // only if the puppet is still on the intro's last target.
            if(Puppet.Target == target) {
                Puppet.ApplyMoodChange(MoodChange.StepUp);
                Puppet.Target = null;
            }
        }

        public override void OnBodyBehaviourComplete(BodyBehaviour behaviour) {}

        public override void OnFaceBehaviourComplete(FaceBehaviour behaviour) {}

        public override void OnPokePuppet(Puppet puppet) {
            BehaviourController.OnPoke();
        }

        public void OnGrabItem(DressItem item) {
            DressSoundController.Instance.GrabItem();

            // The grabbed item joins GrabbedItems, which is then compacted.
            GrabbedItems.AddElement(item);
            GrabbedItems.CompactElements();

            // Grabbing an attached item counts as removing it from the outfit.
            if(item.IsAttached) {
                BehaviourController.OnRemoveItem(item);
                DressOutfitManager.Instance.OnRemoveItem(ActivityBabyChooser.ActiveBaby, item);
            }
            else {
                BehaviourController.OnGrabItem(item);
            }
        }

        public void OnDragItem(DressItem item) {
            BehaviourController.OnDragItem(item);
        }

        public void OnReleaseItem(DressItem item) {
            // A release either snaps the item to the best matching socket or drops it into
            // DroppedItems.
            DressItemSocket socket = TestItemAgainstSockets(item, Sockets);
            if(socket) {
                ApplyItemToSocket(item, socket);
                DressOutfitManager.Instance.OnApplyItem(ActivityBabyChooser.ActiveBaby, item);
                DressSoundController.Instance.ApplyItem();
            }
            else {
                DressSoundController.Instance.DiscardItem();
                DropItem(item);
            }
        }

        public void OnDiscardItem(DressItem item) {
            BehaviourController.OnDiscardItem(item);
            StashItem(item);
            ReplaceItem(item);
        }

        private void ApplyItemToSocket(DressItem item, DressItemSocket socket) {
            DressItem  currentItem = socket.Item;
            // A socket holds one item, so any current occupant is detached and returned to its
            // stash before the new item attaches.
            if(currentItem) {
                currentItem.RemoveFromSocket();
                StashItem(currentItem);
            }

            item.AttachToSocket(socket);
            BehaviourController.OnApplyItem(item);
            // Reveals the next item in the stash if the applied item was its latest.
            ReplaceItem(item);
        }

        private void DropItem(DressItem item) {
            DroppedItems.AddElement(item);
        }

        private void ReplaceItem(DressItem item) {
            DressItemStash stash = StashForItem(item);
            if(stash && stash.LatestItem == item) {
                stash.RevealItem();
            }
        }

        private DressItemSocket TestItemAgainstSockets(DressItem item, List<DressItemSocket> sockets) {
            DressItemSocket closestSocket = null;
            float closestSqrDistance = float.PositiveInfinity;
            // Speeds and distances are compared as squares, which avoids square roots.
            float sqrSpeed = item.Velocity.sqrMagnitude;

            foreach(DressItemSocket socket in sockets) {
                // SocketKeys is a bit mask, and a socket qualifies when its key bit is set; for
                // example, mask 6 accepts keys 2 and 4.
                if(((int)socket.Key & item.SocketKeys) == 0) {
                    continue;
                }

                // An item released too fast for this socket is not snapped.
                if(sqrSpeed > socket.SqrSnapSpeed) {
                    continue;
                }

                float sqrDistance = (item.Position - socket.Position).sqrMagnitude;
                if(sqrDistance > socket.SqrSnapDistance) {
                    continue;
                }

                // Only strictly farther sockets are skipped, so on a tie the later socket wins.
                if(sqrDistance > closestSqrDistance) {
                    continue;
                }

                closestSqrDistance = sqrDistance;
                closestSocket = socket;
            }

            return closestSocket;
        }

        private void StashItem(DressItem item) {
            DressItemStash stash = StashForItem(item);
            if(stash) {
                stash.StashItem(item);
            }
        }

        private DressItemStash StashForItem(DressItem item) {
            // Returns the first stash whose catalog contains the item's path. With null, StashItem
            // and ReplaceItem do nothing.
            foreach(DressItemStash stash in Stashes) {
                if(stash.ContainsCatalogPath(item.CatalogPath)) {
                    return stash;
                }
            }
            return null;
        }
    }
}
