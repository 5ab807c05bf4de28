using JaltaRen.Activity;
using JaltaRen.BabyPuppet;
using UnityEngine;

namespace JaltaRen.Drink {
    // The drink scene: pokes go to the PuppetMaster; of its bottles (some on the table, the rest
    // hidden), an emptied one is replaced by a hidden one that RandomArrayIndex picks.
    public class DrinkSceneController : ActivitySceneController {
        [SerializeField] public PuppetMaster PuppetMaster;
        [SerializeField] public Bottle[] Bottles;

        [System.NonSerialized] private RandomArrayIndex m_NextBottle;

        public override void OnPokePuppet(Puppet puppet) {
            PuppetMaster.OnPoke();
        }

        public void ReplaceBottle(Bottle bottle) {
            if (m_NextBottle == null) m_NextBottle = new RandomArrayIndex(Bottles.Length);
            Bottle next;
            do {
                next = Bottles[m_NextBottle.Next];
            } while (next.gameObject.activeSelf);
            bottle.gameObject.SetActive(false);
            next.gameObject.SetActive(true);
            next.Enter(bottle);
        }
    }
}
